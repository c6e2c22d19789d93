/*
 * A Unity component whose only state is a race's name.
 */
using UnityEngine;

public class CharacterRace : MonoBehaviour
{
	public string raceName;
}
