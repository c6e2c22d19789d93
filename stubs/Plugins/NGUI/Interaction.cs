// Stand-in for the NGUI UI toolkit's input and scrolling parts: events are delivered by UICamera.Notify.
using System;
using System.Reflection;
using UnityEngine;

public static class UICamera
{
	static GameObject mSelected;

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			Notify(mSelected, "OnSelect", false);
			mSelected = value;
			Notify(mSelected, "OnSelect", true);
		}
	}

	// Sends an event such as "OnClick" to every script on an active object, as the toolkit's input does.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			MethodInfo m = Array.Find(mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), x => x.Name == funcName && x.GetParameters().Length < 2);
			if (m != null) m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { obj });
		}
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go)
	{
		return NGUITools.AddMissingComponent<UIEventListener>(go);
	}
}

// Typing into the field sets its value, which tells onChange.
public class UIInput : MonoBehaviour
{
	public System.Action<string> onChange;
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			if (onChange != null) onChange(value);
		}
	}
}

// The value runs from 0 to 1; it fills the foreground sprite and slides the thumb along the
// foreground's long side (left to right, or top to bottom).
public class UIProgressBar : MonoBehaviour
{
	public Transform thumb;
	public UIWidget foregroundWidget;
	[SerializeField] float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); ForceUpdate(); } }

	public void ForceUpdate()
	{
		if (foregroundWidget == null) return;
		UIBasicSprite sprite = foregroundWidget as UIBasicSprite;
		if (sprite != null) sprite.fillAmount = mValue;
		if (thumb == null) return;
		Vector3 p = foregroundWidget.transform.localPosition;
		int w = foregroundWidget.width, h = foregroundWidget.height;
		thumb.localPosition = h > w ? new Vector3(p.x, p.y + (0.5f - mValue) * h, p.z) : new Vector3(p.x + (mValue - 0.5f) * w, p.y, p.z);
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollView : MonoBehaviour
{
	public UIProgressBar verticalScrollBar;

	public void ResetPosition()
	{
		if (verticalScrollBar != null) verticalScrollBar.value = 0f;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject;

	public void CenterOn(Transform target)
	{
		centeredObject = target.gameObject;
	}
}
