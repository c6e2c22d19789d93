// Stand-in for Steamworks.NET's SteamManager component: starts the client in Awake and pumps its callbacks every frame.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	static SteamManager s_instance;
	bool m_bInitialized;

	public static bool Initialized
	{
		get { return s_instance != null && s_instance.m_bInitialized; }
	}

	void Awake()
	{
		s_instance = this;
		m_bInitialized = Steamworks.SteamAPI.Init();
	}

	void Update()
	{
		if (m_bInitialized)
			Steamworks.SteamAPI.RunCallbacks();
	}
}
