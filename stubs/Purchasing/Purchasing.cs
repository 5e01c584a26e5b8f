// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that knows the registered products and answers every purchase as not paid (cancelled), except one a test marked paid.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { UserCancelled }
	public enum InitializationFailureReason { }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class MacAppStore { public const string Name = "MacAppStore"; }

	/// <summary>Store-specific product ids, keyed by store name.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> ids = new Dictionary<string, string>();
		public void Add(string id, params string[] stores) { foreach (string store in stores) ids[store] = id; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public ProductType type { get; private set; }
		public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
	}

	/// <summary>No store answered, so there is no price: 0 and empty strings.</summary>
	public class ProductMetadata
	{
		public string localizedPriceString { get { return ""; } }
		public decimal localizedPrice { get { return 0m; } }
		public string isoCurrencyCode { get { return ""; } }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get { return true; } }
		/// <summary>Null until a purchase went through.</summary>
		public string receipt { get; internal set; }
		internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(); }
	}

	public class ProductCollection
	{
		readonly List<Product> products;
		internal ProductCollection(List<Product> products) { this.products = products; }
		/// <summary>In the order the builder registered them.</summary>
		public Product[] all { get { return products.ToArray(); } }
		public Product WithID(string id) { return products.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		static readonly HashSet<string> paid = new HashSet<string>();

		public static StandardPurchasingModule Instance() { return instance; }

		/// <summary>Test hook only: the next InitiatePurchase of this product id goes through with a receipt.</summary>
		public static void TestMarkPaid(string productId) { paid.Add(productId); }
		internal static bool TakePaid(string productId) { return paid.Remove(productId); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new Product(new ProductDefinition(id, type)));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new StandInStore(listener, new ProductCollection(new List<Product>(builder.products)));
			listener.OnInitialized(store, store);
		}
	}

	class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		static int transactions;
		readonly IStoreListener listener;
		public ProductCollection products { get; private set; }

		public StandInStore(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

		public void InitiatePurchase(Product product)
		{
			if (!StandardPurchasingModule.TakePaid(product.definition.id))
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
				return;
			}
			// Unity IAP receipt shape; the payload is shaped like Google Play's, with an order id.
			string order = "TEST." + (++transactions);
			string payload = JsonConvert.SerializeObject(new { json = JsonConvert.SerializeObject(new { orderId = order, productId = product.definition.id }), signature = "" });
			product.receipt = JsonConvert.SerializeObject(new { Store = "fake", TransactionID = order, Payload = payload });
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		// Nothing is held back by this store, so there is nothing to release.
		public void ConfirmPendingPurchase(Product product) { }

		public T GetExtension<T>() { return this is T ? (T)(object)this : default(T); }

		// Nothing was bought, so nothing comes back; the restore itself succeeds.
		public void RestoreTransactions(Action<bool> callback) { if (callback != null) callback(true); }
	}
}
