/*
 * Builds the whole object tree in code under one root that stays inactive until every field is
 * set, because Unity does not run Awake on components of an inactive object. Load resets the
 * engine host and then builds, in order, the camera, the canvas with one panel per PanelType, the
 * pop-ups and heads-up display, the world of orbit, markers, coins and one form per level, and
 * finally the manager objects. Each manager is handed objects made earlier in the same call. The
 * helpers Make, Button, Buttons, Texts and Popup share the static canvas and popups transforms, so
 * Popup works only after Load has set popups.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as a scene load would: every object is made under an inactive
/// root, the managers' fields are set, the forms' parts are made by FormScript.GetElements_EDITOR
/// and the forms ordered by FormsManager.RefreshForms as the editor does; then the root is activated.
/// Art is missing: objects carry blank placeholders.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Holds one entry per level, and its length sets both the number of Level_N map buttons and
	/// the number of forms built. MakeForm takes each form's name from the entry at that level's
	/// index.
	/// </summary>
	static readonly string[] formNames = {
		"Arrow", "Robot", "House", "Boat", "Car", "Tree", "Plane", "Fish", "Cat", "Dog",
		"Train", "Rocket", "Castle", "Bird", "Flower", "Bike", "Tower", "Christmas_Tree", "Ship", "Horse",
		"Dragon", "Bridge", "Lighthouse", "Windmill", "Tractor", "Guitar", "Piano", "Elephant", "Dinosaur", "Spaceship" };

	/// <summary>
	/// Both are set by Load; Popup parents every pop-up to popups, so it must not be called before
	/// Load has made that object.
	/// </summary>
	static Transform canvas, popups;

	/// <summary>
	/// Inactive while Load fills it and active once Load returns.
	/// </summary>
	public static GameObject Root { get; private set; }

	/// <summary>Starts the engine afresh (PlayerPrefs from dataPath) and loads the scene.</summary>
	public static void Load(string dataPath = null)
	{
		EngineHost.Reset(dataPath);
		Root = new GameObject("Scene");
		// Kept inactive so that the components added below do not wake with empty fields; the last
		// step of Load activates it.
		Root.SetActive(false);
		Transform root = Root.transform;

		Camera cam = Make("Main Camera", root).AddComponent<Camera>();
		// Moved back along z so that the objects built at the origin lie in front of the camera.
		cam.transform.localPosition = new Vector3(0, 0, -10);

		// --- Canvas, panels and pop-ups
		canvas = Make("Canvas", root, typeof(RectTransform)).transform;
		((RectTransform)canvas).sizeDelta = new Vector2(1080, 1920);
		Transform hud = Make("Hud", canvas).transform;
		popups = Make("Popups", canvas).transform;
		// Holds one panel per PanelType value below LENGTH, indexed by the enum's int value, so
		// P(t) and fm.panels can both look a panel up by type.
		PanelScript[] panels = new PanelScript[(int)PanelType.LENGTH];
		for(int i = 0; i < panels.Length; i++) {
			panels[i] = Make("Panel_" + (PanelType)i, canvas).AddComponent<PanelScript>();
		}
		Transform P(PanelType t) { return panels[(int)t].transform; }

		Buttons(P(PanelType.MENU), "Play", "Levels", "Settings", "ShopCoins", "ShowMultiplayer", "ShareFromMenu", "Leaderboards",
			"Achievements", "NoAds", "MoreGames", "ShowRateMePopUp", "LoadGeometryLock3D", "LoadCarFactory", "Back");
		// Made apart from the other menu buttons because its tick child is later handed to
		// FormsManager as easyModeTicks.
		GameObject easyMode = Button("EasyMode", P(PanelType.MENU));
		GameObject easyTick = Make("EasyModeTick", easyMode.transform);
		Buttons(P(PanelType.SETTINGS), "Music", "Sound", "SwitchQuality", "NotificationsOnOff", "Language", "FacebookLogInLogOut",
			"GameCenterLogInLogOut", "TwitterFollow", "FacebookLike", "Restore", "Back");
		// The tick is a child of the ReplayKitAutoRecord button and is given to
		// ReplayKitManager.autoRecordTicks further down.
		GameObject autoRecordTick = Make("AutoRecordTick", Button("ReplayKitAutoRecord", P(PanelType.SETTINGS)).transform);
		Buttons(P(PanelType.LEVEL_COMPLETED), "PlayNext", "Home", "ShareLevel", "ShareGIF", "ReplayKitDisplayShareWindow", "Back");
		// Cash, its text and Notes are kept because FormsManager takes them as
		// endLevelCashParents, txtEndLevelCashs and noteButtonParents.
		GameObject cash = Make("Cash", P(PanelType.LEVEL_COMPLETED));
		Text cashText = Make("CashText", cash.transform).AddComponent<Text>();
		GameObject notes = Make("Notes", P(PanelType.LEVEL_COMPLETED));
		Button("PlaySong", notes.transform);
		Buttons(P(PanelType.GAMEPLAY), "Action", "Pause");
		Buttons(P(PanelType.PAUSE), "Continue", "Home", "RestartGame");
		GuiAnim pauseTitle = Make("PauseTitle", P(PanelType.PAUSE)).AddComponent<GuiAnim>();
		Buttons(P(PanelType.GAMEOVER), "RestartGame", "Home", "ShopCoins", "Back");
		// Kept as two separate arrays because FormsManager takes them as easyModeObjects and
		// continueObjects.
		GameObject[] easyModeObjects = Buttons(P(PanelType.GAMEOVER), "ContinueEasyMode", "ContinueEasyModeCoins", "ContinueEasyModeVideo");
		GameObject[] continueObjects = Buttons(P(PanelType.GAMEOVER), "ContinueCoins", "ContinueVideo");
		Buttons(P(PanelType.SHOP_COINS), "CoinsPack1", "CoinsPack2", "CoinsPack3", "CoinsPack4", "CoinsPackFREE", "Back");
		// Makes eleven avatar buttons, SetAvatar1 to SetAvatar11, since i stops before 12.
		for(int i = 1; i < 12; i++) {
			Button("SetAvatar" + i, P(PanelType.SHOP_AVATARS));
		}
		Buttons(P(PanelType.SHOP_AVATARS), "Back");
		Buttons(P(PanelType.LANGUAGES), "Language_en", "Language_pl", "Back");
		Buttons(P(PanelType.MULTIPLAYER_MODE), "ConnectMulti", "ConnectMultiLastSettings", "ShopAvatars", "ResetScores", "Back");
		// Makes four ticks, one inside each of MultiTime1 to MultiTime4, matching the four entries
		// of timesPerGame {20, 30, 60, 90} set in the platform settings.
		GameObject[] timeTicks = new GameObject[4];
		for(int i = 0; i < 4; i++) {
			timeTicks[i] = Make("Tick", Button("MultiTime" + (i + 1), P(PanelType.MULTIPLAYER_MODE)).transform);
		}
		GameObject lan = Button("LAN", P(PanelType.MULTIPLAYER_MODE));
		MultiuplayerConnectButtonController lanButton = lan.AddComponent<MultiuplayerConnectButtonController>();
		// The server and client buttons sit on the multiplayer panel like the rest and are also
		// listed as the LAN controller's showWhenOn.
		lanButton.showWhenOn = Buttons(P(PanelType.MULTIPLAYER_MODE), "ConnectMultiAsServer", "ConnectMultiAsClient");
		InputField nameField = Make("PlayerName", P(PanelType.MULTIPLAYER_MODE)).AddComponent<InputField>();
		Buttons(P(PanelType.MULTIPLAYER_CONNECTING), "CancelMulti", "Back");
		GuiAnim waiting = Make("Waiting", P(PanelType.MULTIPLAYER_CONNECTING)).AddComponent<GuiAnim>();
		GuiAnim found = Make("OpponentFound", P(PanelType.MULTIPLAYER_CONNECTING)).AddComponent<GuiAnim>();
		GuiAnim starting = Make("ChooseTime", P(PanelType.MULTIPLAYER_CONNECTING)).AddComponent<GuiAnim>();
		Buttons(P(PanelType.MULTIPLAYER_RESULT), "HomeOrResult", "ConnectMultiLastSettings", "Back");
		MultiplayerResultScript result = P(PanelType.MULTIPLAYER_RESULT).gameObject.AddComponent<MultiplayerResultScript>();
		// Each Texts call makes two objects, e.g. Name0 and Name1, one per player.
		result.nameTexts = Texts(P(PanelType.MULTIPLAYER_RESULT), "Name", 2);
		result.scoreTexts = Texts(P(PanelType.MULTIPLAYER_RESULT), "Score", 2);
		result.winsTexts = Texts(P(PanelType.MULTIPLAYER_RESULT), "Wins", 2);
		result.losesTexts = Texts(P(PanelType.MULTIPLAYER_RESULT), "Loses", 2);
		result.winnerText = Make("Winner", P(PanelType.MULTIPLAYER_RESULT)).AddComponent<Text>();
		Buttons(P(PanelType.RESET_MULTIPLAYER_STATS), "ResetScoresYES", "Back");

		// Level map: Level_N buttons on a scrolled content, and the preview of a chosen level.
		ScrollRect scroll = Make("Scroll", P(PanelType.LEVELS)).AddComponent<ScrollRect>();
		// Made with a RectTransform so it can be cast here and handed to LevelButtonsManager as
		// scrollContent.
		RectTransform content = (RectTransform)Make("Content", scroll.transform, typeof(RectTransform)).transform;
		content.gameObject.AddComponent<Image>();
		// Makes one map button per form name, so the 30 names give Level_0 to Level_29.
		LevelUnlockAnimScript[] levelAnims = new LevelUnlockAnimScript[formNames.Length];
		for(int i = 0; i < levelAnims.Length; i++) {
			levelAnims[i] = Button("Level_" + i, content).AddComponent<LevelUnlockAnimScript>();
			// The buttons are stacked 200 units apart going up: Level_0 at y 0 and Level_29 at y
			// 5800.
			levelAnims[i].transform.localPosition = new Vector3(0, 200 * i, 0);
		}
		Buttons(P(PanelType.LEVELS), "Back");
		Buttons(P(PanelType.LEVEL_SELECTED), "StartLevel", "Back");
		GameObject songButton = Make("SongButton", P(PanelType.LEVEL_SELECTED));
		Button("PlaySongInLevelMode", songButton.transform);
		Text characterName = Make("CharacterName", P(PanelType.LEVEL_SELECTED)).AddComponent<Text>();
		Image characterImage = Make("Character", P(PanelType.LEVEL_SELECTED)).AddComponent<Image>();

		// Each Popup is parented to popups, given its buttons and left inactive.
		PanelScript allLevelsDone = Popup("AllLevelsDonePopUp", "AllLevelsDoneOK");
		PanelScript cantConnect = Popup("CantConnectPopUp", "CantConnectMultiOK");
		PanelScript coinsPopup = Popup("CoinsRecivePopUp", "CoinsRewardOK");
		Text coinsRecived = Make("CoinsRecived", coinsPopup.transform).AddComponent<Text>();
		PanelScript teaser = Popup("TeaserPopUp", "TeaserClose");
		PanelScript participate = Popup("ParticipatePopUp", "ParticipateClose", "ParticipateTweet");
		// The rate-me pop-up is built by hand because PluginsBinding takes it as a plain
		// GameObject, not a PanelScript.
		GameObject rateMe = Make("RateMePopUp", popups);
		Buttons(rateMe.transform, "ShowRateMe", "NeverRateMe", "LaterRateMe");
		rateMe.SetActive(false);

		// Heads-up: counters, hints, the two players' bars and the match time.
		ColorAnimScript startCounter = Make("StartCounter", Make("StartCounterParent", hud).transform).AddComponent<ColorAnimScript>();
		// The Text is added so that ColorAnimScript finds a Graphic to colour.
		startCounter.gameObject.AddComponent<Text>();
		GuiAnim needToClick = Make("NeedToClick", hud).AddComponent<GuiAnim>();
		GuiAnim tutorialTap = Make("TutorialTap", hud).AddComponent<GuiAnim>();
		GuiAnim tutorialWait = Make("TutorialWait", hud).AddComponent<GuiAnim>();
		// Both tutorial hints start hidden, while NeedToClick stays active.
		tutorialTap.gameObject.SetActive(false);
		tutorialWait.gameObject.SetActive(false);
		ColorAnimScript background = Make("Background", hud).AddComponent<ColorAnimScript>();
		background.gameObject.AddComponent<Image>();
		// With pingPong set, each StartAnim runs from fromColor to toColor and back again, giving
		// one flash.
		background.pingPong = true;
		// Builds two bars, one per player, each with ten slots, and each slot has three images:
		// fill, gray and circle.
		MultiplayerBarScript[] bars = new MultiplayerBarScript[2];
		for(int i = 0; i < 2; i++) {
			GameObject bar = Make("PlayerBar" + i, hud);
			bar.AddComponent<GuiAnim>();
			bars[i] = bar.AddComponent<MultiplayerBarScript>();
			bars[i].nameText = Make("Name", bar.transform).AddComponent<Text>();
			bars[i].scoreText = Make("Score", bar.transform).AddComponent<Text>();
			bars[i].slots = new MultiplayerBarSlotScript[10];
			for(int j = 0; j < bars[i].slots.Length; j++) {
				MultiplayerBarSlotScript slot = Make("Slot" + j, bar.transform).AddComponent<MultiplayerBarSlotScript>();
				slot.characterToFill = Make("Fill", slot.transform).AddComponent<Image>();
				slot.characterGray = Make("Gray", slot.transform).AddComponent<Image>();
				slot.circleToFill = Make("Circle", slot.transform).AddComponent<Image>();
				bars[i].slots[j] = slot;
			}
		}
		Transform time = Make("Time", hud).transform;
		time.gameObject.AddComponent<GuiAnim>();
		Text timeText = Make("TimeText", time).AddComponent<Text>();
		Image timeMask = Make("TimeMask", time).AddComponent<Image>();

		// --- The world: the orbit, markers, shadow, coins and the forms under FormsManager.
		GameObject game = Make("Game", root);
		FormsManager fm = game.AddComponent<FormsManager>();
		Transform orbit = Make("Orbit", game.transform).transform;
		orbit.gameObject.AddComponent<GuiAnim>();
		Transform orbitTrans = Make("OrbitRotation", orbit).transform;
		Transform markerLine = Make("MarkerLine", game.transform).transform;
		markerLine.gameObject.AddComponent<GuiAnim>();
		Transform[] markers = new Transform[4];
		for(int i = 0; i < markers.Length; i++) {
			markers[i] = Make("Marker" + i, game.transform).transform;
			// Each marker's sprite sits circleRadius out along the marker's local x, so rotating
			// the marker moves the sprite around the circle. The radius used is FormsManager's own
			// value as it stands right after AddComponent.
			Make("MarkerSprite", markers[i]).AddComponent<SpriteRenderer>().transform.localPosition = new Vector3(fm.circleRadius, 0, 0);
		}
		Transform orbitPoint = Make("OrbitPoint", markers[0]).transform;
		// The orbit point uses the same radius under marker 0, so it lies on the same circle as
		// that marker's sprite.
		orbitPoint.localPosition = new Vector3(fm.circleRadius, 0, 0);
		GameObject coins = Make("Coins", game.transform);
		// Makes five coin objects; their parent becomes fm.dolarAnimsParent.
		for(int i = 0; i < 5; i++) {
			Make("Coin" + i, coins.transform).AddComponent<CoinAnimScript>();
		}
		fm.formsMaterials = new Material[0];
		fm.allLevelsDonePopUp = allLevelsDone;
		fm.panels = panels;
		fm.cam = cam;
		fm.orbitParent = orbit;
		fm.orbitTrans = orbitTrans;
		fm.markers = markers;
		// All three size markers are children of marker 0.
		fm.bigMarkers = new[] { Make("BigMarker", markers[0]) };
		fm.mediumMarkers = new[] { Make("MediumMarker", markers[0]) };
		fm.smallMarkers = new[] { Make("SmallMarker", markers[0]) };
		fm.markerLine = markerLine;
		fm.shadowTrans = Make("Shadow", game.transform).transform;
		fm.startCounterAnim = startCounter;
		fm.backgroundColorAnim = background;
		fm.endLevelCashParents = new[] { cash };
		fm.txtEndLevelCashs = new[] { cashText };
		fm.noteButtonParents = new[] { notes };
		// Gives a curve that rises from 0 at time 0 to 1 at time 1.
		fm.partAnimShow = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		fm.formRotateMaxSpeed = 10f;
		fm.formRotateMinSpeed = 1f;
		fm.pauseTitleAnims = new[] { pauseTitle };
		fm.needToClickAnim = needToClick;
		fm.miniTutorialTapAnim = tutorialTap;
		fm.miniTutorialWaitAnim = tutorialWait;
		fm.easyModeObjects = easyModeObjects;
		fm.continueObjects = continueObjects;
		fm.dolarAnimsParent = coins;
		fm.orbitPoint = orbitPoint;
		fm.easyModeTicks = new[] { easyTick };
		fm.easyColors = new[] { Color.white, new Color(0.5f, 1f, 0.5f) };
		fm.easyMarkersToColored = new[] { markers[0].GetComponentInChildren<SpriteRenderer>() };
		fm.songPatterns = new[] { "13,15,17,18,20,22,24,25", "25,24,22,20,18,17,15,13", "13,17,20,25,20,17", "C2,E2,G2,C3,G2,E2" };
		fm.formsForMulti = new int[0];
		// The forms are built after every other FormsManager field is set, and RefreshForms runs
		// only once all of them exist.
		for(int i = 0; i < formNames.Length; i++) {
			MakeForm(game.transform, i);
		}
		fm.RefreshForms();

		// --- Managers
		Transform managers = Make("Managers", root).transform;
		// PluginsBinding gets the hand-built rate-me object; the status line later asks it whether
		// that pop-up is showing.
		Make("PluginsBinding", managers).AddComponent<PluginsBinding>().rateMePopUp = rateMe;
		Make("ButtonsManager", managers).AddComponent<ButtonsManager>();
		Make("MultiPlatformsManager", managers).AddComponent<MultiPlatformsManager>();
		Make("SoundManager", managers).AddComponent<SoundManager>();
		Make("AchievementsManager", managers).AddComponent<AchievementsManager>();
		Make("SaveMeManager", managers).AddComponent<SaveMeManager>();
		Make("AvatarShopManager", managers).AddComponent<AvatarShopManager>();
		Make("GifRecordManager", managers).AddComponent<GifRecordManager>();
		Make("ReplayKitManager", managers).AddComponent<ReplayKitManager>().autoRecordTicks = new[] { autoRecordTick };
		CoinsManager coinsManager = Make("CoinsManager", managers).AddComponent<CoinsManager>();
		coinsManager.coinsRecivePopup = coinsPopup;
		coinsManager.txtCoinsRecived = coinsRecived;
		// A single text, Coins0, on the coin shop panel shows the coin count.
		coinsManager.txtCoins = Texts(P(PanelType.SHOP_COINS), "Coins", 1);
		ContestPopupController contest = Make("ContestPopupController", managers).AddComponent<ContestPopupController>();
		contest.teaserPopUp = teaser;
		contest.participatePopUp = participate;
		// TryShow matches the level it is given against these arrays, so the teaser appears only
		// for 5 and the call to take part only for 10.
		contest.teaserLevels = new[] { 5 };
		contest.participateLevels = new[] { 10 };

		LevelButtonsManager levels = Make("LevelButtonsManager", managers).AddComponent<LevelButtonsManager>();
		// A single settings entry named Mobile holds the level map buttons; its anims, lock and
		// unlock lists are empty.
		levels.settings = new[] { new LevelButtonsManager.LevelButtonsSettings { settingsName = "Mobile", levelMapAnims = levelAnims,
			anims = new GuiAnim[0], lockObjects = new GameObject[0], unlockedObjects = new GameObject[0] } };
		levels.scroll = scroll;
		levels.scrollContent = content;
		levels.characterImages = new[] { characterImage };
		levels.characterNames = new[] { characterName };
		levels.songButtonParents = new[] { songButton };

		MultiplayerNetworkingManager multi = Make("MultiplayerNetworkingManager", managers).AddComponent<MultiplayerNetworkingManager>();
		multi.cantConnectMultiPopUp = cantConnect;
		multi.botNames = new[] { "Ada", "Bolek", "Celina", "Darek", "Ewa", "Franek" };
		multi.resultScript = result;
		multi.hideInGameplay = new GuiAnim[0];
		multi.hideWhenConnected = new[] { waiting };
		multi.showWhenConnected = new[] { found };
		multi.showWhenConnectedAsMaster = new[] { starting };
		// A single platform entry carries both player bars, the name field, the time display and
		// the four match lengths with their ticks.
		multi.settingsPerPlatform = new[] { new MultiplayerNetworkingManager.SettingsPerPlatform { settingsName = "Mobile",
			playersBars = bars, playerNameInputField = nameField, timeText = timeText, timeParent = time, timeMaskFilled = timeMask,
			timesPerGame = new[] { 20, 30, 60, 90 }, timeSelectObjects = timeTicks } };
		// Ending an edit in the name field passes its text to PlayerNameChangeEnd; Program's type
		// command takes this path by invoking onEndEdit.
		nameField.onEndEdit.AddListener(multi.PlayerNameChangeEnd);

		// Activated last, so every component wakes with all of its fields in place.
		Root.SetActive(true);
	}

	/// <summary>A form: part 0 in the middle and parts 1…n around it, each at another angle.</summary>
	static void MakeForm(Transform parent, int level)
	{
		GameObject form = Make("Form_" + formNames[level], parent);
		// The part count grows with the level: levels 0 and 1 get 3 parts, and level 29 gets 3 +
		// 29/2 = 17.
		int count = 3 + level / 2;
		// Part 0 stays at the form's centre and has no offset.
		Make("0", form.transform).AddComponent<Renderer>();
		// The start angle is level times 37 degrees, so each form begins its spiral at a different
		// angle.
		float angle = level * 37;
		for(int i = 1; i <= count; i++) {
			// Each step adds 50 to 129 degrees, and the step is negated for every third part. At
			// level 0: i=1 adds 79 giving 79, i=2 adds 108 giving 187, and i=3 takes (87 % 80) +
			// 50 = 57 away giving 130.
			angle += (50 + (i * 29 + level * 13) % 80) * (i % 3 == 0 ? -1 : 1);
			Transform part = Make(i + "_part", form.transform).transform;
			part.gameObject.AddComponent<Renderer>();
			// Rotates the right vector by the angle and scales it by 0.5 to 0.8 depending on i %
			// 4; for example i=1 sits at 0.6 and i=4 at 0.5.
			part.localPosition = Quaternion.Euler(0, 0, angle) * Vector3.right * (0.5f + 0.1f * (i % 4));
		}
		FormScript script = form.AddComponent<FormScript>();
		// Only levels 0 and 1 get a song; each has one delay fewer than it has notes. Every other
		// level keeps FormScript's field defaults.
		if(level == 0) {
			script.songNotes = "C4 E4 G4";
			script.songNoteDelays = "0.4 0.8";
		} else if(level == 1) {
			script.songNotes = "C4 D4 E4 F4";
			script.songNoteDelays = "0.3 0.6 0.9";
		}
		// Called last, once every part child and the song fields exist.
		script.GetElements_EDITOR();
	}

	/// <summary>
	/// Setting transform.parent keeps world position, so a new object starts at the world origin
	/// rather than at its parent's origin; callers set localPosition afterwards where it matters.
	/// </summary>
	static GameObject Make(string name, Transform parent, params System.Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// Each button gets an Image, a Button and a ButtonAnimScript, which shrinks it while pressed.
	/// </summary>
	static GameObject Button(string name, Transform parent)
	{
		GameObject go = Make(name, parent);
		go.AddComponent<Image>();
		go.AddComponent<Button>();
		go.AddComponent<ButtonAnimScript>();
		return go;
	}

	/// <summary>
	/// Returns the buttons in the order of names, so callers can store the array directly.
	/// </summary>
	static GameObject[] Buttons(Transform parent, params string[] names)
	{
		GameObject[] result = new GameObject[names.Length];
		for(int i = 0; i < names.Length; i++) {
			result[i] = Button(names[i], parent);
		}
		return result;
	}

	/// <summary>
	/// Appends the index to the name, so count 2 gives name0 and name1.
	/// </summary>
	static Text[] Texts(Transform parent, string name, int count)
	{
		Text[] result = new Text[count];
		for(int i = 0; i < count; i++) {
			result[i] = Make(name + i, parent).AddComponent<Text>();
		}
		return result;
	}

	/// <summary>
	/// Needs popups from Load; the pop-up is returned inactive with its buttons as children.
	/// </summary>
	static PanelScript Popup(string name, params string[] buttons)
	{
		PanelScript popup = Make(name, popups).AddComponent<PanelScript>();
		Buttons(popup.transform, buttons);
		popup.gameObject.SetActive(false);
		return popup;
	}
}
