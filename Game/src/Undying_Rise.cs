/*
 * Shows a character rising out of the ground when a resurrection is signalled, then resurrects it
 * or re-shows its sprites and destroys itself. RaiseCharacter ignores calls while a rise is
 * running and destroys the object when given a null character. Otherwise it starts a coroutine
 * that hides the real character, slides an idle-frame copy up with a horizontal shake, and fades
 * out.
 */
using System.Collections;
using UnityEngine;

public class Undying_Rise : MonoBehaviour
{
    [SerializeField] private GameObject _go;
    [SerializeField] private UISprite _sprite;
    /// <summary>
    /// The flag is never cleared, so this object animates at most one rise before it is destroyed.
    /// </summary>
    private bool _resurrecting;
    [SerializeField] private float _duration = 1f;
    [SerializeField] private float _shakeStrength = 0.1f;

    private void OnEnable()
    {
        _sprite.enabled = false;
    }

    public void RaiseCharacter(Character character)
    {
        if (!_resurrecting)
        {
            if (character == null)
            {
                Destroy();
            }
            else
            {
                StartCoroutine(RaiseCharacterCoroutine(character));
            }
        }
    }

    private IEnumerator RaiseCharacterCoroutine(Character character)
    {
        _resurrecting = true;
        character.EnableSprites(false);
        transform.position = GameManager.Instance.monsterManager.GetMonsterPos(character.Position, false, false);
        _sprite.spriteName = character.spriteName + "-idle-1";
        _sprite.MakePixelPerfect();
        _sprite.fillAmount = 0f;
        _sprite.enabled = true;
        float time = 0f;
        float duration = _duration;
        // Starting one sprite height below the origin places the copy fully underground.
        Vector3 startPos = new Vector3(4f, -_sprite.height);
        _go.transform.localPosition = startPos;
        // An empty child is shaken by iTween only so its x offset can be copied onto the sprite
        // each frame.
        var shakeGo = NGUITools.AddChild(_go);

        iTween.ShakePosition(shakeGo, iTween.Hash("x", _shakeStrength, "time", duration));
        while (time < duration)
        {
            time += Time.deltaTime;
            float t = time / duration;
            _go.transform.localPosition = Vector3.Lerp(startPos, Vector3.zero, t);
            // Fill follows the rise: at y = -height it is 0, halfway up it is 0.5, and at 0 it is
            // 1.
            _sprite.fillAmount = (_go.transform.localPosition.y + _sprite.height) / _sprite.height;
            _sprite.transform.SetLocalX(shakeGo.transform.localPosition.x);
            yield return null;
        }

        // Only a character still dead after the animation is resurrected, with Resurrect(100f).
        // Otherwise its own sprites are simply shown again.
        if (character.isDead)
        {
            character.Resurrect(100f);
            GameManager.Instance.monsterManager.ResizeColliders();
        }
        else
        {
            character.EnableSprites(true);
        }

        _sprite.enabled = false;
        TweenAlpha.Begin(gameObject, 0.5f, 0f, 0f);
        yield return new WaitForSeconds(0.5f);
        Destroy();
    }

    private void Destroy()
    {
        Destroy(gameObject);
    }
}
