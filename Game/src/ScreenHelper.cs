using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the screens as children and shows the one of the current panel state; Back returns to the
/// state before.
/// </summary>
public class ScreenHelper : MonoBehaviour
{
	[Serializable]
	public class Panel
	{
		public PanelStates state;
		public GameObject screen;
	}

	public static ScreenHelper Instance;

	public List<Panel> panels = new List<Panel>();
	public PanelStates CurrentPanelState;
	List<PanelStates> history = new List<PanelStates>();

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// The child screen of that name, active or not, or null.
	/// </summary>
	public GameObject GetScreen(string screenName)
	{
		foreach (Transform child in GetComponentsInChildren<Transform>(true))
			if (child.name == screenName)
				return child.gameObject;
		return null;
	}

	public T GetScreen<T>(string screenName) where T : Component
	{
		GameObject screen = GetScreen(screenName);
		return screen == null ? null : screen.GetComponent<T>();
	}

	public void Trigger(PanelStates state)
	{
		if (state == PanelStates.Back)
		{
			if (history.Count == 0)
				return;
			state = history[history.Count - 1];
			history.RemoveAt(history.Count - 1);
		}
		else
		{
			history.Add(CurrentPanelState);
		}
		SetPanelActive(CurrentPanelState, false);
		CurrentPanelState = state;
		SetPanelActive(state, true);
	}

	/// <summary>
	/// Asks whether to quit; yes quits the game.
	/// </summary>
	public void ShowQuitConfirmation()
	{
		PopupQuestion.Show(new Popup.QuestionOptions { callback = yes => { if (yes) Application.Quit(); } }.Title(Language.Get("Quit_Title")).Message(Language.Get("Quit_Message")));
	}

	void SetPanelActive(PanelStates state, bool active)
	{
		Panel panel = panels.Find(X => X.state == state);
		if (panel != null)
			panel.screen.SetActive(active);
	}
}
