// Stand-in for Unity IAP's configuration (UnityEngine.Purchasing, not available here): the
// purchasing module, the builder that collects the product catalogue, per-store ids and the store
// names.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule _instance;

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            if (_instance == null) _instance = new StandardPurchasingModule();
            return _instance;
        }
    }

    // Product ids per store name, filled by collection initialisers: { id, storeName }.
    public class IDs : IEnumerable
    {
        private readonly Dictionary<string, string> _ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) _ids[store] = id;
        }

        // The id for that store, or null.
        internal string Get(string store)
        {
            string id;
            return _ids.TryGetValue(store, out id) ? id : null;
        }

        IEnumerator IEnumerable.GetEnumerator() { return _ids.GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal class Entry
        {
            public string id;
            public IDs storeIDs;
        }

        // Nothing checks receipts here, so the public key it is given is not kept.
        private class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            public void SetPublicKey(string key) { }
        }

        internal readonly List<Entry> entries = new List<Entry>();
        private readonly GooglePlayConfiguration _googlePlay = new GooglePlayConfiguration();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            entries.Add(new Entry { id = id, storeIDs = storeIDs });
            return this;
        }

        // The configuration of that kind, or null for a store configuration not kept here.
        public T Configure<T>() where T : IStoreConfiguration
        {
            return _googlePlay is T ? (T)(object)_googlePlay : default(T);
        }
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class MacAppStore { public const string Name = "MacAppStore"; }
    public static class WinRT { public const string Name = "WinRT"; }
    public static class AmazonApps { public const string Name = "AmazonAppStore"; }
    public static class FacebookStores { public const string Name = "FacebookStore"; }
    public static class SamsungApps { public const string Name = "SamsungApps"; }
    public static class FakeStore { public const string Name = "fake"; }
}
