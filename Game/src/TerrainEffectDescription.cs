/*
 * Switches the terrain description panel between its controller and button backgrounds, and hides
 * the panel on the Close input event.
 */
using UnityEngine;

//Summary: This script controls the behaviour of the terrain description panel
public class TerrainEffectDescription : MonoBehaviour, IInputKeyListener
{
	[SerializeField]
	private TerrainEffectHud manager;
	public GameObject buttonsBG;
	public GameObject controllerBG;
	
	/// <summary>
	/// The panel listens for keys only while enabled, and its background is resynced each time it
	/// becomes enabled.
	/// </summary>
	void OnEnable()
	{
		JalririaInputManager.RegisterListener (this);
		OnControllerChange();
	}
	
	void OnDisable()
	{
		JalririaInputManager.UnregisterListener (this);
	}
	
	public void OnControllerChange ()
	{
		controllerBG.SetActive (MasterManager.Instance.controllerPanels);
		buttonsBG.SetActive (!MasterManager.Instance.controllerPanels);
	}
	
	public void OnKeyPress (string evt, bool isPressed)
	{
		switch (evt)
		{
        case InputEvents.Close:
            //Hide the description panel
            manager.ToggleDescriptionContainer();
            break;
        default:
            // Unhandled events return early, so the tap sound plays only after a Close.
            return;
		}
			
		MediaLibrary.Instance.PlayTapSound();
	}
}
