/*
 * Attaches a ButtonAnimScript-driving helper to every Button and Toggle under the object named
 * Canvas at startup, then maps clicks to actions on other singleton managers by GameObject name.
 * Helpers report presses to ButtonDown and clicks or submits to ButtonClick. Both dispatch through
 * a switch on the control's name, so renaming a control in the scene changes or removes its
 * action. Keyboard and joystick input is polled in Update and routed to the same FormsManager
 * calls. A static set of ignore flags, read by every helper, suspends both the helpers and this
 * class while any flag is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;

public class ButtonsManager : MonoBehaviour
{
    private string joyButtonSubmit = "Submit";
    private string joyButtonCancel = "Cancel";
    private string joyButtonPausePlay = "joystick button 15";
    public bool CHECK_IGNORE;

    /// <summary>
    /// Holds one flag per ButtonIgnoreType. The array gets seven entries on the first SetIgnore
    /// call; until then it is empty and IsIgnore reads false.
    /// </summary>
    private static bool[] ignoreStates = new bool[0];
    private static bool isAnyTouchDown = false;

    /// <summary>
    /// True when at least one ignore flag is set, so each source of blocking must clear its own
    /// flag before input resumes.
    /// </summary>
    public static bool IsIgnore
    {
        get
        {
            foreach (bool b in ignoreStates)
                if (b)
                    return true;
            return false;
        }
    }
    /// <summary>
    /// Set true by a press and false by a click or submit, so a press that ends without a click
    /// leaves it true.
    /// </summary>
    public static bool IsAnyTouchDown
    {
        get { return isAnyTouchDown; }
    }
    /// <summary>
    /// The enum value indexes the array directly, so it must lie in 0 to 6 or the write throws
    /// IndexOutOfRangeException. Example: a type with value 2 writes ignoreStates[2].
    /// </summary>
    public static void SetIgnore(ButtonIgnoreType type, bool state)
    {
        if (ignoreStates.Length == 0)
            ignoreStates = new bool[7];
        ignoreStates[(int)type] = state;
    }

    #region init

    /// <summary>
    /// Looks up the object named Canvas, so that object must exist when this Awake runs. Each
    /// direct child is activated before the scans. The scans also include inactive objects, so
    /// controls inside inactive branches receive helpers too.
    /// </summary>
    void Awake()
    {
        GameObject canvas = GameObject.Find("Canvas");
        foreach (Transform t in canvas.transform)
            t.gameObject.SetActive(true);

        Button[] buttons = canvas.GetComponentsInChildren<Button>(true);
        foreach (Button b in buttons)
        {
            // Each control gets a new helper bound to this manager; Init caches the Button or
            // Toggle and the child animations.
            ButtonHelperScript bhs = b.gameObject.AddComponent<ButtonHelperScript>();
            bhs.Init(this);
        }

        Toggle[] toggles = canvas.GetComponentsInChildren<Toggle>(true);
        foreach (Toggle t in toggles)
        {
            ButtonHelperScript bhs = t.gameObject.AddComponent<ButtonHelperScript>();
            bhs.Init(this);
        }
    }

    #endregion

    #region interfaces

    /// <summary>
    /// Marks a touch as down before dispatching. Only a control named Action responds to the press
    /// itself; every other control acts on click.
    /// </summary>
    public void ButtonDown(ButtonHelperScript b)
    {
        if (IsIgnore)
            return;   
        isAnyTouchDown = true;

        switch (b.name)
        {
            case "Action":
                FormsManager.Instance.Action();
                break;
        }
    }
    /// <summary>
    /// Dispatches on the exact GameObject name. Names with no case fall through to the pattern
    /// checks under default, and any other name only clears the touch flag.
    /// </summary>
    public void ButtonClick(ButtonHelperScript b)
    {
        if (IsIgnore)
            return;
        isAnyTouchDown = false;


        switch (b.name)
        {     
            case "LoadGeometryLock3D":
                SceneManager.LoadScene("Scene0-Geometry3D");
                break;
            case "LoadCarFactory":
                SceneManager.LoadScene("Scene0-CarFactory");
                break;
            case "PlaySong":
                FormsManager.Instance.SwitchSongState(-1);
                break;
            case "PlaySongInLevelMode":
                LevelButtonsManager.Instance.SwitchSongState();
                break;
            case "Home":
                FormsManager.Instance.ShowPanel(PanelType.MENU);
                break;
            // While a multiplayer connection exists, this ends it with a cancel reason instead of
            // going to the menu.
            case "HomeOrResult":
                if (MultiplayerNetworkingManager.Instance.IsConnected())
                    MultiplayerNetworkingManager.Instance.Disconnect("CANCEL_GAME");
                else
                    FormsManager.Instance.ShowPanel(PanelType.MENU);
                break;
            case "Back":
                FormsManager.Instance.ButtonBack();
                break;
            case "Play":
                FormsManager.Instance.StartGame();
                break;
            case "PlayNext":
                FormsManager.Instance.ShowNextForm();
                break;
            case "RestartGame":
                FormsManager.Instance.RestartGame();
                break;
            case "ShowBetting":
                MultiplayerBettingManager.Instance.ShowStakeChooseWindow();
                break;
            case "ShowMultiplayer":
                FormsManager.Instance.ShowPanel(PanelType.MULTIPLAYER_MODE);
                break;
            case "CantConnectMultiOK":
                MultiplayerNetworkingManager.Instance.HideCantConnectPopUp();
                break;
            case "ConnectMulti":
                // ConnectMulti and ConnectMultiAsServer both pass true, and ConnectMultiAsClient
                // passes false. The first two differ only in connect type.
                MultiplayerNetworkingManager.Instance.Connect(MultiplayerNetworkingManager.ConnectType.SERVER, true);
                break;
            case "ConnectMultiAsServer":
                MultiplayerNetworkingManager.Instance.Connect(MultiplayerNetworkingManager.ConnectType.LAN, true);
                break;
            case "ConnectMultiAsClient":
                MultiplayerNetworkingManager.Instance.Connect(MultiplayerNetworkingManager.ConnectType.LAN, false);
                break;
            case "ConnectMultiLastSettings":
                MultiplayerNetworkingManager.Instance.ConnectWithTheLastConfiguration();
                break;
            // The four time buttons map to zero-based indexes: MultiTime1 passes 0, through
            // MultiTime4, which passes 3.
            case "MultiTime1":
                MultiplayerNetworkingManager.Instance.SetGameTime(0, true);
                break;
            case "MultiTime2":
                MultiplayerNetworkingManager.Instance.SetGameTime(1, true);
                break;
            case "MultiTime3":
                MultiplayerNetworkingManager.Instance.SetGameTime(2, true);
                break;
            case "MultiTime4":
                MultiplayerNetworkingManager.Instance.SetGameTime(3, true);
                break;
            case "CancelMulti":
                MultiplayerNetworkingManager.Instance.Disconnect("CANCEL");
                break;
            case "Pause":
                FormsManager.Instance.PauseGame(true);
                break;
            case "Continue":
                FormsManager.Instance.ContinueGame();
                break;
            case "ContinueCoins":
                SaveMeManager.Instance.TrySaveMeForCoins();
                break;
            case "ContinueVideo":
                SaveMeManager.Instance.TrySaveMeForVideo();
                break;
            case "ContinueEasyMode":
                FormsManager.Instance.TryEasyMode();
                break;
            case "ContinueEasyModeCoins":
                SaveMeManager.Instance.TryEasyModeForCoins();
                break;
            case "ContinueEasyModeVideo":
                SaveMeManager.Instance.TryEasyModeForVideo();
                break;
            case "EasyMode":
                FormsManager.Instance.SwitchEasyMode();
                break;
            case "MoreGames":
                PluginsBinding.Instance.ShowMoreGames();
                break;
            case "Restore":
                PluginsBinding.Instance.RestoreInapps();
                break;

            case "Leaderboards":
                PluginsBinding.Instance.ShowLeaderboards();
                break;
            case "Achievements":
                PluginsBinding.Instance.ShowAchievements();
                break;
            case "AppleTV":
                break;
            case "Language":
                FormsManager.Instance.ShowPanel(PanelType.LANGUAGES);
                break;

            case "ShareFromMenu":
                // Share calls receive the button's world position converted to screen coordinates
                // through Camera.main, so a main camera must exist.
                PluginsBinding.Instance.Share(Translator.GetString("ShareTitleInMenu"), Translator.GetString("ShareMessageInMenu"), ShareType.MENU, Camera.main.WorldToScreenPoint(b.transform.position));
                break;
            case "ShareGIF":
                // When GIF recording is on, the recorded GIF is processed. Otherwise this falls
                // back to the same text share that ShareLevel uses.
                if (GifRecordManager.Instance.recorderEnabled)
                    GifRecordManager.Instance.ProcessGIF(Camera.main.WorldToScreenPoint(b.transform.position));
                else
                    PluginsBinding.Instance.Share(Translator.GetString("ShareTitleInLevelEnd"), Translator.GetString("ShareMessageLevelEnd"), ShareType.END_GAME, Camera.main.WorldToScreenPoint(b.transform.position));
                break;
            case "ShareLevel":
                PluginsBinding.Instance.Share(Translator.GetString("ShareTitleInLevelEnd"), Translator.GetString("ShareMessageLevelEnd"), ShareType.END_GAME, Camera.main.WorldToScreenPoint(b.transform.position));
                break;
            case "Levels":
                FormsManager.Instance.ShowPanel(PanelType.LEVELS);
                break;
            case "StartLevel":
                LevelButtonsManager.Instance.StartLevel();
                break;
            case "Settings":
                FormsManager.Instance.ShowPanel(PanelType.SETTINGS);
                break;
            case "ShopCoins":
                FormsManager.Instance.ShowPanel(PanelType.SHOP_COINS);
                break;
            case "ShopAvatars":
                FormsManager.Instance.ShowPanel(PanelType.SHOP_AVATARS);
                break;
            case "Music":
                SoundManager.Instance.SwitchMusicState();
                break;
            case "Sound":
                SoundManager.Instance.SwitchSoundState();
                break;
            case "FacebookLogInLogOut":
                PluginsBinding.Instance.FacebookLogInOrLogOut();
                break;
            case "GameCenterLogInLogOut":
                PluginsBinding.Instance.GameCenterLogInOrLogOut();
                break;
            case "NotificationsOnOff":
                PluginsBinding.Instance.NotificationOnOrOff();
                break;
            case "TwitterFollow":
                PluginsBinding.Instance.ShowTwitterPage();
                break;
            case "FacebookLike":
                PluginsBinding.Instance.ShowFacebookPage();
                break;
            case "NoAds":
                PluginsBinding.Instance.BuyProduct(ProductName.inapp_Remove_Ads);
                break;
            case "CoinsPack1":
                PluginsBinding.Instance.BuyProduct(ProductName.inapp_CoinPack1, true);
                break;
            case "CoinsPack2":
                PluginsBinding.Instance.BuyProduct(ProductName.inapp_CoinPack2, true);
                break;
            case "CoinsPack3":
                PluginsBinding.Instance.BuyProduct(ProductName.inapp_CoinPack3, true);
                break;
            case "CoinsPack4":
                PluginsBinding.Instance.BuyProduct(ProductName.inapp_CoinPack4, true);
                break;
            case "CoinsPackFREE":
                PluginsBinding.Instance.ShowVideo(PluginsBinding.MyVideoVariant.VideoInMenu);
                break;
            case "CoinsRewardOK":
                CoinsManager.Instance.HideCoinsPopup();
                break;

            case "TeaserClose":
                ContestPopupController.Instance.HideTeaserPopUp();
                break;
            case "ParticipateClose":
                ContestPopupController.Instance.HideParticipatePopUp();
                break;
            case "ParticipateTweet":
                ContestPopupController.Instance.TweetMessage(b.transform.position);
                break;
            case "ReplayKitAutoRecord":
                ReplayKitManager.Instance.SwitchButtonAutoRecord();
                break;
            case "ReplayKitDisplayShareWindow":
                ReplayKitManager.Instance.DisplayShareWindow();
                break;
            case "ResetScores":
                FormsManager.Instance.ShowPanel(PanelType.RESET_MULTIPLAYER_STATS);
                break;
            // Scores are reset before ButtonBack runs.
            case "ResetScoresYES":
                MultiplayerNetworkingManager.Instance.ResetScores();
                FormsManager.Instance.ButtonBack();
                break;
            case "ShowRateMePopUp":
                PluginsBinding.Instance.ShowMyRateMePopUp();
                break;
            case "ShowRateMe":
                PluginsBinding.Instance.DisplayThisAppReviewPage();
                break;
            case "NeverRateMe":
                PluginsBinding.Instance.HideMyRateMePopUp(true);
                break;
            case "LaterRateMe":
                PluginsBinding.Instance.HideMyRateMePopUp();
                break;
            case "AllLevelsDoneOK":
                FormsManager.Instance.allLevelsDonePopUp.HidePanel();
                break;
            case "SwitchQuality":
                PluginsBinding.Instance.SwitchQuality();
                break;
            default:
               
                // The checks run in this order and match substrings, so a name containing Level_
                // is never treated as an avatar or language button.
                if (b.name.Contains("Level_"))
                {
                    // The first run of digits is the level, e.g. Level_12 gives 12. If no number
                    // parses, nothing happens.
                    if (int.TryParse(Regex.Match(b.name, @"\d+").Value, out int level))
                    {                        
                        // last level    
                        if (level == FormsManager.Instance.maxLevel)
                        {
                            // The level equal to maxLevel is selected and started at once,
                            // skipping the selected-level panel.
                            LevelButtonsManager.Instance.ShowLevel(level);
                            LevelButtonsManager.Instance.StartLevel();
                        }
                        else
                        {
                            // ShowLevel returns false for levels above maxLevel, which plays the
                            // failure sound instead of opening the panel.
                            if (LevelButtonsManager.Instance.ShowLevel(level))
                            {
                                SoundManager.Instance.PlaySound(SoundType.MovePart);
                                FormsManager.Instance.ShowPanel(PanelType.LEVEL_SELECTED);
                            }
                            else
                                SoundManager.Instance.PlaySound(SoundType.FailClick);
                        }
                        
                    }                    
                }
                else if (b.name.Contains("SetAvatar"))
                {
                    // The text left after removing SetAvatar must be an integer, e.g. SetAvatar3
                    // gives 3; otherwise int.Parse throws FormatException.
                    AvatarShopManager.Instance.SetAvatar(int.Parse(b.name.Replace("SetAvatar", string.Empty)), PanelType.MULTIPLAYER_MODE);
                }
                else if (b.name.Contains("Language_"))
                {
                    // The rest of the name is the language key, e.g. Language_en passes en, and
                    // ButtonBack runs after it.
                    Translator.UseLanguage(b.name.Replace("Language_", string.Empty));
                    FormsManager.Instance.ButtonBack();
                }
                break;
        }
    }

    #endregion

    #region joysticks

    /// <summary>
    /// Enter or Space pressed this frame counts as an action.
    /// </summary>
    bool IsAction()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
            return true;
        return false;
    }
    /// <summary>
    /// Back fires on the release of Escape, not on the press.
    /// </summary>
    bool IsBack()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
            return true;
        return false;
    }
    /// <summary>
    /// Polled through Input.GetButtonDown with the name held in joyButtonPausePlay.
    /// </summary>
    bool IsPausePlay()
    {
        if (Input.GetButtonDown(joyButtonPausePlay))
            return true;
        return false;
    }

    /// <summary>
    /// Polls once per frame and skips all input while any ignore flag is set. More than one of the
    /// three checks can fire in the same frame.
    /// </summary>
    void Update()
    {
        if (IsIgnore)
            return;

        if (IsAction())
            FormsManager.Instance.Action();
        if (IsBack())
            FormsManager.Instance.ButtonBack();
        if (IsPausePlay())  
            FormsManager.Instance.PauseOrResumeGame();

    }

    #endregion

}
