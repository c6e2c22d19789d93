using UnityEngine;

/// <summary>
/// The game's sounds; there is no audio output here, so a played sound is written to the log.
/// </summary>
public class MediaLibrary : MonoBehaviour
{
	public static MediaLibrary Instance;

	public string tapSound = "tap";

	void Awake()
	{
		Instance = this;
	}

	public void PlayTapSound()
	{
		Debug.Log("Sound: " + tapSound);
	}
}
