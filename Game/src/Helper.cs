using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide constants and flags, and the extension methods the screens use on engine objects.
/// </summary>
public static class Helper
{
	// The sprite of an empty slot or icon.
	public const string EmptySprite = "empty";

	public static bool PurchaseStarted;

	// When the expansion reminder was last shown, in PlayerPrefs.
	public const string LastExpPopupKey = "lastExpPopup";

	/// <summary>
	/// Shows the reminder of the expansions and notes when it was shown.
	/// </summary>
	public static void RemindForDlc()
	{
		PopupAlert.Show(new Popup.AlertOptions().Title(Language.Get("Dlc_Reminder_Title", "Interface")).Message(Language.Get("Dlc_Reminder_Message", "Interface")));
		PlayerPrefs.SetString(LastExpPopupKey, System.DateTime.UtcNow.ToString("o"));
		PlayerPrefs.Save();
	}

	public static void ResetLastExpPopup()
	{
		PlayerPrefs.DeleteKey(LastExpPopupKey);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A copy of the prefab under parent at localPosition, returned as its component T.
	/// </summary>
	public static T Instantiate<T>(this GameObject prefab, Transform parent, Vector3 localPosition) where T : Component
	{
		GameObject go = Object.Instantiate(prefab, parent);
		go.transform.localPosition = localPosition;
		return go.GetComponent<T>();
	}

	public static void DestroyAllChildren(this Transform transform)
	{
		// Detached first, as the toolkit does, so a rebuild in the same frame no longer finds them.
		foreach (Transform child in transform)
		{
			child.parent = null;
			Object.Destroy(child.gameObject);
		}
	}

	public static void SetParentKeepingLocalScale(this Transform transform, Transform parent)
	{
		Vector3 scale = transform.localScale;
		transform.parent = parent;
		transform.localScale = scale;
	}

	public static void SetLocalX(this Transform transform, float x)
	{
		transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
	}

	public static void SetLocalY(this Transform transform, float y)
	{
		transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
	}

	/// <summary>
	/// 1500 as "1.5K", 2000000 as "2M".
	/// </summary>
	public static string NumberToHuman(int number)
	{
		if (number >= 1000000)
			return (number / 1000000f).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "M";
		if (number >= 1000)
			return (number / 1000f).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "K";
		return number.ToString();
	}

	public static T GetRandomItem<T>(this List<T> list)
	{
		return list[Random.Range(0, list.Count)];
	}

	public static void AddOrIncrement<T>(this Dictionary<T, int> dict, T key, int amount)
	{
		int held;
		dict.TryGetValue(key, out held);
		dict[key] = held + amount;
	}

	// The desktop builds run on Steam.
	public static PlatformHelper GetPlatform()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.IPhonePlayer: return PlatformHelper.iOS;
			case RuntimePlatform.Android: return PlatformHelper.GooglePlay;
			default: return PlatformHelper.Steam;
		}
	}
}
