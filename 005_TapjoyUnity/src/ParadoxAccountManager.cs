using System;
using System.Collections;
using PopsApi;
using SaveData;
using UnityEngine;

/// <summary>
/// The player's online account and its cloud save, reached through the online-services library
/// with the account's stored auth token.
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
			IAsyncResult delete = api.BeginFileStorageDelete(cloudSaveName);
			yield return Wait(delete);
			error = Failure(() => api.EndFileStorageDelete(delete));
		}
		Debug.Log(error == null ? "Cloud save deleted" : "Cloud save not deleted: " + error);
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
