using UnityEngine;

/// <summary>
/// Gamepad selection over a set of buttons: the stick steps through them, Select clicks the
/// selected one.
/// </summary>
public class ControllerSelector : MonoBehaviour
{
	public static ControllerSelector Instance;

	public float repeatDelay = 0.25f;
	JalririaSimpleButton[] targets;
	bool horizontal, vertical;
	int index;
	float nextMove;

	void Awake()
	{
		Instance = this;
	}

	public bool Initialized
	{
		get { return targets != null; }
	}

	public JalririaSimpleButton CurrentSelection
	{
		get { return targets == null || targets.Length == 0 ? null : targets[index]; }
	}

	public void Init(bool horizontal = false, bool vertical = true, int startIndex = 0, JalririaSimpleButton[] targets = null)
	{
		this.horizontal = horizontal;
		this.vertical = vertical;
		this.targets = targets ?? new JalririaSimpleButton[0];
		SelectIndex(startIndex);
	}

	/// <summary>
	/// Down or right selects the next button, up or left the one before; a held stick repeats
	/// after repeatDelay.
	/// </summary>
	public void Move(Vector2 movement)
	{
		int step = vertical && Mathf.Abs(movement.y) >= 0.5f ? (movement.y < 0 ? 1 : -1)
			: horizontal && Mathf.Abs(movement.x) >= 0.5f ? (movement.x > 0 ? 1 : -1) : 0;
		if (step == 0 || Time.realtimeSinceStartup < nextMove)
			return;
		nextMove = Time.realtimeSinceStartup + repeatDelay;
		SelectIndex(index + step);
	}

	public void Select()
	{
		if (CurrentSelection != null)
			UICamera.Notify(CurrentSelection.gameObject, "OnClick", null);
	}

	/// <summary>
	/// Forgets the buttons; the toolkit's selection stays when clearSelection is false.
	/// </summary>
	public void Close(bool clearSelection = true)
	{
		targets = null;
		index = 0;
		if (clearSelection)
			UICamera.selectedObject = null;
	}

	void SelectIndex(int i)
	{
		if (targets.Length == 0)
			return;
		index = Mathf.Clamp(i, 0, targets.Length - 1);
		UICamera.selectedObject = CurrentSelection.gameObject;
	}
}
