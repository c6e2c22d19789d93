/*
 * Plays one slice of a multi-strike chain animation each time the caster's selected skill reports
 * damage, and keeps the sprite transparent between strikes. DoCustomStuff subscribes PlayAttack to
 * DamageDealt and polls until every strike has played or the target's hpTarget reaches zero. It
 * then unsubscribes and destroys the effect object.
 */
using System.Collections;
using UnityEngine;
public class ShadowChain_CustomAnimationEffect : MonoBehaviour, ICustomAnimationEffect
{
    private int _dealtStrikes;
    private UISpriteAnimation _animation;
    private Skill _skill;
    [SerializeField] private float _fadeTime = 0.1f;
    [SerializeField] private int _framesPerStrike = 4;
    [SerializeField] private float _damageDelay = 0.2f;

    IEnumerator ICustomAnimationEffect.DoCustomStuff(Character target, Effect effect, Character caster)
    {
        _skill = caster.SelectedSkill;
        _skill.CallbackDamageDelay = _damageDelay;
        _skill.DamageDealt += PlayAttack;
        _animation = GetComponent<UISpriteAnimation>();
        TweenAlpha.Begin(_animation.gameObject, 0f, 0f, 0f);
        // The strike count is one plus the ExtraAttack child skill's value at the current level,
        // with level 1 reading index 0. A value of 2 gives 3 strikes.
        var strikes = 1 + (int)_skill.childskills.Find(x => x.skill == SkillsEnum.ExtraAttack).skillLevelValues[_skill.Level - 1];
        while (_dealtStrikes < strikes && target.hpTarget > 0)
        {
            yield return new WaitForSeconds(_damageDelay);
        }
        _skill.DamageDealt -= PlayAttack;
        Destroy(effect.gameObject);
    }

    private IEnumerator AttackAnimation()
    {
        TweenAlpha.Begin(_animation.gameObject, 0f, 1f, 0f);
        _animation.ResetToBeginning();
        // Each strike jumps to its own block of frames: with 4 frames per strike, the second
        // strike starts from frame 3.
        _animation.CurrentFrame = _framesPerStrike * _dealtStrikes - 1;
        yield return new WaitForSeconds(_framesPerStrike * (1f / _animation.framesPerSecond));
        TweenAlpha.Begin(_animation.gameObject, _fadeTime, 0f, 0f);
        // The counter rises only after the strike's frames finish, so the loop in DoCustomStuff
        // waits for the last strike to play.
        _dealtStrikes++;
    }

    private void PlayAttack()
    {
        StartCoroutine(AttackAnimation());
    }
}
