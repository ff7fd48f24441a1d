/*
 * Store product model loaded from JSON, with a server-backed purchase counter and display text
 * filled in from store metadata. Its ID, the bundle identifier plus the lowercased name, is what
 * ModelHost_Products matches against store product IDs. Setting the header or the description
 * invokes onChange.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace MiroLor
{
    public class ModelItem_Product : ModelItem<ModelItem_Product>
    {
        public enum Prefs
        {
            Counter,
        }

        public ServerIData sidCounter;

        public override string ID { get { return commonStoreID; } }
        public string commonStoreID { get; protected set; }
        public string facebookStoreID { get; protected set; }
        public string type { get; protected set; }
        public string spriteIconName { get; protected set; }
        /// <summary>
        /// Only products whose Type is NonConsumable count as purchased, and only once the counter
        /// is above zero.
        /// </summary>
        public bool purchased { get { return sidCounter.value > 0 && type == "NonConsumable"; } }

        private string _headerText;
        private string _descriptionText;
        public string headerText
        {
            get { return _headerText; }
            set
            {
                _headerText = value;
                if (onChange != null) onChange();
            }
        }
        public string descriptionText
        {
            get { return _descriptionText; }
            set
            {
                _descriptionText = value;
                if (onChange != null) onChange();
            }
        }

        public override void FromJSON(JSONObject jo)
        {
            base.FromJSON(jo);

            type = jo["Type"].str;
            commonStoreID = Application.bundleIdentifier + "." + name.ToLower();
            facebookStoreID = jo["FBID"].IsString ? jo["FBID"].str : "default";
            spriteIconName = jo["Icon"].IsString ? jo["Icon"].str : "default";

            // The counter is stored under Product_<name>.Counter.
            sidCounter = new ServerIData(this, "Product_" + name + "." + Prefs.Counter.ToString(), 0);
        }
        public void InitializeProduct(Product product)
        {
            headerText = product.metadata.localizedTitle;
            // Each assignment fires onChange, so listeners run twice per initialization. The
            // description is the store text, a newline, then the price and the ISO currency code.
            descriptionText = product.metadata.localizedDescription + "\n" + product.metadata.localizedPrice + " " + product.metadata.isoCurrencyCode;
        }
    }
}
