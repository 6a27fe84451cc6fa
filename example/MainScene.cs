// The host's part: builds the Main scene and the prefabs as Unity's scene and prefab files would
// hold them (objects, components, inspector values, references, button and slider wiring).
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds every prefab and the Main scene in code, setting the same references and values an
/// inspector would, for Host.Start to load.
/// </summary>
public static class MainScene
{
	/// <summary>
	/// Pages sit this far apart on x and each page background is this wide; the story footer sits
	/// at 3 × 6.2 = 18.6, just past the third page at 12.4.
	/// </summary>
	public const float PageInterval = 6.2f;

	/// <summary>
	/// Row s-1 holds the sticker names for story s; the first two names repeat across the stories
	/// and only the third differs.
	/// </summary>
	static readonly string[][] volume1Stickers = {
		new[] { "Sheep", "Cow", "Tree" }, new[] { "Sheep", "Cow", "Pig" },
		new[] { "Sheep", "Cow", "Duck" }, new[] { "Sheep", "Cow", "Barn" } };
	static readonly string[][] volume2Stickers = {
		new[] { "Fox", "Owl", "Rock" }, new[] { "Fox", "Owl", "Bear" },
		new[] { "Fox", "Owl", "Rabbit" }, new[] { "Fox", "Owl", "Log" } };
	/// <summary>
	/// Sticker names in this set get isAnimal; Tree, Barn, Rock and Log do not.
	/// </summary>
	static readonly HashSet<string> animals = new HashSet<string> { "Sheep", "Cow", "Pig", "Duck", "Fox", "Owl", "Bear", "Rabbit" };

	/// Registers the prefabs, then loads the scene.
	public static void Build()
	{
		// Prefabs are registered before the scene loads, because BuildScene reads
		// Engine.prefabs["Bingo"].
		BuildPrefabs();
		Engine.LoadScene(BuildScene);
	}

	// ---- helpers ----

	static GameObject Make(string name, Transform parent, float x = 0, float y = 0, bool active = true)
	{
		GameObject go = new GameObject(name);
		// Parenting with worldPositionStays false keeps the following localPosition relative to
		// the parent.
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		// The object is created active and switched off only afterwards.
		if (!active) go.SetActive(false);
		return go;
	}

	static GameObject MakeUI(string name, Transform parent, float x = 0, float y = 0, bool active = true)
	{
		// Creating the object with a RectTransform makes it a UI object; later casts of its
		// transform to RectTransform depend on this.
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		if (!active) go.SetActive(false);
		return go;
	}

	static SpriteRenderer Sprite(GameObject go, string resource, float w, float h)
	{
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		// A null resource leaves the renderer without a sprite, but its size is still set.
		r.sprite = resource == null ? null : Resources.Load<Sprite>(resource);
		r.size = new Vector2(w, h);
		return r;
	}

	static tk2dSprite Tk(GameObject go, float w, float h)
	{
		tk2dSprite s = go.AddComponent<tk2dSprite>();
		// Relies on adding tk2dSprite also giving the object a MeshRenderer, whose size is then
		// set.
		go.GetComponent<MeshRenderer>().size = new Vector2(w, h);
		return s;
	}

	static Button Btn(string name, Transform parent, UnityAction click, bool active = true)
	{
		GameObject go = MakeUI(name, parent, 0, 0, active);
		Button b = go.AddComponent<Button>();
		// A null click leaves the button without a listener, as for the paint buttons driven by
		// paintEventHookup.
		if (click != null) b.onClick.AddListener(click);
		return b;
	}

	static TextMeshProUGUI UText(string name, Transform parent)
	{
		return MakeUI(name, parent).AddComponent<TextMeshProUGUI>();
	}

	static MainMenuUIHandler MenuButton(string name, Transform parent, float x, float y, float w = 1.5f, float h = 1f)
	{
		// Menu buttons are plain objects with a tk2d sprite and MainMenuUIHandler rather than UI
		// Buttons, so they respond to taps, not to the "click" command.
		GameObject go = Make(name, parent, x, y);
		Tk(go, w, h);
		return go.AddComponent<MainMenuUIHandler>();
	}

	static Slider MakeSlider(string name, Transform parent, UnityAction<float> listener)
	{
		Slider s = MakeUI(name, parent).AddComponent<Slider>();
		s.onValueChanged.AddListener(listener);
		return s;
	}

	static AudioClip Clip(string name) { return Resources.Load<AudioClip>("Audio/" + name); }

	static TextAsset Text(string file)
	{
		// Reads the file from disk and names the asset after it without its extension, so
		// "Narrative.json" gives "Narrative".
		TextAsset t = new TextAsset(File.ReadAllText(file));
		t.name = Path.GetFileNameWithoutExtension(file);
		return t;
	}

	// ---- prefabs ----

