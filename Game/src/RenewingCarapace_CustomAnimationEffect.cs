/*
 * Keeps an effect object pinned to its target character every frame, hides the sprite while the
 * target is feared, and loops the sprite animation between loopStart and loopEnd. DoCustomStuff
 * caches the components and starts UpdatePosition, which runs until the effect object is destroyed
 * or the effect is marked as destroyable.
 */
using UnityEngine;
using System.Collections;

public class RenewingCarapace_CustomAnimationEffect : MonoBehaviour, ICustomAnimationEffect
{
    private UISprite sprite;
    private UISpriteAnimation anim;
    private Character targetCharacter;
    private Effect effect;

    public int loopStart = 4;
    public int loopEnd = 8;

    IEnumerator ICustomAnimationEffect.DoCustomStuff(Character target, Effect effect, Character caster)
    {
        sprite = GetComponent<UISprite>();
        anim = GetComponent<UISpriteAnimation>();
        targetCharacter = target;
        this.effect = effect;
        StartCoroutine(UpdatePosition(effect.gameObject, target.transform, effect.offset));
        yield return 0;
    }

    private IEnumerator UpdatePosition(GameObject go, Transform target, Vector3 offset)
    {
        while (go != null)
        {
            if (sprite.enabled && targetCharacter.isFeared)
            {
                sprite.enabled = false;
            }
            else if (!sprite.enabled && !targetCharacter.isFeared)
            {
                sprite.enabled = true;
            }

            go.transform.position = target.position;
            // The offset is added in local space after the world position is copied from the
            // target.
            go.transform.localPosition += offset;
            yield return null;

            if (effect.MarkedAsCanDestroy)
            {
                break;
            }
            else if (anim.CurrentFrame == loopEnd)
            {
                // Setting the frame one below loopStart lets the next advance land on loopStart:
                // with the defaults, frame 8 is set back to 3.
                anim.CurrentFrame = loopStart - 1;
            }
        }
    }
}
