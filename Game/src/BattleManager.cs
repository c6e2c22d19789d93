using System;
using UnityEngine;

public class BattleManager : MonoBehaviour
{
	public static BattleManager Instance;

	/// <summary>
	/// Raised with each character the battle brings back to life.
	/// </summary>
	public event Action<Character> ResurrectCharacter = delegate { };

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Tells the listeners that the character is brought back to life.
	/// </summary>
	public void OnResurrectCharacter(Character character)
	{
		ResurrectCharacter(character);
	}
}
