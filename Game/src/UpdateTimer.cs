/*
 * Drives a single on-screen bundle timer panel. SetTimer records the bundle id and, when
 * GameSparksManager.showTimer is set, starts a once-per-second loop that copies the timer's string
 * into the label. SetActive then chooses between the timer root and the no-timer root, hiding both
 * until SetTimer has supplied an id. ResetTimer clears the static show flag for a configured
 * number of minutes, which hides both roots in SetActive.
 */
using System.Collections;
using UnityEngine;

public class UpdateTimer : MonoBehaviour
{
	public UILabel text;

	public GameObject root;

	public GameObject noTimerRoot;

	private GamesparksLockTimer timer;

	private static UpdateTimer instance;

	private string id;

	private bool running;

	public static bool show = true;

	public static System.DateTime resetTime;

	/// <summary>
	/// The first instance registers itself and starts hidden; any later copy destroys its
	/// GameObject, so the static methods act on one object.
	/// </summary>
	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
			root.SetActive(false);
			noTimerRoot.SetActive(false);
		}
		else
		{
			Destroy(base.gameObject);
		}
	}

	public static void SetTimer(GamesparksLockTimer timer, string id)
	{
		if (instance == null)
		{
			return;
		}

		// The id is stored even when the timer is not shown, because SetActive uses it to decide
		// the no-timer root.
		instance.id = id;

		if (GameSparksManager.showTimer)
		{
			instance.timer = timer;
			instance.StartCoroutine(instance.TimerUpdate());
		}
	}

	public static void SetActive(bool active)
	{
		if (instance == null)
		{
			return;
		}

		if (SaveManager.Instance == null || SaveManager.Instance.CampaignSave == null || !show || string.IsNullOrEmpty(instance.id))
		{
			instance.root.SetActive(false);
			instance.noTimerRoot.SetActive(false);

			return;
		}

		if (!GameSparksManager.showTimer)
		{
			// A once-per-save bundle that this campaign save already contains keeps the panel
			// hidden.
			if (InAppDetails.BundleCanBeBoughtOncePerSave(instance.id) && SaveManager.Instance.CampaignSave.ItemBundles.Contains(instance.id))
			{
				instance.noTimerRoot.SetActive (false);
			}
			else
			{
				instance.noTimerRoot.SetActive (active);
			}
		}
		else
		{
			if (instance.timer != null)
			{
				if (InAppDetails.BundleCanBeBoughtOncePerSave(instance.id) && SaveManager.Instance.CampaignSave.ItemBundles.Contains(instance.id))
				{
					instance.root.SetActive (false);
					instance.noTimerRoot.SetActive (false);

					return;
				}

				instance.root.SetActive (active);
			}
			else
			{
				instance.root.SetActive (false);
				instance.noTimerRoot.SetActive (false);
			}
		}
	}

	private IEnumerator TimerUpdate()
	{
		// This guard stops a repeated SetTimer from starting a second loop; the running loop reads
		// the timer field on each pass, so it picks up the new timer.
		if (running)
		{
			yield break;
		}

		try
		{
			running = true;

			while (running)
			{
				if (timer != null)
				{
					text.text = timer.TimerString;

					// An empty timer string ends the countdown: the panel hides and the loop
					// exits, and the finally block clears running.
					if (string.IsNullOrEmpty(text.text))
					{
						timer = null;
						root.SetActive(false);
						noTimerRoot.SetActive(false);

						break;
					}
				}

				yield return new WaitForSeconds(1);
			}
		}
		finally
		{
			running = false;
		}
	}

	public static IEnumerator ResetTimer()
	{
		int resetMinutes;

		if (!GameSparksManager.TryGetConfigValue("bundleButtonResetTime", out resetMinutes))
		{
			// The default is one minute. Because the loop checks once per minute, show can return
			// up to a minute after resetTime.
			resetMinutes = 1;
		}

		resetTime = System.DateTime.Now;
		resetTime = resetTime.AddMinutes(resetMinutes);
		show = false;

		while (resetTime > System.DateTime.Now)
		{
			yield return new WaitForSeconds(60);
		}

		show = true;

		yield return null;
	}
}
