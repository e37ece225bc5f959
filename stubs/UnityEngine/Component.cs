// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.m_transform; }
		}

		public string tag
		{
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_gameObject.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		/// <summary>Changing it on an active object sends OnEnable / OnDisable to a MonoBehaviour.</summary>
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
				{
					return;
				}
				m_enabled = value;
				MonoBehaviour behaviour = this as MonoBehaviour;
				if (behaviour == null || !behaviour.m_awakened || !gameObject.activeInHierarchy)
				{
					return;
				}
				if (value && !behaviour.m_isEnabled)
				{
					behaviour.m_isEnabled = true;
					Messages.Send(behaviour, "OnEnable");
				}
				else if (!value && behaviour.m_isEnabled)
				{
					behaviour.m_isEnabled = false;
					Messages.Send(behaviour, "OnDisable");
				}
			}
		}

		/// <summary>For a MonoBehaviour: true between its OnEnable and OnDisable.</summary>
		public bool isActiveAndEnabled
		{
			get
			{
				MonoBehaviour behaviour = this as MonoBehaviour;
				return behaviour != null ? behaviour.m_isEnabled : m_enabled && gameObject.activeInHierarchy;
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Every MonoBehaviour not destroyed yet, in creation order.</summary>
		internal static readonly List<MonoBehaviour> s_all = new List<MonoBehaviour>();

		[NonSerialized] internal bool m_awakened;
		/// <summary>OnEnable sent and OnDisable not sent since.</summary>
		[NonSerialized] internal bool m_isEnabled;
		[NonSerialized] internal bool m_started;

		/// <summary>Runs the method's coroutine; the method may have any access.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			var routine = Messages.Call(this, methodName) as IEnumerator;
			return routine != null ? StartCoroutine(routine) : null;
		}

		/// <summary>Runs to the first yield now; an inactive object cannot start one.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				EngineHost.Host.WriteLog("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Scheduler.Start(this, routine);
		}

		/// <summary>Calls the named method after time seconds of game time.</summary>
		public void Invoke(string methodName, float time)
		{
			Scheduler.Invoke(this, methodName, time);
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}
}
