/*
 * Waits stopAnimationTime, removes the sprite animation and shows a fixed sprite, then waits
 * delayBeforeFade and fades it out over fadeTime.
 */
using System.Collections;
using UnityEngine;

public class StopAnimationSetSpriteAndFade_CustomAnimationEffect : MonoBehaviour
{
    public float stopAnimationTime;
    public string spriteToSet;

    public float delayBeforeFade;
    public float fadeTime;
    public bool fadeSpriteToBlack;

    void Start()
    {
        StartCoroutine(CustomEffect());
    }

    IEnumerator CustomEffect()
    {
        yield return new WaitForSeconds(stopAnimationTime);
        // Removing the animation component stops it from overwriting the spriteName set on the
        // next line.
        Destroy(GetComponent<UISpriteAnimation>());
        GetComponent<UISprite>().spriteName = spriteToSet;
        if (fadeSpriteToBlack)
        {
            // The sprite is darkened to half grey first, so the later colour tween runs from grey
            // to black. Without fadeSpriteToBlack, the sprite's alpha is tweened to zero instead.
            GetComponent<UISprite>().color = new Color(0.5f, 0.5f, 0.5f);
        }
        yield return new WaitForSeconds(delayBeforeFade);

        if (fadeSpriteToBlack)
        {
            TweenColor.Begin(gameObject, fadeTime, new Color(0f, 0f, 0f));
        }
        else
        {
            TweenAlpha.Begin(gameObject, fadeTime, 0f, 0f);
        }

    }
}
