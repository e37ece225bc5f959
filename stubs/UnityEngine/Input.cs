// Stand-in for the Unity engine (UnityEngine): Input, read from button/axis/key/mouse states that the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only three keys, numbered 0 to 2 rather than Unity's key codes; host-set states become held,
	/// down and up sets once per frame in Update.
	/// </summary>
	public enum KeyCode
	{
		None,
		G,
		F1,
	}

	public static class Input
	{
		/// <summary>States the host set, turned into held/down/up at the start of each frame.</summary>
		internal sealed class Switches<TKey>
		{
			private readonly Dictionary<TKey, bool> m_set = new Dictionary<TKey, bool>();
			private readonly HashSet<TKey> m_held = new HashSet<TKey>();
			private readonly HashSet<TKey> m_down = new HashSet<TKey>();
			private readonly HashSet<TKey> m_up = new HashSet<TKey>();

			public void Set(TKey key, bool held)
			{
				m_set[key] = held;
			}

			public bool Held(TKey key) { return m_held.Contains(key); }

			public bool Down(TKey key) { return m_down.Contains(key); }

			public bool Up(TKey key) { return m_up.Contains(key); }

			public bool AnyDown
			{
				get { return m_down.Count > 0; }
			}

			public void Update()
			{
				m_down.Clear();
				m_up.Clear();
				foreach (KeyValuePair<TKey, bool> pair in m_set)
				{
					if (pair.Value && m_held.Add(pair.Key))
					{
						m_down.Add(pair.Key);
					}
					else if (!pair.Value && m_held.Remove(pair.Key))
					{
						m_up.Add(pair.Key);
					}
				}
			}

			public void Clear()
			{
				m_set.Clear();
				m_held.Clear();
				m_down.Clear();
				m_up.Clear();
			}
		}

		internal static readonly Switches<string> s_buttons = new Switches<string>();
		internal static readonly Switches<KeyCode> s_keys = new Switches<KeyCode>();
		internal static readonly Switches<int> s_mouseButtons = new Switches<int>();
		internal static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		internal static Vector3 s_mousePosition;

		public static bool GetButton(string buttonName) { return s_buttons.Held(buttonName); }

		public static bool GetButtonDown(string buttonName) { return s_buttons.Down(buttonName); }

		public static bool GetButtonUp(string buttonName) { return s_buttons.Up(buttonName); }

		/// <summary>
		/// An axis the host never set reads 0 here, where Unity throws for an axis name missing
		/// from its input settings.
		/// </summary>
		public static float GetAxisRaw(string axisName)
		{
			float value;
			return s_axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetKey(KeyCode key) { return s_keys.Held(key); }

		public static bool GetKeyDown(KeyCode key) { return s_keys.Down(key); }

		public static bool GetMouseButtonDown(int button) { return s_mouseButtons.Down(button); }

		public static Vector3 mousePosition
		{
			get { return s_mousePosition; }
		}

		public static bool anyKeyDown
		{
			get { return s_buttons.AnyDown || s_keys.AnyDown || s_mouseButtons.AnyDown; }
		}

		internal static void Update()
		{
			s_buttons.Update();
			s_keys.Update();
			s_mouseButtons.Update();
		}

		internal static void Reset()
		{
			s_buttons.Clear();
			s_keys.Clear();
			s_mouseButtons.Clear();
			s_axes.Clear();
			s_mousePosition = new Vector3(0f, 0f, 0f);
		}
	}
}
