using UnityEngine;

/// <summary>
/// A lasting bonus or malus a terrain effect puts on the characters.
/// </summary>
public class Buff : MonoBehaviour
{
}
