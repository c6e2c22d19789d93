// Stand-in for the NGUI UI toolkit's widgets: they keep and report their values, nothing is drawn.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	// The nearest rect above this one.
	public UIRect parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
				if (t.GetComponent<UIRect>() != null) return t.GetComponent<UIRect>();
			return null;
		}
	}
}

[Serializable]
public class AnchorPoint
{
	public Transform target;
	public float relative;
	public int absolute;

	public void Set(float relative, float absolute)
	{
		this.relative = relative;
		this.absolute = Mathf.FloorToInt(absolute + 0.5f);
	}
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	[SerializeField] protected int mWidth;
	[SerializeField] protected int mHeight;
	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public virtual int width { get { return mWidth; } set { mWidth = value; } }
	public virtual int height { get { return mHeight; } set { mHeight = value; } }
	public override float alpha { get { return color.a; } set { color.a = value; } }

	public void Update()
	{
		UpdateAnchors();
	}

	public void ResetAndUpdateAnchors()
	{
		UpdateAnchors();
	}

	// A side pair anchored to another widget spans relative * its size + absolute between the two sides.
	void UpdateAnchors()
	{
		UIWidget t = leftAnchor.target != null && rightAnchor.target != null ? leftAnchor.target.GetComponent<UIWidget>() : null;
		if (t != null) width = Mathf.RoundToInt((rightAnchor.relative - leftAnchor.relative) * t.width) + rightAnchor.absolute - leftAnchor.absolute;
		t = bottomAnchor.target != null && topAnchor.target != null ? bottomAnchor.target.GetComponent<UIWidget>() : null;
		if (t != null) height = Mathf.RoundToInt((topAnchor.relative - bottomAnchor.relative) * t.height) + topAnchor.absolute - bottomAnchor.absolute;
	}
}

// Text is measured as if every character were fontSize / 2 wide and every line fontSize high.
// With no width set the label grows with its text; once a width is set, longer lines wrap.
public class UILabel : UIWidget
{
	public int fontSize = 16;
	[SerializeField] string mText = "";
	Vector2 mPrintedSize;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public Vector2 printedSize { get { UpdateNGUIText(); return mPrintedSize; } }
	public override int width { get { return mWidth > 0 ? mWidth : Mathf.CeilToInt(printedSize.x); } }
	public override int height { get { return Mathf.CeilToInt(printedSize.y); } }

	public void UpdateNGUIText()
	{
		float charWidth = fontSize / 2f;
		int perLine = mWidth > 0 ? Mathf.Max(1, (int)(mWidth / charWidth)) : int.MaxValue;
		int lines = 0, longest = 0;
		foreach (string line in mText.Split('\n'))
		{
			lines += Mathf.Max(1, Mathf.CeilToInt(line.Length / (float)perLine));
			longest = Mathf.Max(longest, Mathf.Min(line.Length, perLine));
		}
		mPrintedSize = mText.Length == 0 ? Vector2.zero : new Vector2(longest * charWidth, lines * fontSize);
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	public Flip flip;
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
	public string spriteName;

	// Sprites have no art here, so the size stays; the position snaps to whole pixels.
	public void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}

public class UIFont : MonoBehaviour
{
	public UIFont replacement;
}

public class UIPanel : UIRect
{
	public Vector2 viewSize;

	public override float alpha { get; set; } = 1f;

	public Vector2 GetViewSize()
	{
		return viewSize;
	}
}

// Shows frame n of the sprite as namePrefix + (n + 1); frameCount stands for the atlas's frames with that prefix.
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public int frameCount = 1;
	int mIndex;
	float mDelta;

	public int CurrentFrame { get { return mIndex; } set { mIndex = value; } }

	public void ResetToBeginning()
	{
		mIndex = 0;
		mDelta = 0f;
		GetComponent<UISprite>().spriteName = namePrefix + 1;
	}

	void Update()
	{
		if (framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		for (float rate = 1f / framesPerSecond; mDelta >= rate; mDelta -= rate)
		{
			if (++mIndex >= frameCount) mIndex = 0;
			GetComponent<UISprite>().spriteName = namePrefix + (mIndex + 1);
		}
	}
}
