using UnityEngine;

public interface IInputKeyListener : IInputListener
{
	/// <summary>
	/// Called when any key is pressed that we listen to.
	/// </summary>
	/// <param name="evt">The InputEvent name associated with the press.</param>
	/// <param name="pressed">True if the key was pressed, false if released</param>
	void OnKeyPress(string evt, bool pressed);
	
	/// <summary>
	/// Called when the input type changes between game pad and mouse
	/// </summary>
	void OnControllerChange();
}

/// <summary>
/// Receives the raw KeyCode, unlike IInputKeyListener, which gets InputEvent names.
/// </summary>
public interface IAnyKeyListener : IInputListener
{
	/// <summary>
	/// Called whenever any key is pressed.
	/// </summary>
	/// <param name="key">Key that was pressed</param>
	void OnAnyKeyPress(KeyCode key);
}

/// <summary>
/// Mouse input passes deltas but a joystick passes position, so one handler may see both kinds.
/// </summary>
public interface IMovementAxisListener : IInputListener
{
	/// <summary>
	/// Called when any axis value that we are listening to is not zero during an
	/// update call.
	/// </summary>
	/// <param name="evt">The name given to the InputEvent for this button.</param>
	/// <param name="movement">(x,y) position of joystick or (change in x, chnage in y) for mouse</param>
	void OnAxisMovement(string evt, Vector2 movement);
}
