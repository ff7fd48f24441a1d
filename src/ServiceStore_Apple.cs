/*
 * App Store flavour of the store service. Each purchase sends the receipt's Payload unchanged to
 * GameSparks. When the answer arrives, the pending purchase is confirmed and each bought item goes
 * to onPurchaseProduct, while ProcessPurchase has already returned the base Pending result. After
 * initialization it registers a deferred-purchase listener, and RestoreTransactions asks the Apple
 * extension to restore earlier purchases.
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
	public class ServiceStore_Apple : ServiceStore<ServiceStore_Apple>, IStoreListener
	{
		public ServiceStore_Apple(){}

		public override void Initialize(Dictionary<string, ModelItem_Product>.ValueCollection products)
		{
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

            // The extension is stored only by the base OnInitialized, so the listener can be
            // registered only after that call.
            if (this._appleExtensions != null)
			{
				_appleExtensions.RegisterPurchaseDeferredListener(this.OnDeferred);
			}
		}

		public override void OnInitializeFailed (InitializationFailureReason error)
		{
			base.OnInitializeFailed (error);
		}

		public override PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
		{
			PurchaseArgs args = PurchaseArgs.CreateFromJSON(e.purchasedProduct.receipt);

			new IOSBuyGoodsRequest()
				.SetUniqueTransactionByPlayer(false)
				.SetReceipt(args.Payload)
				.SetDurable(true)
				.Send ((response) => {
					// Confirmed on every response, errors included, which ends Unity IAP's
					// redelivery of this purchase.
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
						
						ShadowDebug.Log(this.storeType + "::IOSBuyGoodsRequest " + response.JSONString);
					}
				});

			return base.ProcessPurchase(e);
		}

		public override void OnPurchaseFailed (Product item, PurchaseFailureReason r)
		{
			base.OnPurchaseFailed (item, r);
        }
        #endregion

		public void RestoreTransactions()
		{
            // Until OnInitialized has stored the extension, this does nothing.
            if (this._appleExtensions != null)
			{
				_appleExtensions.RestoreTransactions(this.OnTransactionsRestored);
			}
		}

        private void OnTransactionsRestored(bool success)
        {
        }

        private void OnDeferred(Product item)
        {
        }

        /// <summary>
        /// Payload is passed on as it stands, so no nested receipt is parsed here.
        /// </summary>
        public class PurchaseArgs
        {
            public string Store;
            public string TransactionID;
            public string Payload;

            public static PurchaseArgs CreateFromJSON(string jsonString)
            {
                var args = JsonUtility.FromJson<PurchaseArgs>(jsonString);
                return args;
            }
        }
	}
}
