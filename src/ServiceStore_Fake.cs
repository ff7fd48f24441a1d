/*
 * Store service for Unity IAP's fake store. It initializes Unity IAP like the other variants. On a
 * purchase it only logs the receipt as a warning and returns the base Pending result, so nothing
 * is sent to GameSparks, confirmed or reported.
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
	public class ServiceStore_Fake : ServiceStore<ServiceStore_Fake>, IStoreListener
	{
		public ServiceStore_Fake(){}

		public override void Initialize(Dictionary<string, ModelItem_Product>.ValueCollection products)
		{
			// The base call comes first so the builder passed to Unity IAP exists.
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
			// Logged as a warning so the fake receipt stands out in the console.
			Debug.LogWarning(e.purchasedProduct.receipt);
			return base.ProcessPurchase(e);
		}

		public override void OnPurchaseFailed (Product item, PurchaseFailureReason r)
		{
			base.OnPurchaseFailed (item, r);
		}
		#endregion
	}
}
