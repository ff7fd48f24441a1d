/*
 * Google Play flavour of the store service. Initialize sets the Google Play public key on the
 * shared builder before starting Unity IAP. Each purchase sends the signature and signed JSON from
 * the receipt Payload to GameSparks. Once GameSparks answers, the pending purchase is confirmed
 * and each bought item is reported. UpdateBufferReceiptes resends receipts kept in bufferReceiptes
 * the same way and removes those whose transaction IDs GameSparks returns.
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
	public class ServiceStore_Google : ServiceStore<ServiceStore_Google>, IStoreListener
	{
		public ServiceStore_Google(){}

		#region overrided IStoreListener methods

		public override void Initialize(Dictionary<string, ModelItem_Product>.ValueCollection products)
		{
			base.Initialize(products);

			// This needs the builder made by base.Initialize; the key is set again on every call,
			// even after configuration has run.
			this._builder.Configure<IGooglePlayConfiguration>().SetPublicKey("GOOGLE_PLAY_PUBLIC_KEY");

			if(!this.isInitialized)
			{
				UnityPurchasing.Initialize(this, this._builder);
			}
		}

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
      
			new GooglePlayBuyGoodsRequest()
				.SetUniqueTransactionByPlayer(false)
				.SetSignature(args.receipt.signature)
				.SetSignedData(args.receipt.json)
				.SetDurable(true)
				.Send((response) => 
					{
						// Confirmation happens on any response, errors included, so Unity IAP
						// stops delivering the purchase again.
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

							ShadowDebug.Log(this.storeType + "::GooglePlayBuyGoodsRequest " + response.JSONString);
						}
					});

			return base.ProcessPurchase(e);
		}

		public override void OnPurchaseFailed (Product item, PurchaseFailureReason r)
		{
			base.OnPurchaseFailed (item, r);
		}
        #endregion

        public override void UpdateBufferReceiptes()
        {
            // Holds raw receipt JSON strings; each one is sent in its own request.
            Dictionary<string, string>.ValueCollection receiptes = this.bufferReceiptes.Get();

            if (receiptes.Count == 0)
            {
                return;
            }

            foreach (var item in receiptes)
            {
                PurchaseArgs args = PurchaseArgs.CreateFromJSON(item);

                new GooglePlayBuyGoodsRequest()
                .SetUniqueTransactionByPlayer(false)
                .SetSignature(args.receipt.signature)
                .SetSignedData(args.receipt.json)
                .SetDurable(true)
                .Send((response) =>
                {
                    // Entries are removed by the transaction IDs GameSparks returns, before the
                    // error check, so removal happens whenever IDs are listed; receipts not listed
                    // stay for the next call.
                    foreach (var transactionID in response.TransactionIds)
                    {
                        this.bufferReceiptes.Rem(transactionID);
                    }

                    if (!response.HasErrors)
                    {
                        if (this.onPurchaseProduct != null)
                        {
                            foreach (var boughtItem in response.BoughtItems)
                            {
                                this.onPurchaseProduct.Invoke(boughtItem.ShortCode, true);
                            }
                        }

                        ShadowDebug.Log("ServiceStore::GooglePlayBuyGoodsRequest " + response.JSONString);
                    }
                });

            }
        }

        public class PurchaseArgs
        {
            public class Receipt
            {
                public string json;
                public string signature;
            }

            public string Store;
            public string TransactionID;
            public string Payload;

            public Receipt receipt;

            /// <summary>
            /// Two-stage parse: the envelope first, then its Payload string into json and
            /// signature.
            /// </summary>
            public static PurchaseArgs CreateFromJSON(string jsonString)
            {
                var args = JsonUtility.FromJson<PurchaseArgs>(jsonString);
                args.receipt = JsonUtility.FromJson<Receipt>(args.Payload);
                return args;
            }
        }
	}
}
