/*
 * Routes the battle manager's ResurrectCharacter event to the rise animation from the moment the
 * effect starts. The handler is removed when this component is disabled.
 */
using System.Collections;
using UnityEngine;

public class Undying_CustomAnimationEffect : MonoBehaviour, ICustomAnimationEffect
{
    [SerializeField] private Undying_Rise _riseAnimation;

    IEnumerator ICustomAnimationEffect.DoCustomStuff(Character target, Effect effect, Character caster)
    {
        BattleManager.Instance.ResurrectCharacter += _riseAnimation.RaiseCharacter;
        yield break;
    }

    private void OnDisable()
    {
        BattleManager.Instance.ResurrectCharacter -= _riseAnimation.RaiseCharacter;
    }
}