	static void BuildPrefabs()
	{
		Engine.RegisterPrefab("MainMenu", MainMenuPrefab());
		Engine.RegisterPrefab("SupportSection", SupportSectionPrefab());
		Engine.RegisterPrefab("Bingo", BingoPrefab());
		Engine.RegisterPrefab("PaintPrefab", PaintPrefab());
		// Volume 1's build-a-scene prefab is registered under a resource path, while volume 2's is
		// registered under a bundle name, so it is reached only through that bundle.
		Engine.RegisterPrefab("Volume1/BuildASceneContainers/Volume1BuildAScene@2x", BuildASceneVolumePrefab(1, new[] { "Sheep", "Cow", "Pig" }));
		Engine.RegisterBundlePrefab("Volume22x.assetBundle", "Volume2BuildAScene@2x", BuildASceneVolumePrefab(2, new[] { "Fox", "Owl" }));
		// Every story in both volumes is registered here: volume 1 shares one Narrative and
		// Dialogue pair from Resources, while volume 2 reads a pair per bundle folder, e.g. s = 2
		// reads bundles/V2S2Content.assetBundle/Narrative.json. These files are read while
		// building, even when Host.Start runs with the server off.
		for (int s = 1; s <= 4; s++)
		{
			Engine.RegisterPrefab("Volume1/StoryContainers/V1S" + s + "_Container@2x", StoryContainerPrefab(1, s, volume1Stickers[s - 1],
				Resources.Load<TextAsset>("Volume1/Narrative"), Resources.Load<TextAsset>("Volume1/Dialogue")));
			string bundle = "V2S" + s + "Content.assetBundle";
			string folder = Path.Combine(Engine.ServerContentFolder, "bundles", bundle);
			Engine.RegisterBundlePrefab(bundle, "V2S" + s + "_Container@2x", StoryContainerPrefab(2, s, volume2Stickers[s - 1],
				Text(Path.Combine(folder, "Narrative.json")), Text(Path.Combine(folder, "Dialogue.json"))));
		}
	}

	static GameObject MainMenuPrefab()
	{
		GameObject menu = Engine.NewPrefab("MainMenu");
		Transform m = menu.transform;
		MenuButton("StoryModeButton", m, -2, -1);
		MenuButton("PlayModeButton", m, 2, -1);
		MenuButton("ParentsSectionButton", m, 4.5f, 2.5f);
		MenuButton("SettingsHitbox", m, -5, 2.8f, 0.6f, 0.6f);
		MenuButton("InfoHitbox", m, -4.2f, 2.8f, 0.6f, 0.6f);

		// The play-mode pane starts hidden, while the volume and story panes start shown at x 5.7
		// and 11.4.
		GameObject play = Make("PlayModePane", m, 5.7f, 0, false);
		MenuButton("BuildASceneButton", play.transform, -1.7f, 0);
		MenuButton("PaintButton", play.transform, 0, 0);
		MenuButton("BingoButton", play.transform, 1.7f, 0);

		GameObject volumes = Make("VolumeSelectPane", m, 5.7f, 0);
		Make("VolumeScrolls", volumes.transform);
		MenuButton("ArrowLeft", volumes.transform, -4, 0, 0.8f, 0.8f);
		MenuButton("ArrowRight", volumes.transform, 4, 0, 0.8f, 0.8f);
		MenuButton("VolumeSelectButton", volumes.transform, 0, 0, 3, 3);
		// The scroll item prefab is only handed to the scroll view and is not registered with the
		// engine.
		GameObject scrollItem = Engine.NewPrefab("VolumeScrollItem");
		scrollItem.AddComponent<Image>();
		volumeScrollView scrollView = MakeUI("VolumeScrollView", volumes.transform).AddComponent<volumeScrollView>();
		scrollView.volumeScroll = scrollItem;

		GameObject stories = Make("StorySelectPane", m, 11.4f, 0);
		Sprite(Make("StoryPane", stories.transform), null, 10, 6);
		// Labels and buttons step 1.8 apart: i = 1..4 gives x = -2.7, -0.9, 0.9 and 2.7.
		for (int i = 1; i <= 4; i++)
		{
			Make("StoryLabel" + i, stories.transform, -4.5f + i * 1.8f, -1.5f).AddComponent<TextMeshPro>();
			MenuButton("StoryButton" + i, stories.transform, -4.5f + i * 1.8f, 0);
		}
		return menu;
	}

	static GameObject SupportSectionPrefab()
	{
		GameObject support = Engine.NewPrefab("SupportSection");
		// The y of 6.4 matches nav.parentsSectionPos set in BuildScene.
		support.transform.position = new Vector3(0, 6.4f, 0);
		MenuButton("DonateNowButton", support.transform, 0, -1);
		MenuButton("FacebookButton", support.transform, -2, -2);
		MenuButton("TwitterButton", support.transform, 2, -2);
		return support;
	}

