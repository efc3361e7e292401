/*
 * Keeps three counters mirrored in iCloudPrefsBinding under fixed keys. Awake loads them, and each
 * Add method increments the count in memory and writes the new value at once.
 * ResetLevelCompletedCounter zeroes only the completed count in both places. ReportAchievement
 * sends the enum member's name to PluginsBinding.
 */
using UnityEngine;

/// <summary>
/// Counts taps, completed levels (in a row, reset by a game over) and easy-mode levels, saved; the
/// named achievements go to the game services.
/// </summary>
public class AchievementsManager : MonoBehaviour
{
	/// <summary>
	/// The member names are sent as text, so renaming one changes the id that is reported.
	/// </summary>
	public enum AchievementType { ACHI_complete_robot, ACHI_complete_christmas_tree, ACHI_complete_all_constructions }

	private static AchievementsManager instance = null;
	public static AchievementsManager Instance { get { if(instance == null) { instance = FindObjectOfType<AchievementsManager>();
		if(instance == null) Debug.LogError("[ZENMENIX] NIE ZNALAZLEM: AchievementsManager"); } return instance; } }

	public int Taps { get; private set; }
	public int LevelsCompleted { get; private set; }
	public int LevelsWithEasyMode { get; private set; }

	void Awake() {
		instance = this;
		Taps = iCloudPrefsBinding.GetInt("achi_taps", 0);
		LevelsCompleted = iCloudPrefsBinding.GetInt("achi_levels_completed", 0);
		LevelsWithEasyMode = iCloudPrefsBinding.GetInt("achi_levels_easy_mode", 0);
	}

	public void AddTap() {
		iCloudPrefsBinding.SetInt("achi_taps", ++Taps);
	}

	public void AddLevelCompleted() {
		iCloudPrefsBinding.SetInt("achi_levels_completed", ++LevelsCompleted);
	}

	public void AddLevelWithEasyMode() {
		iCloudPrefsBinding.SetInt("achi_levels_easy_mode", ++LevelsWithEasyMode);
	}

	public void ResetLevelCompletedCounter() {
		LevelsCompleted = 0;
		iCloudPrefsBinding.SetInt("achi_levels_completed", 0);
	}

	public void ReportAchievement(AchievementType type) {
		PluginsBinding.Instance.ReportAchievement(type.ToString());
	}
}
