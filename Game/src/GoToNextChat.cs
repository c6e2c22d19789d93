/*
 * Wires the child "Button" to ChatManager's GoToNextChat through a JalririaSimpleButton, adding
 * one if absent, and while enabled listens for input: Confirm advances the chat and Close asks for
 * quit confirmation, each followed by a tap sound.
 */
using UnityEngine;

public class GoToNextChat : MonoBehaviour, IInputKeyListener
{
	// Use this for initialization
	void Start ()
	{
		var goBtn = transform.Find ("Button").gameObject;
		var jalriria = goBtn.GetComponent<JalririaSimpleButton>();

		if (jalriria == null)
		{
			jalriria = goBtn.AddComponent<JalririaSimpleButton>();
		}
		
		jalriria.SetClickDelegate("GoToNextChat", ChatManager.Instance);
	}

	void OnEnable()
	{
		JalririaInputManager.RegisterListener(this);
	}
	
	void OnDisable()
	{
		JalririaInputManager.UnregisterListener(this);
	}
	
	public void OnControllerChange ()
	{
		// Not used
	}

	public void OnKeyPress(string evt, bool isPressed)
	{
		switch (evt)
		{
			case InputEvents.Confirm:
			{
				ChatManager.Instance.GoToNextChat ();
				break;
			}
			case InputEvents.Close:
				ScreenHelper.Instance.ShowQuitConfirmation ();
				break;

			default:
				// Returning here skips the tap sound for events this screen ignores.
				return;
		}

		MediaLibrary.Instance.PlayTapSound ();
	}
}
