/*
 * Passes each product reported by the store's onInitializedProducts event to the product models.
 * The subscription is made when the shared instance is first created, so MiroLor.Store must
 * already be set by then.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;

namespace MiroLor
{
    public class Command_InitializedProducts : Command<Command_InitializedProducts>
    {
        protected override void OnInstance()
        {
            base.OnInstance();
            MiroLor.Store.onInitializedProducts += Execute;
        }
        public void Execute(Product product)
        {
            MiroLor.Products.InitializeProduct(product);
        }
    }
}
