using UnityEngine;
using Xunit;

public class ChatInputTests
{
	[Fact]
	public void TheAcceptKeyAndTheButtonAdvanceTheChatAndCancelAsksToQuit()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var chat = ChatManager.Instance;
		chat.chats.AddRange(new[] { "Hello", "Bye" });
		chat.chatBox.SetActive(true);
		Input.Press(KeyCode.Return);
		Engine.Step();
		Assert.Equal("Hello", chat.chatLabel.text);
		UICamera.Notify(chat.chatBox.transform.Find("Button").gameObject, "OnClick", null);
		Assert.Equal("Bye", chat.chatLabel.text);

		Input.Press(KeyCode.Escape);
		Engine.Step();
		Assert.Equal("Do you want to quit the game?", ScreenHelper.Instance.GetComponentInChildren<PopupQuestion>()._textLabel.text);
		Input.Press(KeyCode.Return);
		Engine.Step();
		Assert.False(chat.chatBox.activeSelf);
	}
}
