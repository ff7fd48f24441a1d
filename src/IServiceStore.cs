/*
 * Abstract in-app store service, plus a receipt buffer persisted in PlayerPrefs. The buffer keeps
 * one key that holds a JSON list of transaction IDs and one key per ID that holds its receipt, and
 * mirrors both in memory. Add and Rem change memory first and then call Set to rewrite storage.
 * The events report purchases, processing progress and each initialized product;
 * Command_InitializedProducts consumes the last one.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;

namespace MiroLor
{
    public abstract class IServiceStore : Model
    {
        /// <summary>
        /// JsonUtility serializes objects rather than bare lists, so the IDs are kept in a field of
        /// this class.
        /// </summary>
        public class BufferTransactionIDs
        {
            public List<string> list;
            public BufferTransactionIDs()
            {
                list = new List<string>();
            }
        }
        public class BufferReceiptes
        {
            private BufferTransactionIDs _transactionIDs;
            /// <summary>
            /// Maps each transaction ID to its receipt. Its keys match the ID list after loading
            /// and after each Add or Rem.
            /// </summary>
            private Dictionary<string, string> _purchases;

            public BufferReceiptes()
            {
                _transactionIDs = new BufferTransactionIDs();
                _purchases = new Dictionary<string, string>();

                // Reads the saved ID list back into the existing wrapper.
                string json = PlayerPrefs.GetString("ServiceStore.TransactionIDs");
                JsonUtility.FromJsonOverwrite(json, _transactionIDs);

                // Loops over a copy because IDs without a receipt are removed from the list inside
                // the loop.
                foreach (string transactionID in new List<string>(_transactionIDs.list))
                {
                    string receipt = PlayerPrefs.GetString("ServiceStore.TransactionIDs." + transactionID, string.Empty);
                    if (!string.IsNullOrEmpty(receipt))
                    {
                        _purchases.Add(transactionID, receipt);
                    }
                    else
                    {
                        // An ID whose receipt key is missing or empty is dropped from memory and
                        // its key is deleted. The stored list still holds it until the next Set.
                        _transactionIDs.list.Remove(transactionID);
                        PlayerPrefs.DeleteKey("ServiceStore.TransactionIDs." + transactionID);
                    }
                }
            }
            public void Add(string newTransactionID, string newReceipt)
            {
                // A known transaction ID is ignored, so the same purchase delivered twice is
                // stored only once.
                if (_purchases.ContainsKey(newTransactionID)) return;

                _transactionIDs.list.Add(newTransactionID);
                _purchases.Add(newTransactionID, newReceipt);
                // Rewrites the whole list and every receipt, not only the new one.
                Set();
            }
            public void Rem(string oldTransactionID)
            {
                if (!_purchases.ContainsKey(oldTransactionID)) return;

                _transactionIDs.list.Remove(oldTransactionID);
                _purchases.Remove(oldTransactionID);
                // The receipt key is deleted here because Set only visits IDs that are still in
                // the list.
                PlayerPrefs.DeleteKey("ServiceStore.TransactionIDs." + oldTransactionID);
                Set();
            }
            /// <summary>
            /// Writes the JSON ID list, then the receipt of each listed ID. It deletes the key of
            /// any listed ID that has no receipt.
            /// </summary>
            public void Set()
            {
                string json = JsonUtility.ToJson(_transactionIDs);
                PlayerPrefs.SetString("ServiceStore.TransactionIDs", json);

                foreach (string transactionID in _transactionIDs.list)
                {
                    if (_purchases.ContainsKey(transactionID))
                        PlayerPrefs.SetString("ServiceStore.TransactionIDs." + transactionID, _purchases[transactionID]);
                    else
                        PlayerPrefs.DeleteKey("ServiceStore.TransactionIDs." + transactionID);
                }
            }
            /// <summary>
            /// Returns a live view of the receipts, so it reflects later Add and Rem calls.
            /// </summary>
            public Dictionary<string, string>.ValueCollection Get()
            {
                return _purchases.Values;
            }
        }

        public Action<string, bool> onPurchaseProduct;
        public Action<int, int> onPurchaseProcessingComplete;
        public Action<Product> onInitializedProducts;
        public BufferReceiptes bufferReceiptes;

        public bool isConfigurated { get; protected set; }
        public bool isInitialized { get; protected set; }

        public abstract void Initialize(Dictionary<string, ModelItem_Product>.ValueCollection products);
        public abstract void Buy(ModelItem_Product product);
        public abstract void RestoreProducts();
        public abstract void UpdateBufferReceiptes();
    }
}
