/*
 * Generic base for the in-app purchase services built on Unity IAP, with TSTORE naming the
 * concrete store subclass. Initialize fills a ConfigurationBuilder once from the product models,
 * and subclasses hand that builder to UnityPurchasing.Initialize. OnInitialized keeps the
 * controller and platform extensions, reports every product through onInitializedProducts and sets
 * isInitialized, which Buy requires. ProcessPurchase answers Pending, so a purchase stays open
 * until a subclass confirms it. RestoreProducts rebuilds owned goods from the GameSparks account
 * rather than from the store.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing.Extension;

using GameSparks.Api.Requests;

namespace MiroLor
{
	public class ServiceStore<TSTORE> : IServiceStore where TSTORE : ServiceStore<TSTORE>, new()
	{
		/// <summary>
		/// Static fields of a generic class exist once per closed type, so each TSTORE gets its own
		/// singleton.
		/// </summary>
		private static TSTORE _instance;

		#region private variables

		protected StandardPurchasingModule _module;
		protected ConfigurationBuilder		_builder;
		protected IStoreController			_storeController;
		protected IAppleExtensions			_appleExtensions;
		protected IAmazonExtensions			_amazonExtensions;
		protected ISamsungAppsExtensions 	_samsungExtensions;

		#endregion

		protected ServiceStore()
		{
			// The concrete class name, e.g. ServiceStore_Google, prefixes log lines.
			this.storeType = typeof(TSTORE).Name;

			this.isConfigurated = false;
			this.isInitialized  = false;

            this.bufferReceiptes = new BufferReceiptes();

			ShadowDebug.Log(this.storeType + "::instantiated = 1;");	
		}

		#region public statis variables

		public static TSTORE instance
		{
			get
			{
				// Created lazily on first access through TSTORE's public parameterless
				// constructor, then reused on every later access.
				if(ServiceStore<TSTORE>._instance == null)
				{
					_instance = new TSTORE();
				}
				
				return ServiceStore<TSTORE>._instance;	
			}
		}

		#endregion

		#region public variables

		public string storeType{get; private set;}

		#endregion

		public override void Initialize(Dictionary<string, ModelItem_Product>.ValueCollection products)
		{
			// Configuration runs once; later calls leave the builder unchanged, so products passed
			// in then are not added.
			if(!this.isConfigurated)
			{
				this._module  = StandardPurchasingModule.Instance();

				this._builder = ConfigurationBuilder.Instance(this._module);

				foreach (ModelItem_Product currentProduct in products) 
				{
					// Enum.Parse needs type to match a ProductType name exactly, such as
					// Consumable, and throws otherwise. Every listed store uses the same
					// commonStoreID for the product.
					this._builder.AddProduct(currentProduct.ID, (UnityEngine.Purchasing.ProductType)Enum.Parse(typeof(UnityEngine.Purchasing.ProductType), currentProduct.type),
						new IDs{
							{ currentProduct.commonStoreID, GooglePlay.Name },
							{ currentProduct.commonStoreID, AppleAppStore.Name },
							{ currentProduct.commonStoreID, MacAppStore.Name },
							{ currentProduct.commonStoreID, WinRT.Name },
							{ currentProduct.commonStoreID, AmazonApps.Name },
							{ currentProduct.commonStoreID, FacebookStores.Name },
							{ currentProduct.commonStoreID, SamsungApps.Name },
							{ FakeStore.Name, FakeStore.Name }
					});
				}

				this.isConfigurated = true;
			}
		}

		#region virtual IStoreListener methods

		public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			this._storeController  = controller;
			this._amazonExtensions = extensions.GetExtension<IAmazonExtensions>();
			this._appleExtensions  = extensions.GetExtension<IAppleExtensions>();
			this._samsungExtensions= extensions.GetExtension<ISamsungAppsExtensions>();

			foreach (Product currentProduct in this._storeController.products.all) 
			{
				// Only purchasable products are logged, but onInitializedProducts below receives
				// every product.
				if(currentProduct.availableToPurchase)
				{
					ShadowDebug.Log(String.Join(" - ", new[]{currentProduct.metadata.localizedTitle, currentProduct.metadata.localizedDescription,
						currentProduct.metadata.isoCurrencyCode, currentProduct.metadata.localizedPrice.ToString(), currentProduct.metadata.localizedPriceString }));
				}
			}

			if(this.onInitializedProducts != null)
			{
				foreach (Product product in controller.products.all) 
				{
					this.onInitializedProducts.Invoke(product);
				}
			}

			// Set last, so Buy stays disabled until the extensions are stored and listeners
			// notified.
			this.isInitialized = true;
		}

		public virtual void OnInitializeFailed(InitializationFailureReason error)
		{
			// Other failure reasons pass without a log; in every case isInitialized stays false,
			// so Buy does nothing.
			switch(error)
			{
			case InitializationFailureReason.AppNotKnown:
				ShadowDebug.LogError("ServiceStore::OnInitializeFailed Is your App correctly uploaded on the relevant publisher console?");
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				ShadowDebug.Log("ServiceStore::OnInitializeFailed Billing disabled!");
				break;
			case InitializationFailureReason.NoProductsAvailable:
				ShadowDebug.Log("ServiceStore::OnInitializeFailed No products available for purchase!");
				break;
			}
		}

		public override void Buy(ModelItem_Product product)
		{
			if(this.isInitialized && product != null)
			{
				// The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
				this._storeController.InitiatePurchase(this._storeController.products.WithID(product.ID));
			}
		}

		public virtual PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			ShadowDebug.Log("ServiceStore::ProcessPurchase " + e.purchasedProduct.definition.id);
			ShadowDebug.Log("ServiceStore::ProcessPurchase " + e.purchasedProduct.receipt);

  			// Pending keeps the transaction open in Unity IAP, which delivers it again on a later
  			// start until ConfirmPendingPurchase is called.
  			return PurchaseProcessingResult.Pending;
		}

		public virtual void OnPurchaseFailed(Product item, PurchaseFailureReason r)
		{
			ShadowDebug.Log("ServiceStore::OnPurchaseFailed " + item.definition.id);

			ShadowDebug.Log(r);
		}
    
        #endregion

		public override void RestoreProducts()
		{
            new GameSparks.Api.Requests.AccountDetailsRequest().Send((response) => 
			{
				if (!response.HasErrors){
					if(this.onPurchaseProduct != null)
					{
						Dictionary<string, object> productsData = response.VirtualGoods.BaseData;
						foreach(string productKey in productsData.Keys)
						{
							// Counts arrive as doubles; a value of 3.0 replays that product key
							// three times as a purchase.
							int productCount = (int)(double)productsData[productKey];
							for(int i=0;i<productCount;i++)
							{
								this.onPurchaseProduct.Invoke(productKey, true);
							}
						}
					}
				}

				// Logged whether or not the request had errors.
				ShadowDebug.Log("ServiceStore::RestoreProducts " + response.JSONString);
			});
		}

        public override void UpdateBufferReceiptes()
        {
        }
	}
}
