/*
 * Runs the game's rounds and its screen flow as a single scene-wide MonoBehaviour. StartGame picks
 * a level's form, sets its speed and target-angle markers and shows gameplay. Update turns the
 * orbit each frame, and Action passes each tap to the current form. When a level is done,
 * ShowEndAnim plays a camera and form animation and ShowNextForm starts the next level. ShowPanel
 * acts as the central state machine: it tears down the outgoing panel (ending the round when
 * gameplay is left for anything but pause, game over or level completed), sets up the incoming one
 * and keeps the history that ButtonBack pops. The shared flags isGame, isPlaying and waitForForm
 * gate input and the order of these steps, and every counter setter broadcasts its new value
 * through CounterEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FormsManager : MonoBehaviour
{
	/// <summary>
	/// Raised by every counter property setter and by SetStartCouter with the counter kind and its
	/// new value, so listeners redraw without polling.
	/// </summary>
	public event EventHandlerCounter CounterEvent;

	public event EventHandlerGame StartGameEvent;

	public event EventHandlerGame StopGameEvent;

	public event EventHandlerGame PauseGameEvent;

	public event EventHandlerGame ResumeGameEvent;

	public event EventHandlerGame GameEndEvent;

	public event EventHandlerPanelSwitch PanelSwitchEvent;

	public event EventHandlerSwitchSongState SongSwitchEvent;

	/// <summary>
	/// Returns the field that Awake assigns, or searches the scene once if Awake has not run yet.
	/// If no FormsManager exists it logs an error and returns null.
	/// </summary>
	public static FormsManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<FormsManager>();
				if (instance == null)
				{
					Debug.LogError("[ZENMENIX] NIE ZNALAZLEM: FormsManager");
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Puts every material in formsMaterials back on the "Standard" shader, so a shader swapped in
	/// by ChangeShaderInMaterials does not stay on those materials once the component is disabled.
	/// </summary>
	private void OnDisable()
	{
		this.ChangeShaderInMaterials("Standard");
	}

	/// <summary>
	/// Compares shader names first, so Shader.Find is only called for materials that are not
	/// already on the requested shader.
	/// </summary>
	public void ChangeShaderInMaterials(string shaderName)
	{
		for (int i = 0; i < this.formsMaterials.Length; i++)
		{
			if (!this.formsMaterials[i].shader.name.Equals(shaderName))
			{
				this.formsMaterials[i].shader = Shader.Find(shaderName);
			}
		}
	}

	/// <summary>
	/// Easy mode for the current level scales the stored speed on read only. The setter keeps the
	/// raw value, so a stored 3.0 reads back as 2.1 while isEasyModePerLevel is true. Update
	/// multiplies this value into the orbit rotation.
	/// </summary>
	public float GameSpeed
	{
		get
		{
			if (this.isEasyModePerLevel)
			{
				return this.gameSpeed * 0.7f;
			}
			return this.gameSpeed;
		}
		set
		{
			this.gameSpeed = value;
		}
	}

	public int Score
	{
		get
		{
			return this._score;
		}
		// The setter raises CounterEvent on every assignment, even when the value has not changed.
		set
		{
			this._score = value;
			if (this.CounterEvent != null)
			{
				this.CounterEvent(CounterType.Score, value);
			}
		}
	}

	public int BestScore
	{
		get
		{
			return this._bestScore;
		}
		set
		{
			this._bestScore = value;
			if (this.CounterEvent != null)
			{
				this.CounterEvent(CounterType.BestScore, value);
			}
		}
	}

	public int GamesPlayed
	{
		get
		{
			return this._gamesPlayed;
		}
		private set
		{
			this._gamesPlayed = value;
			if (this.CounterEvent != null)
			{
				this.CounterEvent(CounterType.GamesPlayed, value);
			}
		}
	}

	/// <summary>
	/// Set from the value StartForm returns when a round begins, and lowered by one in each
	/// DecreaseClicks call. Every change is broadcast.
	/// </summary>
	public int NeedToClick
	{
		get
		{
			return this._needToClick;
		}
		private set
		{
			this._needToClick = value;
			if (this.CounterEvent != null)
			{
				this.CounterEvent(CounterType.NeedToClick, value);
			}
		}
	}

	/// <summary>
	/// Holds the 1-based number shown to the player, written by SetCurrentLevel as currentLevel +
	/// 1.
	/// </summary>
	public int Level
	{
		get
		{
			return this._level;
		}
		private set
		{
			this._level = value;
			if (this.CounterEvent != null)
			{
				this.CounterEvent(CounterType.Level, value);
			}
		}
	}

	/// <summary>
	/// Saves the orbit parent's rotation now, and one second later (through Invoke) EndCalcDist
	/// logs how far it has turned. The result is the number of degrees covered in that second.
	/// </summary>
	public void CalcDist()
	{
		this.savedRot = this.currentForm.orbitParent.rotation;
		base.Invoke("EndCalcDist", 1f);
	}

	private void EndCalcDist()
	{
		Debug.Log(Quaternion.Angle(this.savedRot, this.currentForm.orbitParent.rotation));
	}

	/// <summary>
	/// Awake registers the singleton before anything else reads Instance. It caches the camera pose
	/// that CameraAnim starts from and sizes the marker arrays used by MoveSelection and Update. It
	/// leaves currentPanelType at LENGTH, meaning no panel, so the first ShowPanel call has nothing
	/// to hide or push.
	/// </summary>
	private void Awake()
	{
		instance = this;
		if (!this.showGreenPlaces)
		{
			// When showGreenPlaces is off, the highlight object of every part of every form is
			// destroyed once here.
			foreach (FormScript formScript in this.forms)
			{
				foreach (PartScript partScript in formScript.parts)
				{
					Destroy(partScript.highlightObject);
				}
			}
		}
		this.allLevelsDonePopUp.Init();
		this.cameraTrans = this.cam.transform;
		this.cameraPosTarget = this.cameraTrans.localPosition;
		this.cameraRotTarget = this.cameraTrans.localRotation.eulerAngles;
		this.orbitAnim = this.orbitParent.GetComponent<GuiAnim>();
		this.markersRotateEuler = new Vector3[this.markers.Length];
		this.markersRotationTargetsInEuler = new float[this.markers.Length];
		this.markersRotationTargets = new Quaternion[this.markers.Length];
		// Only marker 0's base Euler rotation is captured. The other entries stay zero vectors, so
		// MoveSelection builds their rotations from zero x and y.
		this.markersRotateEuler[0] = this.markers[0].rotation.eulerAngles;
		this.markerLineAnim = this.markerLine.GetComponent<GuiAnim>();
		// The counter's parent is switched on and then HideGameCounter stops the animation, clears
		// the shown count to -1 and switches the parent off, so the counter ends hidden.
		this.startCounterAnim.transform.parent.gameObject.SetActive(true);
		this.HideGameCounter();
		this.currentPanelType = PanelType.LENGTH;
		this.lastPanelType = PanelType.LENGTH;
		// The shadow starts at zero scale at once. The MENU branch of ShowPanel later sets it to
		// grow to full size.
		this.SetShadowTarget(this.vec3zero, true);
		this.dolarAnims = this.dolarAnimsParent.GetComponentsInChildren<CoinAnimScript>(true);
		// Each pooled coin animation is stopped so ShowDolarAnim finds them all idle.
		for (int i = 0; i < this.dolarAnims.Length; i++)
		{
			this.dolarAnims[i].StopAnim();
		}
		// Stored values are read now and read again whenever
		// AndroidStaff.AndroidSave.LoadCompleteHandler fires, so values that load later replace
		// the defaults of 0.
		this.SetPrefs();
		AndroidStaff.AndroidSave.LoadCompleteHandler += new Action(this.SetPrefs);
	}

	/// <summary>
	/// BestScore is assigned through its property so CounterEvent shows the stored best at once.
	/// currentLevel and maxLevel are plain fields and raise no event.
	/// </summary>
	private void SetPrefs()
	{
		this.currentLevel = iCloudPrefsBinding.GetInt("current_level", 0, false);
		this.maxLevel = iCloudPrefsBinding.GetInt("max_levels", 0, false);
		this.BestScore = iCloudPrefsBinding.GetInt("bestScore", 0, false);
	}

	/// <summary>
	/// Panels are initialised before the coroutine that may show the menu. The coroutine is started
	/// by name so it can be stopped by name as well.
	/// </summary>
	private void Start()
	{
		for (int i = 0; i < this.panels.Length; i++)
		{
			this.panels[i].Init();
		}
		base.StartCoroutine("WaitForPluginManager", 3f);
	}

	/// <summary>
	/// Blocks normal buttons and waits one frame. It then polls once per fixed step until the
	/// plugin manager is ready or maxTimeToWait seconds of real time have passed;
	/// realtimeSinceStartup ignores timeScale. After a further 0.5 s it shows the menu, unless the
	/// plugin layer is waiting for a shortcut start. init becomes true in both cases. Button input
	/// comes back only through the UnignoreTouches call that ShowPanel schedules.
	/// </summary>
	private IEnumerator WaitForPluginManager(float maxTimeToWait)
	{
		ButtonsManager.SetIgnore(ButtonIgnoreType.NORMAL, true);
		yield return new WaitForEndOfFrame();
		float timeOut = Time.realtimeSinceStartup + maxTimeToWait;
		do
		{
			yield return new WaitForFixedUpdate();
		}
		while (!PluginsBinding.PluginManagerIsReady && Time.realtimeSinceStartup < timeOut);
		yield return new WaitForSeconds(0.5f);
		if (!PluginsBinding.Instance.waitForStartFromShortcutItem)
		{
			this.ShowPanel(PanelType.MENU, false, 0f);
		}
		this.init = true;
		yield break;
	}

	/// <summary>
	/// A new Random is seeded on each call, so the same seed always selects the same pattern. Next
	/// has an exclusive upper bound, so every index from 0 to Length - 1 can be picked.
	/// </summary>
	public string GetSongPattern(int seed)
	{
		this.songRandom = new System.Random(seed);
		return this.songPatterns[this.songRandom.Next(0, this.songPatterns.Length)];
	}

	/// <summary>
	/// Collects all FormScript children, including inactive ones, and sorts them by ascending part
	/// count. After every swap, i is set to -1 and then incremented, so scanning restarts at index
	/// 0. Forms with equal counts are never swapped and keep their hierarchy order. Example: counts
	/// [5,3,4] become [3,5,4], then [3,4,5], then a full pass without swaps ends the loop. A level
	/// index is therefore a position in this order, with the fewest parts first.
	/// </summary>
	public void RefreshForms()
	{
		this.forms = base.GetComponentsInChildren<FormScript>(true);
		int i = 0;
		while (i < this.forms.Length)
		{
			if (i + 1 < this.forms.Length && this.forms[i].parts.Length > this.forms[i + 1].parts.Length)
			{
				FormScript formScript = this.forms[i];
				this.forms[i] = this.forms[i + 1];
				this.forms[i + 1] = formScript;
				i = -1;
			}
			i++;
		}
	}

	/// <summary>
	/// When the product is unlocked, forceState sets the flag without sound; otherwise the flag is
	/// toggled with a button sound at 0.8 when turning off and 1 when turning on. Each non-null
	/// tick object then mirrors the flag. When the product is locked, the flag is left unchanged
	/// and a purchase is started instead.
	/// </summary>
	public void SwitchEasyMode(bool forceState = false, bool state = false)
	{
		if (PluginsBinding.Instance.ProductIsUnlocked(ProductName.inapp_EasyMode))
		{
			if (forceState)
			{
				this.isEasyModeEnabled = state;
			}
			else if (this.isEasyModeEnabled)
			{
				SoundManager.Instance.PlaySound(SoundType.Button3, 0.8f);
				this.isEasyModeEnabled = false;
			}
			else
			{
				SoundManager.Instance.PlaySound(SoundType.Button3, 1f);
				this.isEasyModeEnabled = true;
			}
			foreach (GameObject tick in this.easyModeTicks)
			{
				if (tick != null)
				{
					tick.SetActive(this.isEasyModeEnabled);
				}
			}
			return;
		}
		SoundManager.Instance.PlaySound(SoundType.Button, 1f);
		PluginsBinding.Instance.BuyProduct(ProductName.inapp_EasyMode, false);
	}

	/// <summary>
	/// When easy mode is unlocked, the global toggle is turned on (SwitchEasyMode toggles, so it is
	/// only called while off). Clearing isEasyModePerLevel makes AfterShowVideo take its restart
	/// branch, StartGame(currentLevel, true), which replays the level with easy mode on.
	/// </summary>
	public void TryEasyMode()
	{
		if (PluginsBinding.Instance.ProductIsUnlocked(ProductName.inapp_EasyMode))
		{
			if (!this.isEasyModeEnabled)
			{
				this.SwitchEasyMode(false, false);
			}
			this.isEasyModePerLevel = false;
			this.AfterShowVideo();
			return;
		}
		SoundManager.Instance.PlaySound(SoundType.Button, 1f);
		PluginsBinding.Instance.BuyProduct(ProductName.inapp_EasyMode, false);
	}

	/// <summary>
	/// Hides all three marker sets and then shows one set: type 0 shows big, type 1 shows medium
	/// and any other value shows small. It also copies the matching tolerance into
	/// circleCorrectAngle (default values 21.2, 14.4 and 10.8).
	/// </summary>
	public void ChangeCorrectAngle(int type)
	{
		for (int i = 0; i < this.bigMarkers.Length; i++)
		{
			this.bigMarkers[i].SetActive(false);
		}
		for (int j = 0; j < this.mediumMarkers.Length; j++)
		{
			this.mediumMarkers[j].SetActive(false);
		}
		for (int k = 0; k < this.smallMarkers.Length; k++)
		{
			this.smallMarkers[k].SetActive(false);
		}
		switch (type)
		{
		case 0:
		{
			for (int l = 0; l < this.bigMarkers.Length; l++)
			{
				this.bigMarkers[l].SetActive(true);
			}
			this.circleCorrectAngle = this.bigCorrectAngle;
			break;
		}
		case 1:
		{
			for (int m = 0; m < this.mediumMarkers.Length; m++)
			{
				this.mediumMarkers[m].SetActive(true);
			}
			this.circleCorrectAngle = this.mediumCorrectAngle;
			break;
		}
		default:
		{
			for (int n = 0; n < this.smallMarkers.Length; n++)
			{
				this.smallMarkers[n].SetActive(true);
			}
			this.circleCorrectAngle = this.smallCorrectAngle;
			break;
		}
		}
	}

	/// <summary>
	/// In multiplayer the level wraps by the length of formsForMulti and nothing is saved, and
	/// Level, Score and best score are left alone. In single player it wraps by forms.Length and is
	/// saved, while maxLevel keeps the unwrapped argument. Example with 30 forms: finishing index
	/// 29 passes 30, so currentLevel becomes 0, maxLevel becomes 30 and Score becomes 1. Score
	/// always equals the 1-based level, and a new best is saved and reported only when it is
	/// exceeded.
	/// </summary>
	private void SetCurrentLevel(int level)
	{
		if (MultiplayerNetworkingManager.Instance.IsConnected())
		{
			this.currentLevel = level % this.formsForMulti.Length;
			return;
		}
		this.currentLevel = level % this.forms.Length;
		iCloudPrefsBinding.SetInt("current_level", this.currentLevel);
		if (level > this.maxLevel)
		{
			this.maxLevel = level;
			iCloudPrefsBinding.SetInt("max_levels", this.maxLevel);
		}
		this.Level = this.currentLevel + 1;
		this.Score = this.Level;
		if (this.Score > this.BestScore)
		{
			iCloudPrefsBinding.SetInt("bestScore", this.Score);
			this.BestScore = this.Score;
			PluginsBinding.Instance.ReportScore(this.Score, LeaderboardName.leaderboard_TotalScore);
		}
	}

	/// <summary>
	/// A linear ramp from startGameSpeed at level 0 to maxGameSpeed at level forms.Length - 1,
	/// clamped at both ends. Example with the defaults 2 and 4 and 21 forms: each level adds 0.1,
	/// so level 5 gives 2.5, and level 30 clamps to 4. The float difference makes the division a
	/// float division.
	/// </summary>
	public float GetLevelSpeed(int level)
	{
		return Mathf.Clamp(this.startGameSpeed + (this.maxGameSpeed - this.startGameSpeed) / (this.forms.Length - 1) * level, this.startGameSpeed, this.maxGameSpeed);
	}

	/// <summary>
	/// Converts the level's speed into degrees per second using the constant
	/// angleDistanceInOneSecond.
	/// </summary>
	public float GetSpeedInAngle(int level)
	{
		return this.GetLevelSpeed(level) * angleDistanceInOneSecond;
	}

	/// <summary>
	/// A level of -1 replays currentLevel. In multiplayer, that path also starts speedForMulti at
	/// currentLevel + 10, so a match begins at the speed of a level ten further on, and each
	/// accepted tap in Action raises it by one more level.
	/// </summary>
	public void StartGame(int level = -1, bool turnEasyModeInThisLevel = false)
	{
		if (level == -1)
		{
			level = this.currentLevel;
			if (MultiplayerNetworkingManager.Instance.IsConnected())
			{
				this.speedForMulti = this.currentLevel + 10;
				this.GameSpeed = this.GetLevelSpeed(this.speedForMulti);
			}
		}
		this.markerLineAnim.HideImmediately();
		// Sending -1 clears any number still shown by the start counter.
		this.SetStartCouter(-1);
		this.isContinueUsed = false;
		this.isGame = true;
		this.isPlaying = true;
		// SetCurrentLevel runs before currentID is chosen because it wraps the level into range.
		this.SetCurrentLevel(level);
		if (MultiplayerNetworkingManager.Instance.IsConnected())
		{
			// Multiplayer plays only the forms listed in formsForMulti, looked up by the wrapped
			// level.
			this.currentID = this.formsForMulti[this.currentLevel];
			this.isMiniTutorialEnabled = false;
			this.isEasyModePerLevel = false;
			this.ChangeCorrectAngle(2);
		}
		else
		{
			this.currentID = this.currentLevel;
			// The mini tutorial is offered only on the first three levels (indices 0 to 2).
			this.isMiniTutorialEnabled = (this.currentLevel < 3);
			this.isEasyModePerLevel = (turnEasyModeInThisLevel || this.isEasyModeEnabled);
			this.GameSpeed = this.GetLevelSpeed(this.currentLevel);
			// Angle tolerance by level index: easy mode uses big below 20 and medium from 20 on.
			// Normal play uses big below 3, medium below 20 and small from 20 on. Multiplayer
			// always uses small.
			if (this.isEasyModePerLevel)
			{
				AchievementsManager.Instance.AddLevelWithEasyMode();
				if (this.currentLevel < 20)
				{
					this.ChangeCorrectAngle(0);
				}
				else
				{
					this.ChangeCorrectAngle(1);
				}
			}
			else if (this.currentLevel < 3)
			{
				this.ChangeCorrectAngle(0);
			}
			else if (this.currentLevel < 20)
			{
				this.ChangeCorrectAngle(1);
			}
			else
			{
				this.ChangeCorrectAngle(2);
			}
			this.needToClickAnim.Show();
		}
		for (int i = 0; i < this.easyMarkersToColored.Length; i++)
		{
			// easyColors needs at least two entries: index 1 is used for easy mode and index 0
			// otherwise.
			this.easyMarkersToColored[i].color = this.easyColors[this.isEasyModePerLevel ? 1 : 0];
		}
		// The previous form's song is stopped and the form hidden before the new one is shown, so
		// only one form is visible at a time.
		if (this.currentForm != null)
		{
			this.StopPlayingSong(-1);
			this.currentForm.HideForm();
		}
		this.currentForm = this.forms[this.currentID];
		this.currentForm.ShowForm();
		this.markerLineAnim.Show();
		this.orbitAnim.Show();
		// ShowPanel returns early if gameplay is already the current panel, so calling StartGame
		// from gameplay does not repeat the panel setup.
		this.ShowPanel(PanelType.GAMEPLAY, false, 0f);
		// The click count comes from StartForm after the panel switch, and the assignment
		// broadcasts it.
		this.NeedToClick = this.currentForm.StartForm();
		if (this.StartGameEvent != null)
		{
			this.StartGameEvent();
		}
		MultiplayerNetworkingManager.Instance.SendProgress(0f);
	}

	/// <summary>
	/// waitForForm is set before the coroutine starts, so a second call made before ShowNextForm
	/// clears the flag starts no second sequence.
	/// </summary>
	public void ShowEndAnim()
	{
		if (!this.waitForForm)
		{
			this.waitForForm = true;
			base.StartCoroutine("ShowEndAnimCor");
		}
	}

	private IEnumerator ShowEndAnimCor()
	{
		// Buttons stay blocked during the celebration until ShowNextFormCor or a later ShowPanel
		// re-enables them.
		ButtonsManager.SetIgnore(ButtonIgnoreType.NORMAL, true);
		this.isMiniTutorialEnabled = false;
		this.waitForForm = true;
		if (!MultiplayerNetworkingManager.Instance.IsConnected())
		{
			// In easy mode the cash reward is hidden. Otherwise every label shows "+N" with N =
			// currentLevel + 1 in N0 format, so 1234 becomes "+1,234" under a culture that uses
			// commas.
			if (this.isEasyModePerLevel || this.isEasyModeEnabled)
			{
				for (int i = 0; i < this.endLevelCashParents.Length; i++)
				{
					if (this.endLevelCashParents[i] != null)
					{
						this.endLevelCashParents[i].SetActive(false);
					}
				}
			}
			else
			{
				for (int i = 0; i < this.txtEndLevelCashs.Length; i++)
				{
					if (this.txtEndLevelCashs[i] != null)
					{
						this.txtEndLevelCashs[i].text = "+" + (this.currentLevel + 1).ToString("N0");
					}
				}
				for (int i = 0; i < this.endLevelCashParents.Length; i++)
				{
					if (this.endLevelCashParents[i] != null)
					{
						this.endLevelCashParents[i].SetActive(true);
					}
				}
			}
			// The note buttons appear only when the finished form has song delays available.
			for (int i = 0; i < this.noteButtonParents.Length; i++)
			{
				if (this.noteButtonParents[i] != null)
				{
					this.noteButtonParents[i].SetActive(this.currentForm.SongDelaysIsAvailable());
				}
			}
			if (this.currentLevel == 1)
			{
				AchievementsManager.Instance.ReportAchievement(AchievementsManager.AchievementType.ACHI_complete_robot);
			}
			else if (this.currentLevel == 17)
			{
				AchievementsManager.Instance.ReportAchievement(AchievementsManager.AchievementType.ACHI_complete_christmas_tree);
			}
			else if (this.currentLevel == this.forms.Length - 1)
			{
				AchievementsManager.Instance.ReportAchievement(AchievementsManager.AchievementType.ACHI_complete_all_constructions);
			}
		}
		// The last-form check must run before SetCurrentLevel wraps currentLevel back to 0.
		if (this.currentLevel == this.forms.Length - 1)
		{
			this.showEndPopup = true;
		}
		else
		{
			this.showEndPopup = false;
		}
		// The level index becomes the next level from here on. That is why LEVEL_COMPLETED shows
		// the level before currentLevel (the last form after the wrap) as the finished level.
		this.SetCurrentLevel(this.currentLevel + 1);
		// Reparents the marker line under orbitParent's parent while keeping its current world
		// angle.
		this.SetMarkerLineRotation(this.markerLine.rotation.eulerAngles, null);
		this.markerLineAnim.Hide(0f);
		this.needToClickAnim.Hide(0f);
		this.orbitAnim.Hide(0f);
		// Timing: after 0.1 s the camera zoom and the form spin start side by side, the level
		// sound plays 0.25 s later, and the panel follows after another 0.25 s.
		yield return new WaitForSeconds(0.1f);
		base.StartCoroutine("CameraAnim", true);
		base.StartCoroutine("FormRotateAnim");
		yield return new WaitForSeconds(0.25f);
		SoundManager.Instance.PlaySound(SoundType.LevelDone, 60);
		yield return new WaitForSeconds(0.25f);
		// Multiplayer skips the completion panel and moves straight on to the next form. Single
		// player shows LEVEL_COMPLETED and plays the form's song after a delay of 1.
		if (MultiplayerNetworkingManager.Instance.IsConnected())
		{
			yield return new WaitForSeconds(0.275f);
			this.ShowNextForm();
		}
		else
		{
			AchievementsManager.Instance.AddLevelCompleted();
			this.ShowPanel(PanelType.LEVEL_COMPLETED, false, 0f);
			this.StartPlayingSong(-1, 1f);
			if (this.showEndPopup)
			{
				this.showEndPopup = false;
				this.allLevelsDonePopUp.ShowPanel(0f);
			}
		}
		yield break;
	}

	/// <summary>
	/// Acts only while an end sequence is pending. Clearing waitForForm also ends the loop in
	/// FormRotateAnim.
	/// </summary>
	public void ShowNextForm()
	{
		if (this.waitForForm)
		{
			this.waitForForm = false;
			base.StartCoroutine("ShowNextFormCor");
		}
	}

	private IEnumerator ShowNextFormCor()
	{
		// The zoom-in coroutine is stopped first because both runs write cameraFactore and the
		// camera transform.
		base.StopCoroutine("CameraAnim");
		base.StartCoroutine("CameraAnim", false);
		if (MultiplayerNetworkingManager.Instance.IsConnected())
		{
			yield return new WaitForSeconds(0.4f);
		}
		ButtonsManager.SetIgnore(ButtonIgnoreType.NORMAL, false);
		// currentLevel already points at the next level, because ShowEndAnimCor advanced it.
		this.StartGame(this.currentLevel, false);
		yield break;
	}

	/// <summary>
	/// cameraFactore eases exponentially toward 1.15. The target lies above 1 so the factor
	/// actually crosses 1 and the loop ends, which an approach toward exactly 1 would never do.
	/// FOV, height and pitch are lerped from the values captured at the start; Mathf.Lerp clamps t,
	/// so they land exactly on their end values. Example: with a step of 0.02 and a camera speed of
	/// 1, the first step takes the factor to 0.023.
	/// </summary>
	private IEnumerator CameraAnim(bool show)
	{
		float FOV;
		float posY;
		float rotX;
		if (show)
		{
			FOV = 75f;
			posY = 3f;
			rotX = 20f;
		}
		else
		{
			FOV = 100f;
			posY = 0f;
			rotX = 0f;
		}
		this.cameraFactore = 0f;
		this.cameraPosTarget = this.cameraTrans.localPosition;
		this.cameraRotTarget = this.cameraTrans.localRotation.eulerAngles;
		float f_FOV = this.cam.fieldOfView;
		float f_posY = this.cameraPosTarget.y;
		float f_rotX = this.cameraRotTarget.x;
		do
		{
			this.cameraFactore = Mathf.Lerp(this.cameraFactore, 1.15f, Time.smoothDeltaTime * this.cameraSpeed);
			this.cam.fieldOfView = Mathf.Lerp(f_FOV, FOV, this.cameraFactore);
			this.cameraPosTarget.y = Mathf.Lerp(f_posY, posY, this.cameraFactore);
			this.cameraRotTarget.x = Mathf.Lerp(f_rotX, rotX, this.cameraFactore);
			this.cameraTrans.localPosition = this.cameraPosTarget;
			this.cameraTrans.localRotation = Quaternion.Euler(this.cameraRotTarget);
			yield return new WaitForFixedUpdate();
		}
		while (this.cameraFactore <= 1f);
		yield break;
	}

	/// <summary>
	/// Spins the form about Y starting at formRotateMaxSpeed (doubled in multiplayer) and takes
	/// formSpeedDecreaser off each fixed step until the speed is at or below formRotateMinSpeed.
	/// After that, GIF recording is paused once in single player and the form swings: its speed
	/// flips sign whenever its yaw is between 50 and 60 or between 300 and 310 degrees. Once the
	/// speed is negative it stays below the minimum and no longer decreases. The loop runs until
	/// waitForForm is cleared.
	/// </summary>
	private IEnumerator FormRotateAnim()
	{
		bool fromSideToSide = false;
		float speedMultieplier = MultiplayerNetworkingManager.Instance.IsConnected() ? 2f : 1f;
		this.formSpeedTarget = this.formRotateMaxSpeed * speedMultieplier;
		do
		{
			this.currentForm.trans.Rotate(0f, Time.smoothDeltaTime * 30f * this.formSpeedTarget, 0f);
			if (this.formSpeedTarget > this.formRotateMinSpeed)
			{
				this.formSpeedTarget -= this.formSpeedDecreaser * speedMultieplier;
			}
			else if (!fromSideToSide)
			{
				if (!MultiplayerNetworkingManager.Instance.IsConnected())
				{
					GifRecordManager.Instance.PauseRecordGIF();
				}
				fromSideToSide = true;
			}
			if (fromSideToSide && ((this.currentForm.trans.rotation.eulerAngles.y > 50f && this.currentForm.trans.rotation.eulerAngles.y < 60f) || (this.currentForm.trans.rotation.eulerAngles.y > 300f && this.currentForm.trans.rotation.eulerAngles.y < 310f)))
			{
				this.formSpeedTarget = -this.formSpeedTarget;
			}
			yield return new WaitForFixedUpdate();
		}
		while (this.waitForForm);
		yield break;
	}

	/// <summary>
	/// Acts only during live gameplay and not during the end sequence. It stops any countdown and
	/// runs the counter animation with false. In multiplayer the pause titles are hidden and the
	/// form keeps rotating; in single player the form's rotation stops.
	/// </summary>
	public void PauseGame(bool withSound = true)
	{
		if (this.currentPanelType == PanelType.GAMEPLAY && this.isGame && !this.waitForForm)
		{
			if (withSound)
			{
				SoundManager.Instance.PlaySound(SoundType.Button3, 1f);
			}
			base.StopCoroutine("StartCounter");
			this.startCounterAnim.transform.parent.gameObject.SetActive(true);
			this.startCounterAnim.StartAnim(false);
			this.isPlaying = false;
			this.ShowPanel(PanelType.PAUSE, false, 0f);
			if (MultiplayerNetworkingManager.Instance.IsConnected())
			{
				for (int i = 0; i < this.pauseTitleAnims.Length; i++)
				{
					if (this.pauseTitleAnims[i] != null)
					{
						this.pauseTitleAnims[i].Hide(0f);
					}
				}
			}
			else
			{
				this.currentForm.StopRotate();
			}
			if (this.PauseGameEvent != null)
			{
				this.PauseGameEvent();
			}
		}
	}

	/// <summary>
	/// Resumes through the counter: multiplayer uses 0, which skips the countdown, and single
	/// player counts down from 3.
	/// </summary>
	public void ContinueGame()
	{
		if (this.currentPanelType == PanelType.PAUSE && this.isGame)
		{
			SoundManager.Instance.PlaySound(SoundType.Button3, 0.8f);
			this.ShowPanel(PanelType.GAMEPLAY, false, 0f);
			if (MultiplayerNetworkingManager.Instance.IsConnected())
			{
				this.StartGameCounter(0);
				return;
			}
			this.StartGameCounter(3);
		}
	}

	public void PauseOrResumeGame()
	{
		if (this.currentPanelType == PanelType.PAUSE)
		{
			this.ContinueGame();
			return;
		}
		if (this.currentPanelType == PanelType.GAMEPLAY)
		{
			this.PauseGame(true);
		}
	}

	/// <summary>
	/// Any running countdown is stopped first, so only one runs at a time.
	/// </summary>
	public void StartGameCounter(int count)
	{
		base.StopCoroutine("StartCounter");
		base.StartCoroutine("StartCounter", count);
	}

	public void HideGameCounter()
	{
		base.StopCoroutine("StartCounter");
		this.startCounterAnim.StopAnim(true);
		this.SetStartCouter(-1);
		this.startCounterAnim.transform.parent.gameObject.SetActive(false);
	}

	public void SetStartCouter(int cout)
	{
		if (this.CounterEvent != null)
		{
			this.CounterEvent(CounterType.StartCounter, cout);
		}
	}

	/// <summary>
	/// For a positive count, it waits 0.5 s and then shows each number from count down to 1, one
	/// second apart, with a tap sound for 3, 2 and 1. Example: a count of 3 gives 3.5 s before play
	/// resumes. A count of 0 resumes at once. The form starts rotating here unless the mini
	/// tutorial is showing; in that case Action starts it on the first tap. The counter's parent is
	/// hidden once its animation has finished.
	/// </summary>
	private IEnumerator StartCounter(int count)
	{
		if (count > 0)
		{
			yield return new WaitForSeconds(0.5f);
			do
			{
				this.SetStartCouter(count);
				switch (count)
				{
				case 1:
					SoundManager.Instance.PlayTapSound(20, 75);
					break;
				case 2:
					SoundManager.Instance.PlayTapSound(15, 75);
					break;
				case 3:
					SoundManager.Instance.PlayTapSound(10, 75);
					break;
				}
				count--;
				yield return new WaitForSeconds(1f);
			}
			while (count > 0);
		}
		this.startCounterAnim.StartAnim(true);
		if (!this.isMiniTutorialShowed)
		{
			this.currentForm.StartRotate();
		}
		this.isPlaying = true;
		if (this.ResumeGameEvent != null)
		{
			this.ResumeGameEvent();
		}
		while (this.startCounterAnim.AnimIsDuring())
		{
			yield return new WaitForEndOfFrame();
		}
		this.startCounterAnim.transform.parent.gameObject.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Shows GAMEOVER with an extra 0.5 s delay but leaves isGame true. The round therefore stays
	/// open for a continue, and GameOver runs only when GAMEOVER is left for something other than
	/// GAMEPLAY or SHOP_COINS.
	/// </summary>
	public void StopGame()
	{
		this.isPlaying = false;
		this.backgroundColorAnim.StartAnim(false);
		this.ShowPanel(PanelType.GAMEOVER, false, 0.5f);
		if (this.StopGameEvent != null)
		{
			this.StopGameEvent();
		}
	}

	/// <summary>
	/// isGame makes repeat calls do nothing. Multiplayer cancels the end-of-level coroutines,
	/// clears waitForForm and zooms the camera back out. Single player resets the completed-level
	/// counter and calls SetCurrentLevel again with the same level, which saves it and rebroadcasts
	/// Level and Score.
	/// </summary>
	private void GameOver()
	{
		if (!this.isGame)
		{
			return;
		}
		this.isGame = false;
		this.isPlaying = false;
		this.HideGameCounter();
		if (MultiplayerNetworkingManager.Instance.IsConnected())
		{
			this.waitForForm = false;
			base.StopCoroutine("ShowNextFormCor");
			base.StopCoroutine("ShowEndAnimCor");
			base.StopCoroutine("CameraAnim");
			base.StartCoroutine("CameraAnim", false);
			this.SetMarkerLineRotation(this.markerLine.rotation.eulerAngles, null);
			this.markerLineAnim.Hide();
			this.needToClickAnim.Hide();
			this.orbitAnim.Hide();
			this.currentForm.HideForm();
		}
		else
		{
			AchievementsManager.Instance.ResetLevelCompletedCounter();
			if (this.isMiniTutorialEnabled)
			{
				this.HideMiniTutorial();
			}
			this.SetMarkerLineRotation(this.markerLine.rotation.eulerAngles, null);
			this.markerLineAnim.Hide();
			this.needToClickAnim.Hide();
			this.orbitAnim.Hide();
			this.currentForm.HideForm();
			this.SetCurrentLevel(this.currentLevel);
		}
		if (this.GameEndEvent != null)
		{
			this.GameEndEvent();
		}
	}

	/// <summary>
	/// Passes isEasyModePerLevel along, so a restart keeps easy mode if it was on for this level.
	/// </summary>
	public void RestartGame()
	{
		this.GameOver();
		this.StartGame(this.currentLevel, this.isEasyModePerLevel);
	}

	/// <summary>
	/// If easy mode was off for this level, the level restarts with it on. If it was already on,
	/// the same round resumes at the current part with no countdown, and isPlaying is set directly.
	/// </summary>
	public void AfterShowVideo()
	{
		if (!this.isEasyModePerLevel)
		{
			this.StartGame(this.currentLevel, true);
			return;
		}
		this.ShowPanel(PanelType.GAMEPLAY, false, 0f);
		this.currentForm.RestartCurrentPart();
		this.isPlaying = true;
	}

	/// <summary>
	/// Any pending auto-hide is cancelled first. Type 0 switches to the tap hint. Any other type
	/// shows the wait hint, which hides itself after 2 s.
	/// </summary>
	public void ShowMiniTutorial(int type)
	{
		base.CancelInvoke("HideMiniTutorial");
		if (this.isMiniTutorialEnabled)
		{
			this.isMiniTutorialShowed = true;
			if (type == 0)
			{
				this.miniTutorialWaitAnim.Hide();
				this.miniTutorialTapAnim.Show();
				return;
			}
			this.miniTutorialWaitAnim.Show();
			base.Invoke("HideMiniTutorial", 2f);
		}
	}

	public void HideMiniTutorial()
	{
		if (this.isMiniTutorialShowed)
		{
			this.isMiniTutorialShowed = false;
			base.CancelInvoke("HideMiniTutorial");
			this.miniTutorialWaitAnim.Hide();
			this.miniTutorialTapAnim.Hide();
		}
	}

	/// <summary>
	/// Drops everything up to and including the first underscore and turns the remaining
	/// underscores into spaces, so "12_Big_Tree" becomes "Big Tree". With no underscore, IndexOf
	/// gives -1 and Substring(0) keeps the whole name. An id of -1 with no current form gives an
	/// empty string.
	/// </summary>
	public string GetFormName(int id = -1)
	{
		if (id == -1)
		{
			if (this.currentForm != null)
			{
				return this.currentForm.name.Substring(this.currentForm.name.IndexOf("_", 0) + 1).Replace("_", " ");
			}
			return string.Empty;
		}
		else
		{
			return this.forms[id].name.Substring(this.forms[id].name.IndexOf("_", 0) + 1).Replace("_", " ");
		}
	}

	public bool SongIsAvailableForForm(int index)
	{
		return this.forms[index].SongDelaysIsAvailable();
	}

	/// <summary>
	/// Toggles between the two methods below based on isPlayingSong.
	/// </summary>
	public void SwitchSongState(int index = -1)
	{
		if (this.isPlayingSong)
		{
			this.StopPlayingSong(index);
			return;
		}
		this.StartPlayingSong(index, 0f);
	}

	/// <summary>
	/// The form's StarPlayingSong reports whether a song started. Background music stops only in
	/// that case, but the event fires either way. With an index of -1 and no current form,
	/// isPlayingSong keeps its previous value.
	/// </summary>
	public void StartPlayingSong(int index = -1, float startDelay = 0f)
	{
		if (index != -1)
		{
			this.isPlayingSong = this.forms[index].StarPlayingSong(startDelay);
		}
		else if (this.currentForm != null)
		{
			this.isPlayingSong = this.currentForm.StarPlayingSong(startDelay);
		}
		if (this.isPlayingSong)
		{
			SoundManager.Instance.StopMusic();
		}
		if (this.SongSwitchEvent != null)
		{
			this.SongSwitchEvent(this.isPlayingSong);
		}
	}

	/// <summary>
	/// Returns at once when no song is playing, so background music is not started a second time.
	/// </summary>
	public void StopPlayingSong(int index = -1)
	{
		if (!this.isPlayingSong)
		{
			return;
		}
		SoundManager.Instance.PlayMusic();
		this.isPlayingSong = false;
		if (index != -1)
		{
			this.forms[index].StopPlayingSong();
		}
		else if (this.currentForm != null)
		{
			this.currentForm.StopPlayingSong();
		}
		if (this.SongSwitchEvent != null)
		{
			this.SongSwitchEvent(this.isPlayingSong);
		}
	}

	/// <summary>
	/// panels is indexed by the numeric PanelType value, so the array order must match the enum.
	/// </summary>
	public void RefreshPanel()
	{
		this.panels[(int)this.currentPanelType].RefreshPanel();
	}

	/// <summary>
	/// A request for the panel already shown is ignored. Delayed callbacks left from the previous
	/// switch are cancelled, and input stays blocked until UnignoreTouches runs 0.5 s later. The
	/// outgoing panel is hidden and pushed onto the history unless isBack is set, which is how
	/// ButtonBack's pops avoid being pushed again.
	/// </summary>
	public void ShowPanel(PanelType newPanel, bool isBack = false, float addAnimDelay = 0f)
	{
		if (newPanel.Equals(this.currentPanelType))
		{
			return;
		}
		base.CancelInvoke("ShowPanelInvoked");
		base.CancelInvoke("UnignoreTouches");
		ButtonsManager.SetIgnore(ButtonIgnoreType.NORMAL, true);
		if (this.currentPanelType != PanelType.LENGTH)
		{
			PluginsBinding.Instance.HideAllIconAds(0.5f);
			this.panels[(int)this.currentPanelType].HidePanel(false);
			if (!isBack)
			{
				this.stackOfPanels.Push(this.currentPanelType);
			}
		}
		// The plugin game state follows the incoming panel and is set before the outgoing panel's
		// teardown below.
		this.SetGameState(newPanel);
		// This switch handles the outgoing panel, because currentPanelType is not replaced until
		// after the next switch.
		switch (this.currentPanelType)
		{
		case PanelType.MENU:
			break;
		case PanelType.SETTINGS:
			break;
		case PanelType.DOWNLOAD_PROGRESS:
			break;
		case PanelType.LEVEL_COMPLETED:
			this.StopPlayingSong(-1);
			GifRecordManager.Instance.StopRecordGIF();
			if (this.waitForForm)
			{
				this.waitForForm = false;
				base.StopCoroutine("CameraAnim");
				base.StartCoroutine("CameraAnim", false);
				this.currentForm.HideForm();
			}
			LevelButtonsManager.Instance.DisableScroll(true);
			break;
		case PanelType.LEVELS:
			if (newPanel.Equals(PanelType.LEVEL_SELECTED))
			{
				LevelButtonsManager.Instance.DisableScroll(false);
			}
			else
			{
				LevelButtonsManager.Instance.DisableScroll(true);
			}
			break;
		case PanelType.LEVEL_SELECTED:
			break;
		// Leaving gameplay pauses GIF recording unless the level was completed, in which case
		// recording continues into the celebration. Coins are always saved. The round ends unless
		// the move goes to pause, game over or level completed, which keep it alive.
		case PanelType.GAMEPLAY:
			if (newPanel != PanelType.LEVEL_COMPLETED)
			{
				GifRecordManager.Instance.PauseRecordGIF();
			}
			CoinsManager.Instance.SaveCoins();
			if (newPanel != PanelType.PAUSE && newPanel != PanelType.GAMEOVER && newPanel != PanelType.LEVEL_COMPLETED)
			{
				this.GameOver();
			}
			break;
		// From pause, only a return to gameplay keeps the round. Any other target ends it.
		case PanelType.PAUSE:
			if (newPanel != PanelType.GAMEPLAY)
			{
				this.GameOver();
			}
			break;
		case PanelType.GAMEOVER:
			if (newPanel != PanelType.GAMEPLAY && newPanel != PanelType.SHOP_COINS)
			{
				this.GameOver();
			}
			break;
		case PanelType.SHOP_COINS:
			break;
		case PanelType.SHOP_AVATARS:
			break;
		case PanelType.LANGUAGES:
			break;
		case PanelType.MULTIPLAYER_MODE:
			MultiplayerNetworkingManager.Instance.SwitchButtonLAN(false);
			break;
		case PanelType.MULTIPLAYER_CONNECTING:
			break;
		case PanelType.MULTIPLAYER_RESULT:
			MultiplayerNetworkingManager.Instance.HideResultScreen();
			break;
		case PanelType.RESET_MULTIPLAYER_STATS:
			break;
		}
		// The shadow shrinks on every switch. MENU schedules it to grow back 0.3 s later, and
		// GAMEOVER schedules a shrink that allows for addAnimDelay.
		this.SetShadowTarget(this.vec3zero, false);
		switch (newPanel)
		{
		case PanelType.MENU:
			SoundManager.Instance.PlayMusic();
			this.stackOfPanels.Clear();
			base.Invoke("SetShadowTarget1", 0.3f);
			if (MultiPlatformsManager.Instance.targetPlatform == TargetPlatform.AppleTV)
			{
				base.Invoke("AllowExitToHome", 0.5f);
			}
			break;
		case PanelType.SETTINGS:
			PluginsBinding.Instance.ShowBanner(PluginsBinding.MyBannerVariant.Menu);
			break;
		case PanelType.GAMEOVER:
			SoundManager.Instance.PlayMusic();
			GifRecordManager.Instance.StopRecordGIF();
			base.Invoke("SetShadowTarget0", 0.3f + addAnimDelay);
			this.SetMarkerLineRotation(this.markerLine.rotation.eulerAngles, null);
			this.markerLineAnim.Hide(0.7f);
			this.needToClickAnim.Hide(0.5f);
			this.orbitAnim.Hide(0.7f);
			this.currentForm.HideOnlyParts(0.7f);
			// The easy-mode and continue objects are all switched off first and then set:
			// easy-mode offers appear when this level was not in easy mode, and continue appears
			// when it was.
			foreach (GameObject easyModeObject in this.easyModeObjects)
			{
				if (easyModeObject != null)
				{
					easyModeObject.SetActive(false);
				}
			}
			foreach (GameObject continueObject in this.continueObjects)
			{
				if (continueObject != null)
				{
					continueObject.SetActive(false);
				}
			}
			foreach (GameObject easyModeObject in this.easyModeObjects)
			{
				if (easyModeObject != null)
				{
					easyModeObject.SetActive(!this.isEasyModePerLevel);
				}
			}
			foreach (GameObject continueObject in this.continueObjects)
			{
				if (continueObject != null)
				{
					continueObject.SetActive(this.isEasyModePerLevel);
				}
			}
			if (!MultiplayerNetworkingManager.Instance.IsConnected() && !ContestPopupController.Instance.isShowedSometingPopUp)
			{
				PluginsBinding.Instance.TryShowRateMePopup();
			}
			break;
		case PanelType.DOWNLOAD_PROGRESS:
			PluginsBinding.Instance.HideBanner();
			break;
		case PanelType.LEVEL_COMPLETED:
			SoundManager.Instance.PlayMusic();
			SoundManager.Instance.PlaySound(SoundType.TakePhoto);
			// Adding forms.Length before % keeps the left operand non-negative, because C# % keeps
			// the sign of a negative operand. Example: with 30 forms and currentLevel 0 this gives
			// 29.
			LevelButtonsManager.Instance.ShowLevel((this.currentLevel + this.forms.Length - 1) % this.forms.Length);
			ContestPopupController.Instance.TryShowTeaserPopUp(this.currentLevel);
			ContestPopupController.Instance.TryShowParticipatePopUp(this.currentLevel);
			if (!MultiplayerNetworkingManager.Instance.IsConnected() && !ContestPopupController.Instance.isShowedSometingPopUp)
			{
				PluginsBinding.Instance.TryShowRateMePopup();
			}
			break;
		case PanelType.LEVELS:
			PluginsBinding.Instance.HideBanner();
			LevelButtonsManager.Instance.RefreshLevelButtons();
			break;
		case PanelType.LEVEL_SELECTED:
			PluginsBinding.Instance.HideBanner();
			break;
		// Entering gameplay clears the history. Back presses during play are handled by
		// ButtonBack's gameplay branch, not by the stack.
		case PanelType.GAMEPLAY:
			SoundManager.Instance.StopMusic();
			GifRecordManager.Instance.StartRecordGIF();
			this.stackOfPanels.Clear();
			if (MultiplayerNetworkingManager.Instance.IsConnected())
			{
				PluginsBinding.Instance.HideBanner();
			}
			else
			{
				PluginsBinding.Instance.ShowBanner(PluginsBinding.MyBannerVariant.Game);
				this.needToClickAnim.Show();
			}
			this.markerLineAnim.Show();
			this.orbitAnim.Show();
			break;
		case PanelType.PAUSE:
			if (MultiplayerNetworkingManager.Instance.IsConnected())
			{
				PluginsBinding.Instance.HideBanner();
			}
			else
			{
				PluginsBinding.Instance.ShowBanner(PluginsBinding.MyBannerVariant.Game);
			}
			break;
		case PanelType.SHOP_COINS:
			PluginsBinding.Instance.HideBanner();
			break;
		case PanelType.SHOP_AVATARS:
			PluginsBinding.Instance.HideBanner();
			break;
		case PanelType.LANGUAGES:
			PluginsBinding.Instance.HideBanner();
			break;
		case PanelType.MULTIPLAYER_MODE:
			SoundManager.Instance.PlayMusic();
			PluginsBinding.Instance.HideBanner();
			break;
		case PanelType.MULTIPLAYER_CONNECTING:
			if (SoundManager.Instance.IsSound())
			{
				SoundManager.Instance.StopMusic();
			}
			else
			{
				SoundManager.Instance.PlayMusic();
			}
			PluginsBinding.Instance.HideBanner();
			break;
		case PanelType.MULTIPLAYER_RESULT:
			// Entering the multiplayer result screen ends the round.
			this.GameOver();
			break;
		case PanelType.RESET_MULTIPLAYER_STATS:
			PluginsBinding.Instance.HideBanner();
			break;
		}
		// ShowPanelInvoked reads lastPanelType, so the game-end ad after GAMEOVER appears only
		// when the player came from gameplay.
		this.lastPanelType = this.currentPanelType;
		this.currentPanelType = newPanel;
		// A target of LENGTH hides the old panel without showing a new one.
		if (newPanel != PanelType.LENGTH)
		{
			this.panels[(int)newPanel].ShowPanel(addAnimDelay);
		}
		this.SetIconsAds(newPanel);
		if (this.PanelSwitchEvent != null)
		{
			this.PanelSwitchEvent(newPanel, addAnimDelay);
		}
		// These calls are cancelled at the top of ShowPanel if another switch arrives first, so
		// only the latest panel's ads run and touches are re-enabled only once.
		base.Invoke("ShowPanelInvoked", 0.25f);
		base.Invoke("UnignoreTouches", 0.5f);
	}

	/// <summary>
	/// Runs 0.25 s after a switch. The first MENU appearance is skipped through firstCallMenu, so
	/// no menu ad or banner follows the initial menu.
	/// </summary>
	private void ShowPanelInvoked()
	{
		switch (this.currentPanelType)
		{
		case PanelType.MENU:
			if (this.firstCallMenu)
			{
				this.firstCallMenu = false;
				return;
			}
			PluginsBinding.Instance.ShowMainMenuAd(true);
			PluginsBinding.Instance.ShowBanner(PluginsBinding.MyBannerVariant.Menu);
			return;
		case PanelType.GAMEOVER:
			if (this.lastPanelType == PanelType.GAMEPLAY && !ContestPopupController.Instance.isShowedSometingPopUp && !PluginsBinding.Instance.IsMyRateMePopUpShowed())
			{
				PluginsBinding.Instance.ShowGameEndAd(true);
			}
			PluginsBinding.Instance.ShowBanner(PluginsBinding.MyBannerVariant.EndScreen);
			return;
		case PanelType.LEVEL_COMPLETED:
			PluginsBinding.Instance.HideBanner();
			if (!ContestPopupController.Instance.isShowedSometingPopUp && !PluginsBinding.Instance.IsMyRateMePopUpShowed())
			{
				PluginsBinding.Instance.ShowGameEndAd(true);
				return;
			}
			break;
		case PanelType.MULTIPLAYER_RESULT:
			if (!PluginsBinding.Instance.IsMyRateMePopUpShowed())
			{
				PluginsBinding.Instance.ShowGameEndAd(true);
			}
			PluginsBinding.Instance.ShowBanner(PluginsBinding.MyBannerVariant.EndScreen);
			break;
		default:
			return;
		}
	}

	private void UnignoreTouches()
	{
		ButtonsManager.SetIgnore(ButtonIgnoreType.NORMAL, false);
	}

	/// <summary>
	/// Maps each panel to a plugin game state: shops map to store, gameplay, download progress and
	/// the multiplayer mode and connecting screens map to gameplay, and every other listed panel
	/// maps to the main menu.
	/// </summary>
	private void SetGameState(PanelType panel)
	{
		switch (panel)
		{
		case PanelType.MENU:
		case PanelType.SETTINGS:
		case PanelType.GAMEOVER:
		case PanelType.LEVEL_COMPLETED:
		case PanelType.LEVELS:
		case PanelType.LEVEL_SELECTED:
		case PanelType.PAUSE:
		case PanelType.LANGUAGES:
			PluginsBinding.Instance.SetGameState(PluginsBinding.MyGameState.MainMenu);
			return;
		case PanelType.DOWNLOAD_PROGRESS:
		case PanelType.GAMEPLAY:
			PluginsBinding.Instance.SetGameState(PluginsBinding.MyGameState.Gameplay);
			return;
		case PanelType.SHOP_COINS:
		case PanelType.SHOP_AVATARS:
			PluginsBinding.Instance.SetGameState(PluginsBinding.MyGameState.Store);
			return;
		case PanelType.MULTIPLAYER_MODE:
		case PanelType.MULTIPLAYER_CONNECTING:
			PluginsBinding.Instance.SetGameState(PluginsBinding.MyGameState.Gameplay);
			return;
		case PanelType.MULTIPLAYER_RESULT:
		case PanelType.RESET_MULTIPLAYER_STATS:
			PluginsBinding.Instance.SetGameState(PluginsBinding.MyGameState.MainMenu);
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Maps each panel to the interactive-icon state of the same name. LENGTH and unlisted values
	/// show nothing.
	/// </summary>
	private void SetIconsAds(PanelType panel)
	{
		switch (panel)
		{
		case PanelType.MENU:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.MENU);
			return;
		case PanelType.SETTINGS:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.SETTINGS);
			return;
		case PanelType.GAMEOVER:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.GAMEOVER);
			return;
		case PanelType.LEVEL_COMPLETED:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.LEVEL_COMPLETED);
			return;
		case PanelType.LEVELS:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.LEVELS);
			return;
		case PanelType.LEVEL_SELECTED:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.LEVEL_SELECTED);
			return;
		case PanelType.PAUSE:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.PAUSE);
			return;
		case PanelType.LANGUAGES:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.LANGUAGES);
			return;
		case PanelType.DOWNLOAD_PROGRESS:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.DOWNLOAD_PROGRESS);
			return;
		case PanelType.GAMEPLAY:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.GAMEPLAY);
			return;
		case PanelType.SHOP_COINS:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.SHOP_COINS);
			return;
		case PanelType.SHOP_AVATARS:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.SHOP_AVATARS);
			return;
		case PanelType.MULTIPLAYER_MODE:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.MULTIPLAYER_MODE);
			return;
		case PanelType.MULTIPLAYER_CONNECTING:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.MULTIPLAYER_CONNECTING);
			return;
		case PanelType.MULTIPLAYER_RESULT:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.MULTIPLAYER_RESULT);
			return;
		case PanelType.RESET_MULTIPLAYER_STATS:
			PluginsBinding.Instance.ShowIconAds(InteractiveIconsState.RESET_MULTIPLAYER_STATS);
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Sets currentPanelType to LENGTH without touching the history, so the next ShowPanel neither
	/// hides nor pushes anything.
	/// </summary>
	public void HideAllPanels(bool now = false)
	{
		if (this.currentPanelType != PanelType.LENGTH)
		{
			PluginsBinding.Instance.HideAllIconAds(0f);
			this.panels[(int)this.currentPanelType].HidePanel(now);
			this.currentPanelType = PanelType.LENGTH;
		}
	}

	/// <summary>
	/// Back presses are ignored while input is blocked and are spaced at least 0.1 s apart. Open
	/// pop-ups are closed first, one per press, then each panel gets its own action, then the
	/// history is popped, and as a last resort the menu is shown.
	/// </summary>
	public void ButtonBack()
	{
		if (ButtonsManager.IsIgnore)
		{
			return;
		}
		if (this.lastButtonBackTime > Time.time)
		{
			return;
		}
		this.lastButtonBackTime = Time.time + 0.1f;
		if (this.allLevelsDonePopUp.isShowed)
		{
			this.allLevelsDonePopUp.HidePanel(false);
			return;
		}
		if (ContestPopupController.Instance.teaserPopUp.isShowed)
		{
			ContestPopupController.Instance.HideTeaserPopUp();
			return;
		}
		if (ContestPopupController.Instance.participatePopUp.isShowed)
		{
			ContestPopupController.Instance.HideParticipatePopUp();
			return;
		}
		if (CoinsManager.Instance.coinsRecivePopup.isShowed)
		{
			CoinsManager.Instance.HideCoinsPopup();
			return;
		}
		if (PluginsBinding.Instance.IsMyRateMePopUpShowed())
		{
			PluginsBinding.Instance.HideMyRateMePopUp(false);
			return;
		}
		if (MultiplayerNetworkingManager.Instance.cantConnectMultiPopUp.isShowed)
		{
			MultiplayerNetworkingManager.Instance.HideCantConnectPopUp();
			return;
		}
		// Back on the main menu closes the game.
		if (this.currentPanelType == PanelType.MENU)
		{
			PluginsBinding.Instance.PerformCloseGame();
			return;
		}
		if (this.currentPanelType == PanelType.GAMEPLAY)
		{
			this.PauseGame(true);
			return;
		}
		if (this.currentPanelType == PanelType.PAUSE)
		{
			this.ContinueGame();
			return;
		}
		if (this.currentPanelType == PanelType.GAMEOVER)
		{
			SoundManager.Instance.PlaySound(SoundType.Button, 1f);
			this.ShowPanel(PanelType.MENU, false, 0f);
			return;
		}
		if (this.currentPanelType == PanelType.LEVEL_COMPLETED)
		{
			SoundManager.Instance.PlaySound(SoundType.Button, 1f);
			this.ShowPanel(PanelType.MENU, false, 0f);
			return;
		}
		if (this.currentPanelType == PanelType.MULTIPLAYER_MODE)
		{
			SoundManager.Instance.PlaySound(SoundType.Button, 1f);
			this.ShowPanel(PanelType.MENU, false, 0f);
			return;
		}
		if (this.currentPanelType == PanelType.MULTIPLAYER_CONNECTING)
		{
			MultiplayerNetworkingManager.Instance.Disconnect("CANCEL");
			return;
		}
		if (this.currentPanelType == PanelType.MULTIPLAYER_RESULT)
		{
			SoundManager.Instance.PlaySound(SoundType.Button, 1f);
			this.ShowPanel(PanelType.MENU, false, 0f);
			return;
		}
		// The history is popped with isBack set to true, so the panel being left is not pushed
		// again.
		if (this.stackOfPanels.Count > 0)
		{
			SoundManager.Instance.PlaySound(SoundType.Button2, 1f);
			this.ShowPanel(this.stackOfPanels.Pop(), true, 0f);
			return;
		}
		Debug.LogError("[ZENMENIX] STACK OF PANELS IS EMPTY! SHOW 'MAIN MENU'!");
		this.ShowPanel(PanelType.MENU, false, 0f);
	}

	private void AllowExitToHome()
	{
	}

	/// <summary>
	/// Stores the orbit direction and hides every marker after the first. For each marker j it asks
	/// the form for the angle of the j-th upcoming part, and -1 ends the chain. Without
	/// showMoreMarkers, only marker 0 is shown. With showMoreMarkers, each marker snaps to its
	/// target whatever withAnim is, and lastSameWayMarker records how far the turns keep the same
	/// direction. Markers from index 2 on are switched on only by the second loop.
	/// </summary>
	public void MoveSelection(int direction, bool withAnim = true)
	{
		this.orbitSpeedDirection = direction;
		for (int i = 1; i < this.markers.Length; i++)
		{
			this.markers[i].gameObject.SetActive(false);
		}
		int lastSameWayMarker = 0;
		for (int j = 0; j < this.markers.Length; j++)
		{
			this.markersRotationTargetsInEuler[j] = this.currentForm.GetCurrentAngle(j);
			// The exact sentinel -1 from GetCurrentAngle means there are no more parts, so
			// comparing floats with == is exact here.
			if (this.markersRotationTargetsInEuler[j] == -1f)
			{
				break;
			}
			this.tmpVec3 = this.markersRotateEuler[j];
			this.tmpVec3.z = this.markersRotationTargetsInEuler[j];
			this.markersRotationTargets[j] = Quaternion.Euler(this.tmpVec3);
			if (!withAnim)
			{
				this.markersRotateEuler[j].z = this.markersRotationTargetsInEuler[j];
				this.markers[j].rotation = Quaternion.Euler(this.markersRotateEuler[j]);
			}
			if (!this.showMoreMarkers)
			{
				this.markers[j].gameObject.SetActive(true);
				break;
			}
			this.markersRotateEuler[j].z = this.markersRotationTargetsInEuler[j];
			this.markers[j].rotation = Quaternion.Euler(this.markersRotateEuler[j]);
			if (j <= 1)
			{
				this.markers[j].gameObject.SetActive(true);
			}
			else if (Mathf.Sign(Mathf.DeltaAngle(this.markersRotationTargetsInEuler[j - 2], this.markersRotationTargetsInEuler[j - 1])) == Mathf.Sign(Mathf.DeltaAngle(this.markersRotationTargetsInEuler[j - 1], this.markersRotationTargetsInEuler[j])))
			{
				lastSameWayMarker = j;
			}
			else
			{
				break;
			}
		}
		// Markers 2 to lastSameWayMarker appear only while the total absolute turn stays within
		// 180 degrees and each step differs from the one before by at most 20 degrees. Example:
		// angles 0, 30, 60, 95 all turn the same way, so lastSameWayMarker is 3. At k = 2 the sum
		// is 60 and the difference 0, and at k = 3 the sum is 95 and the difference 5, so both
		// markers are shown.
		if (lastSameWayMarker > 0)
		{
			float summedTurn = Mathf.Abs(Mathf.DeltaAngle(this.markersRotationTargetsInEuler[0], this.markersRotationTargetsInEuler[1]));
			for (int k = 2; k <= lastSameWayMarker; k++)
			{
				summedTurn += Mathf.Abs(Mathf.DeltaAngle(this.markersRotationTargetsInEuler[k - 1], this.markersRotationTargetsInEuler[k]));
				if (summedTurn <= 180f && Mathf.Abs(Mathf.Abs(Mathf.DeltaAngle(this.markersRotationTargetsInEuler[k - 2], this.markersRotationTargetsInEuler[k - 1])) - Mathf.Abs(Mathf.DeltaAngle(this.markersRotationTargetsInEuler[k - 1], this.markersRotationTargetsInEuler[k]))) <= 20f)
				{
					this.markers[k].gameObject.SetActive(true);
				}
				else
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Without a parent argument the line goes under orbitParent's parent. The rotation is set in
	/// world space after reparenting.
	/// </summary>
	public void SetMarkerLineRotation(Vector3 rot, Transform parent = null)
	{
		if (parent != null)
		{
			this.markerLine.parent = parent;
		}
		else
		{
			this.markerLine.parent = this.orbitParent.parent;
		}
		this.markerLine.rotation = Quaternion.Euler(rot);
	}

	/// <summary>
	/// Pending delayed shadow changes are cancelled so a direct call wins. With now set, the scale
	/// snaps; otherwise Update eases toward the new target.
	/// </summary>
	public void SetShadowTarget(Vector3 scale, bool now = false)
	{
		base.CancelInvoke("SetShadowTarget0");
		base.CancelInvoke("SetShadowTarget1");
		if (now)
		{
			this.shadowTrans.localScale = scale;
			return;
		}
		this.shadowScaleTarget = scale;
	}

	private void SetShadowTarget0()
	{
		base.CancelInvoke("SetShadowTarget0");
		base.CancelInvoke("SetShadowTarget1");
		this.SetShadowTarget(this.vec3zero, false);
	}

	private void SetShadowTarget1()
	{
		base.CancelInvoke("SetShadowTarget0");
		base.CancelInvoke("SetShadowTarget1");
		this.SetShadowTarget(this.vec3one, false);
	}

	/// <summary>
	/// Narrows the window between circleMinDiff and circleMaxDiff. Example from 60 and 120: the
	/// first 30 calls lower max to 90 (width 30). After that, calls alternate: min drops to 59
	/// (width 31), then max drops to 89. This continues until min is 40 and max is 70, after which
	/// neither bound changes.
	/// </summary>
	public void DecreaseClicks()
	{
		if (this.circleMaxDiff - this.circleMinDiff > 30f)
		{
			this.circleMaxDiff -= 1f;
		}
		else if (this.circleMinDiff > 40f)
		{
			this.circleMinDiff -= 1f;
		}
		this.NeedToClick--;
	}

	/// <summary>
	/// Taps are ignored while input is blocked, within 0.1 s of the last accepted tap, and outside
	/// live play. A tap during the mini tutorial hides it and starts the rotation that StartCounter
	/// held back. In multiplayer, each accepted tap raises the speed by one level step.
	/// </summary>
	public void Action()
	{
		if (ButtonsManager.IsIgnore)
		{
			return;
		}
		if (this.lastActionTime > Time.time)
		{
			return;
		}
		if (this.isGame && this.isPlaying && !this.waitForForm)
		{
			if (this.isMiniTutorialEnabled)
			{
				this.HideMiniTutorial();
				this.currentForm.StartRotate();
			}
			this.lastActionTime = Time.time + 0.1f;
			this.currentForm.Action();
			if (MultiplayerNetworkingManager.Instance.IsConnected())
			{
				this.GameSpeed = this.GetLevelSpeed(++this.speedForMulti);
			}
			AchievementsManager.Instance.AddTap();
		}
	}

	/// <summary>
	/// Skipped in multiplayer and in easy mode, matching the hidden cash reward. The first idle
	/// coin animation in the pool is started at the orbit point. If all of them are busy, it only
	/// logs and shows none.
	/// </summary>
	public void ShowDolarAnim()
	{
		if (MultiplayerNetworkingManager.Instance.IsConnected() || this.isEasyModePerLevel || this.isEasyModeEnabled)
		{
			return;
		}
		for (int i = 0; i < this.dolarAnims.Length; i++)
		{
			if (!this.dolarAnims[i].AnimIsDuring())
			{
				this.dolarAnims[i].StartAnim(this.orbitPoint.position.x, this.orbitPoint.position.y);
				return;
			}
		}
		Debug.Log("NIE BYLO ANIMACJI!!!!");
	}

	/// <summary>
	/// Orbit step per frame is smoothDeltaTime × 60 × GameSpeed × orbitSpeedModifier × direction.
	/// Example at 60 fps with speed 2 and modifier 0.1: about 0.2 degrees per frame, or 12 degrees
	/// per second. A direction of 0, the value before MoveSelection first runs, does not move the
	/// orbit. Markers ease toward their targets until within 0.25 degrees, and the shadow until
	/// within 0.01.
	/// </summary>
	private void Update()
	{
		if (this.isGame)
		{
			if (this.isPlaying)
			{
				this.orbitTrans.Rotate(0f, 0f, Time.smoothDeltaTime * 60f * this.GameSpeed * this.orbitSpeedModifier * this.orbitSpeedDirection);
			}
			for (int i = 0; i < this.markers.Length; i++)
			{
				if (this.markers[i].gameObject.activeSelf && Quaternion.Angle(this.markers[i].rotation, this.markersRotationTargets[i]) > 0.25f)
				{
					this.markers[i].rotation = Quaternion.Lerp(this.markers[i].rotation, this.markersRotationTargets[i], Time.smoothDeltaTime * 10f * this.markerSpeed);
				}
			}
		}
		if (Vector3.Distance(this.shadowTrans.localScale, this.shadowScaleTarget) > 0.01f)
		{
			this.shadowTrans.localScale = Vector3.Lerp(this.shadowTrans.localScale, this.shadowScaleTarget, Time.smoothDeltaTime * 10f * this.shadowScaleSpeed);
		}
	}

	/// <summary>
	/// The flag stays set until UnignoreFirstOnApplicationPause clears it. Nothing in
	/// OnApplicationPause resets it.
	/// </summary>
	public void IgnoreFirstOnApplicationPause()
	{
		this.ignoreOnApplicationPause = true;
	}

	public void UnignoreFirstOnApplicationPause()
	{
		this.ignoreOnApplicationPause = false;
	}

	/// <summary>
	/// Only the return from the background (pause false) does anything. The game is then paused
	/// silently, and PauseGame's own checks make this do nothing outside live gameplay.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			return;
		}
		if (!this.ignoreOnApplicationPause)
		{
			this.PauseGame(false);
		}
	}

	/// <summary>
	/// Uses the same restart-on-swap sort by part count as RefreshForms.
	/// </summary>
	public void GetAllForms_EDITOR()
	{
		this.forms = base.GetComponentsInChildren<FormScript>(true);
		int i = 0;
		while (i < this.forms.Length)
		{
			if (i + 1 < this.forms.Length && this.forms[i].parts.Length > this.forms[i + 1].parts.Length)
			{
				FormScript formScript = this.forms[i];
				this.forms[i] = this.forms[i + 1];
				this.forms[i + 1] = formScript;
				i = -1;
			}
			i++;
		}
	}

	/// <summary>
	/// Reallocates the marker arrays, discarding their runtime contents. With toDefault, the
	/// markers fan out in 45-degree steps (0, 45, 90, …) and all are shown. Otherwise marker 0
	/// points at part id and marker 1 at part id - 1 when that exists.
	/// </summary>
	public void MoveSelection_EDITOR(FormScript form, int id, bool toDefault = false)
	{
		this.markersRotateEuler = new Vector3[this.markers.Length];
		this.markersRotationTargetsInEuler = new float[this.markers.Length];
		this.markersRotationTargets = new Quaternion[this.markers.Length];
		if (toDefault)
		{
			for (int i = 0; i < this.markers.Length; i++)
			{
				this.markersRotationTargetsInEuler[i] = i * 45f;
				this.markersRotateEuler[i].z = this.markersRotationTargetsInEuler[i];
				this.markers[i].rotation = Quaternion.Euler(this.markersRotateEuler[i]);
			}
			for (int j = 0; j < this.markers.Length; j++)
			{
				this.markers[j].gameObject.SetActive(true);
			}
			return;
		}
		for (int k = 1; k < this.markers.Length; k++)
		{
			this.markers[k].gameObject.SetActive(false);
		}
		this.markersRotationTargetsInEuler[0] = form.GetCurrentAngle(id);
		this.markersRotateEuler[0].z = this.markersRotationTargetsInEuler[0];
		this.markers[0].rotation = Quaternion.Euler(this.markersRotateEuler[0]);
		if (id - 1 >= 0)
		{
			this.markersRotationTargetsInEuler[1] = form.GetCurrentAngle(id - 1);
			this.markersRotateEuler[1].z = this.markersRotationTargetsInEuler[1];
			this.markers[1].rotation = Quaternion.Euler(this.markersRotateEuler[1]);
			this.markers[1].gameObject.SetActive(true);
		}
	}

	private static FormsManager instance = null;

	/// <summary>
	/// Degrees covered in one second at a speed of 1, as used by GetSpeedInAngle.
	/// </summary>
	public const float angleDistanceInOneSecond = 60.6f;

	public Material[] formsMaterials;

	public bool gameOverWhenNoClick = true;

	public bool GOOD_MODE;

	public bool isMiniTutorialEnabled;

	public bool isEasyModePerLevel;

	public bool isContinueUsed;

	public bool isEasyModeEnabled;

	private bool isMiniTutorialShowed;

	public bool showGreenPlaces;

	public bool showMoreMarkers;

	public bool atTheSamePlace = true;

	public string[] songPatterns;

	private System.Random songRandom;

	public Camera cam;

	private Transform cameraTrans;

	private Vector3 cameraRotTarget;

	private Vector3 cameraPosTarget;

	private float cameraFactore;

	public float cameraSpeed = 1f;

	public float formRotateMaxSpeed;

	public float formRotateMinSpeed;

	public float formSpeedDecreaser = 0.05f;

	private float formSpeedTarget;

	public PanelScript allLevelsDonePopUp;

	public PanelScript[] panels;

	/// <summary>
	/// LENGTH stands for no panel shown. ShowPanel, HideAllPanels and Awake rely on this.
	/// </summary>
	public PanelType currentPanelType;

	public PanelType lastPanelType;

	/// <summary>
	/// The back history: ShowPanel pushes onto it, ButtonBack pops it, and it is cleared on
	/// entering MENU or GAMEPLAY.
	/// </summary>
	[SerializeField]
	public Stack<PanelType> stackOfPanels = new Stack<PanelType>();

	public Transform pointInMiddle;

	public Transform pointInCircle;

	public float circleRadius = 4.5f;

	/// <summary>
	/// Replaced on every StartGame by ChangeCorrectAngle with the big, medium or small tolerance.
	/// </summary>
	public float circleCorrectAngle = 20f;

	/// <summary>
	/// Lower bound of the window that DecreaseClicks narrows, down to 40 at the least.
	/// </summary>
	public float circleMinDiff = 60f;

	public float circleMaxDiff = 120f;

	public Transform orbitParent;

	public Transform orbitTrans;

	/// <summary>
	/// Sign multiplier for the orbit rotation in Update, set by MoveSelection. It is 0 until
	/// MoveSelection first runs.
	/// </summary>
	private int orbitSpeedDirection;

	private GuiAnim orbitAnim;

	public Transform[] markers;

	public GameObject[] bigMarkers;

	public GameObject[] mediumMarkers;

	public GameObject[] smallMarkers;

	/// <summary>
	/// These three arrays run parallel to markers. Awake sizes them, MoveSelection fills them and
	/// Update reads them.
	/// </summary>
	private Vector3[] markersRotateEuler;

	private float[] markersRotationTargetsInEuler;

	private Quaternion[] markersRotationTargets;

	public Transform markerLine;

	private GuiAnim markerLineAnim;

	public Transform shadowTrans;

	private Vector3 shadowScaleTarget;

	public float orbitSpeedModifier = 0.1f;

	public float bigCorrectAngle = 21.2f;

	public float mediumCorrectAngle = 14.4f;

	public float smallCorrectAngle = 10.8f;

	public float shadowScaleSpeed = 1f;

	public float startGameSpeed = 2f;

	public float maxGameSpeed = 4f;

	private float gameSpeed = 1f;

	public float rotateObjectSpeed = 1f;

	public float partAnimClaimSpeed = 1f;

	public float markerSpeed = 1f;

	public ColorAnimScript startCounterAnim;

	public GameObject[] endLevelCashParents;

	public Text[] txtEndLevelCashs;

	public GameObject[] noteButtonParents;

	public AnimationCurve partAnimShow;

	public float partAnimShowSpeed = 1f;

	public float partAnimShowDistance = 5f;

	public float showAnimFireFactore = 0.8f;

	public Transform formsParent;

	public FormScript[] forms;

	public FormScript currentForm;

	/// <summary>
	/// Index into forms: equal to currentLevel in single player, and mapped through formsForMulti
	/// in multiplayer.
	/// </summary>
	private int currentID;

	public int maxLevel;

	public int currentLevel;

	public int[] formsForMulti;

	/// <summary>
	/// The level whose speed multiplayer currently uses. It starts at currentLevel + 10 and grows
	/// by one with each accepted tap.
	/// </summary>
	private int speedForMulti;

	public ColorAnimScript backgroundColorAnim;

	public GuiAnim[] pauseTitleAnims;

	public GuiAnim needToClickAnim;

	public GuiAnim miniTutorialTapAnim;

	public GuiAnim miniTutorialWaitAnim;

	public GameObject[] easyModeObjects;

	public GameObject[] continueObjects;

	public GameObject dolarAnimsParent;

	public Transform orbitPoint;

	private CoinAnimScript[] dolarAnims;

	public GameObject[] easyModeTicks;

	public Color[] easyColors;

	public SpriteRenderer[] easyMarkersToColored;

	/// <summary>
	/// True from StartGame until GameOver, including while the game-over panel waits for a possible
	/// continue.
	/// </summary>
	private bool isGame;

	/// <summary>
	/// True while the orbit turns and taps are accepted. Pause, stop and game over clear it, and
	/// the countdown and AfterShowVideo set it again.
	/// </summary>
	private bool isPlaying;

	private bool isPause;

	/// <summary>
	/// True during the end-of-level sequence. It blocks taps and pausing and keeps FormRotateAnim
	/// looping.
	/// </summary>
	private bool waitForForm;

	/// <summary>
	/// Time after which the next tap is accepted, 0.1 s after the last accepted one.
	/// </summary>
	private float lastActionTime;

	private float lastButtonBackTime;

	/// <summary>
	/// Lets ShowPanelInvoked skip ads on the very first menu.
	/// </summary>
	private bool firstCallMenu = true;

	private bool isPlayingSong;

	private bool showEndPopup;

	/// <summary>
	/// Cached vectors passed to SetShadowTarget as the shrunk and full shadow scales.
	/// </summary>
	private Vector3 vec3zero = Vector3.zero;

	private Vector3 vec3one = Vector3.one;

	private Vector3 vec3two = new Vector3(2f, 2f, 2f);

	private Vector3 tmpVec3;

	private int _score;

	private int _bestScore;

	private int _gamesPlayed;

	private int _needToClick;

	private int _level;

	public bool init;

	private Quaternion savedRot;

	private bool ignoreOnApplicationPause;

	private string joyButtonSubmit = "Submit";

	private string joyButtonCancel = "Cancel";

	private string joyButtonTouch = "joystick button 14";

	private string joyButtonMenu = "joystick button 0";

	public delegate void EventHandlerCounter(CounterType counterType, int value);

	public delegate void EventHandlerGame();

	public delegate void EventHandlerPanelSwitch(PanelType panel, float delay);

	public delegate void EventHandlerSwitchSongState(bool isPlaying);
}
