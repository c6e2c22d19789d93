// Stand-in for the Unity engine's coroutines, yield instructions and delayed invokes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done, endOfFrame;
		internal int frame;
		internal double time;
		internal Coroutine waitFor;

		internal bool Ready(bool atEndOfFrame) => !done && endOfFrame == atEndOfFrame && Engine.frame >= frame
			&& Engine.time >= time - 1e-6 && (waitFor == null || waitFor.done);

		// Runs to the next yield; a yielded IEnumerator runs nested until it ends, then this one goes on.
		internal void Run()
		{
			while (!done)
			{
				var e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { Debug.LogException(x); done = true; return; }
				if (done) return;
				if (!more) { stack.Pop(); done = stack.Count == 0; continue; }
				var y = e.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				frame = Engine.frame + 1;
				time = y is WaitForSeconds w ? Engine.time + w.seconds : 0;
				waitFor = y as Coroutine;
				endOfFrame = y is WaitForEndOfFrame;
				if (endOfFrame && Engine.inFrame) frame--;
				return;
			}
		}
	}

	class Invocation
	{
		internal MonoBehaviour owner;
		internal string method;
		internal double time;
	}
}
