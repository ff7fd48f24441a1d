// Stand-in for Unity IAP's UnityPurchasing and its store (UnityEngine.Purchasing, not available
// here): Initialize answers OnInitialized at once with the configured products (title and
// description = the product id, 0.99 USD); a purchase answers unpaid (OnPurchaseFailed with
// PaymentDeclined) unless a test has set UnityPurchasing.paid, in which case it answers
// ProcessPurchase with a Google Play style receipt.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        // The store this stand-in acts as: its ids are used and its name is in receipts.
        private const string StoreName = GooglePlay.Name;

        // For tests only: true makes purchases paid. Defaults to false (every purchase is unpaid).
        public static bool paid { get; set; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            foreach (ConfigurationBuilder.Entry entry in builder.entries)
            {
                string storeId = entry.storeIDs != null ? entry.storeIDs.Get(StoreName) : null;
                ProductDefinition definition = new ProductDefinition(entry.id, storeId ?? entry.id);
                ProductMetadata metadata = new ProductMetadata("$0.99", entry.id, entry.id, "USD", 0.99m);
                products.Add(new Product(definition, metadata));
            }

            if (products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            listener.OnInitialized(new StoreController(listener, new ProductCollection(products.ToArray())), new ExtensionProvider());
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener _listener;
            private int _transactions;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                if (product == null) return;

                if (!paid)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }

                _transactions++;
                product.receipt = Receipt(product, "transaction." + _transactions);
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            // Nothing is kept for a pending purchase, so there is nothing to finish.
            public void ConfirmPendingPurchase(Product product)
            {
            }

            // Unity IAP's unified receipt: {Store, TransactionID, Payload}, where Payload is a JSON
            // string holding the store's signed data ("json") and its "signature" (Google Play), and
            // Amazon's receiptId and userId.
            private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
            {
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            };

            private static string Receipt(Product product, string transactionId)
            {
                string purchaseData = JsonSerializer.Serialize(new
                {
                    orderId = transactionId,
                    productId = product.definition.storeSpecificId,
                    purchaseTime = 0,
                    purchaseState = 0,
                    purchaseToken = transactionId
                }, Options);
                string payload = JsonSerializer.Serialize(new
                {
                    json = purchaseData,
                    signature = "unsigned",
                    receiptId = transactionId,
                    userId = "local"
                }, Options);
                return JsonSerializer.Serialize(new
                {
                    Store = StoreName,
                    TransactionID = transactionId,
                    Payload = payload
                }, Options);
            }
        }

        // No store extension exists here: every extension answers null.
        private class ExtensionProvider : IExtensionProvider
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                return default(T);
            }
        }
    }
}
