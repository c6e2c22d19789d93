// Stand-in for the NGUI UI toolkit's tweens: each moves its value linearly over the engine clock.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	float mDuration, mDelayLeft, mFactor;

	void Update()
	{
		if ((mDelayLeft -= Time.deltaTime) > 0f) return;
		// The factor always moves linearly with the scaled Time.deltaTime, whereas NGUI's tweens
		// by default ignore the time scale and shape the factor through an animation curve.
		mFactor = Mathf.Clamp01(mFactor + Time.deltaTime / mDuration);
		OnUpdate(mFactor);
		if (mFactor >= 1f) enabled = false;
	}

	protected abstract void OnUpdate(float factor);

	// Starts from the beginning; a zero duration lands on the end value at once.
	protected void Restart(float duration, float delay)
	{
		mDuration = duration;
		mDelayLeft = delay;
		mFactor = 0f;
		enabled = duration > 0f;
		if (duration <= 0f) OnUpdate(mFactor = 1f);
	}
}

public class TweenAlpha : UITweener
{
	float from, to;

	float value { get { return GetComponentInChildren<UIRect>().alpha; } set { GetComponentInChildren<UIRect>().alpha = value; } }

	protected override void OnUpdate(float factor)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
	{
		TweenAlpha comp = NGUITools.AddMissingComponent<TweenAlpha>(go);
		comp.from = comp.value;
		comp.to = alpha;
		comp.Restart(duration, delay);
		return comp;
	}
}

public class TweenColor : UITweener
{
	Color from, to;

	Color value { get { return GetComponent<UIWidget>().color; } set { GetComponent<UIWidget>().color = value; } }

	protected override void OnUpdate(float factor)
	{
		value = Color.Lerp(from, to, factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = NGUITools.AddMissingComponent<TweenColor>(go);
		comp.from = comp.value;
		comp.to = color;
		comp.Restart(duration, 0f);
		return comp;
	}
}

public class TweenPosition : UITweener
{
	Vector3 from, to;

	Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float factor)
	{
		value = Vector3.Lerp(from, to, factor);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = NGUITools.AddMissingComponent<TweenPosition>(go);
		comp.from = comp.value;
		comp.to = pos;
		comp.Restart(duration, 0f);
		return comp;
	}
}
