/*
 * Fills the bubble label with a random chat line of the configured category when the effect
 * starts. If the chat manager returns an empty string, a random entry from the serialized fallback
 * list is used.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SpeechBubble_CustomAnimationEffect : MonoBehaviour, ICustomAnimationEffect
{
    [SerializeField] private UILabel _label;
    [SerializeField] private ChatCategory _category = ChatCategory.Critical;
    [SerializeField] private List<string> _tempStrings = new List<string>();

    IEnumerator ICustomAnimationEffect.DoCustomStuff(Character target, Effect effect, Character caster)
    {
        _label.text = ChatManager.Instance.GetRandomChatString(_category);

        if (_label.text == string.Empty)
        {
            _label.text = _tempStrings.GetRandomItem();
        }
        yield break;
    }
}
