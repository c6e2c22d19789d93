using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The goodies (furniture) the game knows, by id.
/// </summary>
public class GoodieManager : MonoBehaviour
{
	public static GoodieManager Instance;

	public List<Goodie> goodies = new List<Goodie>();

	void Awake()
	{
		Instance = this;
	}

	public Goodie GetGoodie(string id)
	{
		return goodies.Find(X => X.name == id);
	}
}
