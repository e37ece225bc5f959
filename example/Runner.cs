/*
 * Sets up the host for play, turns command lines into input changes and frames, and prints what
 * happens. The constructor resets the host, registers the scenes and hooks the host's
 * notifications and every event type before Start loads the first scene. Execute changes the
 * input, then runs frames through Frames, and Print stamps each output line with the current frame
 * count. Show and OnEvent only read game state. Dispose undoes the hooks, stops running actions
 * and resets the host again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using EngineHost;
using Pankapu;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Runs the game on the engine stand-in: registers the scenes, loads the first one, turns
	/// typed commands into input and frames, and prints what the game does, each line prefixed
	/// with the frame number.
	/// </summary>
	public class Runner : IDisposable
	{
		private readonly TextWriter m_output;
		/// <summary>
		/// Kept in fields so Dispose can unsubscribe the very same delegate instances; a fresh
		/// lambda there would not match.
		/// </summary>
		private readonly Action<string> m_log, m_url, m_scene, m_sound;
		private bool m_quitPrinted;

		public Runner(TextWriter output)
		{
			m_output = output;
			// The reset comes before anything is registered or hooked, so what follows joins the
			// state the reset leaves.
			Host.Reset();
			Scenes.RegisterAll();
			m_log = message => Print("log " + message);
			m_url = url => Print("url " + url);
			m_scene = name => Print("scene " + name);
			m_sound = clip => Print("sound " + clip);
			Host.Log += m_log;
			Host.UrlOpened += m_url;
			Host.SceneLoaded += m_scene;
			Host.SoundPlayed += m_sound;
			// Indicator follows the validators: a cancelled event never reaches it.
			foreach (EEventType type in Enum.GetValues(typeof(EEventType)))
				EventDispatcher.Singleton.addEventHandler(type, EventDispatcher.EPriority.Indicator, OnEvent);
		}

		/// <summary>The end of play: the game's running actions end, then every object is destroyed.</summary>
		public void Dispose()
		{
			Host.Log -= m_log;
			Host.UrlOpened -= m_url;
			Host.SceneLoaded -= m_scene;
			Host.SoundPlayed -= m_sound;
			foreach (EEventType type in Enum.GetValues(typeof(EEventType)))
				EventDispatcher.Singleton.removeEventHandler(type, EventDispatcher.EPriority.Indicator, OnEvent);
			// Iterates a copy, so an action's Stop can change ThrowedActions without breaking the
			// loop.
			foreach (IAbstractAction action in ActionManager.Singleton.ThrowedActions.ToArray())
				action.Stop();
			// Runs last, once the handlers are unhooked and the actions stopped.
			Host.Reset();
		}

		public void Start(string scene)
		{
			Host.LoadScene(scene);
		}

		/// <summary>Runs one command line; false once the program should end.</summary>
		public bool Execute(string line)
		{
			// A null separator splits on any whitespace, and RemoveEmptyEntries drops repeats, so
			// "  wait   3 " gives ["wait", "3"]; a blank line does nothing and keeps reading.
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return true;
			// Null when only the command word is given; axis, click and ui also read words[2], so
			// they need three words.
			string arg = words.Length > 1 ? words[1] : null;
			KeyCode key;
			switch (words[0].ToLowerInvariant())
			{
			// The press spans two frames: down in one and up in the next, so the game sees both
			// changes.
			case "press": Host.SetButton(arg, true); Frames(1); Host.SetButton(arg, false); Frames(1); break;
			case "hold": Host.SetButton(arg, true); break;
			case "release": Host.SetButton(arg, false); break;
			case "axis": Host.SetAxis(arg, Number(words[2])); break;
			// Key names parse case-insensitively into KeyCode; a name that does not parse goes to
			// the unknown-command message.
			case "key": if (!Enum.TryParse(arg, true, out key)) goto default; Host.SetKey(key, true); Frames(1); Host.SetKey(key, false); Frames(1); break;
			case "keydown": if (!Enum.TryParse(arg, true, out key)) goto default; Host.SetKey(key, true); break;
			case "keyup": if (!Enum.TryParse(arg, true, out key)) goto default; Host.SetKey(key, false); break;
			case "click": Host.SetMouse(new Vector3(Number(arg), Number(words[2]), 0)); Host.SetMouseButton(0, true); Frames(1); Host.SetMouseButton(0, false); Frames(1); break;
			case "ui": Ui.Send(words[1], words[2]); Frames(1); break;
			case "type": Type(arg, string.Join(" ", words, 2, words.Length - 2)); Frames(1); break;
			// With no count it runs one frame; "wait 30" runs 30.
			case "wait": Frames(arg == null ? 1 : int.Parse(arg)); break;
			case "show": Show(); break;
			case "quit": return false;
			case "save": GameDataManager.Singleton.CurrentData.Save(); break;
			case "load": GameDataManager.Singleton.LoadSavedGame(); break;
			default: Print("unknown command: " + line); break;
			}
			// Input keeps being read only until the game asks to quit; "quit" itself returns false
			// without running a frame.
			return !Host.QuitRequested;
		}

		public void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				Host.Frame();
				// The flag makes "quit" print only once, even though later commands can still run
				// frames.
				if (Host.QuitRequested && !m_quitPrinted)
				{
					m_quitPrinted = true;
					Print("quit");
				}
			}
		}

		/// <summary>What the keyboard would do in the named InputField: its text becomes the typed text.</summary>
		private static void Type(string fieldName, string text)
		{
			// Every InputField with exactly that name gets the text; if none matches, nothing
			// changes.
			foreach (InputField field in UnityEngine.Object.FindObjectsOfType<InputField>())
				if (field.gameObject.name == fieldName)
					field.text = text;
		}

		private static float Number(string word)
		{
			// InvariantCulture makes "0.5" parse the same whatever the machine's locale.
			return float.Parse(word, CultureInfo.InvariantCulture);
		}

		private static string Format(string format, params object[] values)
		{
			return string.Format(CultureInfo.InvariantCulture, format, values);
		}

		private void Print(string line)
		{
			// A scene load in frame 12 prints as "[12] scene Title".
			m_output.WriteLine("[" + Time.frameCount + "] " + line);
		}

		private void OnEvent(PankapuEventArgs args)
		{
			List<string> names = new List<string>();
			// Only UnityEngine.Object values are named, directly or inside a collection; a string
			// is not walked as characters, and a null value is skipped, as null has no name.
			foreach (PropertyInfo property in args.Event.GetType().GetProperties())
			{
				object value = property.GetValue(args.Event);
				IEnumerable values = value is IEnumerable && !(value is string) ? (IEnumerable)value : new[] { value };
				foreach (object item in values)
				{
					UnityEngine.Object obj = item as UnityEngine.Object;
					if (obj != null)
						names.Add(property.Name + "=" + obj.name);
				}
			}
			Print("event " + args.Event.Type + (names.Count > 0 ? " " + string.Join(" ", names) : ""));
		}

		/// <summary>
		/// What a person would see: each active object, its position, a scale other than 1, texts,
		/// colours, fills and sizes, animation, machine and animator states, and sound.
		/// </summary>
		private void Show()
		{
			foreach (Transform transform in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				Vector3 p = transform.position, s = transform.localScale;
				// "0.##" keeps at most two decimals: 2.5 prints "2.5" and 3 prints "3".
				string line = "  " + transform.gameObject.name + Format(" ({0:0.##}, {1:0.##})", p.x, p.y);
				string scale = Format(" scale ({0:0.##}, {1:0.##}, {2:0.##})", s.x, s.y, s.z);
				// The formatted text is compared, so a scale of 0.999 that rounds to 1 is left out
				// too.
				if (scale != " scale (1, 1, 1)")
					line += scale;
				foreach (Graphic graphic in transform.GetComponents<Graphic>())
				{
					if (!graphic.enabled)
						continue;
					Text text = graphic as Text;
					line += text != null ? " text \"" + text.text + "\"" : " " + graphic.GetType().Name;
					line += Format(" colour ({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", graphic.color.r, graphic.color.g, graphic.color.b, graphic.color.a);
					// How full a bar or orb is: a material's fill, a sprite-sheet frame, a resized rect.
					if (graphic.material != null)
						line += Format(" fill {0:0.##}", graphic.material.GetFloat("_Fill"));
					if (graphic is RawImage)
						line += Format(" uv {0:0.##}", ((RawImage)graphic).uvRect.x);
					// A sizeDelta of 100 by 100 is not printed; any other size is.
					if (!graphic.rectTransform.sizeDelta.Equals(new Vector2(100f, 100f)))
						line += Format(" size ({0:0.##}, {1:0.##})", graphic.rectTransform.sizeDelta.x, graphic.rectTransform.sizeDelta.y);
				}
				SkeletonAnimation skeleton = transform.GetComponent<SkeletonAnimation>();
				if (skeleton != null && skeleton.state != null && skeleton.state.GetCurrent(0) != null)
					line += " animation " + skeleton.state.GetCurrent(0).Animation.Name;
				Animator animator = transform.GetComponent<Animator>();
				// An animator is listed only once it has played a state or holds bool parameters.
				if (animator != null && (animator.lastPlayedState != null || animator.boolParameters.Count > 0))
				{
					line += " animator" + (animator.lastPlayedState != null ? " " + animator.lastPlayedState : "");
					foreach (KeyValuePair<string, bool> parameter in animator.boolParameters)
						line += " " + parameter.Key + "=" + parameter.Value;
				}
				foreach (PlayMakerFSM fsm in transform.GetComponents<PlayMakerFSM>())
					if (fsm.ActiveStateName != null)
						line += " fsm " + fsm.ActiveStateName;
				foreach (AudioSource source in transform.GetComponents<AudioSource>())
					if (source.clip != null)
						line += Format(" audio {0} volume {1:0.##}", source.clip.name, source.volume);
				m_output.WriteLine(line);
			}
			// IMGUI labels have no Transform, so they are printed after all objects.
			foreach (string label in Host.GuiLabels)
				m_output.WriteLine("  gui \"" + label + "\"");
		}
	}
}
