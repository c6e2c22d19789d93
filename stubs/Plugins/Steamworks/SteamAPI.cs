// Stand-in for Steamworks.NET's SteamAPI and CallResult: a client started in memory whose call results arrive on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public static class SteamAPI
	{
		static ulong lastCall;
		static readonly List<(SteamAPICall_t call, object result, int frame)> results = new List<(SteamAPICall_t, object, int)>();
		internal static readonly Dictionary<ulong, Action<object, bool>> waiting = new Dictionary<ulong, Action<object, bool>>();

		// A fresh client: no stats, achievements, boards, scores or pending calls.
		public static bool Init()
		{
			results.Clear();
			waiting.Clear();
			SteamUserStats.achievements.Clear();
			SteamUserStats.storedAchievements.Clear();
			SteamUserStats.leaderboards.Clear();
			SteamUserStats.scores.Clear();
			return true;
		}

		internal static SteamAPICall_t Queue(object result)
		{
			var call = new SteamAPICall_t { m_SteamAPICall = ++lastCall };
			results.Add((call, result, Time.frameCount));
			return call;
		}

		// Hands each result queued on an earlier frame to the CallResult set for its call.
		public static void RunCallbacks()
		{
			foreach (var r in results.ToArray())
			{
				Action<object, bool> handler;
				if (r.frame >= Time.frameCount || !waiting.TryGetValue(r.call.m_SteamAPICall, out handler)) continue;
				results.Remove(r);
				waiting.Remove(r.call.m_SteamAPICall);
				handler(r.result, false);
			}
		}
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		APIDispatchDelegate m_Func;

		public static CallResult<T> Create(APIDispatchDelegate func = null)
		{
			return new CallResult<T> { m_Func = func };
		}

		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null)
				m_Func = func;
			SteamAPI.waiting[hAPICall.m_SteamAPICall] = (result, ioFailure) => m_Func((T)result, ioFailure);
		}
	}
}
