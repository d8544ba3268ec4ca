// Stand-in for the app store's billing service. The store can't be reached here, so every purchase
// ends unpaid: its item is queued as updated and stays not bought. Only a test's own call to
// MarkBoughtForTest makes an item bought.
using System;
using System.Collections.Generic;

public static class Billing
{
	static HashSet<string> sBought = new HashSet<string>();
	static Queue<string> sUpdated = new Queue<string>();

	public static bool IsSupported() { return true; }

	public static void Purchase(string itemId)
	{
		Console.WriteLine("billing: purchase of " + itemId + " not paid");
		sUpdated.Enqueue(itemId);
	}

	/// <summary>Queues each bought item as updated.</summary>
	public static void Restore()
	{
		Console.WriteLine("billing: restore");
		foreach (string itemId in sBought)
			sUpdated.Enqueue(itemId);
	}

	public static bool IsBought(string itemId) { return sBought.Contains(itemId); }

	public static bool HasUpdatedItem() { return sUpdated.Count > 0; }

	public static string PopUpdatedItem() { return sUpdated.Dequeue(); }

	/// <summary>For tests only: the item is bought and queued as updated.</summary>
	public static void MarkBoughtForTest(string itemId)
	{
		sBought.Add(itemId);
		sUpdated.Enqueue(itemId);
	}

	/// <summary>For tests: nothing bought, nothing queued.</summary>
	public static void Reset()
	{
		sBought.Clear();
		sUpdated.Clear();
	}
}
