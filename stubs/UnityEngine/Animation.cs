// Stand-in for the Unity engine (UnityEngine): animator controllers and animation clips, played by the Animator in time with their events.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// At time seconds into its clip, the method functionName is called on the scripts of the
	/// animator's object.
	/// </summary>
	public class AnimationEvent
	{
		public string functionName { get; set; }

		public float time { get; set; }
	}

	/// <summary>
	/// A clip of length seconds: it loops, or stays on its end.
	/// </summary>
	public class AnimationClip : Object
	{
		public float length { get; set; }

		public bool isLooping { get; set; }

		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}

	/// <summary>
	/// Placeholder for an animator controller asset: one state per clip, named after the clip, the
	/// first clip being the entry state; boolTransitions names the state a bool parameter leads to,
	/// from any other state, when it turns true (boolFalseTransitions, when it turns false).
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];

		public Dictionary<string, string> boolTransitions { get; } = new Dictionary<string, string>();

		public Dictionary<string, string> boolFalseTransitions { get; } = new Dictionary<string, string>();

		internal AnimationClip FindClip(string stateName)
		{
			foreach (AnimationClip clip in animationClips)
			{
				if (clip.name == stateName)
				{
					return clip;
				}
			}
			return null;
		}
	}

	public partial class Animator
	{
		private RuntimeAnimatorController m_controller;
		private AnimationClip m_clip;
		private float m_time;

		static Animator()
		{
			EngineHost.Host.EngineUpdate += UpdateAll;
		}

		/// <summary>
		/// Setting it enters the entry state.
		/// </summary>
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_controller; }
			set
			{
				m_controller = value;
				EnterEntryState();
			}
		}

		private void EnterState(string stateName)
		{
			m_clip = m_controller != null ? m_controller.FindClip(stateName) : null;
			m_time = 0f;
		}

		private void EnterEntryState()
		{
			m_clip = m_controller != null && m_controller.animationClips.Length > 0 ? m_controller.animationClips[0] : null;
			m_time = 0f;
		}

		private void OnBoolSet(string name, bool value)
		{
			string stateName;
			if (m_controller != null && (value ? m_controller.boolTransitions : m_controller.boolFalseTransitions).TryGetValue(name, out stateName)
				&& (m_clip == null || m_clip.name != stateName))
			{
				EnterState(stateName);
			}
		}

		/// <summary>
		/// Called when its object stops being active: as Unity does by default, the state starts
		/// again from the controller's entry state.
		/// </summary>
		internal void Rebind()
		{
			EnterEntryState();
		}

		private static void UpdateAll()
		{
			foreach (Animator animator in Object.FindAllLive<Animator>())
			{
				if (animator.enabled)
				{
					animator.Advance(Time.deltaTime);
				}
			}
		}

		/// <summary>
		/// Moves the current clip on by delta and calls the events met on the way (an event at 0
		/// when the clip starts); stops when a called method changed the state.
		/// </summary>
		private void Advance(float delta)
		{
			AnimationClip clip = m_clip;
			if (clip == null)
			{
				return;
			}
			float from = m_time;
			bool fromIncluded = m_time == 0f;
			m_time += delta;
			while (true)
			{
				float to = clip.isLooping && clip.length > 0f ? Mathf.Min(m_time, clip.length) : m_time;
				foreach (AnimationEvent animationEvent in clip.events)
				{
					if ((animationEvent.time > from || (fromIncluded && animationEvent.time == from)) && animationEvent.time <= to)
					{
						gameObject.SendMessageToAll(animationEvent.functionName);
						if (m_clip != clip || !gameObject.activeInHierarchy)
						{
							return;
						}
					}
				}
				if (!clip.isLooping || clip.length <= 0f || m_time < clip.length)
				{
					return;
				}
				m_time -= clip.length;
				from = 0f;
				fromIncluded = true;
			}
		}
	}
}
