using UnityEngine;

/// <summary>
/// The game's local notifications.
/// </summary>
public static class LocalNotifications
{
	public const int GachaFreerollId = 4;

	/// <summary>
	/// Schedules the free gacha roll notification for when the roll is ready, replacing the one
	/// before; none while a roll is available, nor when the remote config disables it unless forced.
	/// </summary>
	public static void UpdateGachaFreerollNotification(long secondsUntilFreeroll, bool freerollAvailable, bool force)
	{
		LocalNotification.CancelNotification(GachaFreerollId);
		bool enabled;
		if (freerollAvailable || !(force || GameSparksManager.TryGetConfigValue("LocalNotifications_Gacha_Enabled", out enabled) && enabled))
			return;
		LocalNotification.SendNotification(GachaFreerollId, secondsUntilFreeroll, Language.Get("LocalNotification_Gacha_Title", "Interface"), Language.Get("LocalNotification_Gacha_Message", "Interface"), new Color32(185, 50, 0, 255), true, true, true, "app_icon", LocalNotification.NotificationExecuteMode.Inexact);
	}
}
