/*
 * Runs a two-player online race: it connects through the networking layer, assigns local player
 * slots, syncs names, stats, avatars, level list and match length as player and room properties,
 * then counts down, times the match, streams progress and shows results. A network message or
 * property change arrives through the handlers subscribed in Start, is mapped from actor ID to
 * local slot, and lands in per-slot dictionaries that raise TextChangedEvent or AvatarChangedEvent
 * for the UI. A lone player waiting on SERVER or MATCHMAKING is switched to a local bot after a
 * delay. The bot runs in BotCorutine and reports progress by calling MessageRecived directly, so
 * the rest of the flow treats it like a remote opponent.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.UI;

/// <summary>
/// Slot 0 in every per-player dictionary and in playersBars is always this device; other players
/// get slots 1 and up.
/// </summary>
public class MultiplayerNetworkingManager : MonoBehaviour {

	/// <summary>
	/// LENGTH is a count and sentinel; connectType starts at LENGTH to mean no connection has been
	/// tried yet.
	/// </summary>
	public enum ConnectType {
		SERVER = 0,
		LAN = 1,
		BLUETOOTH = 2,
		MATCHMAKING = 3,
		LENGTH = 4
	}

	/// <summary>
	/// Member names double as player and room property keys through ToString, so renaming one
	/// changes the key sent on the wire, for example "END_GAME".
	/// </summary>
	public enum MessageType {
		PROGRESS = 0,
		END_GAME = 1,
		LEVELS = 2,
		NAME = 3,
		GAME_TIME = 4,
		SCORE = 5,
		WIN_GAMES = 6,
		LOSE_GAMES = 7,
		AVATAR_ID = 8,
		FACEBOOK_ID = 9,
		LENGTH = 10
	}

	public enum TextType {
		PLAYER_NAME = 0,
		PLAYER_SCORE = 1,
		PLAYER_WINS = 2,
		PLAYER_LOSES = 3,
		LENGTH = 4
	}

	private static MultiplayerNetworkingManager instance = null;
	/// <summary>
	/// Looks the component up in the scene on first access and caches it; if none exists it logs an
	/// error and returns null on every call until one is found.
	/// </summary>
	public static MultiplayerNetworkingManager Instance {
		get {
			if(instance == null) {
				instance = GameObject.FindObjectOfType<MultiplayerNetworkingManager>();
				if(instance == null) {
					Debug.LogError("[ZENMENIX] NIE ZNALAZLEM: MultiplayerNetworkingManager");
				}
			}

			return instance;
		}
	}

	/// <summary>
	/// One entry per target platform; Start picks the entry whose index equals
	/// MultiPlatformsManager.Instance.targetPlatform, so the array order must follow that enum.
	/// </summary>
	[System.Serializable]
	public class SettingsPerPlatform {
		public string 			settingsName;
		public MultiplayerBarScript[] playersBars;
		[HideInInspector]
		public GuiAnim[]		playersBarsAnim;
		public InputField 		playerNameInputField;
		public Text 			timeText;
		public Transform		timeParent;
		public Image 			timeMaskFilled;
		public bool				reverseValue;
		[HideInInspector]
		public GuiAnim[]		timeAnims;
		public int[]			timesPerGame;
		public GameObject[]		timeSelectObjects;	
	}
		

	public PanelScript 					cantConnectMultiPopUp;
	public SettingsPerPlatform[]		settingsPerPlatform;
	private SettingsPerPlatform			currentSettings;

	public string[]						botNames;

	/// <summary>
	/// Starts at -1 so the SetGameTime(1) call in Start always counts as a change and updates the
	/// selector objects.
	/// </summary>
	private int							timeSelected							= -1;

	/// <summary>
	/// Rebuilt by SetIDs on every join or leave; MessageRecived and PlayerPropertyChanged index it
	/// with the sender's actor ID, so an actor missing from it is not handled by those lookups.
	/// </summary>
	private Dictionary<int, int>		playersLocalID							= new Dictionary<int, int>();  //VALVITIX ID, LOCAL ID
	private Dictionary<int, int>		playersServerID							= new Dictionary<int, int>();  //LOCAL ID, VALVITIX ID
	private Dictionary<int, string>		playersNames							= new Dictionary<int, string>();
	private Dictionary<int, int>		playersScores							= new Dictionary<int, int>();
	private Dictionary<int, int>		playersWins								= new Dictionary<int, int>();
	private Dictionary<int, int>		playersLoses							= new Dictionary<int, int>();
	/// <summary>
	/// Not cleared by SetIDs, so a slot keeps its last avatar across reconnects until overwritten.
	/// </summary>
	private Dictionary<int, Sprite>		playersAvatars							= new Dictionary<int, Sprite>();
	private Dictionary<int, int>		playersAvatarsID						= new Dictionary<int, int>();
	/// <summary>
	/// Cache keyed by Facebook ID, filled by GetFacebookAvatar and read by SetPlayerAvatar before
	/// it starts any new download.
	/// </summary>
	private Dictionary<string, Sprite>	facebookAvatars							= new Dictionary<string, Sprite>();

	public bool							lastIsServer;
	/// <summary>
	/// Set as soon as Connect starts a connection attempt, before any player joins; IsConnected
	/// reports true in both states.
	/// </summary>
	private bool						isCalledConnect;
	private bool						isConnected;

	public GuiAnim[]					hideInGameplay;
	public GuiAnim[]					hideWhenConnected;
	public GuiAnim[]					showWhenConnected;
	public GuiAnim[]					showWhenConnectedAsMaster;

	private List<MultiuplayerConnectButtonController>	buttonLANs			= new List<MultiuplayerConnectButtonController>();

	public MultiplayerResultScript		resultScript;

	private Sprite[]					avatarSprites;
	private string 						fbAvatarPath;
	private string						levels;

	/// <summary>
	/// Remembered with lastIsServer so ConnectWithTheLastConfiguration can repeat the last attempt.
	/// </summary>
	public ConnectType 					connectType								= ConnectType.LENGTH;

	/// <summary>
	/// Raised by the setters with the already-formatted text, e.g. wins of 1234 become "1,234"
	/// under an English culture.
	/// </summary>
	public event TextChangedHandler		TextChangedEvent;
	public delegate void TextChangedHandler(TextType type, int playerID, string text);
	public event AvatarChangedHandler	AvatarChangedEvent;
	public delegate void AvatarChangedHandler(int playerID, int avatarID, Sprite avatar);

	//Publiczne zmienne
	public bool						isBotEnabled							{ get; private set; }
	public bool						isGameStarted							{ get; private set; }
	public int						myPlayerID								{ get; private set; }
	public int						currentAvatarID							{ get; private set; }
	/// <summary>
	/// True from the end of this player's timer until the wait for the others finishes in Counter.
	/// </summary>
	public bool						waitForEndOfGame						{ get; private set; }

	/// <summary>
	/// Removing a freshly built delegate works because delegate removal matches by target and
	/// method, not by instance.
	/// </summary>
	void OnDestroy() {
		ValvitixNet.ValvitixNetworking.onDisconected -= new System.Action<string>(Disconected);
		ValvitixNet.ValvitixNetworking.onStartGameRecived -= new System.Action(StartGameRecived);
		ValvitixNet.ValvitixNetworking.onMessageRecived -= new System.Action<int, object, object, object>(MessageRecived);
		ValvitixNet.ValvitixNetworking.onConnectionStateChanged -= new System.Action<ValvitixNet.CONNECTION_STATE, ValvitixNet.CONNECTION_STATE>(ConnectionStateChanged);
		ValvitixNet.ValvitixNetworking.onPlayerConnected -= new System.Action<ValvitixNet.Connections.IPlayer>(PlayerConnected);
		ValvitixNet.ValvitixNetworking.onPlayerDisconected -= new System.Action<ValvitixNet.Connections.IPlayer>(PlayerDisconected);
		ValvitixNet.ValvitixNetworking.onPlayerPropertyChanged -= new System.Action<ValvitixNet.Connections.IPlayer, string, object>(PlayerPropertyChanged);
		ValvitixNet.ValvitixNetworking.onRoomPropertyChanged -= new System.Action<string, object>(RoomPropertyChanged);
	}
	// Use this for initialization
	void Awake() {
		//Zmienne na pozniej
		fbAvatarPath = Application.persistentDataPath + "/FB_Avatar.png";

		// Sprites come from Resources "Avatars/0" to "Avatars/11"; index 0 is the fallback shown
		// while a Facebook picture loads.
		avatarSprites = new Sprite[12];
		for(int i = 0; i < avatarSprites.Length; i++) {
			avatarSprites[i] = Resources.Load<Sprite>("Avatars/" + i.ToString());
		}
	}
	
	// Use this for initialization
	void Start() {
		// Must run before anything that reads currentSettings, including SetGameTime just below.
		currentSettings = settingsPerPlatform[(int)MultiPlatformsManager.Instance.targetPlatform];

		cantConnectMultiPopUp.Init();

		// With timeSelected still -1 this selects time option 1 locally; nothing is sent because
		// isConnected is false.
		SetGameTime(1);

		//Settingsy per platform
		currentSettings.playersBarsAnim = new GuiAnim[currentSettings.playersBars.Length];
		for(int i = 0; i < currentSettings.playersBars.Length; i++) {
			currentSettings.playersBarsAnim[i] = currentSettings.playersBars[i].GetComponent<GuiAnim>();
		}
		
		// The true argument includes inactive children, since the timer objects are hidden until
		// Counter shows them.
		currentSettings.timeAnims = currentSettings.timeParent.GetComponentsInChildren<GuiAnim>(true);

		//Pozostale zmienne
		myPlayerID = -1;

		//Ustawiamy sie wszyscy na NetworkingManagerze
		ValvitixNet.ValvitixNetworking.defaultMaxPlayers = 2;
		ValvitixNet.ValvitixNetworking.maxInputDelay = 0f;
		
		//Subskrybujemy sie na eventy
		ValvitixNet.ValvitixNetworking.onDisconected += Disconected;
		// Each handler reaches this component through these library events.
		ValvitixNet.ValvitixNetworking.onStartGameRecived += StartGameRecived;
		ValvitixNet.ValvitixNetworking.onMessageRecived += MessageRecived;
		ValvitixNet.ValvitixNetworking.onConnectionStateChanged += ConnectionStateChanged;
		ValvitixNet.ValvitixNetworking.onPlayerConnected += PlayerConnected;
		ValvitixNet.ValvitixNetworking.onPlayerDisconected += PlayerDisconected;
		ValvitixNet.ValvitixNetworking.onPlayerPropertyChanged += PlayerPropertyChanged;
		ValvitixNet.ValvitixNetworking.onRoomPropertyChanged += RoomPropertyChanged;
		
		FormsManager.Instance.StartGameEvent 		+= StartGame;
		FormsManager.Instance.GameEndEvent 			+= EndGame;
		FormsManager.Instance.ResumeGameEvent 		+= ResumeGame;

		currentSettings.playerNameInputField.text 	= GetPlayerName(0);

		currentAvatarID = -1;
		// Avatar ID defaults to 1 on first run; SwitchPlayerAvatar both stores it in PlayerPrefs
		// and applies it to slot 0.
		SwitchPlayerAvatar(PlayerPrefs.GetInt("PlayerAvatarID", 1));

		// Turns off background running half a second after start.
		Invoke("InvokedStart", 0.5f);
	}

	void InvokedStart() {
		Application.runInBackground = false;
	}

	/// <summary>
	/// Handler for the name field: a cancelled edit restores the stored name, an empty one falls
	/// back to the device name, and otherwise the text is saved under "PlayerName", which
	/// GetPlayerName(0) reads back.
	/// </summary>
	public void PlayerNameChangeEnd(string text) {
		if(currentSettings.playerNameInputField.wasCanceled) {
			currentSettings.playerNameInputField.text = GetPlayerName(0);
		} else {
			if(string.IsNullOrEmpty(text)) {
				text = SystemInfo.deviceName;
				currentSettings.playerNameInputField.text = text;
			}

			iCloudPrefsBinding.SetString("PlayerName", text);
		}
	}

	/// <summary>
	/// Hooked to FormsManager.StartGameEvent; with a bot the game starts locally, otherwise only
	/// the master asks the network to start and every peer then gets StartGameRecived.
	/// </summary>
	void StartGame() {
		if(!isConnected) return;

		foreach(GuiAnim anim in hideInGameplay) {
			if(anim != null) anim.Hide();
		}

		if(!isGameStarted) {
			if(isBotEnabled) {
				StartGameRecived();
			} else {
				//Jezeli jestes hostem to wysylasz info
				if(ValvitixNet.ValvitixNetworking.isMasterClient) {
					ValvitixNet.ValvitixNetworking.StartGame();
				}
			}
		}
	}

	/// <summary>
	/// Hooked to FormsManager.GameEndEvent; hides the match UI and resets all player bars but
	/// leaves the connection open.
	/// </summary>
	void EndGame() {
		if(!isConnected) return;
		
		foreach(GuiAnim anim in currentSettings.playersBarsAnim) {
			if(anim != null) anim.Hide();
		}
		
		foreach(GuiAnim anim in currentSettings.timeAnims) {
			if(anim != null) anim.Hide();
		}
		
		for(int i = 0; i < currentSettings.playersBars.Length; i++) {
			currentSettings.playersBars[i].Reset();
		}
	}

	void ResumeGame() {
		if(!isConnected) return;
		
		foreach(GuiAnim anim in hideInGameplay) {
			if(anim != null) anim.Hide();
		}
	}

	/// <summary>
	/// Called through onDisconected or directly by Disconnect; the reason string decides whether
	/// results are shown or the lobby UI is closed.
	/// </summary>
	void Disconected(string reasons) {
		// Returning here keeps isConnected and the other flags set, which lets bot mode keep using
		// AddScore, StartGame and SendProgress after the network session is dropped.
		if(reasons.Equals("BOT")) {
			//Jezeli disconect przez Bota to wychodzimy
			return;
		}

		//Stopujemy dzwiek
		StopWaitingSound();

		//Ustawiamy level - ale nie dla bota!
		FormsManager.Instance.currentLevel = iCloudPrefsBinding.GetInt("current_level", 0);
		
		//Ustawiamy zmienne
		if(isGameStarted) {
			// An END_GAME disconnect comes from Counter, which has already shown results; any
			// other reason mid-game means the match ended early, so results are shown here.
			if(!reasons.Equals("END_GAME")) {
				waitForEndOfGame = false;
				ShowResults();
			}
		} else {
			// Not started yet, so any running countdown is cancelled and the player returns to the
			// mode panel.
			StopCoroutine("StartGameCounter");
			FormsManager.Instance.SetStartCouter(-1);
			//Ekran Connect + sprawdzenie czesci
			foreach(GuiAnim anim in showWhenConnectedAsMaster) {
				if(anim != null) anim.Hide();
			}

			foreach(GuiAnim anim in showWhenConnected) {
				if(anim != null) anim.Hide();
			}

			foreach(GuiAnim anim in hideWhenConnected) {
				if(anim != null) anim.Hide();
			}

			FormsManager.Instance.ShowPanel(PanelType.MULTIPLAYER_MODE, false);
		}

		// Resets the connection state for the next Connect call.
		isCalledConnect = false;
		isConnected		= false;
		isGameStarted	= false;
		myPlayerID		= -1;
	}

	/// <summary>
	/// Entered once per match: the guard ignores repeats, for example a network start message
	/// arriving after a bot start.
	/// </summary>
	void StartGameRecived() {
		if(!isConnected || isGameStarted) return;

		//Ustawiamy zmienne
		isGameStarted = true;

		StopWaitingSound();
		StopCoroutine("StartGameCounter");
		FormsManager.Instance.SetStartCouter(-1);

		//Ekran Connect + sprawdzenie czesci
		foreach(GuiAnim anim in showWhenConnectedAsMaster) {
			if(anim != null) anim.Hide();
		}
		
		foreach(GuiAnim anim in showWhenConnected) {
			if(anim != null) anim.Hide();
		}
		
		foreach(GuiAnim anim in hideWhenConnected) {
			if(anim != null) anim.Hide();
		}

		if(isBotEnabled) {
			for(int i = 0; i < 2; i++) {
				currentSettings.playersBars[i].Init(GetPlayerName(i));
			}
		} else {
			for(int i = 0; i < ValvitixNet.ValvitixNetworking.players.Length; i++) {
				// Clears each player's END_GAME flag so the end-of-match check in Counter does not
				// see a flag left over from a previous match.
				ValvitixNet.ValvitixNetworking.players[i].SetPlayerProperty(MessageType.END_GAME.ToString(), false);
				// Each actor's bar is picked by its local slot, so this device always fills bar 0.
				currentSettings.playersBars[playersLocalID[ValvitixNet.ValvitixNetworking.players[i].actorID]].Init(GetPlayerName(playersLocalID[ValvitixNet.ValvitixNetworking.players[i].actorID]));
			}
		}

		//Pokazujemy ekran gry
		foreach(GuiAnim anim in currentSettings.playersBarsAnim) {
			if(anim != null) anim.Show();
		}
		// The selected option indexes timesPerGame, e.g. option 1 with {60, 90, 120} gives a
		// 90-second timer.
		StartCounter(currentSettings.timesPerGame[timeSelected]);

		if(isBotEnabled) {
			//Bot handled inside Bot loop
		} else {
			//Klient wysyla info o startGameEvent
			if(!ValvitixNet.ValvitixNetworking.isMasterClient) {
				// The master and bot start their local game from StartGameCounter; a client is
				// started here when the network start arrives.
				FormsManager.Instance.StartGame(-1, false);
			}
		}

		//Chowamy przyciski
		foreach(GuiAnim anim in hideInGameplay) {
			if(anim != null) anim.Hide();
		}
	}

	/// <summary>
	/// Only PROGRESS carries data; END_GAME and unknown IDs are ignored. Bot progress also enters
	/// here, sent from BotCorutine.
	/// </summary>
	void MessageRecived(int messageID, object param2, object param3, object param4) {
		switch((MessageType)messageID) {
			case MessageType.PROGRESS:
				// Payload is "actor;level;progress;score", e.g. "7;2;0.5;14" means actor 7 is
				// halfway through level 2 with 14 points; progress is parsed with the invariant
				// culture to match how senders format it.
				string[] values = ((string)param2).Split(';');
				
				int playerID = int.Parse(values[0]);
				int level = int.Parse(values[1]);
				float progress = float.Parse(values[2], CultureInfo.InvariantCulture);
				int score = int.Parse(values[3]);

				// Own messages are skipped because SendProgress already updated bar 0 locally.
				if(playerID != myPlayerID) {
					SetPlayerScore(playersLocalID[playerID], score);
					currentSettings.playersBars[playersLocalID[playerID]].UpdateBar(FormsManager.Instance.formsForMulti, level, progress, score);
				}
				break;
			case MessageType.END_GAME:
				break;
		}
	}

	void ConnectionStateChanged(ValvitixNet.CONNECTION_STATE from, ValvitixNet.CONNECTION_STATE current) {
	}
	
	/// <summary>
	/// Runs for every join while in the lobby, including this device's own entry into the session.
	/// </summary>
	void PlayerConnected(ValvitixNet.Connections.IPlayer player) {
		if(isGameStarted) return;

		//Ustawiamy przy kazdym wejsciu sesji
		SetIDs();

		//Jezeli to nie ty dolaczyles do sesji
		if(!isConnected) {
			//Ustawiamy zmienne
			isConnected 		= true;
			// The first join marks the session as live and records this device's actor ID.
			myPlayerID			= ValvitixNet.ValvitixNetworking.myID;

			FormsManager.Instance.currentLevel = 0;

			//Ytlko host losuje levele
			if(ValvitixNet.ValvitixNetworking.isMasterClient) {
				// Only the master draws the level list, so all peers play the same forms once it
				// arrives as a room property.
				FormsManager.Instance.formsForMulti = ZenmenixLibrary.GetRandomDifferentNumbers(2, 29);

				levels = string.Empty;
				for(int i = 0; i < FormsManager.Instance.formsForMulti.Length; i++) {
					if(i == 0) {
						levels += FormsManager.Instance.formsForMulti[i].ToString();
					} else {
						levels += ";" + FormsManager.Instance.formsForMulti[i].ToString();
					}
				}

				// formsForMulti {3, 17} is sent as "3;17"; RoomPropertyChanged splits it back on
				// other peers.
				ValvitixNet.ValvitixNetworking.SetRoomProperty(MessageType.LEVELS.ToString(), levels);
				ValvitixNet.ValvitixNetworking.SetRoomProperty(MessageType.GAME_TIME.ToString(), timeSelected);
			}
		}

		//Dla wszystkich, w tym i tego co do nas dolacza
		//Wyslij swoje dane - wszyscy
		SetPlayerName(0, GetPlayerName(0), true);   //Ziarno
		// Resent on every join so a newcomer receives this device's name, stats and avatar; the
		// score resets to 0 locally only.
		SetPlayerScore(0, 0);
		SetPlayerWinsGames(0, iCloudPrefsBinding.GetInt("PlayerWinsGamesCounter", 0), true);
		SetPlayerLosesGames(0, iCloudPrefsBinding.GetInt("PlayerLosesGamesCounter", 0), true);
		SetPlayerAvatar(0, currentAvatarID, PluginsBinding.FacebookID, true);

		//Jezeli tylko 1 gracz to init Bot
		if(ValvitixNet.ValvitixNetworking.players.Length == 1) {
			// Alone in the session: a bot takes over after 5 seconds unless someone joins first.
			StartInitializeBot(5);
		}

		//Jezeli dwoch graczy w sesji i init Bot to stopujemy Bota + ekran connect + levels [DLA WSZYSTKICH]
		if(ValvitixNet.ValvitixNetworking.players.Length > 1) {
			// A second player cancels the pending bot and the panel moves on to the countdown.
			StopInitializeBot();
			RefreshPanel();
		}
	}

	/// <summary>
	/// Ignored once a match has started; in the lobby, slots are rebuilt and a bot is scheduled
	/// again if this device is left alone.
	/// </summary>
	void PlayerDisconected(ValvitixNet.Connections.IPlayer player) {

		//Ignorujemy dane po starcie
		if(isGameStarted) return;

		//Resetujemy ID
		SetIDs();

		if(ValvitixNet.ValvitixNetworking.players.Length == 1) {
			StartInitializeBot(5);
		}

		RefreshPanel();
	}

	/// <summary>
	/// Clears the per-slot data and reassigns slots in the library's player order, e.g. players [5,
	/// 7] with myID 7 give 7→0 and 5→1; names and stats are refilled by the next property updates
	/// or resends.
	/// </summary>
	void SetIDs() {
		playersLocalID.Clear();
		playersServerID.Clear();
		playersNames.Clear();
		playersScores.Clear();
		playersWins.Clear();
		playersLoses.Clear();
		
		int localID = 1;

		for(int i = 0; i < ValvitixNet.ValvitixNetworking.players.Length; i++) {
			// This device always lands in slot 0 wherever it appears in the player list.
			if(ValvitixNet.ValvitixNetworking.players[i].actorID == ValvitixNet.ValvitixNetworking.myID) { //Id lokalny, zawsze 0
				playersLocalID.Add(ValvitixNet.ValvitixNetworking.players[i].actorID, 0);
				playersServerID.Add(0, ValvitixNet.ValvitixNetworking.players[i].actorID);
			} else {
				playersLocalID.Add(ValvitixNet.ValvitixNetworking.players[i].actorID, localID);
				playersServerID.Add(localID, ValvitixNet.ValvitixNetworking.players[i].actorID);
				localID++;
			}
		}
	}

	/// <summary>
	/// Applies property changes from other players only; own changes were already applied locally
	/// when set.
	/// </summary>
	void PlayerPropertyChanged(ValvitixNet.Connections.IPlayer player, string propertyName, object value) {
		if(propertyName == "ping") return;

		if(player.actorID != myPlayerID) {
			if(propertyName.Equals(MessageType.NAME.ToString())) {
				SetPlayerName(playersLocalID[player.actorID], (string)value);
			}

			if(propertyName.Equals(MessageType.WIN_GAMES.ToString())) {
				SetPlayerWinsGames(playersLocalID[player.actorID], (int)value);
			}

			if(propertyName.Equals(MessageType.LOSE_GAMES.ToString())) {
				SetPlayerLosesGames(playersLocalID[player.actorID], (int)value);
			}

			if(propertyName.Equals(MessageType.AVATAR_ID.ToString())) {
				int avatarID = (int)value;
				if(avatarID >= 0 && avatarID < avatarSprites.Length) {
					// IDs outside 0 to 11 are dropped; the Facebook ID is read from the same
					// player's properties, which SetPlayerAvatar sets before AVATAR_ID.
					SetPlayerAvatar(playersLocalID[player.actorID], avatarID, (string)player.GetPlayerProperty(MessageType.FACEBOOK_ID.ToString()));
				}
			}
		}
	}

	/// <summary>
	/// Both properties are written by the master in PlayerConnected, and GAME_TIME also by
	/// SetGameTime.
	/// </summary>
	void RoomPropertyChanged(string propertyName, object value) {
		if(propertyName.Equals(MessageType.LEVELS.ToString())) {
			levels = (string)value;
			
			if(!string.IsNullOrEmpty(levels)) {
				string[] formIDs = levels.Split(';');
				
				FormsManager.Instance.formsForMulti = new int[formIDs.Length];
				for(int i = 0; i < formIDs.Length; i++) {
					FormsManager.Instance.formsForMulti[i] = int.Parse(formIDs[i]);
				}
			}
		} else if(propertyName.Equals(MessageType.GAME_TIME.ToString())) {
			// Called without sendToServer, so applying a received time does not send it again.
			SetGameTime((int)value);
		}
	}

	/// <summary>
	/// Avatar ID 0 means the player's Facebook picture: a cached sprite is used if present,
	/// otherwise sprite 0 is shown and a download starts that calls back here once the picture is
	/// cached.
	/// </summary>
	void SetPlayerAvatar(int playerID, int avatarID, string facebookID = null, bool sendToServer = false) {
		if(isConnected && sendToServer && !isBotEnabled) {
			//jezeli mamy facebook ID i jestesmy na pierwszym avatarze to wysylamy facebook ID
			if(!string.IsNullOrEmpty(facebookID) && avatarID == 0) {
				// Sent before AVATAR_ID so receivers can read the Facebook ID when they handle the
				// avatar change.
				ValvitixNet.ValvitixNetworking.GetPlayer(playersServerID[playerID]).SetPlayerProperty(MessageType.FACEBOOK_ID.ToString(), facebookID);
			}

			// Looks up the network player by this slot's actor ID in playersServerID.
			ValvitixNet.ValvitixNetworking.GetPlayer(playersServerID[playerID]).SetPlayerProperty(MessageType.AVATAR_ID.ToString(), avatarID);
		}

		//Aktualizacja zdjecia - FB/IMG
		if(playersAvatars.ContainsKey(playerID)) {
			//Pobieramy obrazek FB
			if(avatarID == 0) {
				if(!string.IsNullOrEmpty(facebookID) && facebookAvatars.ContainsKey(facebookID)) {
					playersAvatars[playerID] = facebookAvatars[facebookID];
				} else {
					// Placeholder until GetFacebookAvatar caches the picture; its callback then
					// finds the cache and does not start another download.
					playersAvatars[playerID] = avatarSprites[avatarID];
					StartCoroutine(GetFacebookAvatar(playerID, avatarID, facebookID));
				}
			} else {
				playersAvatars[playerID] = avatarSprites[avatarID];
			}
		} else {
			//Dodajemy zdjecie

			//Pobieramy obrazek FB
			if(avatarID == 0) {
				if(!string.IsNullOrEmpty(facebookID) && facebookAvatars.ContainsKey(facebookID)) {
					playersAvatars.Add(playerID, facebookAvatars[facebookID]);
				} else {
					playersAvatars.Add(playerID, avatarSprites[avatarID]);
					StartCoroutine(GetFacebookAvatar(playerID, avatarID, facebookID));
				}
			} else {
				playersAvatars.Add(playerID, avatarSprites[avatarID]);
			}
		}

		// Updated after the sprite so listeners receive both ID and sprite for the same change.
		if(playersAvatarsID.ContainsKey(playerID)) {
			playersAvatarsID[playerID] = avatarID;
		} else {
			playersAvatarsID.Add(playerID, avatarID);
		}

		if(AvatarChangedEvent != null) {
			AvatarChangedEvent.Invoke(playerID, avatarID, playersAvatars[playerID]);
		}
	}

	/// <summary>
	/// Loads and caches a Facebook picture for one slot, then reapplies that slot's avatar. For
	/// slot 0 a picture saved earlier is loaded first, and the picture is still downloaded
	/// afterwards.
	/// </summary>
	IEnumerator GetFacebookAvatar(int playerID, int avatarID, string facebookID, int timeout = 10) {
		if(string.IsNullOrEmpty(facebookID)) {
			Debug.Log("[ZENMENIX] ERROR: Brak 'Facebook ID'");
			yield break;
		}

		//Jezeli to serwer to wczytujemy z pliku tekstury pobranej z FB
		if(playerID == 0 && File.Exists(fbAvatarPath)) {
			// The saved file belongs to this device, so only slot 0 uses it.
			byte[] imgBytes = File.ReadAllBytes(fbAvatarPath);

			// LoadImage resizes the texture to the stored image, so the initial 200×200 size does
			// not limit it.
			Texture2D tex = new Texture2D(200, 200);
			tex.LoadImage(imgBytes);

			if(facebookAvatars.ContainsKey(facebookID)) {
				facebookAvatars[facebookID]		= Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100);
			} else {
				facebookAvatars.Add(facebookID, Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100));
			}

			//Wracamy do wybranego avatara
			SetPlayerAvatar(playerID, avatarID, facebookID);
		}

		// Asks for a 200×200 picture.
		string URL = GetFacebookAvatarURL(facebookID, 200, 200);

		WWW www = new WWW(URL);
		// Polls once per frame and gives up after timeout seconds (10 by default), disposing the
		// request; a timeout of 0 or less waits with no limit.
		if(timeout > 0) {
			float requestStartTime = Time.time;
			while(!www.isDone) {
				yield return new WaitForEndOfFrame();
				if(Time.time > requestStartTime + timeout) {
					Debug.Log("[ZENMENIX] TIMEOUT: Nie udalo sie sciagnac avataru z FB dla: " + facebookID);
					www.Dispose();
					yield break;
				}
			}
		} else {
			// With no timeout the coroutine simply waits for the request to finish.
			yield return www;
		}

		if(string.IsNullOrEmpty(www.error)) {
			Texture2D wwwTexture = www.texture;
			if(facebookAvatars.ContainsKey(facebookID)) {
				facebookAvatars[facebookID]		= Sprite.Create(wwwTexture, new Rect(0, 0, wwwTexture.width, wwwTexture.height), Vector2.one * 0.5f, 100);
			} else {
				facebookAvatars.Add(facebookID, Sprite.Create(wwwTexture, new Rect(0, 0, wwwTexture.width, wwwTexture.height), Vector2.one * 0.5f, 100));
			}

			//Zapisujemy na dysku jezeli to serwer
			if(playerID == 0) {
				// Saved so the next session can show the local picture before the download
				// completes.
				File.WriteAllBytes(fbAvatarPath, wwwTexture.EncodeToPNG());
			}

			SetPlayerAvatar(playerID, avatarID, facebookID);
		} else {
			Debug.Log("[ZENMENIX] ERROR: Nie udalo sie sciagnac avataru z FB dla: " + facebookID + ", url: " + URL + ", error: " + www.error);
		}
	}

    /// <summary>
    /// Builds the picture URL, e.g. ID "123" with 200 and 200 gives
    /// ".../123/picture?g&amp;width=200&amp;height=200"; with no options the query string is
    /// omitted.
    /// </summary>
    string GetFacebookAvatarURL(string facebookID, int? width = null, int? height = null, string type = null){
        var url = "https://graph.facebook.com/" + facebookID + "/picture";

        var queryParams = width.HasValue    ? "&width="  + width : "";
        queryParams    += height.HasValue   ? "&height=" + height : "";
        queryParams    += type != null ? "&type=" + type : "";

        // Every parameter starts with "&", so a fixed first query entry is placed after "?" and
        // the rest append directly.
        if(queryParams != "")
        url += "?g" + queryParams;

        return url;
    }
	
	/// <summary>
	/// Stores a win count for a slot, optionally pushing it as WIN_GAMES, persists it for the local
	/// player or the bot, and notifies the UI.
	/// </summary>
	void SetPlayerWinsGames(int playerID, int winsGames, bool sendToServer = false) {
		if(isConnected && sendToServer && !isBotEnabled) {
			ValvitixNet.Connections.IPlayer player = ValvitixNet.ValvitixNetworking.GetPlayer(playersServerID[playerID]);
			if(player != null) player.SetPlayerProperty(MessageType.WIN_GAMES.ToString(), winsGames);
		}

		if(playersWins.ContainsKey(playerID)) {
			playersWins[playerID] = winsGames;
		} else {
			playersWins.Add(playerID, winsGames);
		}

		// The local count is stored under "PlayerWinsGamesCounter"; the bot's under that key plus
		// its name, so a bot name drawn again keeps its record.
		if(playerID == 0) {
			iCloudPrefsBinding.SetInt("PlayerWinsGamesCounter", winsGames);
		} else if(playerID == 1 && isBotEnabled) {
			//Zapisujemy statystyki pod imie bota
			iCloudPrefsBinding.SetInt("PlayerWinsGamesCounter" + GetPlayerName(1), winsGames);
		}

		if(TextChangedEvent != null) {
			// Raised even when the value did not change.
			TextChangedEvent.Invoke(TextType.PLAYER_WINS, playerID, winsGames.ToString("N0"));
		}
	}

	/// <summary>
	/// Mirror of SetPlayerWinsGames for losses, using LOSE_GAMES and "PlayerLosesGamesCounter".
	/// </summary>
	void SetPlayerLosesGames(int playerID, int losesGames, bool sendToServer = false) {
		if(isConnected && sendToServer && !isBotEnabled) {
			ValvitixNet.Connections.IPlayer player = ValvitixNet.ValvitixNetworking.GetPlayer(playersServerID[playerID]);
			if(player != null) player.SetPlayerProperty(MessageType.LOSE_GAMES.ToString(), losesGames);
		}
		
		if(playersLoses.ContainsKey(playerID)) {
			playersLoses[playerID] = losesGames;
		} else {
			playersLoses.Add(playerID, losesGames);
		}
		
		if(playerID == 0) {
			iCloudPrefsBinding.SetInt("PlayerLosesGamesCounter", losesGames);
		} else if(playerID == 1 && isBotEnabled) {
			//Zapisujemy statystyki pod imie bota
			iCloudPrefsBinding.SetInt("PlayerLosesGamesCounter" + GetPlayerName(1), losesGames);
		}
		
		if(TextChangedEvent != null) {
			TextChangedEvent.Invoke(TextType.PLAYER_LOSES, playerID, losesGames.ToString("N0"));
		}
	}

	/// <summary>
	/// Scores stay local; other players' scores arrive inside PROGRESS messages, not as properties.
	/// </summary>
	void SetPlayerScore(int playerID, int playerScore) {
		if(playersScores.ContainsKey(playerID)) {
			playersScores[playerID] = playerScore;
		} else {
			playersScores.Add(playerID, playerScore);
		}
		
		if(TextChangedEvent != null) {
			TextChangedEvent.Invoke(TextType.PLAYER_SCORE, playerID, playerScore.ToString("N0"));
		}
	}

	/// <summary>
	/// Stores a slot's name and, when connected and not playing a bot, publishes it as the NAME
	/// property.
	/// </summary>
	void SetPlayerName(int playerID, string playerName, bool sendToServer = false) {
		if(isConnected && sendToServer && !isBotEnabled) {
			ValvitixNet.ValvitixNetworking.GetPlayer(playersServerID[playerID]).SetPlayerProperty(MessageType.NAME.ToString(), playerName);
		}

		if(playersNames.ContainsKey(playerID)) {
			playersNames[playerID] = playerName;
		} else {
			playersNames.Add(playerID, playerName);
		}

		if(TextChangedEvent != null) {
			TextChangedEvent.Invoke(TextType.PLAYER_NAME, playerID, playerName);
		}
	}

	/// <summary>
	/// Stopping first ensures only one match timer runs.
	/// </summary>
	void StartCounter(int seconds) {
		StopCoroutine("Counter");
		StartCoroutine("Counter", seconds);
	}

	/// <summary>
	/// Match timer: shows the clock, updates fill and text every frame until the time is up, flags
	/// this player as finished, shows results, then waits for the other side before disconnecting
	/// with "END_GAME".
	/// </summary>
	IEnumerator Counter(int seconds) {
		foreach(GuiAnim anim in currentSettings.timeAnims) {
			if(anim != null) anim.Show();
		}
		
		float startTime = Time.time;
		float progress 	= 0;

		TimeSpan ts     = new TimeSpan();
		
		while(progress <= 1) {
			// Fraction of the match elapsed, e.g. 15 s into a 60 s match gives 0.25, shown as fill
			// 0.75 when reverseValue is set.
			progress = (Time.time - startTime) / seconds;
			currentSettings.timeMaskFilled.fillAmount = currentSettings.reverseValue ? (1f - progress) : progress;

			if(currentSettings.timeText != null) {
				// Remaining time as minutes:seconds:milliseconds, e.g. 44.5 s left reads
				// "00:44:500".
				ts = TimeSpan.FromSeconds(seconds - (Time.time - startTime));
				currentSettings.timeText.text = string.Format("{0:00}:{1:00}:{2:000}", ts.Minutes, ts.Seconds, ts.Milliseconds);
			}

			yield return new WaitForEndOfFrame();
		}

		if(currentSettings.timeText != null) {
			currentSettings.timeText.text = "00:00:000";
		}
			
		//Wysylamy, ze skonczylismy nasze pole gry i czekamy na reszte
		if(!isBotEnabled) {
			// Other peers read this flag in their own wait loop below.
			ValvitixNet.ValvitixNetworking.myPlayer.SetPlayerProperty(MessageType.END_GAME.ToString(), true);
		}
		waitForEndOfGame = true;
		
		yield return new WaitForSeconds(0.25f);
		
		ShowResults();

		//Bot czeka dowolnie caly czas [0 - 5] sekund
		//Klient czeka na wszystkich -> on wylacza gdy: (reszta i tak lapie czas)
		//1. wszyscy skonczyli swoje pole gry
		//2. minelo 30 sekund liczac od skonczenia czasu
		startTime = Time.time;

		if(isBotEnabled) {
			// A random value in -2 to 2.5 clamped at 0, so the bot side ends after up to 2.5 s,
			// and about 44% of the time with no extra wait.
			yield return new WaitForSeconds(Mathf.Clamp(UnityEngine.Random.Range(-2f, 2.5f), 0f, 5f));
		} else {
			// Polls every three frames until every player's END_GAME is true or 30 seconds pass;
			// progress is reused as the all-finished flag.
			do	{
				//Sprawdza czy wszyscy skonczyli swoje gry
				progress = 1f;
				
				for(int i = 0; i < ValvitixNet.ValvitixNetworking.players.Length; i++) {
					// A player whose END_GAME was never set (null) counts as not finished.
					if(ValvitixNet.ValvitixNetworking.players[i].GetPlayerProperty(MessageType.END_GAME.ToString()) == null || !(bool)ValvitixNet.ValvitixNetworking.players[i].GetPlayerProperty(MessageType.END_GAME.ToString())) {
						progress = 0;
					}
				}
				
				if(progress == 1f) break;

				yield return new WaitForEndOfFrame();
				yield return new WaitForEndOfFrame();
				yield return new WaitForEndOfFrame();
			} while(startTime + 30 > Time.time);
		}

		//Wychodzimy z lobbiego, ale tylko jezeli byl utworzony, w przeciwnym razie mogl wyjsc sam
		waitForEndOfGame = false;
		yield return new WaitForEndOfFrame();
		// Leaves the session; Disconected then sees isGameStarted and reason END_GAME and skips
		// showing results a second time.
		Disconnect("END_GAME");
	}

	/// <summary>
	/// Lobby countdown: after 0.5 s it shows count, count-1 … 1, one per second, with a tap sound
	/// for 3, 2 and 1, then clears nothing itself.
	/// </summary>
	IEnumerator StartGameCounter(int count) {
		yield return new WaitForSeconds(0.5f);
		do{
			FormsManager.Instance.SetStartCouter(count);

			switch(count) {
				case 1: SoundManager.Instance.PlayTapSound(20, 75); break;
				case 2: SoundManager.Instance.PlayTapSound(15, 75); break;
				case 3: SoundManager.Instance.PlayTapSound(10, 75); break;
			}

			count--;

			yield return new WaitForSeconds(1);
		}while(count > 0);

		yield return new WaitForEndOfFrame();

		//Bot handled inside Bot loop
		if(isBotEnabled || ValvitixNet.ValvitixNetworking.isMasterClient) {
			// Only the master or bot side starts its local game here; clients start when
			// StartGameRecived arrives.
			FormsManager.Instance.StartGame(-1, false);
		}
	}

	/// <summary>
	/// Rebuilds the lobby UI from the player count: waiting screen while alone without a bot,
	/// otherwise the master or client screen and a fresh 3-second countdown.
	/// </summary>
	void RefreshPanel() {
		StopCoroutine("StartGameCounter");
		FormsManager.Instance.SetStartCouter(-1);

		//Ekran Connect + sprawdzenie czesci
		foreach(GuiAnim anim in showWhenConnectedAsMaster) {
			if(anim != null) anim.Hide();
		}
		
		foreach(GuiAnim anim in showWhenConnected) {
			if(anim != null) anim.Hide();
		}
		
		foreach(GuiAnim anim in hideWhenConnected) {
			if(anim != null) anim.Hide();
		}

		//Jezeli jest jeden gracz to pokazujemy ekran z waitingiem
		if(!isBotEnabled && ValvitixNet.ValvitixNetworking.players.Length < 2) {
			foreach(GuiAnim anim in hideWhenConnected) {
				if(anim != null) anim.Show();
			}
		} else {
			//Jezeli mamy dwoch graczy to wybieramy gre
			if(isBotEnabled || ValvitixNet.ValvitixNetworking.isMasterClient) {
				foreach(GuiAnim anim in showWhenConnectedAsMaster) {
					if(anim != null) anim.Show();
				}
			} else {
				foreach(GuiAnim anim in showWhenConnected) {
					if(anim != null) anim.Show();
				}
			}

			//Stop dla Bota
			StartCoroutine("StartGameCounter", 3);
		}
	}

	/// <summary>
	/// Picks one of three looping songs at random; StopWaitingSound stops all three since it does
	/// not track which one is playing.
	/// </summary>
	void PlayWaitingSound() {
		int soundIndex = UnityEngine.Random.Range(0, 3);
		switch(soundIndex) {
			case 0: SoundManager.Instance.PlaySound(SoundType.WaitingSong1, true); break;
			case 1: SoundManager.Instance.PlaySound(SoundType.WaitingSong2, true); break;
			case 2: SoundManager.Instance.PlaySound(SoundType.WaitingSong3, true); break;
		}
	}
	
	void StopWaitingSound() {
		SoundManager.Instance.StopSound(SoundType.WaitingSong1);
		SoundManager.Instance.StopSound(SoundType.WaitingSong2);
		SoundManager.Instance.StopSound(SoundType.WaitingSong3);
	}

	/// <summary>
	/// Only SERVER and MATCHMAKING sessions with internet get a bot; restarting the coroutine
	/// resets the delay on each join or leave.
	/// </summary>
	void StartInitializeBot(float waitTime) {
		if(connectType != ConnectType.SERVER && connectType != ConnectType.MATCHMAKING) return;
		if(!PluginsBinding.Instance.IsInternet()) return;

		StopCoroutine("BotCorutine");
		StartCoroutine("BotCorutine", waitTime);
	}

	/// <summary>
	/// Bot stats are scaled from the local player's, e.g. 10 wins give 5 to 15; used only as the
	/// default when nothing is stored for that bot's name.
	/// </summary>
	int RandomBotStats(string prefs) {
		int stats;
		if(prefs == "PlayerWinsGamesCounter") {
			stats = GetPlayerWinGames(0);
		} else {
			stats = GetPlayerLoseGames(0);
		}

		// Random.Range with floats includes both ends, and RoundToInt rounds to the nearest whole
		// number.
		stats = Mathf.RoundToInt(UnityEngine.Random.Range(stats * 0.5f, stats * 1.5f));
		stats = Mathf.Clamp(stats, 0, stats);

		return stats;
	}

	/// <summary>
	/// Turns a lone session into a bot match: leaves the network, fills slot 1 with a random bot,
	/// fakes slots 0 and 1, then plays the bot by sending itself progress messages until the match
	/// ends.
	/// </summary>
	IEnumerator BotCorutine(float waitTime) {
		yield return new WaitForSeconds(waitTime);

		// Set before Disconnect so Disconnect does not stop this coroutine and Disconected keeps
		// the connection flags.
		isBotEnabled = true;

		Disconnect("BOT");

		SetPlayerName(1, GetBotName());
		SetPlayerScore(1, 0);
		// The name must be set first because the stored stats are keyed by it.
		SetPlayerWinsGames(1, iCloudPrefsBinding.GetInt("PlayerWinsGamesCounter" + GetPlayerName(1), RandomBotStats("PlayerWinsGamesCounter")));
		SetPlayerLosesGames(1, iCloudPrefsBinding.GetInt("PlayerLosesGamesCounter" + GetPlayerName(1), RandomBotStats("PlayerLosesGamesCounter")));
		SetPlayerAvatar(1, UnityEngine.Random.Range(1, avatarSprites.Length));

		//Wylosowany random name
		//Symulujemy serwer, czyli ID 0
		myPlayerID = 0;
		// Identity maps so slot 1 and the bot's message ID 1 both resolve to bar 1.
		playersLocalID.Clear();
		playersServerID.Clear();
		for(int i = 0; i < 2; i++) {
			playersLocalID.Add(i, i);
			playersServerID.Add(i, i);
		}
		RefreshPanel();
		//Czekamu na start
		do {
			yield return new WaitForEndOfFrame();
		} while(!isGameStarted);

		int type		= 0;
		int partID		= 0;
		int level		= 0;

		// Number of parts in the current form; each hit advances one part.
		int partLength	= FormsManager.Instance.forms[FormsManager.Instance.formsForMulti[level]].parts.Length;

		//WAstawiamy mu autouspienie gry
		yield return new WaitForSeconds(0.5f);

		do {
			//Bot losuje sobie czas wykonania kazdego punktu i swoje bledy itd
			type = UnityEngine.Random.Range(0, 100);

			// Reaction time: draws 0–84 wait 0.5–1 s, 85–94 wait 1.5–3 s, 95–99 wait 3–5 s.
			if(type < 85) {  //15% szansy na nietrafienie czlonu ciala
				yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1f));
			} else if(type < 95) { //10% szansy na wolny trap czlonu ciala
				yield return new WaitForSeconds(UnityEngine.Random.Range(1.5f, 3f));
			} else { //5% szansy na dluzszy czas reakcji na kolejny czlon ciala
				yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 5f));
			}

			//Bot postepuje normalnie na "serwerze" - dodaje punkty - finishuje lvl- daje new level - pisze progres - itd
			//85% trap 15% miss
			if(UnityEngine.Random.Range(0, 1f) < 0.85f) {
   				//Trafienie
   				if(partID == partLength - 1) { //jezeli to ostatnia czesc
   					// Finishing a form pays 1 plus a bonus equal to its part count, e.g. 4 parts
   					// give 1+1+1+5 = 8 points.
   					AddScore(1, 1 + partLength);
   				} else {
   					AddScore(1, 1);
   				}
   				// Progress counts finished parts, e.g. part index 1 of 4 gives 0.5; sent with ID 1
   				// so MessageRecived treats it as the opponent.
   				string message = 1 + ";" + level + ";" + ((float)(partID + 1) / partLength).ToString(CultureInfo.InvariantCulture) + ";" + GetPlayerScore(1);
   				MessageRecived(0, message, null, null);
				
   				if(partID == partLength - 1) { //jezeli to ostatnia czesc
   					partID = 0;
   					level++;
					// Moves to the next form and reports progress 0 after a short pause.
					partLength = FormsManager.Instance.forms[FormsManager.Instance.formsForMulti[level]].parts.Length;
					//czekamy az uzytkownik zresetuje form
					yield return new WaitForSeconds(0.75f);

					message = 1 + ";" + level + ";" + 0.ToString() + ";" + GetPlayerScore(1);
					MessageRecived(0, message, null, null);
   				} else {
	   				//Zwiekszamy licznik czesci
	   				partID++;
				}

			} else {
   				//Miss
				partID = 0;
				// A miss abandons the current form and moves to the next one at progress 0,
				// keeping the score.
				level++;
				partLength = FormsManager.Instance.forms[FormsManager.Instance.formsForMulti[level]].parts.Length;
				//czekamy az uzytkownik zresetuje form
				yield return new WaitForSeconds(0.75f);

				string message = 1 + ";" + level + ";" + 0.ToString() + ";" + GetPlayerScore(1);
				MessageRecived(0, message, null, null);
			}

			yield return new WaitForEndOfFrame();
		} while(isGameStarted);
	}

	/// <summary>
	/// Any name from botNames may be drawn, including one picked before.
	/// </summary>
	string GetBotName() {
		return botNames[UnityEngine.Random.Range(0, botNames.Length)];
	}

	/// <summary>
	/// Also clears isBotEnabled, so later sends go to the network again.
	/// </summary>
	void StopInitializeBot() {
		StopCoroutine("BotCorutine");

		isBotEnabled = false;
	}

	public void HideCantConnectPopUp() {
		cantConnectMultiPopUp.HidePanel(false);
	}

	/// <summary>
	/// True while a connection attempt is pending as well as once connected.
	/// </summary>
	public bool IsConnected() {
		return (isConnected || isCalledConnect);
	}

	/// <summary>
	/// Starts a connection and shows the waiting UI; a second call while one is pending only
	/// refreshes the lobby panel. Without internet a SERVER request only shows the can't-connect
	/// popup.
	/// </summary>
	public void Connect(ConnectType type, bool asServer = true, string region = null, string roomName = null) {
		if(type == ConnectType.SERVER && !PluginsBinding.Instance.IsInternet()) {
			cantConnectMultiPopUp.ShowPanel(0);
		} else if(!isCalledConnect) {
			isCalledConnect		= true;
			connectType			= type;
			lastIsServer		= asServer;
			
			StopCoroutine("StartGameCounter");
			FormsManager.Instance.SetStartCouter(-1);

			FormsManager.Instance.ShowPanel(PanelType.MULTIPLAYER_CONNECTING, false);
			
			foreach(GuiAnim anim in showWhenConnectedAsMaster) {
				if(anim != null) anim.Hide();
			}
			
			foreach(GuiAnim anim in showWhenConnected) {
				if(anim != null) anim.Hide();
			}
			
			foreach(GuiAnim anim in hideWhenConnected) {
				if(anim != null) anim.Show();
			}

			// BLUETOOTH and MATCHMAKING start no connection here, though the flags and waiting UI
			// are still set.
			switch(connectType) {
				case ConnectType.SERVER: ValvitixNet.ValvitixNetworking.ConnectUsingPhoton(PluginsBinding.Instance.GetParameter("PhotonServerId"), PluginsBinding.Instance.GetParameter("unique_app_name"), "1.0"); break;
				case ConnectType.LAN: ValvitixNet.ValvitixNetworking.ConnectUsingLAN(asServer, PluginsBinding.Instance.GetParameter("unique_app_name"), "1.0"); break;
				case ConnectType.BLUETOOTH: break;
			}

			PlayWaitingSound();
		} else {
			RefreshPanel();
		}
	}

	/// <summary>
	/// Does nothing until some Connect call has set connectType.
	/// </summary>
	public void ConnectWithTheLastConfiguration() {
		if(connectType != ConnectType.LENGTH) {
			Connect(connectType, lastIsServer);
		}
	}
	
	/// <summary>
	/// Stops the match timer and, unless the bot itself is leaving, any pending bot.
	/// </summary>
	public void Disconnect(string reason) {
		StopCoroutine("Counter");

		if(reason != "BOT") {
			StopInitializeBot();
		}

		// In the LOBBY state the local handler is called directly; otherwise the library
		// disconnects and reports back through onDisconected.
		if(ValvitixNet.ValvitixNetworking.connectionState == ValvitixNet.CONNECTION_STATE.LOBBY) {
			Disconected(reason);
		} else {
			ValvitixNet.ValvitixNetworking.Disconect(reason);
		}
	}

	/// <summary>
	/// Hides the match UI and passes the player bars to the result screen.
	/// </summary>
	public void ShowResults() {
		//Chowamy ekran
		foreach(GuiAnim anim in currentSettings.playersBarsAnim) {
			if(anim != null) anim.Hide();
		}
		
		foreach(GuiAnim anim in currentSettings.timeAnims) {
			if(anim != null) anim.Hide();
		}
		
		//Resume gameplay
		FormsManager.Instance.ShowPanel(PanelType.MULTIPLAYER_RESULT, false);
		
		//Ustawic ekran wyniku - wywolac class od jego obslugi i to wszystko:
		resultScript.ShowResultScreen(currentSettings.playersBars);
	}

	public void HideResultScreen() {
		resultScript.HideResultScreen();
	}

	/// <summary>
	/// Needs a live session and an assigned ID; updates bar 0 immediately and sends the same data
	/// to the others unless a bot is playing.
	/// </summary>
	public void SendProgress(float formProgress) {
		if(!isConnected || myPlayerID == -1) return;

		// Same "actor;level;progress;score" layout that MessageRecived parses.
		string message = myPlayerID + ";" + FormsManager.Instance.currentLevel + ";" + formProgress.ToString(CultureInfo.InvariantCulture) + ";" + GetPlayerScore(0);
		currentSettings.playersBars[0].UpdateBar(FormsManager.Instance.formsForMulti, FormsManager.Instance.currentLevel, formProgress, GetPlayerScore(0));

		if(!isBotEnabled) {
			ValvitixNet.ValvitixNetworking.SendMessage(ValvitixNet.NETWORK_TARGETS.OTHERS, (int)MessageType.PROGRESS, message);
		}
	}

	/// <summary>
	/// Applies a match-length option by enabling its selector object and, when connected without a
	/// bot and asked to, publishing it as a room property.
	/// </summary>
	public void SetGameTime(int type, bool sendToServer = false) {
		// The upper bound is the array length itself, so timesPerGame needs an entry at that index
		// for the clamped top value.
		type = Mathf.Clamp(type, 0, currentSettings.timeSelectObjects.Length);
		
		if(timeSelected != type) {
			timeSelected = type;
			
			for(int i = 0; i < currentSettings.timeSelectObjects.Length; i++) {
				currentSettings.timeSelectObjects[i].SetActive(i == type);
			}
			
			if(isConnected && sendToServer && !isBotEnabled) {
				ValvitixNet.ValvitixNetworking.SetRoomProperty(MessageType.GAME_TIME.ToString(), timeSelected);
			}
		}
	}

	public void RegisterLanButton(MultiuplayerConnectButtonController button) {
		buttonLANs.Add(button);
	}

	public void SwitchButtonLAN(bool state) {
		foreach(MultiuplayerConnectButtonController button in buttonLANs) {
			button.SwitchButtonState(state);
		}
	}

	/// <summary>
	/// Slot 0 reads the stored name with the device model as default; other slots use received
	/// names or the device name.
	/// </summary>
	public string GetPlayerName(int playerID) {
		if(playerID == 0) {
			return iCloudPrefsBinding.GetString("PlayerName", SystemInfo.deviceModel);
		}

		if(playersNames.ContainsKey(playerID)) {
			return playersNames[playerID];
		} else {
			return SystemInfo.deviceName;
		}
	}

	/// <summary>
	/// Slots with no recorded score read as 0.
	/// </summary>
	public int GetPlayerScore(int playerID) {
		if(playersScores.ContainsKey(playerID)) {
			return playersScores[playerID];
		} else {
			return 0;
		}
	}

	//Bot handled local - reszte hanlded da nam serwer przez MessageSEND - ale API kliencki mozna bedzie uzyc
	public void AddScore(int playerID, int amount) {
		// Scores are only counted during a session; in bot mode isConnected stays set.
		if(isConnected) {
			SetPlayerScore(playerID, GetPlayerScore(playerID) + amount);
		}
	}

	public int GetPlayerWinGames(int playerID) {
		if(playersWins.ContainsKey(playerID)) {
			return playersWins[playerID];
		} else {
			return 0;
		}
	}

	public void AddPlayerWinGame(int playerID) {
		// Publishes the new count only for real opponents.
		SetPlayerWinsGames(playerID, GetPlayerWinGames(playerID) + 1, !isBotEnabled);
	}

	public int GetPlayerLoseGames(int playerID) {
		if(playersLoses.ContainsKey(playerID)) {
			return playersLoses[playerID];
		} else {
			return 0;
		}
	}
	
	public void AddPlayerLoseGame(int playerID) {
		SetPlayerLosesGames(playerID, GetPlayerLoseGames(playerID) + 1, !isBotEnabled);
	}

	public Sprite GetPlayerAvatar(int playerID) {
		if(playersAvatars.ContainsKey(playerID)) {
			return playersAvatars[playerID];
		} else {
			return null;
		}
	}
	
	public int GetPlayerAvatarID(int playerID) {
		if(playersAvatarsID.ContainsKey(playerID)) {
			return playersAvatarsID[playerID];
		} else {
			// Slots without a recorded avatar report ID 1, the same default Start uses.
			return 1;
		}
	}

	public Sprite GetPlayerFacebookAvatar(string facebookID) {
		if(facebookAvatars.ContainsKey(facebookID)) {
			return facebookAvatars[facebookID];
		} else {
			return null;
		}
	}

	/// <summary>
	/// Persists and applies the local avatar without publishing it; PlayerConnected publishes
	/// currentAvatarID on the next join.
	/// </summary>
	public void SwitchPlayerAvatar(int avatarID) {
		PlayerPrefs.SetInt("PlayerAvatarID", avatarID);
		
		currentAvatarID = avatarID;
		SetPlayerAvatar(0, avatarID, PluginsBinding.FacebookID);
	}

	public void DownloadFacebookAvatar(string facebookID) {
		// Downloads for slot 0, which also saves the picture file.
		StartCoroutine(GetFacebookAvatar(0, currentAvatarID, facebookID));
	}

	/// <summary>
	/// Removes the saved picture; the cached sprite stays in facebookAvatars for this session.
	/// </summary>
	public void DeleteFacebookAvatar() {
		if(File.Exists(fbAvatarPath)) {
			File.Delete(fbAvatarPath);
		}
	}

	/// <summary>
	/// Resets only the stored counters; the in-memory win and loss values keep their current
	/// values.
	/// </summary>
	public void ResetScores() {
		iCloudPrefsBinding.SetInt("PlayerWinsGamesCounter", 0);
		iCloudPrefsBinding.SetInt("PlayerLosesGamesCounter", 0);
	}
}
