/*
 * Declares a coroutine hook for custom animation effects that receives the target, the effect and
 * the caster.
 */
using UnityEngine;
using System.Collections;

public interface ICustomAnimationEffect
{
	IEnumerator DoCustomStuff(Character target, Effect effect, Character caster);
}
