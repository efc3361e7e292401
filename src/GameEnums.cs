/// <summary>
/// The screens and popups, in the order of FormsManager.ShowPanel's cases; FormsManager.panels is
/// indexed by it. LENGTH means no panel is shown.
/// </summary>
public enum PanelType
{
	MENU,
	SETTINGS,
	DOWNLOAD_PROGRESS,
	LEVEL_COMPLETED,
	LEVELS,
	LEVEL_SELECTED,
	GAMEPLAY,
	PAUSE,
	GAMEOVER,
	SHOP_COINS,
	SHOP_AVATARS,
	LANGUAGES,
	MULTIPLAYER_MODE,
	MULTIPLAYER_CONNECTING,
	MULTIPLAYER_RESULT,
	RESET_MULTIPLAYER_STATS,
	LENGTH
}

public enum SoundType
{
	None,
	MovePart,
	FailClick,
	Button,
	Button2,
	Button3,
	LevelDone,
	TakePhoto,
	WaitingSong1,
	WaitingSong2,
	WaitingSong3
}

public enum CounterType
{
	Score,
	BestScore,
	GamesPlayed,
	NeedToClick,
	Level,
	StartCounter
}

/// <summary>
/// One flag per value in ButtonsManager; it makes room for seven.
/// </summary>
public enum ButtonIgnoreType
{
	NORMAL
}

/// <summary>
/// Settings arrays (LevelButtonsManager.settings, MultiplayerNetworkingManager.settingsPerPlatform)
/// are indexed by it.
/// </summary>
public enum TargetPlatform
{
	Mobile,
	AppleTV
}
