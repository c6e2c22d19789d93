/*
 * Checks how the accept and cancel keys move between the chat box and the quit question, using the
 * Input stub's key presses, one engine step per press.
 */
using UnityEngine;
using Xunit;

public class ChatInputTests
{
	[Fact]
	public void TheAcceptKeyAndTheButtonAdvanceTheChatCancelAsksToQuitAndTheQuestionTakesTheKeys()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var chat = ChatManager.Instance;
		chat.chats.AddRange(new[] { "Hello", "Bye", "Later" });
		chat.chatBox.SetActive(true);
		// With three queued lines and nothing shown yet, Return shows the first; the button then
		// shows the next without a step.
		Input.Press(KeyCode.Return);
		Engine.Step();
		Assert.Equal("Hello", chat.chatLabel.text);
		UICamera.Notify(chat.chatBox.transform.Find("Button").gameObject, "OnClick", null);
		Assert.Equal("Bye", chat.chatLabel.text);

		// An open popup alone takes the keys: Cancel answers it, Accept answers it and leaves the chat.
		Input.Press(KeyCode.Escape);
		Engine.Step();
		Assert.Equal("Do you want to quit the game?", ScreenHelper.Instance.GetComponentInChildren<PopupQuestion>()._textLabel.text);
		// The second Escape is taken by the open question and closes it instead of opening
		// another.
		Input.Press(KeyCode.Escape);
		Engine.Step();
		Assert.Null(ScreenHelper.Instance.GetComponentInChildren<PopupQuestion>());
		Input.Press(KeyCode.Escape);
		Engine.Step();
		Input.Press(KeyCode.Return);
		Engine.Step();
		Assert.Null(Object.FindObjectOfType<PopupQuestion>());
		// Return accepted the question, and the label still reads the same line, so the chat got
		// neither key while the popup was open.
		Assert.Equal("Bye", chat.chatLabel.text);
	}
}
