// Stand-in for the platform app store billing: prices from store-catalog.txt beside this assembly; a purchase is paid only when Paid is set.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class AppStore
{
	public static bool Paid;

	static Dictionary<string, string> prices = new Dictionary<string, string>();

	public static void Initialize(IEnumerable<string> productIds, Action<bool> onReady)
	{
		Dictionary<string, string> catalog = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(Path.Combine(Path.GetDirectoryName(typeof(AppStore).Assembly.Location), "store-catalog.txt")))
		{
			string[] cols = line.Split('\t');
			if (cols.Length == 2) catalog[cols[0]] = cols[1];
		}
		prices.Clear();
		foreach (string id in productIds)
			if (catalog.ContainsKey(id)) prices[id] = catalog[id];
		Debug.Log("AppStore: " + prices.Count + " products available");
		onReady(prices.Count > 0);
	}

	public static string GetLocalizedPrice(string productId)
	{
		string price;
		prices.TryGetValue(productId, out price);
		return price;
	}

	public static void Purchase(string productId, Action<bool, string> onResult)
	{
		bool paid = Paid && prices.ContainsKey(productId);
		Debug.Log("AppStore: purchase " + productId + (paid ? " paid" : " not paid"));
		onResult(paid, paid ? "{\"Store\":\"AppStore\",\"TransactionID\":\"" + Guid.NewGuid() + "\",\"Payload\":\"" + productId + "\"}" : null);
	}

	public static void Restore(Action<bool> onResult)
	{
		Debug.Log("AppStore: restore " + (Paid ? "done" : "failed"));
		onResult(Paid);
	}
}