	static GameObject BingoPrefab()
	{
		GameObject root = Engine.NewPrefab("Bingo");
		// The same position as the build-a-scene stage.
		root.transform.position = new Vector3(5.7f, -3.6f, 0);
		BingoBehavior bingo = root.AddComponent<BingoBehavior>();
		bingo.circleFade = root.AddComponent<_2dxFX_CircleFade>();

		GameObject cheerio = Engine.NewPrefab("Cheerio");
		Sprite(cheerio, null, 0.5f, 0.5f);
		CheerioBehavior pop = cheerio.AddComponent<CheerioBehavior>();
		pop.scaleOutEase = Ease.OutBack;
		pop.shakeEase = Ease.OutQuad;
		pop.shakeLength = 0.1f;
		bingo.cheerio = cheerio;

		// A 5 × 5 grid spaced 1.1 apart around cell R3C3, so R1C1 sits at (-2.2, 2.2); the centre
		// cell gets a sprite but no TileEvent, label or Selected child.
		for (int r = 1; r <= 5; r++)
			for (int c = 1; c <= 5; c++)
			{
				GameObject cell = Make("R" + r + "C" + c, root.transform, (c - 3) * 1.1f, (3 - r) * 1.1f);
				Sprite(cell, null, 1, 1);
				if (r == 3 && c == 3) continue;
				TileEvent tile = cell.AddComponent<TileEvent>();
				tile.bingoBehavior = bingo;
				tile.selectedGO = Make("Selected", cell.transform);
				tile.label = Make("Label", cell.transform, 0, -0.4f).AddComponent<TextMeshPro>();
			}
		for (int i = 0; i < 5; i++)
		{
			GameObject win = Make("WinTile" + (i + 1), root.transform);
			Sprite(win, null, 4, 4);
			// Zero x and y scale keeps each win tile invisible until it is scaled up; the
			// assignment requires BingoBehavior.winTiles to already hold at least five entries.
			win.transform.localScale = new Vector3(0, 0, 1);
			bingo.winTiles[i] = win;
		}
		bingo.scrim = Sprite(Make("Scrim", root.transform), null, 12, 7);
		// The scrim starts fully transparent.
		bingo.scrim.color = new Color(1, 1, 1, 0);
		GameObject winScreen = Make("WinScreen", root.transform);
		bingo.winScreen = winScreen.transform;
		bingo.winscreenMat = new Material(Shader.Find("Sprites/Default"));
		Btn("ReplayButton", winScreen.transform, bingo.ResetBingo);
		Btn("FinishButton", winScreen.transform, bingo.FinishBingo);
		bingo.bingoSteps = new List<AudioClip>();
		// Loads bingoStep1 to bingoStep5, in that order.
		for (int i = 1; i <= 5; i++) bingo.bingoSteps.Add(Clip("bingoStep" + i));
		bingo.bingoSuccess = Clip("bingoSuccess");
		return root;
	}

	static GameObject PaintPrefab()
	{
		GameObject root = Engine.NewPrefab("PaintPrefab");
		root.transform.position = new Vector3(5.7f, 0, 0);
		GameObject paintCamera = Make("PaintCamera", root.transform);
		paintCamera.transform.localPosition = new Vector3(0, 0, -10);
		// Tagged MainCamera like the story camera built in BuildScene.
		paintCamera.tag = "MainCamera";
		paintCamera.AddComponent<Camera>();
		GameObject kit = Make("PaintKit", root.transform);
		GameObject pictures = Make("Pictures", kit.transform);
		// Only Picture1 starts active; Picture2 and Picture3 start hidden.
		for (int i = 1; i <= 3; i++) Make("Picture" + i, pictures.transform, 0, 0, i == 1);
		GameObject dialog = Make("TrashConfirmDialog", kit.transform, 0, 0, false);
		// These buttons have no listener of their own; each paintEventHookup's thing string names
		// the action it stands for.
		Btn("ClearYesButton", dialog.transform, null).gameObject.AddComponent<paintEventHookup>().thing = "clearYes";
		Btn("ClearNoButton", dialog.transform, null).gameObject.AddComponent<paintEventHookup>().thing = "clearNo";
		Btn("TrashButton", kit.transform, null).gameObject.AddComponent<paintEventHookup>().thing = "trash";
		Btn("BackImgButton", kit.transform, null).gameObject.AddComponent<paintEventHookup>().thing = "backImg";
		Btn("NextImgButton", kit.transform, null).gameObject.AddComponent<paintEventHookup>().thing = "nextImg";
		return root;
	}

