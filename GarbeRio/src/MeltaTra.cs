/*
 * Filters log output by id: Print and PrintWarning write to the Unity console only if their id is
 * in a shared list, or if no list exists yet, while PrintError always writes. LogNothing starts an
 * empty list, muting every id until AddIdToLog adds some.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace GarbeRio
{
	public static class MeltaTra
	{
		/// <summary>
		/// While null, no filter applies and every id is logged.
		/// </summary>
		private static List<string> __idsToLog;
        
		public static void LogNothing()
		{
			// Replaces any earlier list, so ids added before are dropped.
			__idsToLog = new List<string>();
		}

		public static void AddIdToLog(string id)
		{
			if (__idsToLog == null)
			{
				__idsToLog = new List<string>();
			}

			__idsToLog.Add(id);
		}

        [Conditional("UNITY_EDITOR")]
        public static void Print(string id, object input, params object[] parms) {

            if (__idsToLog != null)
            {
                if (!__idsToLog.Contains(id)) return;
            }
        	Debug.Log(Format(input.ToString(), parms));
		}


        [Conditional("UNITY_EDITOR")]
        public static void PrintWarning(string id, object input, params object[] parms) {

            if (__idsToLog != null)
            {
                if (!__idsToLog.Contains(id)) return;
            }

            Debug.LogWarning(Format(input.ToString(), parms));
		}

        [Conditional("UNITY_EDITOR")]
		public static void PrintError(object input, params object[] parms) { Debug.LogError(Format(input.ToString(), parms)); }

        static string Format(string frm, params object[] parms) {
            // With no arguments, braces are doubled so string.Format prints them as written, e.g.
            // "{x}" stays "{x}" instead of throwing.
            if (parms.Length == 0) {
                frm = frm.Replace("{", "{{");
                frm = frm.Replace("}", "}}");
            }

            return string.Format(frm, parms) + "\n";
        }
	}
}
