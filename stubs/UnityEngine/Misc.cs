// Stand-in for the Unity engine (UnityEngine): animator, canvas, cursor, log, immediate GUI, text measuring and player preferences.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Remembers the last state it was told to play and the bool parameters set; these move it between the
	/// states of its placeholder controller, which play in time (see Animation.cs).
	/// </summary>
	public partial class Animator : Behaviour
	{
		/// <summary>
		/// Name of the last state given to Play, or null.
		/// </summary>
		public string lastPlayedState { get; private set; }

		public void Play(string stateName)
		{
			lastPlayedState = stateName;
			EnterState(stateName);
		}

		/// <summary>
		/// The bool parameters as SetBool last set them, in the order first set.
		/// </summary>
		public Dictionary<string, bool> boolParameters { get; } = new Dictionary<string, bool>();

		public void SetBool(string name, bool value)
		{
			boolParameters[name] = value;
			OnBoolSet(name, value);
		}
	}

	public class Canvas : Behaviour
	{
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			EngineHost.Host.WriteLog(message == null ? "Null" : message.ToString());
		}
	}

	#region Immediate GUI

	public enum TextAnchor
	{
		UpperLeft
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public TextAnchor alignment { get; set; }

		public int fontSize { get; set; }

		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	/// <summary>
	/// Draws nothing; remembers the texts of the frame's OnGUI (Host.GuiLabels).
	/// </summary>
	public static class GUI
	{
		internal static readonly List<string> s_labels = new List<string>();

		public static void Label(Rect position, string text, GUIStyle style)
		{
			s_labels.Add(text);
		}
	}

	#endregion

	#region Text

	public class Font : Object
	{
	}

	public enum FontStyle
	{
		Normal
	}

	public enum HorizontalWrapMode
	{
		Wrap
	}

	public enum VerticalWrapMode
	{
		Truncate
	}

	public struct TextGenerationSettings
	{
		public Font font;
		public Color color;
		public int fontSize;
		public float lineSpacing;
		public bool richText;
		public float scaleFactor;
		public FontStyle fontStyle;
		public TextAnchor textAnchor;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize;
		public int resizeTextMaxSize;
		public bool updateBounds;
		public VerticalWrapMode verticalOverflow;
		public HorizontalWrapMode horizontalOverflow;
		public Vector2 generationExtents;
		public Vector2 pivot;
		public bool generateOutOfBounds;
	}

	/// <summary>
	/// Measures text without a font: every character is half the font size wide and every line
	/// fontSize * lineSpacing high. Nothing is ever cut, so all populated characters are visible.
	/// </summary>
	public class TextGenerator
	{
		/// <summary>
		/// Characters of the last populated text.
		/// </summary>
		public int characterCountVisible { get; private set; }

		/// <summary>
		/// Lays out a text (for Text components): records its characters as visible.
		/// </summary>
		public bool Populate(string str, TextGenerationSettings settings)
		{
			characterCountVisible = str == null ? 0 : str.Length;
			return true;
		}

		public float GetPreferredWidth(string str, TextGenerationSettings settings)
		{
			int longest = 0;
			foreach (string line in Lines(str))
				longest = Mathf.Max(longest, line.Length);
			return longest * settings.fontSize * 0.5f;
		}

		public float GetPreferredHeight(string str, TextGenerationSettings settings)
		{
			return Lines(str).Length * settings.fontSize * settings.lineSpacing;
		}

		private static string[] Lines(string str)
		{
			return string.IsNullOrEmpty(str) ? new string[0] : str.Split('\n');
		}
	}

	#endregion

	/// <summary>
	/// In-memory preferences, emptied by the engine host's reset.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

		public static bool HasKey(string key)
		{
			return s_values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object value;
			return s_values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			s_values[key] = value;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object value;
			return s_values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
		}

		internal static void Clear()
		{
			s_values.Clear();
		}
	}
}
