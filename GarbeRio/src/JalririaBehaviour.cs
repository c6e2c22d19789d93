using UnityEngine;

namespace GarbeRio
{
	public class JalririaBehaviour : MonoBehaviour
	{
		/// <summary>
		/// Calls from here into MeltaTra are dropped in builds without UNITY_EDITOR.
		/// </summary>
		public virtual void Print(string id, string format, params object[] parms) { MeltaTra.Print(id, format, parms);	}
		
		public virtual void PrintWarning(string id, string format, params object[] parms)
		{
			MeltaTra.PrintWarning(id, format, parms);
		}
		
		public virtual void PrintError(string format, params object[] parms) { MeltaTra.PrintError(format, parms); }

	}
}
