using UnityEngine;

/// <summary>
/// A listener for keys and axes both.
/// </summary>
public interface IFullInputListener : IInputListener
{
	void OnKeyPress(string evt, bool pressed);

	void OnControllerChange();

	void OnAxisMovement(string evt, Vector2 movement);
}
