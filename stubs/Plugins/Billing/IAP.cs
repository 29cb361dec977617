// Stands in for the publisher's in-app billing SDK (IAP and its result, SKU and purchase types): every purchase answers unpaid; only a test's own call to IAP.PayNextPurchase makes one paid.
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace NetmarbleS.IAP
{
	public enum StoreType { None, GooglePlay, TStore, Olleh, NStore, MarbleStore }

	public static class ResultCode
	{
		// The caller's 6105 "no Activity context" answer is the sum of these two.
		public const int MARKET_ERROR = 6100;
		public const int NO_SUPPORTED_API = 5;
	}

	public delegate void OnCreateIAPDelegate(IAPResult result);
	public delegate void OnInitializeDelegate(IAPResult result);
	public delegate void OnSkuDelegate(IAPResult result, List<IAPSku> skuList);
	public delegate void OnPurchaseDelegate(IAPResult result, Purchase purchase);
	public delegate void OnGetRemainTransactionsDeleate(IAPResult result, List<Purchase> purchases);
	public delegate void OnConsumeItemsDelegate(IAPResult result);

	public class IAPResult
	{
		readonly int response;
		readonly string message;

		internal IAPResult(int response, string message) { this.response = response; this.message = message; }
		internal static readonly IAPResult Success = new IAPResult(0, "Success");

		public bool isSuccess() { return response == 0; }
		public int getResponse() { return response; }
		public string getMessage() { return message; }
	}

	public class IAPSku
	{
		readonly string itemId, amount, currencySymbol;

		public IAPSku(IAPSku sku) { itemId = sku.itemId; amount = sku.amount; currencySymbol = sku.currencySymbol; }

		public string getItemId() { return itemId; }
		public string getAmount() { return amount; }
		public string getCurrencySymbol() { return currencySymbol; }
	}

	public class SkuData
	{
		public SkuData(string storeType, string gameCode) { }
	}

	/// <summary>What the game server's registration reply hands to the store before a purchase.</summary>
	public class PurchaseData
	{
		static long s_lastTransactionId;
		string userKey, userType, data, countryCode;
		long transactionId;

		/// <summary>The store opens a new transaction for each registration.</summary>
		public void setData(string userKey, string userType, string data)
		{
			this.userKey = userKey;
			this.userType = userType;
			this.data = data;
			transactionId = ++s_lastTransactionId;
		}

		public void setCountryCode(string countryCode) { this.countryCode = countryCode; }
		public void clear() { userKey = userType = data = countryCode = null; transactionId = 0; }
		public long getTransactionId() { return transactionId; }
		public string getApplicationId() { return string.Empty; }

		public string toJSONString()
		{
			JsonWriter w = new JsonWriter();
			w.WriteObjectStart();
			w.WritePropertyName("userKey"); w.Write(userKey);
			w.WritePropertyName("userType"); w.Write(userType);
			w.WritePropertyName("data"); w.Write(data);
			w.WritePropertyName("countryCode"); w.Write(countryCode);
			w.WritePropertyName("transactionId"); w.Write(transactionId);
			w.WriteObjectEnd();
			return w.ToString();
		}
	}

	public class Purchase
	{
		readonly string productId, transactionIdOnMarket;
		readonly long transactionId;

		internal Purchase(string productId, long transactionId)
		{
			this.productId = productId;
			this.transactionId = transactionId;
			transactionIdOnMarket = "TEST." + transactionId;
		}

		public string getProductId() { return productId; }
		public long getTransactionId() { return transactionId; }
		public string getTransactionIdOnMarket() { return transactionIdOnMarket; }

		public void toJSONWriter(ref JsonWriter writer)
		{
			writer.WriteObjectStart();
			writer.WritePropertyName("productId"); writer.Write(productId);
			writer.WritePropertyName("transactionId"); writer.Write(transactionId);
			writer.WritePropertyName("transactionIdOnMarket"); writer.Write(transactionIdOnMarket);
			writer.WriteObjectEnd();
		}

		public string toJSONString()
		{
			JsonWriter w = new JsonWriter();
			toJSONWriter(ref w);
			return w.ToString();
		}
	}

	public class RemainData
	{
		readonly List<Purchase> purchases;
		public RemainData(List<Purchase> purchases) { this.purchases = purchases; }
		public List<Purchase> getRemainData() { return purchases; }
	}

	/// <summary>The purchases handed over that the store still holds unconsumed.</summary>
	public class ConsumeData
	{
		readonly List<Purchase> purchases;

		public ConsumeData(List<Purchase> purchases, bool isPurchase, string serverResponse)
		{
			this.purchases = purchases.FindAll(p => IAP.s_unconsumed.Contains(p));
		}

		public List<Purchase> getConsumeData() { return purchases; }
	}

	public static class IAP
	{
		static string s_payNextProductId;
		internal static readonly List<Purchase> s_unconsumed = new List<Purchase>();

		/// <summary>For tests only: the next purchase answers paid for this product and stays unconsumed until consumeItems.</summary>
		public static void PayNextPurchase(string productId) { s_payNextProductId = productId; }

		public static void createIAP(StoreType storeType, bool isDebuggable, OnCreateIAPDelegate callback) { callback(IAPResult.Success); }
		public static void initialize(string applicationId, OnInitializeDelegate callback) { callback(IAPResult.Success); }

		/// <summary>The stand-in store lists no products, so prices come from the game's tables.</summary>
		public static void skuList(SkuData skuData, OnSkuDelegate callback) { callback(IAPResult.Success, new List<IAPSku>()); }

		public static void getRemainTransactions(OnGetRemainTransactionsDeleate callback) { callback(IAPResult.Success, new List<Purchase>(s_unconsumed)); }

		public static void purchase(PurchaseData purchaseData, OnPurchaseDelegate callback) { purchase(purchaseData.toJSONString(), purchaseData.getTransactionId(), callback); }

		// The store sheet takes the app's focus while it is up and gives it back when it closes, paid or not.
		public static void purchase(string purchaseInfo, long transactionId, OnPurchaseDelegate callback)
		{
			EngineLoop.SetApplicationFocus(false);
			EngineLoop.SetApplicationFocus(true);
			string productId = s_payNextProductId;
			s_payNextProductId = null;
			if (productId == null)
			{
				callback(new IAPResult(ResultCode.MARKET_ERROR, "Not paid"), null);
				return;
			}
			Purchase p = new Purchase(productId, transactionId);
			s_unconsumed.Add(p);
			callback(IAPResult.Success, p);
		}

		public static void consumeItems(List<Purchase> purchases, OnConsumeItemsDelegate callback)
		{
			s_unconsumed.RemoveAll(purchases.Contains);
			callback(IAPResult.Success);
		}
	}
}
