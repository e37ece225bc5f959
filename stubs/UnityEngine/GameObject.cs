// Stand-in for the Unity engine (UnityEngine): GameObject, and the object lifecycle (activation, Awake/OnEnable/OnDisable, destruction).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps every live GameObject in a creation-ordered list and drives activation, component
	/// addition and destruction through Lifecycle, which sends Awake, OnEnable, OnDisable and
	/// OnDestroy at once and recurses over children. Objects queued in s_pendingDestroy are
	/// destroyed by DestroyPending, which keeps draining the queue until it stays empty.
	/// </summary>
	public sealed class GameObject : Object
	{
		/// <summary>Every GameObject not destroyed yet (scene objects and prefabs), in creation order.</summary>
		internal static readonly List<GameObject> s_all = new List<GameObject>();

		[NonSerialized] internal readonly List<Component> m_components = new List<Component>();
		[NonSerialized] internal Transform m_transform;
		/// <summary>On a root: a prefab (or a copy being built). Its hierarchy gets no messages and is never found.</summary>
		[NonSerialized] internal bool m_isAsset;
		[NonSerialized] internal bool m_dontDestroyOnLoad;
		[NonSerialized] internal bool m_activeSelf = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, typeof(Transform), false)
		{
		}

		internal GameObject(string name, Type transformType, bool asset)
		{
			this.name = name;
			m_isAsset = asset;
			s_all.Add(this);
			m_transform = (Transform)CreateComponent(transformType);
		}

		public string tag { get; set; } = "Untagged";

		public int layer { get; set; }

		public Transform transform
		{
			get { return m_transform; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || !m_activeSelf)
				{
					return false;
				}
				Transform parent = m_transform.m_parent;
				return parent == null ? !m_isAsset : parent.gameObject.activeInHierarchy;
			}
		}

		internal GameObject Root
		{
			get
			{
				Transform t = m_transform;
				while (t.m_parent != null)
				{
					t = t.m_parent;
				}
				return t.gameObject;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			m_activeSelf = value;
			Lifecycle.OnHierarchyActiveChanged(this, wasActive);
		}

		#region Components

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(m_transform is RectTransform))
				{
					m_transform.ReplaceWith((RectTransform)CreateComponent(type));
				}
				return m_transform;
			}
			// Required components are added first, so they exist in the new component's Awake.
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in require.Types)
				{
					if (required != null && !required.IsAbstract && GetComponent(required) == null)
					{
						AddComponent(required);
					}
				}
			}
			Component component = CreateComponent(type);
			if (activeInHierarchy && component is MonoBehaviour)
			{
				Lifecycle.WakeUp((MonoBehaviour)component);
			}
			else if (activeInHierarchy && component is ParticleSystem)
			{
				((ParticleSystem)component).Play();
			}
			return component;
		}

		internal Component CreateComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			component.m_gameObject = this;
			if (component is Transform)
			{
				m_components.Insert(0, component);
			}
			else
			{
				m_components.Add(component);
			}
			if (component is MonoBehaviour)
			{
				MonoBehaviour.s_all.Add((MonoBehaviour)component);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in m_components)
			{
				if (component is T)
				{
					return (T)(object)component;
				}
			}
			return default(T);
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component component in m_components)
			{
				if (type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component component in m_components)
			{
				if (component is T)
				{
					list.Add((T)(object)component);
				}
			}
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		private void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			list.AddRange(GetComponents<T>());
			foreach (Transform child in m_transform.m_children)
			{
				child.gameObject.CollectInChildren(list, includeInactive);
			}
		}

		#endregion

		#region Engine hooks

		/// <summary>Sends a message with no argument to every MonoBehaviour of this object (when active in hierarchy).</summary>
		internal void SendMessageToAll(string methodName)
		{
			SendMessageToAll(methodName, Messages.NoArgument);
		}

		/// <summary>
		/// Sends a message with one argument (e.g. OnTriggerEnter2D(Collider2D)) to every
		/// MonoBehaviour of this object, enabled or not, when the object is active in hierarchy.
		/// </summary>
		internal void SendMessageToAll(string methodName, object argument)
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (Component component in m_components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && !behaviour.m_destroyed)
				{
					Messages.Send(behaviour, methodName, argument);
				}
			}
		}

		#endregion
	}

	/// <summary>Activation, deactivation and destruction, with the messages Unity sends for them.</summary>
	internal static class Lifecycle
	{
		internal static readonly List<Object> s_pendingDestroy = new List<Object>();

		/// <summary>Awake once, then OnEnable when enabled and active.</summary>
		internal static void WakeUp(MonoBehaviour behaviour)
		{
			if (!behaviour.m_awakened)
			{
				behaviour.m_awakened = true;
				Messages.Send(behaviour, "Awake");
			}
			if (behaviour.m_enabled && !behaviour.m_isEnabled && !behaviour.m_destroyed && behaviour.gameObject.activeInHierarchy)
			{
				behaviour.m_isEnabled = true;
				Messages.Send(behaviour, "OnEnable");
			}
		}

		internal static void OnHierarchyActiveChanged(GameObject go, bool wasActive)
		{
			bool active = go.activeInHierarchy;
			if (active && !wasActive)
			{
				Activate(go);
			}
			else if (!active && wasActive)
			{
				Deactivate(go);
			}
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component component in go.m_components.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					return;
				}
				if (component is MonoBehaviour && !component.m_destroyed)
				{
					WakeUp((MonoBehaviour)component);
				}
				else if (component is ParticleSystem)
				{
					((ParticleSystem)component).Play();
				}
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				if (child.gameObject.m_activeSelf && go.activeInHierarchy)
				{
					Activate(child.gameObject);
				}
			}
		}

		/// <summary>OnDisable to the enabled behaviours of a hierarchy that stopped being active; its coroutines stop.</summary>
		internal static void Deactivate(GameObject go)
		{
			foreach (Component component in go.m_components.ToArray())
			{
				if (component is Animator)
				{
					((Animator)component).Rebind();
				}
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour == null)
				{
					continue;
				}
				Scheduler.StopCoroutines(behaviour);
				if (behaviour.m_isEnabled)
				{
					behaviour.m_isEnabled = false;
					Messages.Send(behaviour, "OnDisable");
				}
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				if (child.gameObject.m_activeSelf)
				{
					Deactivate(child.gameObject);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				DestroyGameObject(go);
			}
			else if (component != null)
			{
				// A Transform is skipped here with no message and the object keeps it, while Unity
				// refuses to destroy a Transform and logs an error.
				if (!(component is Transform))
				{
					DestroyComponent(component);
				}
			}
			else
			{
				obj.m_destroyed = true;
			}
		}

		private static void DestroyGameObject(GameObject go)
		{
			if (go.activeInHierarchy)
			{
				Deactivate(go);
			}
			SendOnDestroy(go);
			if (go.m_destroyed)
			{
				return;
			}
			Transform parent = go.m_transform.m_parent;
			if (parent != null)
			{
				parent.m_children.Remove(go.m_transform);
				go.m_transform.m_parent = null;
			}
			MarkDestroyed(go);
		}

		private static void SendOnDestroy(GameObject go)
		{
			foreach (Component component in go.m_components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && behaviour.m_awakened && !behaviour.m_destroyed)
				{
					behaviour.m_awakened = false;
					Messages.Send(behaviour, "OnDestroy");
				}
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				SendOnDestroy(child.gameObject);
			}
		}

		private static void MarkDestroyed(GameObject go)
		{
			go.m_destroyed = true;
			GameObject.s_all.Remove(go);
			foreach (Component component in go.m_components)
			{
				Forget(component);
			}
			foreach (Transform child in go.m_transform.m_children)
			{
				MarkDestroyed(child.gameObject);
			}
		}

		private static void DestroyComponent(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				if (behaviour.m_isEnabled)
				{
					behaviour.m_isEnabled = false;
					Messages.Send(behaviour, "OnDisable");
				}
				if (behaviour.m_awakened)
				{
					behaviour.m_awakened = false;
					Messages.Send(behaviour, "OnDestroy");
				}
			}
			component.gameObject.m_components.Remove(component);
			Forget(component);
		}

		private static void Forget(Component component)
		{
			component.m_destroyed = true;
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				MonoBehaviour.s_all.Remove(behaviour);
				Scheduler.Forget(behaviour);
			}
		}

		internal static void DestroyPending()
		{
			while (s_pendingDestroy.Count > 0)
			{
				Object[] pending = s_pendingDestroy.ToArray();
				s_pendingDestroy.Clear();
				foreach (Object obj in pending)
				{
					DestroyNow(obj);
				}
			}
		}

		/// <summary>Destroys every root object; a scene load spares prefabs and DontDestroyOnLoad roots.</summary>
		internal static void DestroyRoots(bool everything)
		{
			foreach (GameObject go in GameObject.s_all.ToArray())
			{
				if (!go.m_destroyed && go.m_transform.m_parent == null && (everything || (!go.m_isAsset && !go.m_dontDestroyOnLoad)))
				{
					DestroyGameObject(go);
				}
			}
		}
	}
}
