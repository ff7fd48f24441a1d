/*
 * Store service variant that checks each receipt through GameSparks' Google Play request, using
 * the signature and signed JSON nested in the receipt Payload. Instead of reporting bought items,
 * it reports added currency through onPurchaseProcessingComplete, with 1 for the first currency
 * and 2 for the second. ProcessPurchase returns the base Pending result before GameSparks answers.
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
	public class ServiceStore_Facebook : ServiceStore<ServiceStore_Facebook>
	{
		public ServiceStore_Facebook(){}

		public override void Initialize(Dictionary<string, ModelItem_Product>.ValueCollection products)
		{
			base.Initialize(products);

			if(!this.isInitialized)
			{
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
			
			new GooglePlayBuyGoodsRequest()
				.SetUniqueTransactionByPlayer(false)
				.SetSignature(args.receipt.signature)
				.SetSignedData(args.receipt.json)
				.SetDurable(true)
				.Send((response) => 
			{
				if(!response.HasErrors)
				{
					if(this.onPurchaseProcessingComplete != null)
					{
						// A missing amount counts as zero, and zero amounts are not reported: 500
						// of the first currency and none of the second gives one call, (1, 500).
						int gold = (int)(response.Currency1Added ?? 0);
						if(gold > 0)
						{
							this.onPurchaseProcessingComplete.Invoke(1, gold);
						}

						int gems = (int)(response.Currency2Added ?? 0);
						if(gems > 0)
						{
							this.onPurchaseProcessingComplete.Invoke(2, gems);
						}
					}

					ShadowDebug.Log("ServiceStore::GooglePlayBuyGoodsRequest " + response.JSONString);
				}
			});

			return base.ProcessPurchase(e);
		}

		public override void OnPurchaseFailed (Product item, PurchaseFailureReason r)
		{
			base.OnPurchaseFailed (item, r);
		}
		
		#endregion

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

            public static PurchaseArgs CreateFromJSON(string jsonString)
            {
                var args = JsonUtility.FromJson<PurchaseArgs>(jsonString);
                // Payload is a JSON string of its own, parsed a second time into the json and
                // signature fields.
                args.receipt = JsonUtility.FromJson<Receipt>(args.Payload);
                return args;
            }
        }
	}
}
