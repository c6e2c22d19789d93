using System;
using System.Collections;
using PopsApi;
using SaveData;
using UnityEngine;

/// <summary>
/// The player's online account and its cloud save, reached through the online-services library
/// with the account's stored auth token; the login and register panels log in through it.
/// </summary>
public class ParadoxAccountManager : MonoBehaviour
{
	public static ParadoxAccountManager Instance;

	public string cloudSaveName = "cloudsave.bin";
	PopsApiWrapper api { get { return PopsTelemetry.Instance.pops; } }

	void Awake()
	{
		Instance = this;
	}

	public void DeleteCloudSave()
	{
		StartCoroutine(DeleteCloudSaveRoutine());
	}

	IEnumerator DeleteCloudSaveRoutine()
	{
		AccountData account = FileFunctions.ReadAccount();
		if (account == null)
		{
			Debug.Log("Cloud save: no account on this device");
			yield break;
		}
		IAsyncResult login = api.BeginAccountLoginWithAuthToken(account.AuthToken);
		yield return Wait(login);
		string error = Failure(() => api.EndAccountLoginWithAuthToken(login));
		if (error == null)
		{
			StoreAccount();
			IAsyncResult delete = api.BeginFileStorageDelete(cloudSaveName);
			yield return Wait(delete);
			error = Failure(() => api.EndFileStorageDelete(delete));
		}
		Debug.Log(error == null ? "Cloud save deleted" : "Cloud save not deleted: " + error);
	}

	// The login and register panels' OK buttons: the account is stored on success, the service's
	// refusal shown in a popup otherwise.
	public void Login(UIInput email, UIInput password)
	{
		StartCoroutine(LoginRoutine(email.value, password.value, false));
	}

	public void Register(UIInput email, UIInput password)
	{
		StartCoroutine(LoginRoutine(email.value, password.value, true));
	}

	IEnumerator LoginRoutine(string email, string password, bool register)
	{
		string error = null;
		if (register)
		{
			IAsyncResult create = api.BeginAccountCreate(email, password);
			yield return Wait(create);
			error = Failure(() => api.EndAccountCreate(create));
		}
		if (error == null)
		{
			IAsyncResult login = api.BeginAccountLogin(email, password);
			yield return Wait(login);
			error = Failure(() => api.EndAccountLogin(login));
		}
		if (error != null)
		{
			PopupAlert.Show(new Popup.AlertOptions().Message(error));
			yield break;
		}
		StoreAccount();
		if (register)
			AccountHelper.RegisterSuccess();
		AccountHelper.LoginSuccess();
	}

	// Each login retires the session's auth token, so the one the service gives now is stored.
	void StoreAccount()
	{
		FileFunctions.WriteAccount(new AccountData { AuthToken = api.AuthTokenRetrieve() });
		SaveManager.Instance.SharedSave.ParadoxAccount.AccountSet = true;
		SaveManager.Instance.SaveSharedToDisk();
	}

	IEnumerator Wait(IAsyncResult operation)
	{
		while (!operation.IsCompleted)
		{
			api.Update();
			yield return null;
		}
	}

	static string Failure(Action end)
	{
		try
		{
			end();
			return null;
		}
		catch (ApplicationException e)
		{
			return e.Message;
		}
	}
}
