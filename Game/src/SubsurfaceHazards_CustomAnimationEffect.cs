/*
 * Sinks the scene's table, player characters and chairs by five units while a battle runs, then
 * raises them again. DoCustomStuff finds the helper panel and tweens everything down over two
 * seconds. After three seconds it starts WaitForBattleEnd, which polls each frame until battle
 * mode ends, tweens everything back up and destroys its own object.
 */
using UnityEngine;
using System.Collections;

public class SubsurfaceHazards_CustomAnimationEffect : MonoBehaviour, ICustomAnimationEffect
{
    private SubsurfaceHazards_Helper _helper;
    private Vector3 _offset = Vector3.up * 5f;

    IEnumerator ICustomAnimationEffect.DoCustomStuff(Character target, Effect effect, Character caster)
    {
        Debug.Log("*** SubsurfaceHazards: Begin");
        _helper = ScreenHelper.Instance.GetScreen<SubsurfaceHazards_Helper>("Panel-Scene");
        TweenWithOffset(-_offset);
        yield return new WaitForSeconds(3f);
        StartCoroutine(WaitForBattleEnd());
    }

    private IEnumerator WaitForBattleEnd()
    {
        while (MasterManager.Instance.IsInBattleMode)
        {
            yield return null;
        }

        TweenWithOffset(_offset);
        // Waiting three seconds lets the two-second rise finish before the object is removed.
        yield return new WaitForSeconds(3f);
        Destroy(gameObject);
    }

    private void TweenWithOffset(Vector3 offset)
    {
        // Each target is the object's current local position plus the offset. Down and up
        // therefore cancel out only because each two-second tween ends before the next call.
        TweenPosition.Begin(_helper.TableHelper.GameObject, 2f, _helper.TableHelper.LocalPosition + offset);
        foreach (var character in _helper.GetComponentsInChildren<PlayerCharacter>())
        {
            TweenPosition.Begin(character.gameObject, 2f, character.transform.localPosition + offset);
        }
        foreach (var chair in _helper.ChairHelpers)
        {
            TweenPosition.Begin(chair.GameObject, 2f, chair.LocalPosition + offset);
        }
    }

}