	static GameObject BuildASceneVolumePrefab(int volume, string[] stickers)
	{
		GameObject root = Engine.NewPrefab("Volume" + volume + "BuildAScene@2x");
		for (int i = 0; i < stickers.Length; i++)
		{
			// Holders sit at x = -3, -1 and 1 with spriteId matching the index; the "BS" prefix
			// keeps their names apart from the story stickers of the same animals.
			GameObject holder = Make("BS" + stickers[i] + "Sticker", root.transform, -3 + i * 2, 0);
			Tk(holder, 1, 1).spriteId = i;
			Make("BS" + stickers[i], holder.transform).AddComponent<scriptStickerManipulate>().isBuildAScene = true;
		}
		return root;
	}

	static GameObject StoryContainerPrefab(int volume, int story, string[] stickers, TextAsset narrative, TextAsset dialogue)
	{
		GameObject root = Engine.NewPrefab("V" + volume + "S" + story + "_Container@2x");
		scriptVolumeContainer container = root.AddComponent<scriptVolumeContainer>();
		container.volumeNarrative = narrative;
		container.volumeDialogue = dialogue;
		// Three pages per story, at x = 0, 6.2 and 12.4.
		container.pageContainers = new GameObject[3];
		for (int p = 1; p <= 3; p++)
		{
			GameObject page = Make("Page" + p, root.transform, (p - 1) * PageInterval, 0);
			container.pageContainers[p - 1] = page;
			GameObject background = Make("Background", page.transform);
			Sprite(background, null, PageInterval, 6.4f);
			Make("Sun", background.transform, 2.2f, 2.2f).AddComponent<scriptStickerHitbox>();
			for (int i = 0; i < stickers.Length; i++)
			{
				// Stickers step 1.8 apart from x = -1.8; the second one sits higher, at y 0.5, and
				// the others at -0.8.
				GameObject holder = Make(stickers[i] + "Sticker", page.transform, -1.8f + i * 1.8f, i == 1 ? 0.5f : -0.8f);
				Tk(holder, 1, 1).spriteId = i;
				// Only the Tree in volume 1, story 1 gets a drop shadow.
				if (volume == 1 && story == 1 && stickers[i] == "Tree") holder.AddComponent<scriptDropShadow>();
				scriptStickerManipulate sticker = Make(stickers[i], holder.transform).AddComponent<scriptStickerManipulate>();
				sticker.isAnimal = animals.Contains(stickers[i]);
			}
		}
		return root;
	}

	// ---- the Main scene ----

