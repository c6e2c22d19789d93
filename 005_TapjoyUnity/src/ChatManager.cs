using UnityEngine;

public class ChatManager : MonoBehaviour
{
	public static ChatManager Instance;

	void Awake()
	{
		Instance = this;
	}
}
