/*
 * Sizes and shows a delayed tooltip. ShowToolTip fills the shared cursor tooltip's labels and
 * records the time, then Update shows the background once the configured delay has passed.
 * HideToolTip hides it and cancels a pending show.
 */
using UnityEngine;

public class ToolTip : MonoBehaviour
{
    public UISprite _bg;

    public UILabel _title;

    public UILabel _text;

    private float _initTime;

    private bool _initialized;

    private void Initialize(string title, string text)
    {
        this._text.width = 180;
        this._text.text = string.Empty;
        if (!string.IsNullOrEmpty(title))
        {
            // A leading newline puts the body text below the title when a title is present.
            this._text.text = "\n";
        }

        this._title.text = title;
        this._text.text += text;
        this._text.UpdateNGUIText();
        // Text narrower than the 180 cap shrinks the label to its printed width, so 120.4 becomes
        // 121.
        if (this._text.printedSize.x < 181f)
        {
            this._text.width = (int)this._text.printedSize.x + 1;
        }

        this._bg.width = this._text.width + 16;
        this._bg.height = this._text.height + 16;
        this._initTime = Time.realtimeSinceStartup;
        this._initialized = true;
    }

    public void MakeVisible(bool state)
    {
        this._bg.gameObject.SetActive(state);
        this._initialized = false;
    }

    private void Update()
    {
        if (!this._initialized)
        {
            return;
        }

        if (this._initTime + MasterManager.Instance.toolTipDelay < Time.realtimeSinceStartup)
        {
            // MakeVisible clears the flag, so this fires only once per Initialize.
            this.MakeVisible(true);
        }
    }

    public static void ShowToolTip(string title, string text)
    {
        if (ControllerSelector.Instance.Initialized || !MasterManager.Instance.showToolTips)
        {
            return;
        }

        KoPP.MouseCursor.Instance.toolTip.Initialize(title, text);
    }

    public static void HideToolTip()
    {
        if (KoPP.MouseCursor.Instance != null && KoPP.MouseCursor.Instance.toolTip != null)
        {
            KoPP.MouseCursor.Instance.toolTip.MakeVisible(false);
        }
    }
}
