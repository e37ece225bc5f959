// Stand-in for the Unity engine: the host API (EngineHost.Host) that drives frames, input, scenes and prefabs, and reports logs, URLs, sounds and quit.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace EngineHost
{
	public static partial class Host
	{
		#region Settings and reports

		/// <summary>Application.persistentDataPath (default: a folder under the system temp dir).</summary>
		public static string PersistentDataPath { get; set; } = DefaultPersistentDataPath();

		/// <summary>Application.systemLanguage (default: the machine's, French for a French UI culture, else English).</summary>
		public static SystemLanguage SystemLanguage { get; set; } = MachineLanguage();

		/// <summary>Console output: Debug.Log and the exceptions thrown by messages and coroutines.</summary>
		public static event Action<string> Log;

		public static event Action<string> UrlOpened;

		/// <summary>Raised when an AudioSource starts its clip, with the clip's name.</summary>
		public static event Action<string> SoundPlayed;

		/// <summary>Raised after a scene was built, with its name.</summary>
		public static event Action<string> SceneLoaded;

		/// <summary>The texts the scripts' OnGUI drew in the last frame.</summary>
		public static System.Collections.Generic.IReadOnlyList<string> GuiLabels
		{
			get { return GUI.s_labels; }
		}

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Raised after the Update phase of each frame, for engine components that advance per frame.</summary>
		internal static event Action EngineUpdate;

		internal static void WriteLog(string message)
		{
			if (Log != null)
			{
				Log(message);
			}
		}

		internal static void OnUrlOpened(string url)
		{
			if (UrlOpened != null)
			{
				UrlOpened(url);
			}
		}

		internal static void OnSoundPlayed(string clip)
		{
			if (SoundPlayed != null)
			{
				SoundPlayed(clip);
			}
		}

		internal static void OnSceneLoaded(string name)
		{
			if (SceneLoaded != null)
			{
				SceneLoaded(name);
			}
		}

		private static string DefaultPersistentDataPath()
		{
			return Path.Combine(Path.GetTempPath(), "EngineHost", "persistent");
		}

		/// <summary>As the engine reads it from the OS: the UI culture (from LANG on Linux).</summary>
		private static SystemLanguage MachineLanguage()
		{
			return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "fr" ? SystemLanguage.French : SystemLanguage.English;
		}

		#endregion

		#region Scenes and prefabs

		/// <summary>A scene for Application.LoadLevel: build creates its GameObjects.</summary>
		public static void RegisterScene(string name, Action build)
		{
			Application.s_scenes[name] = build;
		}

		/// <summary>Loads a registered scene now (outside a frame).</summary>
		public static void LoadScene(string name)
		{
			Application.LoadNow(name);
		}

		/// <summary>A prefab asset: it gets no messages, is never found nor unloaded; Instantiate it for a live copy.</summary>
		public static GameObject CreatePrefab(string name)
		{
			return new GameObject(name, typeof(Transform), true);
		}

		#endregion

		#region Frames

		public static void Frame()
		{
			Scheduler.s_inFrame = true;
			try
			{
				UnityEngine.Input.Update();
				Time.s_time += Time.Step;
				Messages.RunStart();
				Physics2D.Step();
				Messages.RunUpdate("Update");
				if (EngineUpdate != null)
				{
					EngineUpdate();
				}
				Scheduler.RunInvocations();
				Scheduler.RunCoroutines();
				Messages.RunUpdate("LateUpdate");
				Messages.RunPreCull();
				GUI.s_labels.Clear();
				Messages.RunUpdate("OnGUI");
				Scheduler.RunEndOfFrame();
				Lifecycle.DestroyPending();
				Application.ApplyPendingLoads();
			}
			finally
			{
				Time.s_frameCount++;
				Scheduler.s_inFrame = false;
			}
		}

		#endregion

		#region Input (seen by the game from the next frame)

		public static void SetButton(string name, bool held)
		{
			UnityEngine.Input.s_buttons.Set(name, held);
		}

		public static void SetAxis(string name, float value)
		{
			UnityEngine.Input.s_axes[name] = value;
		}

		public static void SetKey(KeyCode key, bool held)
		{
			UnityEngine.Input.s_keys.Set(key, held);
		}

		public static void SetMouse(Vector3 screenPosition)
		{
			UnityEngine.Input.s_mousePosition = screenPosition;
		}

		public static void SetMouseButton(int button, bool held)
		{
			UnityEngine.Input.s_mouseButtons.Set(button, held);
		}

		#endregion

		/// <summary>
		/// A clean engine: destroys every object (DontDestroyOnLoad ones and prefabs too, sending
		/// OnDisable/OnDestroy), clears input, time, registered scenes, pending work and settings.
		/// Event subscribers are kept.
		/// </summary>
		public static void Reset()
		{
			// The previous run ends as play ends: OnApplicationQuit first, then every object goes.
			Messages.SendToAll("OnApplicationQuit");
			Lifecycle.s_pendingDestroy.Clear();
			for (int pass = 0; pass < 3 && GameObject.s_all.Count > 0; pass++)
			{
				Lifecycle.DestroyRoots(true);
			}
			GameObject.s_all.Clear();
			MonoBehaviour.s_all.Clear();
			Lifecycle.s_pendingDestroy.Clear();
			Scheduler.Reset();
			UnityEngine.Input.Reset();
			Time.Reset();
			Application.Reset();
			QuitRequested = false;
			PersistentDataPath = DefaultPersistentDataPath();
			SystemLanguage = MachineLanguage();
			OnReset();
		}

		/// <summary>For other partial parts of Host (physics, screen settings) to reset their own state.</summary>
		static partial void OnReset();
	}
}
