/*
 * Keeps one named call each for click, double click, hover enter and hover leave, and runs it
 * through reflection when the UI sends OnClick, OnDoubleClick or OnHover. A later Set call for the
 * same event replaces the earlier one.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// A button that calls a method by name on a target when clicked, double clicked or hovered,
/// passing the arguments given with the delegate; missing arguments take their defaults.
/// </summary>
public class JalririaSimpleButton : MonoBehaviour
{
	class Call
	{
		public string method;
		public MonoBehaviour target;
		public object[] args;
	}

	public UISprite ButtonSprite;
	public UILabel Label;
	public bool IsEnabled = true;
	Call click, doubleClick, mouseOverEnter, mouseOverLeft;

	public void SetClickDelegate(string method, MonoBehaviour target, params object[] args)
	{
		// With no extra arguments, params gives an empty array rather than null, so Send can
		// always read args.Length.
		click = new Call { method = method, target = target, args = args };
	}

	public void SetDoubleClickDelegate(string method, MonoBehaviour target, params object[] args)
	{
		doubleClick = new Call { method = method, target = target, args = args };
	}

	public void SetMouseOverEnterDelegate(string method, MonoBehaviour target, params object[] args)
	{
		mouseOverEnter = new Call { method = method, target = target, args = args };
	}

	public void SetMouseOverLeftDelegate(string method, MonoBehaviour target, params object[] args)
	{
		mouseOverLeft = new Call { method = method, target = target, args = args };
	}

	void OnClick()
	{
		Send(click);
	}

	void OnDoubleClick()
	{
		Send(doubleClick);
	}

	void OnHover(bool isOver)
	{
		Send(isOver ? mouseOverEnter : mouseOverLeft);
	}

	void Send(Call call)
	{
		if (!IsEnabled || call == null)
			return;
		// The method is looked up by name on the target's runtime type, public or not, so renaming
		// that method breaks the button.
		MethodInfo method = call.target.GetType().GetMethod(call.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		ParameterInfo[] parameters = method.GetParameters();
		object[] args = new object[parameters.Length];
		// Given arguments fill the parameters in order, and any extras are dropped;
		// ChoosePlayer(int) set with 2 is invoked with {2}. Every parameter past the given
		// arguments must declare a default.
		for (int i = 0; i < args.Length; i++)
			args[i] = i < call.args.Length ? call.args[i] : parameters[i].DefaultValue;
		method.Invoke(call.target, args);
	}
}
