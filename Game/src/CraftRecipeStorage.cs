using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every crafting recipe of the game.
/// </summary>
public class CraftRecipeStorage : MonoBehaviour
{
	public static CraftRecipeStorage Instance;

	public List<CraftRecipe> recipes = new List<CraftRecipe>();

	void Awake()
	{
		Instance = this;
	}

	public ICraftRecipe GetRecipeWithId(string id)
	{
		return recipes.Find(X => X.Id == id);
	}
}
