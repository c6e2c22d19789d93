#define UNITY_EDITOR

using UnityEngine;

namespace GarbeRio
{
	/// <summary>
	/// The #define above keeps MeltaTra calls in this file in every build.
	/// </summary>
	public class JalririaScript
	{
		public JalririaScript(){}
	   
	}
}
