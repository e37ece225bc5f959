// Stand-in for the Unity engine (UnityEngine): Application (settings from the host, level loading through scenes the host registers, OpenURL, Quit).
using System;
using System.Collections.Generic;
using System.IO;
using EngineHost;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		English,
		French,
	}

	public static class Application
	{
		/// <summary>Scene builders by name (Host.RegisterScene).</summary>
		internal static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		private static readonly List<AsyncOperation> s_asyncLoads = new List<AsyncOperation>();
		private static string s_pendingLevel;
		private static string s_loadedLevelName = "";

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		/// <summary>Host.PersistentDataPath, created if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(Host.PersistentDataPath);
				return Host.PersistentDataPath;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get { return Host.SystemLanguage; }
		}

		public static string loadedLevelName
		{
			get { return s_loadedLevelName; }
		}

		/// <summary>Loads the level at the end of the current frame.</summary>
		public static void LoadLevel(string name)
		{
			if (IsRegistered(name))
			{
				s_pendingLevel = name;
			}
		}

		/// <summary>
		/// Progress rises by 0.3 a frame up to 0.9, where it waits while allowSceneActivation is
		/// false; then the level loads at the end of the frame and isDone becomes true.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			if (!IsRegistered(name))
			{
				return null;
			}
			var operation = new AsyncOperation { m_sceneName = name };
			s_asyncLoads.Add(operation);
			return operation;
		}

		public static void OpenURL(string url)
		{
			Host.OnUrlOpened(url);
		}

		public static void Quit()
		{
			Host.QuitRequested = true;
			Messages.SendToAll("OnApplicationQuit");
		}

		private static bool IsRegistered(string name)
		{
			if (name != null && s_scenes.ContainsKey(name))
			{
				return true;
			}
			Host.WriteLog("Error: Level '" + name + "' couldn't be loaded because it has not been registered (Host.RegisterScene).");
			return false;
		}

		/// <summary>Destroys every scene object not kept by DontDestroyOnLoad, then builds the scene.</summary>
		internal static void LoadNow(string name)
		{
			if (!IsRegistered(name))
			{
				return;
			}
			Lifecycle.DestroyRoots(false);
			s_loadedLevelName = name;
			s_scenes[name]();
			// What the scene destroyed while waking up (e.g. a duplicate singleton) is gone before its first frame.
			Lifecycle.DestroyPending();
			Host.OnSceneLoaded(name);
		}

		/// <summary>End of frame: advances async loads, then applies a load that is due.</summary>
		internal static void ApplyPendingLoads()
		{
			foreach (AsyncOperation operation in s_asyncLoads.ToArray())
			{
				operation.m_frames++;
				operation.progress = operation.m_frames >= 3 ? 0.9f : operation.m_frames * 0.3f;
				if (operation.m_frames >= 3 && operation.allowSceneActivation)
				{
					s_asyncLoads.Remove(operation);
					LoadNow(operation.m_sceneName);
					operation.progress = 1f;
					operation.isDone = true;
				}
			}
			if (s_pendingLevel != null)
			{
				string name = s_pendingLevel;
				s_pendingLevel = null;
				LoadNow(name);
			}
		}

		internal static void Reset()
		{
			s_scenes.Clear();
			s_asyncLoads.Clear();
			s_pendingLevel = null;
			s_loadedLevelName = "";
		}
	}
}
