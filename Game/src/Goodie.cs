/*
 * A Unity component with no members; ItemStatsDisplay uses its object name as both its sprite and
 * its text key.
 */
using UnityEngine;

public class Goodie : MonoBehaviour
{
}
