/*
 * Amazon Appstore flavour of the store service. Each purchase receipt is parsed, and its Amazon
 * user ID and receipt ID are sent to GameSparks. When GameSparks answers, the pending purchase is
 * confirmed and every bought item is reported through onPurchaseProduct. ProcessPurchase itself
 * returns the base result, Pending, before that answer arrives.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing.Extension;

using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace MiroLor
{
	public class ServiceStore_Amazon : ServiceStore<ServiceStore_Amazon>, IStoreListener
	{
		public ServiceStore_Amazon(){}

		public override void Initialize(Dictionary<string, ModelItem_Product>.ValueCollection products)
		{
			// The base call must come first because it creates the builder passed to Unity IAP.
			base.Initialize(products);

			if(!this.isInitialized)
			{
				UnityPurchasing.Initialize(this, this._builder);
			}
		}

		#region overrided IStoreListener methods

		public override void OnInitialized (IStoreController controller, IExtensionProvider extensions)
		{
			base.OnInitialized (controller, extensions);
		}

		public override void OnInitializeFailed (InitializationFailureReason error)
		{
			base.OnInitializeFailed (error);
		}

		public override PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
		{
			PurchaseArgs args = PurchaseArgs.CreateFromJSON(e.purchasedProduct.receipt);

			new AmazonBuyGoodsRequest()
				.SetUniqueTransactionByPlayer(false)
				.SetAmazonUserId(args.receipt.userId)
				.SetReceiptId(args.receipt.receiptId)
				.SetDurable(true)
				.Send((response) => 
			{
				// Confirmed on any response, including one with errors, so Unity IAP stops
				// delivering this purchase again.
				this._storeController.ConfirmPendingPurchase(e.purchasedProduct);

				if(!response.HasErrors)
				{
					if(this.onPurchaseProduct != null)
					{
						foreach (var item in response.BoughtItems) 
						{
							this.onPurchaseProduct.Invoke(item.ShortCode, true);
						}
					}
					
					ShadowDebug.Log(this.storeType + "::AmazonBuyGoodsRequest WOW: " + response.JSONString);
				}
			});

			return base.ProcessPurchase(e);
		}

		public override void OnPurchaseFailed (Product item, PurchaseFailureReason r)
		{
			base.OnPurchaseFailed (item, r);
		}
		#endregion

        /// <summary>
        /// Unity IAP's receipt envelope; its Payload is itself a JSON string, which CreateFromJSON
        /// parses a second time into Receipt.
        /// </summary>
        public class PurchaseArgs
        {
            public class Receipt
            {
                public string receiptId;
                public string userId;
                public bool isSandbox;
            }

            public string Store;
            public string TransactionID;
            public string Payload;

            public Receipt receipt;

            public static PurchaseArgs CreateFromJSON(string jsonString)
            {
                var args = JsonUtility.FromJson<PurchaseArgs>(jsonString);
                args.receipt = JsonUtility.FromJson<Receipt>(args.Payload);
                return args;
            }
        }
	}
}
