// Stand-in for the NGUI UI toolkit's NGUITools helpers.
using UnityEngine;

public static class NGUITools
{
	// A copy of the prefab, or a new empty object, placed at the parent's origin.
	public static GameObject AddChild(GameObject parent, GameObject prefab = null)
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	public static T AddMissingComponent<T>(GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		return comp != null ? comp : go.AddComponent<T>();
	}

	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}
}
