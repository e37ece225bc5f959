// Stand-in for the Unity engine (UnityEngine): coroutines, what they can yield (WaitForEndOfFrame, AsyncOperation) and MonoBehaviour.Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		/// <summary>What the routine last yielded: null (next frame), WaitForEndOfFrame, AsyncOperation or Coroutine.</summary>
		internal object m_wait;
		internal int m_readyFrame;
		internal bool m_done;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForEndOfFrame
	{
	}

	/// <summary>An asynchronous scene load (see Application.LoadLevelAsync).</summary>
	public sealed class AsyncOperation
	{
		internal string m_sceneName;
		internal int m_frames;

		internal AsyncOperation()
		{
		}

		public bool isDone { get; internal set; }

		public float progress { get; internal set; }

		public bool allowSceneActivation { get; set; } = true;
	}

	internal static class Scheduler
	{
		private sealed class Invocation
		{
			public MonoBehaviour Owner;
			public string MethodName;
			public double Time;
		}

		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<Invocation> s_invocations = new List<Invocation>();

		/// <summary>True while Host.Frame runs: a yield of null then waits for the next frame.</summary>
		internal static bool s_inFrame;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine { m_owner = owner, m_routine = routine };
			s_coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		private static void Step(Coroutine coroutine)
		{
			if (coroutine.m_done)
			{
				return;
			}
			bool moved = false;
			if (!coroutine.m_owner.m_destroyed)
			{
				try
				{
					moved = coroutine.m_routine.MoveNext();
				}
				catch (Exception exception)
				{
					EngineHost.Host.WriteLog(exception.ToString());
				}
			}
			if (!moved || coroutine.m_done)
			{
				Finish(coroutine);
				return;
			}
			object wait = coroutine.m_routine.Current;
			if (wait is IEnumerator)
			{
				wait = Start(coroutine.m_owner, (IEnumerator)wait);
			}
			coroutine.m_wait = wait;
			coroutine.m_readyFrame = Time.frameCount + (s_inFrame ? 1 : 0);
		}

		private static void Finish(Coroutine coroutine)
		{
			coroutine.m_done = true;
			s_coroutines.Remove(coroutine);
		}

		/// <summary>Resumes the coroutines waiting for the next frame, an AsyncOperation or another coroutine.</summary>
		internal static void RunCoroutines()
		{
			foreach (Coroutine coroutine in s_coroutines.ToArray())
			{
				object wait = coroutine.m_wait;
				if (coroutine.m_done || wait is WaitForEndOfFrame)
				{
					continue;
				}
				bool ready;
				if (wait is AsyncOperation)
				{
					ready = ((AsyncOperation)wait).isDone;
				}
				else if (wait is Coroutine)
				{
					ready = ((Coroutine)wait).m_done;
				}
				else
				{
					ready = Time.frameCount >= coroutine.m_readyFrame;
				}
				if (ready)
				{
					Step(coroutine);
				}
			}
		}

		internal static void RunEndOfFrame()
		{
			foreach (Coroutine coroutine in s_coroutines.ToArray())
			{
				if (coroutine.m_wait is WaitForEndOfFrame)
				{
					Step(coroutine);
				}
			}
		}

		internal static void Invoke(MonoBehaviour owner, string methodName, float delay)
		{
			s_invocations.Add(new Invocation { Owner = owner, MethodName = methodName, Time = Time.s_time + delay });
		}

		internal static void RunInvocations()
		{
			foreach (Invocation invocation in s_invocations.ToArray())
			{
				// The tolerance absorbs the rounding of time summed from fixed steps.
				if (invocation.Time <= Time.s_time + 1e-6)
				{
					s_invocations.Remove(invocation);
					Messages.Call(invocation.Owner, invocation.MethodName);
				}
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine coroutine in s_coroutines.ToArray())
			{
				if (ReferenceEquals(coroutine.m_owner, owner))
				{
					Finish(coroutine);
				}
			}
		}

		/// <summary>A destroyed behaviour loses its coroutines and pending Invoke calls.</summary>
		internal static void Forget(MonoBehaviour owner)
		{
			StopCoroutines(owner);
			s_invocations.RemoveAll(invocation => ReferenceEquals(invocation.Owner, owner));
		}

		internal static void Reset()
		{
			s_coroutines.Clear();
			s_invocations.Clear();
			s_inFrame = false;
		}
	}
}
