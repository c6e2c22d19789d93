/*
 * A subtype's Show creates a copy of its registered asset with Create and passes the options to
 * Initialize, which wires the ok and cancel buttons. While enabled, the popup listens for input
 * keys. The first answer, from a button or a key, goes through Close, which sets Result, calls the
 * options' callback and destroys the popup. The option classes' setters return the same object, so
 * calls can be chained.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the popups: the options they are shown with, and the answer given by the ok or cancel
/// button (or the confirm and cancel inputs while open), as Result and through the options' delegate.
/// </summary>
public class Popup : MonoBehaviour, IInputKeyListener
{
	public class Options
	{
		public string title;
		public string subtitle;
		public string message;
		public string okButtonText;
		public string cancelButtonText;
		public bool okButton = true;
		public bool cancelButton = true;
		public Action<bool> callback;
	}

	public class AlertOptions : Options
	{
		public string itemSpriteName;

		public AlertOptions()
		{
			// Alerts show only the ok button unless a caller turns cancel back on.
			cancelButton = false;
		}

		public AlertOptions Title(string text) { title = text; return this; }
		public AlertOptions Message(string text) { message = text; return this; }
		public AlertOptions ItemSpriteName(string sprite) { itemSpriteName = sprite; return this; }
	}

	public class QuestionOptions : Options
	{
		public QuestionOptions Title(string text) { title = text; return this; }
		public QuestionOptions Message(string text) { message = text; return this; }
	}

	public class BundleOptions : Options
	{
		/// <summary>
		/// The lists start empty, and the list setters store the caller's own list object in place
		/// of them.
		/// </summary>
		public List<Item> itemList = new List<Item>();
		public List<Goodie> furnitureList = new List<Goodie>();
		public List<ItemBundle.BundledItem> bundleditems = new List<ItemBundle.BundledItem>();
		public List<TimedGlobalBuff> buffs = new List<TimedGlobalBuff>();
		public bool overrideBgPos;
		public Vector3 bgPosition;

		public BundleOptions Title(string text) { title = text; return this; }
		public BundleOptions Message(string text) { message = text; return this; }
		public BundleOptions OkButtonText(string text) { okButtonText = text; return this; }
		public BundleOptions CancelButtonText(string text) { cancelButtonText = text; return this; }
		public BundleOptions ItemList(List<Item> items) { itemList = items; return this; }
		public BundleOptions FurnitureList(List<Goodie> goodies) { furnitureList = goodies; return this; }
		public BundleOptions BundleItemList(List<ItemBundle.BundledItem> items) { bundleditems = items; return this; }
		public BundleOptions SetDelegate(Action<bool> result) { callback = result; return this; }
	}

	public class NewGameQuestionOptions : Options
	{
		public int selectedSave;
		public bool resizeWindows;
	}

	public class Answer
	{
		public bool yes;
	}

	public class Response
	{
		public Answer data;
	}

	public GameObject _buttonBg;
	public JalririaSimpleButton _okButton;
	public JalririaSimpleButton _cancelButton;
	public AsyncValue<Response> Result = new AsyncValue<Response>();
	protected Options options;

	/// <summary>
	/// A copy of the popup registered under resourceName, placed under the screens.
	/// </summary>
	protected static T Create<T>(string resourceName) where T : Popup
	{
		// The asset must already be registered under resourceName, as GameResources.Register does.
		// The copy is placed at the origin and keeps its local scale under the screens.
		GameObject go = (GameObject)Instantiate(Resources.Load(resourceName), Vector3.zero, Quaternion.identity);
		go.transform.SetParentKeepingLocalScale(ScreenHelper.Instance.transform);
		return go.GetComponent<T>();
	}

	protected void Initialize(Options options)
	{
		this.options = options;
		// The buttons call Ok and Cancel by name, so those public methods must keep these names.
		_okButton.SetClickDelegate("Ok", this);
		_cancelButton.SetClickDelegate("Cancel", this);
		_cancelButton.gameObject.SetActive(options.cancelButton);
	}

	void OnEnable()
	{
		JalririaInputManager.RegisterListener(this);
	}

	void OnDisable()
	{
		JalririaInputManager.UnregisterListener(this);
	}

	public virtual void OnControllerChange()
	{
	}

	public void OnKeyPress(string evt, bool isPressed)
	{
		switch (evt)
		{
			case InputEvents.Confirm:
				// A Confirm key answers yes and a Close key answers no, just as the buttons do.
				Ok();
				break;
			case InputEvents.Close:
				Cancel();
				break;
		}
	}

	public void Ok()
	{
		Close(true);
	}

	public void Cancel()
	{
		Close(false);
	}

	void Close(bool yes)
	{
		// Destroy takes effect only at the end of the frame, so unregistering first keeps input
		// that arrives before then from answering a second time.
		JalririaInputManager.UnregisterListener(this);
		// Result is set before the callback runs, and both see the same answer.
		Result.Set(new Response { data = new Answer { yes = yes } });
		if (options.callback != null)
			options.callback(yes);
		Destroy(gameObject);
	}
}
