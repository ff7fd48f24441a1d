/*
 * Generic per-type singleton that loads model items from a JSON text resource and indexes them by
 * ID. The constructor reads Resources/Hosts/<host class name>. Parse turns each top-level field
 * named after the item class into an item, keyed by that item's ID. Subclasses may override Parse,
 * which runs inside the base constructor before any derived constructor body.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiroLor
{
    public class ModelHost<TMODELHOST, TMODELITEM> : Model where TMODELHOST : ModelHost<TMODELHOST, TMODELITEM>, new()
                                                           where TMODELITEM : ModelItem<TMODELITEM>, new()
    {
        private static TMODELHOST _instance;
        protected Dictionary<string, TMODELITEM> _dictionary = new Dictionary<string, TMODELITEM>();

        protected ModelHost()
        {
            // These type names drive both the resource path and the JSON key. ModelHost_Products
            // reads Hosts/ModelHost_Products and takes the fields named ModelItem_Product.
            hostType = typeof(TMODELHOST).Name;
            itemType = typeof(TMODELITEM).Name;

            _dictionary = new Dictionary<string, TMODELITEM>();
            TextAsset ta = Resources.Load<TextAsset>("Hosts/" + hostType);
            if (ta != null)
            {
                JSONObject jo = new JSONObject(ta.text);
                Parse(jo);
                // The asset is unloaded once parsed, because the items keep their own parsed
                // values.
                Resources.UnloadAsset(ta);
            }

            ShadowDebug.Log(hostType + "::instantiated = 1; " +
                            itemType + "::added = " + _dictionary.Count + ";");
        }

        public static TMODELHOST instance
        {
            get
            {
                if (_instance == null) _instance = new TMODELHOST();
                return _instance;
            }
        }
        public string hostType { get; private set; }
        public string itemType { get; private set; }

        protected virtual void Parse(JSONObject jo)
        {
            // A resource whose root is not a JSON object yields an empty host.
            if (jo.type != JSONObject.Type.OBJECT) return;

            for (int i = 0; i < jo.list.Count; i++)
            {
                // The JSON object can repeat a key, so each repeated item field becomes its own
                // item. Fields with other names are skipped.
                if (jo.keys[i] == itemType)
                {
                    TMODELITEM item = new TMODELITEM();
                    item.FromJSON(jo.list[i]);
                    _dictionary.Add(item.ID, item);
                }
            }
        }
        protected virtual string Write()
        {
            JSONObject jo = new JSONObject(JSONObject.Type.OBJECT);

            foreach (TMODELITEM item in valueCollection)
            {
                // Every item is written under the same repeated key, which is the shape Parse
                // reads.
                jo.AddField(itemType, item.ToJSON());
            }

            jo.Bake();
            return jo.Print(true);
        }
        public Dictionary<string, TMODELITEM>.ValueCollection valueCollection { get { return _dictionary.Values; } }
        public Dictionary<string, TMODELITEM>.KeyCollection keyCollection { get { return _dictionary.Keys; } }
        public TMODELITEM GetItem(string ID)
        {
            // Unknown IDs return null, which every caller here checks.
            if (_dictionary.ContainsKey(ID)) return _dictionary[ID];
            return null;
        }
    }
}
