// Stand-in for UnityEngine (the engine): MonoBehaviour and its coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine); }
		public void StopAllCoroutines() { foreach (Coroutine c in EngineHost.routines) if (c.owner == this) c.done = true; }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal object wait;
		internal int yieldFrame;
		internal float resumeAt;
		internal Coroutine waiter;

		// Runs the routine to its next yield.
		internal void Step()
		{
			if (done) return;
			try {
				if (!routine.MoveNext()) { Finish(); return; }
			} catch (Exception e) {
				Debug.LogException(e);
				Finish();
				return;
			}
			wait = routine.Current;
			yieldFrame = Time.frameCount;
			if (wait is IEnumerator nested) wait = EngineHost.StartRoutine(owner, nested);
			if (wait is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
			if (wait is Coroutine c && !c.done) c.waiter = this;
		}

		void Finish()
		{
			done = true;
			Coroutine w = waiter;
			waiter = null;
			if (w != null && !w.done && w.wait == this) w.Step();
		}

		internal bool Ready(bool fixedStep)
		{
			if (done || Time.frameCount <= yieldFrame) return false;
			if (wait is WaitForFixedUpdate) return fixedStep;
			if (fixedStep) return false;
			if (wait is WaitForSeconds) return Time.time >= resumeAt;
			if (wait is WWW www) return www.isDone;
			if (wait is Coroutine c) return c.done;
			return true;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
