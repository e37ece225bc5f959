/*
 * Registers the builders of the front-end scenes with Host, each under its scene name. Five of the
 * six builders first call BuildCommon for a camera and a DataLoader, then Canvas for a UI root,
 * and parent their parts under that canvas; the video end screen only adds a camera. Text comes
 * from Localized, menu entries come from TextButton or ImageButton, and each entry's events reach
 * component methods through Ui.Wire by event name.
 */
using EngineHost;
using Pankapu;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The front end: title menu, controls screen, loading screen, end menu, video end screen and
	/// the skip prompt.
	/// </summary>
	public static partial class Scenes
	{
		public const string ControlsScene = "ControlsScreen";
		public const string LoadingScene = "Loading";
		public const string EndMenuScene = "EndMenu";
		public const string VideoEndScene = "KickstarterEndScreen";
		public const string SkipScene = "PanoplySkip";

		/// <summary>
		/// TextButton gives every text entry both colours: light grey at rest and amber as its
		/// OverColor.
		/// </summary>
		private static readonly Color MenuTextColor = new Color(0.85f, 0.85f, 0.85f, 1f);
		private static readonly Color MenuOverColor = new Color(1f, 0.8f, 0.2f, 1f);

		/// <summary>
		/// Pairs each scene name with the method that builds that scene.
		/// </summary>
		static partial void RegisterFrontEnd()
		{
			Host.RegisterScene(TitleScene, BuildTitle);
			Host.RegisterScene(ControlsScene, BuildControls);
			Host.RegisterScene(LoadingScene, BuildLoading);
			Host.RegisterScene(EndMenuScene, BuildEndMenu);
			Host.RegisterScene(VideoEndScene, BuildVideoEnd);
			Host.RegisterScene(SkipScene, BuildSkip);
		}

		#region Scenes

		private static void BuildTitle()
		{
			BuildCommon();
			Transform canvas = Canvas();
			Build("Background", go => { go.AddComponent<Image>(); go.AddComponent<TitleMenuBackground>(); }, canvas);
			Build("Logo", go => { go.AddComponent<Image>(); go.AddComponent<TitleMenuLogo>(); }, canvas);
			Build("TitleMenu", go =>
			{
				TitleMenu menu = go.AddComponent<TitleMenu>();
				// TitleMenu tells its entries apart by identity and never calls Use(): each entry
				// carries the one plain subclass.
				menu.PlayButton = TextButton<TitleMenuQuitButton>("Play", "PLAY", go.transform);
				menu.ControlsButton = TextButton<TitleMenuQuitButton>("Controls", "CONTROLS", go.transform);
				menu.KickstarterButton = TextButton<TitleMenuQuitButton>("Kickstarter", "KICKSTARTER", go.transform);
				menu.QuitButton = TextButton<TitleMenuQuitButton>("Quit", "QUIT", go.transform);
				// The same four references go into Buttons, which WireMenuButtons walks to hook
				// hover and click; an entry left out of this array gets no events.
				menu.Buttons = new TitleMenuTextButton[] { menu.PlayButton, menu.ControlsButton, menu.KickstarterButton, menu.QuitButton };
				WireMenuButtons(menu.Buttons, menu.OnButtonClick);
			}, canvas);
			// The direct level starts, each on its own button's click.
			TitleMenuStartButton start = ImageButton<TitleMenuStartButton>("StartButton", canvas);
			// These entries are wired to their own Use, unlike the menu entries, whose click goes
			// through TitleMenu.OnButtonClick.
			Ui.Wire(start.gameObject, "click", start.Use);
			TitleMenuGardenButton garden = TextButton<TitleMenuGardenButton>("GardenButton", null, canvas);
			Ui.Wire(garden.gameObject, "click", garden.Use);
			TitleMenuCrystalForestButton crystalForest = TextButton<TitleMenuCrystalForestButton>("CrystalForestButton", null, canvas);
			Ui.Wire(crystalForest.gameObject, "click", crystalForest.Use);
			// Back from a level: its music and its GameScene (HUD, pause menu, dialogs...) go; the cursor shows.
			Build("DestroySingleton", go =>
			{
				// Built with no parent, so it sits at the scene root rather than under the canvas.
				DestroySingleton destroy = go.AddComponent<DestroySingleton>();
				destroy.DestroyMusicPlayer = true;
				destroy.DestroyGameScene = true;
			});
			Build("CursorManager", go => go.AddComponent<CursorManager>().ShowCursor = true);
		}

		private static void BuildControls()
		{
			BuildCommon();
			Transform canvas = Canvas();
			Build("ControlsScreen", go => go.AddComponent<ControlsScreen>(), canvas);
			Label("Title", "CONTROLS", canvas);
			Label("Controls", "CONTROLS_LIST", canvas);
		}

		private static void BuildLoading()
		{
			BuildCommon();
			Transform canvas = Canvas();
			Build("Loading", go =>
			{
				Loading loading = go.AddComponent<Loading>();
				// Build returns the new object, so GetComponent fetches the Image the lambda
				// added; the bar is 1200 by 24 in canvas units.
				loading.LoadingBar = Build("LoadingBar", bar => bar.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(1200f, 24f), go.transform).GetComponent<Image>();
				loading.LoadingText = Build("LoadingText", text => text.AddComponent<Text>(), go.transform).GetComponent<Text>();
			}, canvas);
		}

		private static void BuildEndMenu()
		{
			BuildCommon();
			Transform canvas = Canvas();
			Build("Background", go => { go.AddComponent<Image>(); go.AddComponent<EndMenuBackground>(); }, canvas);
			Build("Stuff", go =>
			{
				go.AddComponent<EndMenuStuff>();
				// The field is built before the EndMenu so the subscribe button's setup lambda can
				// capture it.
				InputField field = Build("EmailField", input => input.AddComponent<InputField>(), go.transform).GetComponent<InputField>();
				Build("EndMenu", menuObject =>
				{
					EndMenu menu = menuObject.AddComponent<EndMenu>();
					EndMenuMenuButton back = TextButton<EndMenuMenuButton>("Menu", "BACK_TO_MENU", menuObject.transform);
					// The setup lambda runs last inside TextButton, after Text and OverColor, and
					// hands the button the email field.
					EndMenuSubscribeButton subscribe = TextButton<EndMenuSubscribeButton>("Subscribe", "SUBSCRIBE", menuObject.transform, button => button.EmailField = field);
					menu.Buttons = new TitleMenuTextButton[] { back, subscribe };
					WireMenuButtons(menu.Buttons, menu.OnButtonClick);
				}, go.transform);
				EndMenuSupportButton support = ImageButton<EndMenuSupportButton>("Support", go.transform);
				Ui.Wire(support.gameObject, "click", support.Use);
			}, canvas);
		}

		private static void BuildVideoEnd()
		{
			// Only a camera here: no DataLoader and no canvas, since the video plays on a mesh
			// renderer.
			MainCamera();
			Build("KickstarterEndScreen", go =>
			{
				KickstarterEndScreen screen = go.AddComponent<KickstarterEndScreen>();
				screen.AudioSource = go.AddComponent<AudioSource>();
				GameObject video = Build("Video", quad =>
				{
					MeshRenderer renderer = quad.AddComponent<MeshRenderer>();
					renderer.material = new Material((Shader)null) { mainTexture = new MovieTexture { name = "KickstarterEnd" } };
				}, go.transform);
				// The screen keeps both the quad's transform and its renderer, taken from the same
				// child object.
				screen.VideoTransform = video.transform;
				screen.VideoRenderer = video.GetComponent<MeshRenderer>();
			});
		}

		private static void BuildSkip()
		{
			BuildCommon();
			Transform canvas = Canvas();
			Build("SkipMenu", go =>
			{
				PanoplySkipMenu menu = go.AddComponent<PanoplySkipMenu>();
				// The skip action is LoadLevel, with the target level's name as its first
				// parameter.
				menu.Action = PanoplySkipMenu.ESkipAction.LoadLevel;
				menu.ActionParameter_01 = "CrystalForest_PGW";
				menu.Animator = go.AddComponent<Animator>();
				Label("Question", "SKIP_QUESTION", go.transform);
				// Yes and No are white at half alpha; the Question label keeps the default alpha
				// of 1.
				menu.Yes = Label("Yes", "YES", go.transform, 0.5f);
				menu.No = Label("No", "NO", go.transform, 0.5f);
				// What the scene's trigger or animation event calls to show the prompt.
				Ui.Wire(go, "fadein", menu.FadeIn);
			}, canvas);
		}

		#endregion

		#region Parts

		/// <summary>
		/// The camera and the DataLoader every front-end scene holds (the Common texts; in debug
		/// mode the Ardour animyth counts as caught).
		/// </summary>
		private static void BuildCommon()
		{
			MainCamera();
			Build("DataLoader", go =>
			{
				DataLoader loader = go.AddComponent<DataLoader>();
				loader.LocalizationGroup = new[] { ELocalizationGroup.Common };
				loader.CaughtAnimyths = new[] { Resources.Load<AnimythData>(ArdourAnimythPath) };
			});
		}

		private static void MainCamera()
		{
			// The MainCamera tag is what Unity's Camera.main looks up.
			Build("Main Camera", go => { go.tag = "MainCamera"; go.AddComponent<Camera>(); });
		}

		private static Transform Canvas()
		{
			// The canvas is built at the scene root; callers use its transform as the parent of
			// their UI.
			return Build("Canvas", go => { go.AddComponent<Canvas>(); go.AddComponent<CanvasScaler>(); }).transform;
		}

		/// <summary>A Text whose string comes from the Common table at Start.</summary>
		private static Text Label(string name, string key, Transform parent, float alpha = 1f)
		{
			// The colour set here replaces the default colour Localized leaves on the Text, making
			// it white with the given alpha.
			return Build(name, go => Localized(go, key).color = new Color(1f, 1f, 1f, alpha), parent).GetComponent<Text>();
		}

		private static Text Localized(GameObject go, string key)
		{
			Text text = go.AddComponent<Text>();
			// With no key the text shows the object's own name; for example, the garden entry gets
			// a null key, so its Text reads GardenButton.
			if (key != null)
			{
				LocalizedUIText localized = go.AddComponent<LocalizedUIText>();
				localized.LocalizationGroup = ELocalizationGroup.Common;
				localized.LocalizationKey = key;
				localized.Text = text;
			}
			else
			{
				text.text = go.name;
			}
			return text;
		}

		/// <summary>A menu entry drawn as text: authored colour, OverColor when selected.</summary>
		private static T TextButton<T>(string name, string key, Transform parent, System.Action<T> setup = null) where T : TitleMenuTextButton
		{
			return Build(name, go =>
			{
				Text text = Localized(go, key);
				// The colour goes on before the button component is added; the button then holds
				// the Text and its OverColor.
				text.color = MenuTextColor;
				T button = go.AddComponent<T>();
				button.Text = text;
				button.OverColor = MenuOverColor;
				// A null setup is allowed; when one is given, it runs once on the finished button.
				if (setup != null)
					setup(button);
			}, parent).GetComponent<T>();
		}

		/// <summary>The entries' pointer events, as their EventTriggers call them: hover selects, click calls onClick.</summary>
		private static void WireMenuButtons(TitleMenuTextButton[] buttons, System.Action<TitleMenuTextButton> onClick)
		{
			foreach (TitleMenuTextButton button in buttons)
			{
				// Each click lambda captures its own entry, so onClick receives the button that
				// was clicked.
				TitleMenuTextButton entry = button;
				Ui.Wire(entry.gameObject, "hover", entry.PointerEnter);
				// For the title menu, a click on the Play entry calls TitleMenu.OnButtonClick with
				// PlayButton.
				Ui.Wire(entry.gameObject, "click", () => onClick(entry));
			}
		}

		/// <summary>A menu entry drawn as an image, with its highlight child "Over".</summary>
		private static T ImageButton<T>(string name, Transform parent) where T : MenuButton
		{
			return Build(name, go =>
			{
				T button = go.AddComponent<T>();
				button.Normal = go.AddComponent<Image>();
				// Normal is the Image on the entry itself; Over is a separate child object holding
				// its own Image.
				button.Over = Build("Over", over => over.AddComponent<Image>(), go.transform);
			}, parent).GetComponent<T>();
		}

		#endregion
	}
}
