/*
 * A MonoBehaviour with no members, so attaching it to an object adds no behaviour.
 */
using UnityEngine;

public class StartUp : MonoBehaviour
{

}
