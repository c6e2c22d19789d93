using UnityEngine;

public class Effect : MonoBehaviour
{
	public Vector3 offset;
	public bool MarkedAsCanDestroy;
}
