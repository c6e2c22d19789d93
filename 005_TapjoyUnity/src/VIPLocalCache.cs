/// <summary>
/// The VIP tokens the player holds, kept in the shared save.
/// </summary>
public static class VIPLocalCache
{
	public const string TokenPrefix = "vip_token_";

	public static void RemoveItemsFromSave()
	{
		SaveManager.Instance.SharedSave.Limits.RemoveAll(X => X.StartsWith(TokenPrefix));
		SaveManager.Instance.SaveSharedToDisk();
	}
}
