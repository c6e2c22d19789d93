/*
 * Unity component whose Start and OnFBInitComplete methods both have empty bodies.
 */
using UnityEngine;

public class MarketingTrackerManager : MonoBehaviour
{
	void Start()
	{
	}

	void OnFBInitComplete()
	{
	}
}
