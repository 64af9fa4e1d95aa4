// Stands in for Unity IAP (UnityEngine.Purchasing) and the store's billing service behind it. The store
// answers unpaid: a purchase fails and a restore finds nothing. Only a test's own call to
// StandInStore.MarkPaidForTest may mark a product paid; then buying it succeeds and a restore returns it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; }
        public ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        internal Product(string id) { definition = new ProductDefinition(id); }
    }

    /// <summary>Buys products. The result comes back through the callback before the call returns.</summary>
    public interface IStoreController
    {
        void InitiatePurchase(string productId, Action<Product, bool> onFinished);
    }

    /// <summary>Store extensions: restoring earlier purchases. The callback gets success and the products restored.</summary>
    public interface IExtensionProvider
    {
        void RestoreTransactions(Action<bool, Product[]> onFinished);
    }

    /// <summary>The billing service.</summary>
    public static class StandInStore
    {
        static readonly HashSet<string> sPaid = new HashSet<string>();
        static readonly Store sStore = new Store();

        /// <summary>Connects to the store; calls back at once with its controller and extensions.</summary>
        public static void Initialize(Action<IStoreController, IExtensionProvider> onInitialized) { onInitialized?.Invoke(sStore, sStore); }

        /// <summary>Test only: marks a product paid (or, with paid false, unpaid again). Nothing else in the product calls this.</summary>
        public static void MarkPaidForTest(string productId, bool paid = true) { if (paid) sPaid.Add(productId); else sPaid.Remove(productId); }

        class Store : IStoreController, IExtensionProvider
        {
            public void InitiatePurchase(string productId, Action<Product, bool> onFinished) =>
                onFinished?.Invoke(new Product(productId), sPaid.Contains(productId));

            public void RestoreTransactions(Action<bool, Product[]> onFinished) =>
                onFinished?.Invoke(true, sPaid.Select(id => new Product(id)).ToArray());
        }
    }
}
