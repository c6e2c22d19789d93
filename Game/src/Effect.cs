using UnityEngine;

public class Effect : MonoBehaviour
{
	public Vector3 offset;
	public bool MarkedAsCanDestroy;
	public Character target;
	public Character caster;

	// A shown effect with a custom-animation component runs it on that component.
	void Start()
	{
		ICustomAnimationEffect custom = GetComponent<ICustomAnimationEffect>();
		if (custom != null)
			((MonoBehaviour)custom).StartCoroutine(custom.DoCustomStuff(target, this, caster));
	}
}
