using System.Collections.Generic;
using EngineHost;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Pankapu;
using Pankapu.Playmaker;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The story of a level: the DataLoader with the chapter's dialogs and texts, the full-screen
	/// dialog (Story, StoryDisplay and its two portraits), the speech bubbles, a sage at x 5 who
	/// speaks a bubble while the player walks by (x 3.5 to 8.5: black bars, the camera leading
	/// forward), the music (the level's own, and a darker one from x 14 on, before the pit), and
	/// the Sandbox's debug keys: F1 opens DIALOG_01, G with a left click drops a Gelath pair. In
	/// debug mode (the title's debug starts) the DataLoader counts the Ardour animyth as caught.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>The chapter's dialogs, shipped as Resources/Dialog/Chapter01.json.</summary>
		public const string DialogAssetPath = "Dialog/Chapter01";

		/// <summary>The Ardour animyth's data, shipped as Resources/Animyths/Animyth_Ardour_1.json.</summary>
		public const string ArdourAnimythPath = "Animyths/Animyth_Ardour_1";

		/// <summary>The music clips, shipped as Resources/Sound/Music/&lt;name&gt;.*.</summary>
		public const string LevelMusic = "Forest", PitMusic = "Danger";

		/// <summary>How long a portrait or the dialog box takes to fade in or out.</summary>
		public const float StoryFadeDuration = 0.3f;

		static partial void AddStory(LevelParts level)
		{
			level.AddRoot("DataLoader", go =>
			{
				DataLoader loader = go.AddComponent<DataLoader>();
				loader.LocalizationGroup = new[] { ELocalizationGroup.Common, ELocalizationGroup.Dialog_Chapter1 };
				loader.CaughtAnimyths = new[] { Resources.Load<AnimythData>(ArdourAnimythPath) };
				loader.DialogAsset = LoadDialogs();
			});
			AddStoryDialog(level);
			AddSpeechBubbles(level);
			AddSage(level);
			AddMusic(level);
			AddSandbox(level);
		}

		#region Story dialog

		/// <summary>
		/// The shipped dialogs. Their characters' portraits are sprite assets the data points at;
		/// here each character (by its name key) gets one placeholder sprite.
		/// </summary>
		private static DialogDataList LoadDialogs()
		{
			DialogDataList dialogs = Resources.Load<DialogDataList>(DialogAssetPath);
			Dictionary<string, Sprite> portraits = new Dictionary<string, Sprite>();
			foreach (string id in dialogs.Keys)
			{
				foreach (DialogStepData step in dialogs[id].Data)
				{
					foreach (DialogCharacterData character in new[] { step.LeftCharacter, step.RightCharacter })
					{
						Sprite portrait;
						if (!portraits.TryGetValue(character.TranslationKey, out portrait))
						{
							portrait = character.Sprite != null ? character.Sprite : Host.CreateSprite(new Rect(0f, 0f, 512f, 768f));
							portraits.Add(character.TranslationKey, portrait);
						}
						character.Sprite = portrait;
					}
				}
			}
			return dialogs;
		}

		/// <summary>
		/// Story (kept across loads, under GameScene) and its StoryDisplay, hidden until a dialog opens:
		/// the two portraits, the names over them, the dialog box with its text and arrow.
		/// </summary>
		private static void AddStoryDialog(LevelParts level)
		{
			level.AddRoot("Story", go =>
			{
				go.AddComponent<Canvas>();
				Story story = go.AddComponent<Story>();

				GameObject displayObject = level.Add("StoryDisplay", Vector3.zero, display =>
				{
					StoryDisplay storyDisplay = display.AddComponent<StoryDisplay>();
					storyDisplay.Transform = display.AddComponent<RectTransform>();
					storyDisplay.LeftCharacter = Portrait(level, "LeftCharacter", new Vector3(-600f, 0f, 0f), display.transform);
					storyDisplay.RightCharacter = Portrait(level, "RightCharacter", new Vector3(600f, 0f, 0f), display.transform);
					storyDisplay.LeftNameField = level.Add("LeftName", new Vector3(-600f, -300f, 0f), name => name.AddComponent<Text>(), display.transform).GetComponent<Text>();
					storyDisplay.LeftNameAnimator = storyDisplay.LeftNameField.gameObject.AddComponent<Animator>();
					storyDisplay.RightNameField = level.Add("RightName", new Vector3(600f, -300f, 0f), name => name.AddComponent<Text>(), display.transform).GetComponent<Text>();
					storyDisplay.RightNameAnimator = storyDisplay.RightNameField.gameObject.AddComponent<Animator>();
					storyDisplay.DialogContainer = level.Add("DialogContainer", new Vector3(0f, -400f, 0f), container =>
					{
						container.AddComponent<Image>();
						container.AddComponent<StoryDialogContainer>();
						AddFadeAnimator(container);
						storyDisplay.DialogField = level.Add("DialogText", container.transform.position, text => text.AddComponent<Text>().fontSize = 36, container.transform).GetComponent<Text>();
						storyDisplay.Arrow = level.Add("Arrow", container.transform.position + new Vector3(800f, -100f, 0f), arrow => arrow.AddComponent<Image>(), container.transform).GetComponent<Image>();
					}, display.transform);
				}, go.transform);
				displayObject.SetActive(false);
				story.StoryDisplay = displayObject.GetComponent<StoryDisplay>();
			}, level.GameScene);
		}

		/// <summary>A portrait: its image, and its Animator fading it in and out.</summary>
		private static Image Portrait(LevelParts level, string name, Vector3 position, Transform parent)
		{
			return level.Add(name, position, go =>
			{
				go.AddComponent<Image>();
				AddFadeAnimator(go);
				go.AddComponent<StoryCharacter>();
			}, parent).GetComponent<Image>();
		}

		/// <summary>
		/// The controller of a portrait and of the dialog box: "showed" turning true plays FadeIn,
		/// whose last frame calls OnFadeInFinished; turning false plays FadeOut, which ends with
		/// OnFadeOutFinished.
		/// </summary>
		private static void AddFadeAnimator(GameObject go)
		{
			Animator animator = LevelParts.AddAnimator(go, "showed", "FadeIn", LevelParts.Animation("Hidden"),
				LevelParts.Animation("FadeIn", StoryFadeDuration, false, "OnFadeInFinished"),
				LevelParts.Animation("FadeOut", StoryFadeDuration, false, "OnFadeOutFinished"));
			animator.runtimeAnimatorController.boolFalseTransitions.Add("showed", "FadeOut");
		}

		#endregion

		#region Speech bubbles

		/// <summary>The manager's bubble prefab (EInGameDialogType.Bubble), on a screen-sized container.</summary>
		private static void AddSpeechBubbles(LevelParts level)
		{
			GameObject bubble = LevelParts.Prefab("SpeechBubble", go =>
			{
				RectTransform rectTransform = go.AddComponent<RectTransform>();
				InGameDialogDisplay display = go.AddComponent<InGameDialogDisplay>();
				display.RectTransform = rectTransform;
				display.BackgroundTransform = LevelParts.PrefabChild(go, "Background").AddComponent<Image>().rectTransform;
				display.TailTransform = LevelParts.PrefabChild(go, "Tail").AddComponent<Image>().rectTransform;
				display.TextDisplay = LevelParts.PrefabChild(go, "Text").AddComponent<Text>();
			});
			level.Dialogs.Prefabs = new[] { bubble.GetComponent<InGameDialogDisplay>() };
			level.Dialogs.Container.sizeDelta = new Vector2(1920f, 1080f);
		}

		/// <summary>Where a speech bubble shows, above a speaker: shown and hidden by the machines only.</summary>
		private static InGameDialog AddBubbleAnchor(LevelParts level, string name, Vector3 position, Transform parent = null)
		{
			return level.Add(name, position, go =>
			{
				InGameDialog anchor = go.AddComponent<InGameDialog>();
				anchor.Type = EInGameDialogType.Bubble;
				anchor.ActivateWhenVisible = false;
			}, parent).GetComponent<InGameDialog>();
		}

		/// <summary>
		/// The sage at x 5 and its FSM: when the player's ActorCollider meets the zone at x 3.5, the
		/// black bars show, the camera leads forward and the sage's bubble says BUBBLE_HELLO; at the
		/// zone at x 8.5 the bubble closes, the bars go and the camera centres again.
		/// </summary>
		private static void AddSage(LevelParts level)
		{
			GameObject bars = level.AddRoot("CinematicBlackBars", go =>
			{
				go.AddComponent<Canvas>();
				go.AddComponent<CinematicBlackBars>().Animator = go.AddComponent<Animator>();
			});

			level.Add("Sage", new Vector3(5f, 0f, 0f), go =>
			{
				InGameDialog dialog = AddBubbleAnchor(level, "BubbleAnchor", new Vector3(5f, 2.5f, 0f), go.transform);
				Collider2D talkZone = Zone(level, "TalkZone", new Vector3(3.5f, 0f, 0f), go.transform);
				Collider2D leaveZone = Zone(level, "LeaveZone", new Vector3(8.5f, 0f, 0f), go.transform);

				PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
				fsm.AddState("Waiting", Entered(level.PlayerCollider, "ENTER", talkZone));
				fsm.AddState("Talking",
					new SendMessageAction { Target = bars, MethodName = "Show" },
					new CameraMode { Camera = level.Camera, Mode = GameCamera.ECameraType.Forward, CameraTarget = level.Player.gameObject },
					new InGameDialogSetText { Dialog = dialog, LocalizationGroup = ELocalizationGroup.Dialog_Chapter1, LocalizationKey = "BUBBLE_HELLO" });
				fsm.AddState("Listening", Entered(level.PlayerCollider, "ENTER", leaveZone));
				fsm.AddState("Leaving",
					new InGameDialogClose { Dialog = dialog },
					new SendMessageAction { Target = bars, MethodName = "Hide" },
					new CameraMode { Camera = level.Camera, Mode = GameCamera.ECameraType.Centered, CameraTarget = level.Player.gameObject });
				fsm.AddState("Done");
				Chain(fsm, "Waiting", "ENTER", "Talking", "FINISHED", "Listening", "ENTER", "Leaving", "FINISHED", "Done");
			});
		}

		/// <summary>A trigger zone 1 wide and 3 high standing at position (under parent, or the level).</summary>
		internal static Collider2D Zone(LevelParts level, string name, Vector3 position, Transform parent = null)
		{
			return level.Add(name, position, go => LevelParts.AddStandingTrigger(go, 1f, 3f), parent).GetComponent<Collider2D>();
		}

		/// <summary>The condition sending trueEvent once the player's ActorCollider touches one of the zones.</summary>
		internal static ActorTriggerEnterCondition Entered(ActorCollider player, string trueEvent, params Collider2D[] zones)
		{
			return new ActorTriggerEnterCondition
			{
				ActorsCollider = new[] { player },
				Triggers = zones,
				TrueEvent = new FsmEvent(trueEvent),
			};
		}

		#endregion

		#region Music

		/// <summary>
		/// The music player (kept across loads; a later level's own hands its clip over), and the
		/// zone at x 14 whose FSM sets the pit's music with a fade.
		/// </summary>
		private static void AddMusic(LevelParts level)
		{
			level.AddRoot("MusicPlayer", go =>
			{
				AudioSource source = go.AddComponent<AudioSource>();
				source.loop = true;
				MusicPlayer player = go.AddComponent<MusicPlayer>();
				player.MusicAudioSource = source;
				player.Music = Resources.Load<AudioClip>("Sound/Music/" + LevelMusic);
				player.Fade = true;
			});

			AddFsm(level, "MusicZone", Vector3.zero, fsm =>
			{
				fsm.AddState("Waiting", Entered(level.PlayerCollider, "ENTER", Zone(level, "PitMusicZone", new Vector3(14f, 0f, 0f), fsm.transform)));
				fsm.AddState("Playing", new SetMusic { Clip = Resources.Load<AudioClip>("Sound/Music/" + PitMusic), Fade = true });
				fsm.AddState("Done");
				Chain(fsm, "Waiting", "ENTER", "Playing", "FINISHED", "Done");
			});
		}

		#endregion

		#region Debug

		/// <summary>
		/// The Sandbox (F1), the frame rate display, the cursor hidden in play, and the
		/// GelathManager dropping a Gelath pair at the mouse on G with a left click.
		/// </summary>
		private static void AddSandbox(LevelParts level)
		{
			level.AddRoot("Sandbox", go =>
			{
				go.AddComponent<Sandbox>();
				go.AddComponent<FPSDisplay>();
				go.AddComponent<CursorManager>().ShowCursor = false;
			});
			EnemyScene.AddGelathManager(level);
		}

		#endregion
	}
}
