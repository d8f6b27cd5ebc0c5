// Stand-in for the FennefenStoreKit store plugin (App Store / Google Play billing). As the native plugin does, it
// answers by message to the listener object named in Setup (DidFinishedCheckProduct, DidFinishedInAppPurchase /
// DidFailedInAppPurchase). Its catalogue holds the products the host or a test lists with SetProductPrice; a
// product the game adds is on sale, at that price, when the catalogue has it. The store answers unpaid:
// every purchase ends as cancelled by the user ("SKErrorPaymentCancelled"), unless a test's own call has set it paid
// (SetPaid(true)); then the purchase goes through and its notice "platform,product,transaction,signature,receipt"
// (a Google Play style receipt, signed by its SHA-256 digest in base64) goes to the listener for the game's server
// to check. A purchase stays unfinished until FinishBuy, and Setup hands unfinished ones over again.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class FennefenStoreKit
{
	static string listener;
	static readonly List<string> products = new List<string>();
	static readonly Dictionary<string, int> catalogue = new Dictionary<string, int>();
	static readonly Dictionary<string, string> unfinished = new Dictionary<string, string>();
	static bool paid;
	static int orders;

	public static void SetProductPrice(string productId, int price)
	{
		catalogue[productId] = price;
	}

	public static void SetPaid(bool value)
	{
		paid = value;
	}

	public static void Setup(string appKey, string listenerName)
	{
		listener = listenerName;
		products.Clear();
		foreach (string notice in new List<string>(unfinished.Values))
		{
			Send("DidFinishedInAppPurchase", notice);
		}
	}

	public static void AddProduct(string productId)
	{
		if (!products.Contains(productId))
		{
			products.Add(productId);
		}
	}

	public static void RequestCheckProduct()
	{
		Send("DidFinishedCheckProduct", string.Join(",", products.FindAll(IsProductEnable)));
	}

	public static bool IsProductEnable(string productId)
	{
		return products.Contains(productId) && catalogue.ContainsKey(productId);
	}

	public static int GetProductPrice(string productId)
	{
		return IsProductEnable(productId) ? catalogue[productId] : 0;
	}

	// Purchases are allowed on this device; they are refused one by one, in Buy.
	public static bool CanPurchase()
	{
		return true;
	}

	public static void Buy(string productId)
	{
		if (!paid || !IsProductEnable(productId))
		{
			Send("DidFailedInAppPurchase", paid ? "SKErrorPaymentInvalid" : "SKErrorPaymentCancelled");
			return;
		}
		string key = "GPA.0000-" + (++orders).ToString("D4");
		string receipt = "{\"orderId\":\"" + key + "\",\"productId\":\"" + productId + "\",\"purchaseTime\":"
			+ DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ",\"purchaseState\":0,\"purchaseToken\":\"" + key + "\"}";
		// Google Play signs a receipt with its RSA key, but this signature is only the receipt's
		// digest, so a check against Google's public key rejects it.
		string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(receipt)));
		string platform = Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
		unfinished[key] = platform + "," + productId + "," + key + "," + signature + "," + receipt;
		Send("DidFinishedInAppPurchase", unfinished[key]);
	}

	public static void FinishBuy(string transactionKey)
	{
		unfinished.Remove(transactionKey);
	}

	static void Send(string method, string info)
	{
		GameObject target = GameObject.Find(listener ?? string.Empty);
		if (target != null)
		{
			target.SendMessage(method, info);
		}
	}
}
