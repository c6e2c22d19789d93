// Stand-in for the Unibill billing plug-in: the catalogue shipped with the game, purchase counts in the
// storage it is handed, and a store that answers every purchase unpaid unless PaymentAccepted is set.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem;
}

public static class Unibiller
{
	// Runs the store's answers on later frames.
	class Host : MonoBehaviour
	{
	}

	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseDeferred;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<bool> onTransactionsRestored;

	// Whether the store takes the payments of the purchases that follow; a new session starts unpaid.
	public static bool PaymentAccepted;
	static Uniject.IStorage storage;
	static PurchasableItem[] catalogue = new PurchasableItem[0];
	static MonoBehaviour host;

	public static bool Initialised { get { return host != null; } }
	public static PurchasableItem[] AllConsumablePurchasableItems { get { return catalogue.Where(x => x.PurchaseType == PurchaseType.Consumable).ToArray(); } }

	// A new store session: the catalogue file "unibill_catalogue.txt" ("id type price" lines), no listeners yet.
	public static void Initialise(Uniject.IStorage customStorage)
	{
		storage = customStorage;
		onPurchaseCompleteEvent = null; onPurchaseCancelled = null; onPurchaseDeferred = null; onPurchaseFailed = null; onTransactionsRestored = null;
		PaymentAccepted = false;
		catalogue = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "unibill_catalogue.txt")).Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l => l.Split(' ')).Select(p => new PurchasableItem
		{
			Id = p[0],
			PurchaseType = (PurchaseType)Enum.Parse(typeof(PurchaseType), p[1]),
			priceInLocalCurrency = decimal.Parse(p[2], CultureInfo.InvariantCulture),
			localizedPriceString = "$" + p[2]
		}).ToArray();
		var go = new GameObject("Unibill");
		UnityEngine.Object.DontDestroyOnLoad(go);
		host = go.AddComponent<Host>();
	}

	public static PurchasableItem GetPurchasableItemById(string id)
	{
		return Array.Find(catalogue, x => x.Id == id);
	}

	public static int GetPurchaseCount(string id)
	{
		return storage.GetInt("purchases." + id, 0);
	}

	public static void initiatePurchase(string id, string developerPayload)
	{
		host.StartCoroutine(Answer(GetPurchasableItemById(id)));
	}

	static System.Collections.IEnumerator Answer(PurchasableItem item)
	{
		bool paid = PaymentAccepted;
		yield return null;
		if (!paid)
		{
			if (onPurchaseCancelled != null) onPurchaseCancelled(item);
			yield break;
		}
		storage.SetInt("purchases." + item.Id, GetPurchaseCount(item.Id) + 1);
		if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent { PurchasedItem = item });
	}

	// The store's records are the purchase counts already kept, so the restore succeeds on the next frame.
	public static void restoreTransactions()
	{
		host.StartCoroutine(Restored());
	}

	static System.Collections.IEnumerator Restored()
	{
		yield return null;
		if (onTransactionsRestored != null) onTransactionsRestored(true);
	}
}