	static void BuildScene()
	{
		Make("ResolutionManager", null).AddComponent<scriptResolutionManager>();
		GameObject eventSystem = Make("EventSystem", null);
		eventSystem.AddComponent<UnityEngine.EventSystems.EventSystem>();
		eventSystem.AddComponent<UIEvents>();

		// The story camera, with the sticker tray and the back button riding along.
		GameObject cameraGO = Make("Main Camera", null);
		cameraGO.tag = "MainCamera";
		// With the camera at z = -10, children placed at local z 10 (CameraCenter, StickerTray,
		// BackButton, CameraDrag) land on the z = 0 plane that Host.Pick also uses.
		cameraGO.transform.position = new Vector3(0, 0, -10);
		cameraGO.AddComponent<Camera>();
		tk2dCamera tkCamera = cameraGO.AddComponent<tk2dCamera>();
		Transform storyCamera = cameraGO.transform;
		GameObject cameraCenter = Make("CameraCenter", storyCamera);
		cameraCenter.transform.localPosition = new Vector3(0, 0, 10);
		GameObject pivot = Make("CameraPivot", null);
		pivot.AddComponent<scriptCameraPivot>().cameraCenter = cameraCenter.transform;
		GameObject tray = Make("StickerTray", storyCamera, 0, -3.2f);
		// Overwrites the position Make set in order to add the z offset.
		tray.transform.localPosition = new Vector3(0, -3.2f, 10);
		tray.AddComponent<positionStickerTray>();

		GameObject managerGO = Make("MainMenuManager", null);
		scriptMainMenuNavigation nav = managerGO.AddComponent<scriptMainMenuNavigation>();
		// The back button is parented to the camera so it moves with the view; its local position
		// is set again to add the z offset.
		MenuButton("BackButton", storyCamera, -5, 2.6f, 0.8f, 0.8f).transform.localPosition = new Vector3(-5, 2.6f, 10);

		GameObject gameStateGO = Make("GameState", null);
		gamestate state = gameStateGO.AddComponent<gamestate>();

		// Audio sources shared by the game state and the content flow manager.
		GameObject audio = Make("Audio", null);
		// These five sources are later shared by reference between the game state and the content
		// flow manager.
		AudioSource narration1 = Make("NarrativeSource1", audio.transform).AddComponent<AudioSource>();
		AudioSource narration2 = Make("NarrativeSource2", audio.transform).AddComponent<AudioSource>();
		AudioSource music = Make("MusicSource", audio.transform).AddComponent<AudioSource>();
		AudioSource sfx = Make("AnimalSource", audio.transform).AddComponent<AudioSource>();
		AudioSource uiSfx = Make("UISfxSource", audio.transform).AddComponent<AudioSource>();

		// Sync dialog.
		GameObject syncGO = MakeUI("SyncCanvas", null, 0, 0, false);
		SyncCanvas sync = syncGO.AddComponent<SyncCanvas>();
		sync.scrim = MakeUI("Scrim", syncGO.transform).AddComponent<CanvasGroup>();
		GameObject window = MakeUI("SyncWindow", syncGO.transform);
		sync.syncWindow = window.AddComponent<CanvasGroup>();
		window.transform.localScale = new Vector3(0.8f, 0.8f, 1);
		sync.dialogText = UText("DialogText", window.transform);
		GameObject progress = MakeUI("ProgressBar", window.transform, 0, -50, false);
		sync.progressBar = progress.AddComponent<Image>();
		GameObject sheep = MakeUI("SheepAnimation", window.transform);
		LoadingSheepAnimation bounce = sheep.AddComponent<LoadingSheepAnimation>();
		bounce.sheep = (RectTransform)MakeUI("Sheep", sheep.transform).transform;
		bounce.shadow = (RectTransform)MakeUI("Shadow", sheep.transform).transform;
		bounce.maxY = 20;
		bounce.upEaseType = Ease.OutQuad;
		bounce.downEaseType = Ease.InQuad;
		sync.sheepAnimation = sheep;
		sync.button1 = Btn("DenyButton", window.transform, null, false).gameObject;
		sync.button2 = Btn("ConfirmButton", window.transform, null, false).gameObject;
		sync.button3 = Btn("OkayButton", window.transform, null, false).gameObject;
		sync.button1Label = UText("Label", sync.button1.transform);
		sync.button2Label = UText("Label", sync.button2.transform);
		sync.button3Label = UText("Label", sync.button3.transform);

		// Content flow manager and the story's objects.
		GameObject flowGO = Make("ContentFlowManager", null);
		flowGO.tag = "ContentFlowManager";
		scriptContentFlowManager flow = flowGO.AddComponent<scriptContentFlowManager>();
		// Starts at y 200, the same value given below as the pulldown's closedPosY.
		GameObject pulldownGO = MakeUI("PulldownMenu", null, 0, 200);
		scriptPulldownMenu pulldown = pulldownGO.AddComponent<scriptPulldownMenu>();
		GameObject narrativeHandlerGO = Make("NarrativeHandler", null);
		scriptNarrativeHandler narrativeHandler = narrativeHandlerGO.AddComponent<scriptNarrativeHandler>();
		// The drag surface rides with the camera, starts inactive, and covers 11.4 × 6.4.
		GameObject cameraDrag = Make("CameraDrag", storyCamera, 0, 0, false);
		cameraDrag.transform.localPosition = new Vector3(0, 0, 10);
		Sprite(cameraDrag, null, 11.4f, 6.4f);
		scriptPageDrag pageDrag = cameraDrag.AddComponent<scriptPageDrag>();

		GameObject narrativeCanvas = MakeUI("NarrativeCanvas", null, 0, 0, false);
		RectTransform narrativeScroll = (RectTransform)MakeUI("NarrativeScroll", narrativeCanvas.transform, 0, -100).transform;
		flow.narrativeText = UText("NarrativeText", narrativeScroll);
		GameObject speechCanvas = MakeUI("SpeechCanvas", null, 0, 0, false);
		flow.speechCanvas = speechCanvas.AddComponent<Canvas>();
		RectTransform speechBox = (RectTransform)MakeUI("SpeechBox", speechCanvas.transform).transform;
		speechBox.sizeDelta = new Vector2(3, 1);
		// The speech box is scaled to 0.01 and parked at y -100 until the flow manager moves it.
		speechBox.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		speechBox.position = new Vector3(0, -100, 0);
		flow.speechBox = speechBox;
		flow.speechBoxText = UText("SpeechText", speechBox);

		// x = 3 × 6.2 = 18.6, just past the third page; y -12 matches nav.storySpawnPos.
		GameObject footer = Make("StoryFooter", null, 3 * PageInterval, -12);
		Btn("RestartButton", footer.transform, flow.RestartStory);
		Btn("NextStoryButton", footer.transform, flow.NextStory);

		GameObject trail = Make("Trail", null);
		TrailSortingLayer trailLayer = trail.AddComponent<TrailSortingLayer>();
		trailLayer.trail = trail.AddComponent<TrailRenderer>();
		trailLayer.sortingLayerName = "Trail";

		GameObject exitButton = Btn("ExitButton", null, nav.ExitToMenu).gameObject;
		GameObject stickerButton = Btn("StoryStickerButton", null, flow.TogglestickerMode).gameObject;
		flow.storyModeGraphic = MakeUI("StoryModeGraphic", stickerButton.transform);
		flow.stickerModeGraphic = MakeUI("StickerModeGraphic", stickerButton.transform, 0, 0, false);
		GameObject loading = MakeUI("LoadingFill", null, 0, 0, false);
		Image loadingFill = loading.AddComponent<Image>();

		GameObject activity = MakeUI("ActivityIndicator", null, 0, 0, false);
		activity.AddComponent<StandbyIndicatorHandler>().rotateSpeed = 1;

		// The trash can starts inactive with alpha 0; its ImageSwapHover switches between the two
		// loaded sprites, and Host's "hover" command calls the same swap.
		GameObject trash = MakeUI("Trashcan", null, 4.5f, -2.5f, false);
		flow.trashImage = trash.AddComponent<Image>();
		flow.trashCanvasGroup = trash.AddComponent<CanvasGroup>();
		flow.trashCanvasGroup.alpha = 0;
		ImageSwapHover hover = trash.AddComponent<ImageSwapHover>();
		hover.uiImage = flow.trashImage;
		hover.defaultSprite = Resources.Load<Sprite>("UI/trash");
		hover.hoverSprite = Resources.Load<Sprite>("UI/trashHover");
		hover.contentFlowManager = flow;
		flow.trashImage.sprite = hover.defaultSprite;

		// Build a scene.
		GameObject stage = Make("BuildASceneStage", null, 5.7f, -3.6f, false);
		GameObject background = Make("Background", stage.transform);
		BuildASceneBackgroundHandler backgrounds = Make("BackgroundHandler", stage.transform).AddComponent<BuildASceneBackgroundHandler>();
		backgrounds.mainMenuNavigation = nav;
		backgrounds.backgroundSprite = Sprite(background, null, 11.4f, 6.4f);
		Btn("NextBackgroundButton", stage.transform, backgrounds.NextBackground);
		Btn("PrevBackgroundButton", stage.transform, backgrounds.PrevBackground);
		GameObject stickerStage = Make("StickerStage", stage.transform);
		GameObject stickerPage = Make("BSStickerPage", stage.transform, 0, -3.6f);
		GameObject sections = Make("SectionPanel", stage.transform, -4.5f, -1);
		BuildAScenePanelHandler panelHandler = sections.AddComponent<BuildAScenePanelHandler>();
		panelHandler.stickerSections = new GameObject[2];
		// Makes two sticker sections as prefabs with one item each, plus a thumbnail button for
		// each.
		for (int i = 0; i < 2; i++)
		{
			GameObject section = Engine.NewPrefab("Section" + (i + 1));
			Sprite(Make("Item", section.transform), null, 0.5f, 0.5f);
			panelHandler.stickerSections[i] = section;
			// thumb is declared inside the loop, so each lambda captures its own button and
			// reports the thumbnail that was clicked.
			GameObject thumb = Btn("Section" + (i + 1), stage.transform, null).gameObject;
			thumb.GetComponent<Button>().onClick.AddListener(() => panelHandler.ThumbnailClickHandler(thumb));
		}
		GameObject tab = Make("StickerPanelTab", stage.transform, -4.5f, 2.5f);
		Tk(tab, 1, 0.5f);
		buildASceneStickerPanelBehavior panelSlide = tab.AddComponent<buildASceneStickerPanelBehavior>();
		panelSlide.stickerPanel = sections.transform;
		// The panel slides between y 0 when open and y -1 when closed, with the same duration and
		// ease in both directions.
		panelSlide.posOpenY = 0;
		panelSlide.posClosedY = -1;
		panelSlide.panelOpenDuration = panelSlide.panelCloseDuration = 0.5f;
		panelSlide.openEaseType = panelSlide.closeEaseType = Ease.OutQuad;
		GameObject openTray = Btn("OpenBSStickerButton", null, flow.ToggleBSStickerTray, false).gameObject;
		GameObject toolbar = MakeUI("BuildASceneToolbar", null, 0, 0, false);
		CanvasGroup toolbarGroup = toolbar.AddComponent<CanvasGroup>();
		Btn("NextStickerVolumeButton", toolbar.transform, flow.OpenNextBSVolume);
		Btn("PrevStickerVolumeButton", toolbar.transform, flow.OpenPrevBSVolume);
		toolbar.AddComponent<volumePickerHide>().goToHide = MakeUI("DLCVolumeBadge", toolbar.transform).gameObject;

		// Menu bars, pulldown, modals and the reel.
		Image titleGoal = MakeUI("TitleGoalBar", null).AddComponent<Image>();
		Image mainGoal = MakeUI("MainPageGoalBar", null).AddComponent<Image>();
		Image donateGoal = Make("DonatePageGoalBar", null, 0, 7.4f).AddComponent<Image>();
		TextMeshPro donateHeader = Make("DonateHeader", null, 0, 8.6f).AddComponent<TextMeshPro>();
		// The clickback scrim and the pulldown button both call ToggleMenuPosition, so either one
		// opens or closes the menu.
		GameObject scrim = Btn("ClickbackScrim", null, pulldown.ToggleMenuPosition, false).gameObject;
		Btn("PulldownButton", pulldownGO.transform, pulldown.ToggleMenuPosition);
		// The pulldown sliders and the settings sliders call the same three state listeners; state
		// keeps the pulldown ones, while nav keeps the settings ones.
		pulldown.narrativeSlider = MakeSlider("NarrativeSlider", pulldownGO.transform, state.narrativeSliderListener);
		pulldown.musicSlider = MakeSlider("MusicSlider", pulldownGO.transform, state.musicSliderListener);
		pulldown.sfxSlider = MakeSlider("SfxSlider", pulldownGO.transform, state.sfxSliderListener);

		// Clicking the modal scrim calls SettingsClicked.
		GameObject modalScrim = Btn("ModalScrim", null, nav.SettingsClicked, false).gameObject;
		GameObject settings = MakeUI("SettingsModal", null, 0, 0, false);
		CanvasGroup settingsGroup = settings.AddComponent<CanvasGroup>();
		GameObject settingsBackground = MakeUI("SettingsBackground", settings.transform);
		settingsBackground.AddComponent<Image>();
		settingsBackground.AddComponent<LoadSpriteFromResources>().resourceName = "UI/settingsBackground";
		Slider settingsNarrative = MakeSlider("SettingsNarrativeSlider", settings.transform, state.narrativeSliderListener);
		Slider settingsMusic = MakeSlider("SettingsMusicSlider", settings.transform, state.musicSliderListener);
		Slider settingsSfx = MakeSlider("SettingsSfxSlider", settings.transform, state.sfxSliderListener);
		GameObject picker = MakeUI("LanguagePicker", settings.transform);
		ToggleGroup languages = picker.AddComponent<ToggleGroup>();
		selectedLanguagePicker languagePicker = picker.AddComponent<selectedLanguagePicker>();
		languagePicker.englishToggle = MakeUI("EnglishToggle", picker.transform).AddComponent<Toggle>();
		languagePicker.spanishToggle = MakeUI("SpanishToggle", picker.transform).AddComponent<Toggle>();
		languagePicker.portugueseToggle = MakeUI("PortugueseToggle", picker.transform).AddComponent<Toggle>();
		// The chained assignment puts all three toggles into one ToggleGroup.
		languagePicker.englishToggle.group = languagePicker.spanishToggle.group = languagePicker.portugueseToggle.group = languages;
		Btn("EnglishButton", picker.transform, nav.ChangeLanguageEnglish);
		Btn("SpanishButton", picker.transform, nav.ChangeLanguageSpanish);
		Btn("PortugueseButton", picker.transform, nav.ChangeLanguagePortuguese);
		GameObject info = MakeUI("InfoModal", null, 0, 0, false);
		CanvasGroup infoGroup = info.AddComponent<CanvasGroup>();
		GameObject infoBackground = MakeUI("InfoBackground", info.transform);
		infoBackground.AddComponent<Image>();
		infoBackground.AddComponent<LoadSpriteFromResources>().resourceName = "UI/infoBackground";
		Btn("CleanCacheButton", info.transform, nav.CleanCache);
		MakeUI("CacheCleaner", info.transform).AddComponent<CleanCache>();

		GameObject reelGO = Make("CharacterReel", null, 0, -2);
		CharacterReel reel = reelGO.AddComponent<CharacterReel>();
		reel.mainMenuNavigation = nav;
		// Both reels share y -0.719; Reel1 starts to the left of Reel2.
		reel.characterReel1 = Make("Reel1", reelGO.transform, -7.668f, -0.719f).transform;
		reel.characterReel2 = Make("Reel2", reelGO.transform, 0, -0.719f).transform;
		reel.moveSpeed = 1;

		// This VolumeScroll prefab is created during the scene build and given to nav rather than
		// registered.
		GameObject scrollPrefab = Engine.NewPrefab("VolumeScroll");
		Sprite(scrollPrefab, null, 4, 4);
		Make("Label", scrollPrefab.transform, 0, -1.5f).AddComponent<TextMeshPro>();

		// Inspector values and references.
		state.titleGoalBarFiller = titleGoal;
		state.mainMenuNavigation = nav;
		state.syncCanvas = sync;
		state.narrativeSlider = pulldown.narrativeSlider;
		state.musicSlider = pulldown.musicSlider;
		state.sfxSlider = pulldown.sfxSlider;
		state.narrativeSource1 = narration1;
		state.narrativeSource2 = narration2;
		state.musicSource = music;
		state.sfxSource = sfx;
		state.uiSfxSource = uiSfx;
		state.defaultBomConfig = Resources.Load<TextAsset>("DefaultBomConfig");

		nav.contentFlowManager = flow;
		nav.scriptPulldownMenu = pulldown;
		nav.narrativeHandler = narrativeHandler;
		nav.pageDrag = pageDrag;
		nav.storyCamera = storyCamera;
		nav.contentFlowManagerGO = flowGO;
		nav.cameraDrag = cameraDrag;
		nav.volumeScrollPrefab = scrollPrefab;
		nav.storyFooter = footer;
		nav.menuClip = Clip("menuMusic");
		nav.ExitButton = exitButton;
		nav.StoryStickerButton = stickerButton;
		nav.buildASceneStage = stage;
		nav.openBSStickerButton = openTray;
		nav.buildASceneToolbar = toolbarGroup;
		// Present because Build registers the prefabs before loading the scene.
		nav.bingoModePrefab = Engine.prefabs["Bingo"];
		nav.loadingImageFiller = loadingFill;
		nav.mainPageGoalBarFiller = mainGoal;
		nav.donatePageGoalBarFiller = donateGoal;
		nav.pulldownMenu = (RectTransform)pulldownGO.transform;
		nav.syncCanvas = sync;
		nav.narrativeCanvas = narrativeCanvas;
		nav.speechCanvas = speechCanvas;
		// Menu positions match the pane offsets in the MainMenu and SupportSection prefabs: title
		// at 0, volumes at 5.7, stories at 11.4 and the parents section at y 6.4.
		nav.titlePos = new Vector2(0, 0);
		nav.volumePos = new Vector2(5.7f, 0);
		nav.storyPos = new Vector2(11.4f, 0);
		nav.parentsSectionPos = new Vector2(0, 6.4f);
		nav.menuTweenDuration = 1;
		nav.volumeTweenDuration = 0.5f;
		nav.easeType = Ease.OutExpo;
		nav.volumeScrollEaseType = Ease.OutBack;
		nav.storySpawnPos = new Vector2(0, -12);
		nav.settingsCanvasGroup = settingsGroup;
		nav.infoCanvasGroup = infoGroup;
		nav.siScrim = modalScrim;
		nav.narrativeSlider = settingsNarrative;
		nav.musicSlider = settingsMusic;
		nav.sfxSlider = settingsSfx;
		nav.titleDonateHeader = donateHeader;
		nav.characterReel = reelGO;
		nav.socialMediaImage = new Texture2D(2, 2);

		flow.tk2dCamera = tkCamera;
		flow.musicSource = music;
		flow.narrativeAudioSource = narration1;
		flow.narrativeAudioSourceTwo = narration2;
		flow.animalAudioSource = sfx;
		flow.uiSfxSource = uiSfx;
		flow.mainMenuNavigation = nav;
		flow.pageDrag = pageDrag;
		flow.pulldownMenu = pulldown;
		flow.stickerStage = stickerStage.transform;
		flow.BSStickerPage = stickerPage.transform;
		flow.activityIndicator = activity;
		flow.trashcan = trash;
		flow.stickerTrashClip = Clip("stickerTrash");
		flow.stickerDownClip = Clip("stickerDown");
		flow.stickerUpClip = Clip("stickerUp");
		flow.menuClickClip = Clip("menuClick");
		flow.wooshInClip = Clip("wooshIn");
		flow.wooshOutClip = Clip("wooshOut");
		flow.stickerTray = tray.transform;
		flow.speechYOffset = 0.2f;

		pulldown.mainMenuNav = nav;
		// Matches the PulldownMenu's starting y of 200; the open position is 0.
		pulldown.closedPosY = 200;
		pulldown.openPosY = 0;
		pulldown.duration = 0.5f;
		pulldown.easeType = Ease.OutBack;
		pulldown.clickbackScrim = scrim;

		narrativeHandler.flowManager = flow;
		narrativeHandler.narrativeScroll = narrativeScroll;
		// The closed position of -100 matches NarrativeScroll's starting y.
		narrativeHandler.narrativeOpenPos = 60;
		narrativeHandler.narrativeClosedPos = -100;
		narrativeHandler.narrativeOpenEaseType = Ease.OutBack;
		narrativeHandler.narrativeCloseEaseType = Ease.InBack;
		narrativeHandler.narrativeTweenDuration = 0.5f;

		pageDrag.StoryCamera = storyCamera;
		pageDrag.flowManager = flow;
		pageDrag.mainMenuNav = nav;
		pageDrag.narrativeHandler = narrativeHandler;
		pageDrag.pulldownMenu = pulldown;
		pageDrag.trail = trail;
		pageDrag.easeType = Ease.OutExpo;
		pageDrag.snapDuration = 0.5f;
		pageDrag.dragMultiplier = 1;
		pageDrag.flickTimeThreshold = 0.25f;
		pageDrag.flickPosThreshold = 50;
	}
}
