// Stand-in for Unity IAP (UnityEngine.Purchasing): the store the game buys its packages from.
// Billing is not rebuilt: the store ANSWERS UNPAID. Every purchase fails (PaymentDeclined) unless a test's
// own code sets TestStore.PurchasesSucceed = true. Nothing else (start-up, setting, environment, date)
// changes that answer. Results are given at once; every purchase asked for is recorded and printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	/// <summary>The one switch of the billing stand-in, for tests only. Off (every purchase fails) unless a test sets it.</summary>
	public static class TestStore
	{
		/// <summary>true: a purchase that the game starts completes as paid. Default false: unpaid.</summary>
		public static bool PurchasesSucceed { get; set; }

		/// <summary>Product ids of every purchase started, in order.</summary>
		public static readonly List<string> PurchaseRequests = new List<string>();
	}

	public enum ProductType { NonConsumable }

	public enum InitializationFailureReason { NoProductsAvailable }

	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

	public enum PurchaseProcessingResult { Complete }

	public interface IPurchasingModule { }

	public sealed class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		StandardPurchasingModule() { }
		public static StandardPurchasingModule Instance() => instance;
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
		public string id { get; private set; }
		internal ProductType type { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition) { this.definition = definition; }
		public ProductDefinition definition { get; private set; }
		/// <summary>The store's receipt once paid.</summary>
		internal string receipt { get; set; }
	}

	public class ProductCollection
	{
		readonly List<Product> all;
		internal ProductCollection(IEnumerable<Product> products) { all = products.ToList(); }
		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		ConfigurationBuilder() { }
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (!products.Any(p => p.id == id)) products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
		public Product purchasedProduct { get; private set; }
	}

	public interface IExtensionProvider { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public static class UnityPurchasing
	{
		/// <summary>Connects to the store; the listener is told at once.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
			{
				Console.WriteLine("[IAP] initialize failed: no products");
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			Console.WriteLine("[IAP] initialized: " + string.Join(", ", builder.products.Select(p => p.id)));
			listener.OnInitialized(new StoreController(listener, builder.products), new ExtensionProvider());
		}

		sealed class ExtensionProvider : IExtensionProvider { }

		sealed class StoreController : IStoreController
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; private set; }

			public StoreController(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
			{
				this.listener = listener;
				products = new ProductCollection(definitions.Select(d => new Product(d)));
			}

			public void InitiatePurchase(Product product)
			{
				string id = product?.definition.id;
				TestStore.PurchaseRequests.Add(id);
				if (product == null || products.WithID(id) != product)
				{
					Console.WriteLine("[IAP] purchase " + id + ": product unavailable");
					listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				if (!TestStore.PurchasesSucceed)
				{
					Console.WriteLine("[IAP] purchase " + id + ": not paid (billing is not rebuilt)");
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"ProductId\":\"" + id + "\"}";
				Console.WriteLine("[IAP] purchase " + id + ": paid (test store)");
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
		}
	}
}
