/*
 * The auto-record switch is stored in PlayerPrefs as 1 for on and 0 for off. Each change is
 * mirrored on every tick object. DisplayShareWindow only writes a log line.
 */
using UnityEngine;

/// <summary>
/// Screen recording of a level: the auto-record switch (saved) is the game's; recording and its
/// share window are the device's.
/// </summary>
public class ReplayKitManager : MonoBehaviour
{
	private static ReplayKitManager instance = null;
	/// <summary>
	/// The getter searches the scene on first use and logs an error when nothing is found; Awake
	/// then sets the instance directly.
	/// </summary>
	public static ReplayKitManager Instance { get { if(instance == null) { instance = FindObjectOfType<ReplayKitManager>();
		if(instance == null) Debug.LogError("[ZENMENIX] NIE ZNALAZLEM: ReplayKitManager"); } return instance; } }

	public GameObject[] autoRecordTicks;
	public bool IsAutoRecord { get; private set; }

	void Awake() {
		instance = this;
		// A key that was never saved reads 0, so auto record starts off.
		IsAutoRecord = PlayerPrefs.GetInt("ReplayKitAutoRecord", 0) == 1;
		RefreshTicks();
	}

	public void SwitchButtonAutoRecord() {
		IsAutoRecord = !IsAutoRecord;
		PlayerPrefs.SetInt("ReplayKitAutoRecord", IsAutoRecord ? 1 : 0);
		RefreshTicks();
		Debug.Log("[ReplayKitManager] auto record " + (IsAutoRecord ? "on" : "off"));
	}

	void RefreshTicks() {
		if(autoRecordTicks == null) return;
		foreach(GameObject tick in autoRecordTicks) {
			if(tick != null) tick.SetActive(IsAutoRecord);
		}
	}

	public void DisplayShareWindow() {
		Debug.Log("[ReplayKitManager] DisplayShareWindow(): no recording here, screen recording needs a device");
	}
}
