using UnityEngine;

/// <summary>
/// A state such as poisoned or stunned that a terrain effect inflicts.
/// </summary>
public class Condition : MonoBehaviour
{
}
