using UnityEngine;

namespace KoPP
{
	/// <summary>
	/// The mouse pointer; it carries the tooltip shown beside it.
	/// </summary>
	public class MouseCursor : MonoBehaviour
	{
		public static MouseCursor Instance;

		public ToolTip toolTip;

		void Awake()
		{
			Instance = this;
		}
	}
}
