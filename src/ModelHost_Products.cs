/*
 * Product host that copies store metadata onto the product model whose ID equals the store
 * product's definition ID. Unknown products are ignored.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace MiroLor
{
    public class ModelHost_Products : ModelHost<ModelHost_Products, ModelItem_Product>
    {
        public void InitializeProduct(Product product)
        {
            ModelItem_Product item = GetItem(product.definition.id);
            if (item != null) item.InitializeProduct(product);
        }
    }
}
