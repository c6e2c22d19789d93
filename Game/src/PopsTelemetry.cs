using System;
using System.Runtime.InteropServices;
using PopsApi;
using UnityEngine;

/// <summary>
/// The game's link to the online services: starts the PopsApiWrapper and fetches the privacy policy
/// whose link and version the privacy screen uses.
/// </summary>
public class PopsTelemetry : MonoBehaviour
{
	public static PopsTelemetry Instance;

	public PopsApiWrapper pops;
	public PopsApiWrapper.LegalDocument privacy;
	IAsyncResult privacyFetch;

	// The native library reads the data folder with getenv, which Environment.SetEnvironmentVariable does not reach.
	[DllImport("libc")]
	static extern int setenv(string name, string value, int overwrite);

	void Awake()
	{
		Instance = this;
		setenv("GAME_DATA_PATH", Application.persistentDataPath, 1);
		pops = new PopsApiWrapper("Game", Application.version, runUpdateThread: false, logFunction: message => Debug.Log(message));
		privacyFetch = pops.BeginFetchLegalDocument("en", "steam", "privacy", null);
	}

	void Update()
	{
		pops.Update();
		if (privacyFetch != null && privacyFetch.IsCompleted)
		{
			privacy = pops.EndFetchLegalDocument(privacyFetch);
			privacyFetch = null;
		}
	}

	void OnDestroy()
	{
		pops.Dispose();
	}

	public static string GetPolicyLink()
	{
		return Instance.privacy.url;
	}

	public static string getPolicyVersion()
	{
		return Instance.privacy.version;
	}
}
