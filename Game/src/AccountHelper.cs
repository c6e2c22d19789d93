/*
 * A scene singleton drives the privacy and login panels. Awake stores the instance and hides all
 * four panels. Static Show methods then open a panel and keep the caller's AsyncValue<bool>, which
 * button handlers set to done. Each handler also reports a screen and action pair through
 * StatsCenter.LoginGreeting. Accepting privacy records the current policy version in the shared
 * save, and the static calls rely on Awake having run first.
 */
using UnityEngine;
using System;

public class AccountHelper : MonoBehaviour {
	/// <summary>
	/// Set in Awake. Active reports it, and static methods reach the panels through it.
	/// LoginSuccess and RegisterSuccess do nothing while it is null.
	/// </summary>
	static AccountHelper instance;
	public GameObject privacy;
	public GameObject loginOptions;
	public GameObject login;
	public GameObject register;

	/// <summary>
	/// Supplied by ShowPrivacy and ShowLoginOptions. Setting .done to true is how a handler
	/// releases whichever caller is waiting on it.
	/// </summary>
	AsyncValue<bool> privacyAccepted;
	AsyncValue<bool> done;

	void Awake() {
		instance = this;

		privacy.SetActive(false);
		loginOptions.SetActive(false);
		login.SetActive(false);
		register.SetActive(false);
	}

	static public bool Active {
		get {
			return instance != null;
		}
	}

	public static void ShowPrivacy(AsyncValue<bool> accepted)
	{
		instance.privacyAccepted = accepted;
		instance.privacy.SetActive(true);
		StatsCenter.LoginGreeting("privacy_screen", " ");
	}

	public void Privacy_Policy_Pressed()
	{
		string link = PopsTelemetry.GetPolicyLink();
		// The fixed fallback URL is opened when the link is empty or not a well-formed absolute
		// URI.
		if (!string.IsNullOrEmpty(link) && Uri.IsWellFormedUriString(link, UriKind.Absolute))
		{
			Application.OpenURL(link);
		}
		else
		{
			Application.OpenURL("https://legal.publisher.example/privacy?locale=en");
		}
		StatsCenter.LoginGreeting("privacy_screen", "privacy_link_accepted");
	}

	public void Privacy_Terms_Pressed()
	{

	}

	public void Privacy_Accepted_Pressed()
	{
		privacyAccepted.done = true;
		privacy.SetActive(false);
		StatsCenter.LoginGreeting("privacy_screen", "privacy_accepted");

		string policyVersion = PopsTelemetry.getPolicyVersion();
		// Removing old entries before adding leaves exactly one entry. For example, accepting
		// version 3 replaces lastPrivacyVersion_2 with lastPrivacyVersion_3.
		SaveManager.Instance.SharedSave.Limits.RemoveAll(x => x.StartsWith("lastPrivacyVersion_"));
		SaveManager.Instance.SharedSave.Limits.Add("lastPrivacyVersion_"+policyVersion);
		SaveManager.Instance.SaveSharedToDisk(false);
	}

	public static void ShowLoginOptions(AsyncValue<bool> done)
	{
		StatsCenter.LoginGreeting("login_choice_screen", " ");
		instance.done = done;
		instance.loginOptions.SetActive(true);
	}

	public void Login_Quest_Pressed()
	{
		instance.done.done = true;
		loginOptions.SetActive(false);
		StatsCenter.LoginGreeting("login_choice_screen", "quest_pressed");
	}

	public void Login_ParadoxPressed()
	{
		login.SetActive(true);
		StatsCenter.LoginGreeting("login_choice_screen", "login_pressed");
	}

	public void Login_RegisterPressed()
	{
		register.SetActive(true);
		StatsCenter.LoginGreeting("login_screen", "register_open_pressed");
	}

	public void Login_Cancel()
	{
		login.SetActive(false);
		StatsCenter.LoginGreeting("login_screen", "login_cancel_pressed");
	}

	public static void LoginSuccess()
	{
		if(instance != null)
		{
			// Completes the waiting login flow the same way the quest option does.
			instance.done.done = true;
			instance.loginOptions.SetActive(false);
			StatsCenter.LoginGreeting("login_screen", "login_succes");
		}
	}

	public void Register_Cancel()
	{
		register.SetActive(false);
		StatsCenter.LoginGreeting("register_screen", "register_cancel_pressed");
	}
	public static void RegisterSuccess()
	{
		if(instance != null)
		{
			instance.register.SetActive(false);
			StatsCenter.LoginGreeting("register_screen", "register_succes");
		}
	}

	public void RegisterFail()
	{

	}
}
