using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class FormScript : MonoBehaviour
{

	public string songNotes;	// numery nut
	public string songNoteDelays;	// tempo nut
	public float angleFactore = 0;
	private int[] song;
	private float[] songDelays;
	private bool useSong;

	public Transform trans;
	public Transform middleParent;
	public Transform orbitParent;
	public PartScript partInMiddle;
	
	public PartScript[] parts;
	public FormEndAnimScript[] endAnims;
	
	public bool isOrbitRotate;
	public bool isInMiddle;
	
	private int currentID;
	private int soundID;
	private int direction = 1;
	private int songDirection;
	private Vector3 vec3zero = Vector3.zero;
	private Vector3 vec3one = Vector3.one;
	
	private Vector3 targetMiddleRotationEuler;
	private float minAngle;
	private float maxAngle;
	private float tmpFloat;
	private Vector3 tmpVec3;
	private string[] tmpStringTab;
	private Bounds boundsSize;

	[HideInInspector]
	public int lastSelectedOption = -1;
	[HideInInspector]
	public bool showPartsOptions = false;
	[HideInInspector]
	public bool showAllOptions = false;

	[HideInInspector]
	public bool userAnglesIsSaved = false;
	[HideInInspector]
	public float[] savedAngles;

	void Awake	()
	{
		if(string.IsNullOrEmpty(songNotes)) {
			useSong = false;
		} else {
			useSong = true;
			ParseNotes(songNotes,songNoteDelays);
		  if (song.Length < parts.Length) {
			  Debug.LogWarning("[MAGIK] Za malo nut w obiekcie: "+name);
		  }
		}

		if(trans == null) {
			trans = transform;
		}
		
		if (parts == null || parts.Length == 0) {
			if (isActiveAndEnabled)
				GetElements_EDITOR();
		}
		HideForm();
		GetMinAndMaxAngles();
	}
	
	void GetMinAndMaxAngles () 
	{
		float tempAngle = 0;
		minAngle = 360;
		maxAngle = 0;
		for(int i = 1; i < parts.Length; i++) {
			tempAngle = Mathf.Abs(Mathf.DeltaAngle(GetAngle(i-1), GetAngle(i)));
			if(minAngle > tempAngle) {
				minAngle = tempAngle;
			}
			if(maxAngle < tempAngle) {
				maxAngle = tempAngle;
			}
		}
	}
	
	private void ParseNotes 	(string notes, string deleys = null) 
	{
		tmpStringTab = notes.Split(new char[] {',','.',';',':','-',' '}, System.StringSplitOptions.RemoveEmptyEntries);
		song = new int[tmpStringTab.Length];
		if(song.Length > 1) {
			for(int i = 0; i < song.Length; i++) {
				if(i >= parts.Length){
					break;
				}
				if(!int.TryParse(tmpStringTab[i], out song[i]))
				{
					switch(tmpStringTab[i][0])
					{
						case 'C' : song[i] = 1 + ((int.Parse(tmpStringTab[i].Substring(1))-1) * 12); break;
						case 'D' : song[i] = 3 + ((int.Parse(tmpStringTab[i].Substring(1))-1) * 12); break;
						case 'E' : song[i] = 5 + ((int.Parse(tmpStringTab[i].Substring(1))-1) * 12); break;
						case 'F' : song[i] = 6 + ((int.Parse(tmpStringTab[i].Substring(1))-1) * 12); break;
						case 'G' : song[i] = 8 + ((int.Parse(tmpStringTab[i].Substring(1))-1) * 12); break;
						case 'A' : song[i] = 10 + ((int.Parse(tmpStringTab[i].Substring(1))-1) * 12); break;
						case 'B' : song[i] = 12 + ((int.Parse(tmpStringTab[i].Substring(1))-1) * 12); break;
					}
				}
			}
		}
		if(!string.IsNullOrEmpty(deleys)) {
			tmpStringTab = deleys.Split(';',':','-',' ');
			songDelays = new float[tmpStringTab.Length];
			float[] deleyTemp = new float[tmpStringTab.Length];
			for(int i = 0; i < deleyTemp.Length; i++) {
				if(i >= parts.Length){
					break;
				}
				if(!float.TryParse(tmpStringTab[i], out deleyTemp[i])) {
					Debug.LogError("[MAGIK] Nie mozna sparsowac czasu "+tmpStringTab[i]+", index: "+i);
					return;
				}
			}
			
			for(int i = 0; i < songDelays.Length; i++) {
				if(i == 0) {
					songDelays[i] = deleyTemp[i];
				} else {
					songDelays[i] = deleyTemp[i] - deleyTemp[i-1];
				}
				if(angleFactore != 0) {
					songDelays[i] += angleFactore/FormsManager.Instance.GetSpeedInAngle(parts.Length);
				}
			}
		}
	}

	void RandomizeAnglesForMulti ()
	{
		if(MultiplayerNetworkingManager.Instance.IsConnected()) {
			 parts[0].SetRandomAngle(Random.Range(0f,360f));
			 for(int i = 1; i < parts.Length; i++) {
				 parts[i].SetRandomAngle((float)System.Math.Round(((parts[i-1].angleRandom + Random.Range(minAngle,maxAngle) * (Random.Range(0,2) > 0 ? 1 : -1) + 360) % 360),2));
			 }
		 }
	}
	
	public bool StarPlayingSong  (float startDelay = 0) 
	{
		if(SongDelaysIsAvailable()) {
			StopCoroutine("PlaySong");
			StartCoroutine("PlaySong", startDelay);
			return true;
		} 
		return false;
	}
	
	public void StopPlayingSong 	()
	{
		if(SongDelaysIsAvailable()) {
			StopCoroutine("PlaySong");
		} 
	}
	
	IEnumerator PlaySong (float startDelay)
	{
		if(startDelay > 0) {
			yield return new WaitForSeconds(startDelay);
		}
		for(int i = 0; i < song.Length; i++) {
			SoundManager.Instance.PlayTapSound(song[i],60);
			if(i < songDelays.Length) {
				yield return new WaitForSeconds(songDelays[i]);
			}
		}
		yield return new WaitForSeconds(0.5f);
		FormsManager.Instance.StopPlayingSong(parts.Length-1);
		yield break; 
	}
	
	public void ShowForm 	() 
	{
		currentID = 0;
		partInMiddle.Reset(middleParent);
		for(int j = 0; j < parts.Length; j++) {
			parts[j].Reset(middleParent);
			parts[j].SetActive(false);
		}
		middleParent.localScale = (vec3one * 1.5f);
		partInMiddle.gameObject.SetActive(true);
		targetMiddleRotationEuler = parts[currentID].orbitRotationEuler;
		this.enabled = true;
	}
	
	public int StartForm	() 
	{
		RandomizeAnglesForMulti();
		soundID = 0;
		currentID = 0;
		partInMiddle.Reset(middleParent);
		for(int j = 0; j < parts.Length; j++) {
			parts[j].Reset(middleParent);
			parts[j].SetActive(false);
		}
		if(MultiplayerNetworkingManager.Instance.IsConnected()) {
			ParseNotes(FormsManager.Instance.GetSongPattern(Random.Range(0,1000)));
		} else if(useSong) {
			ParseNotes(songNotes,songNoteDelays);
		} else {
			ParseNotes(FormsManager.Instance.GetSongPattern(parts.Length));
		}
		middleParent.localScale = (vec3one * 1.5f);
		partInMiddle.gameObject.SetActive(true);
		PreparePart(currentID);
		this.enabled = true;
		SoundManager.Instance.PlaySound(SoundType.MovePart);
		return parts.Length;
	}

	public void HideForm 	(float delay) 
	{
		if(delay > 0) {
			CancelInvoke("HideForm");
			Invoke("HideForm", delay);
		} else {
			HideForm();
		}
	}
	
	public void HideForm 	() 
	{
		CancelInvoke("HideForm");
		CancelInvoke("HideOnlyParts");
		isInMiddle = false;
		isOrbitRotate = false;
		trans.localRotation = Quaternion.identity;
		middleParent.localRotation = Quaternion.identity;
		StopEndAnims();
		partInMiddle.Reset(middleParent);
		for(int j = 0; j < parts.Length; j++) {
			parts[j].Reset(middleParent);
			parts[j].SetActive(false);
		}
		partInMiddle.gameObject.SetActive(false);
		this.enabled = false;
	}

	public void HideOnlyParts	(float delay) 
	{
		if(delay > 0) {
			CancelInvoke("HideOnlyParts");
			Invoke("HideOnlyParts", delay);
		} else {
			HideOnlyParts();
		}
	}

	public void HideOnlyParts	() 
	{
		CancelInvoke("HideOnlyParts");
		isInMiddle = false;
		isOrbitRotate = false;
		parts[currentID].SetActive(false);
	}
	
	void StartEndAnims	() 
	{
		StopCoroutine("StartEndAnimsCor");
		StartCoroutine("StartEndAnimsCor");
	}
	
	IEnumerator StartEndAnimsCor 	()
	{
		do {
			yield return new WaitForEndOfFrame();
		} while(parts[currentID].isClaimAnim);
		yield return new WaitForEndOfFrame();
		for(int i = 0; i < endAnims.Length; i++) {
			endAnims[i].StartAnim();
		}
		yield break; 
	}
	
	void StopEndAnims 	()
	{
		for(int i = 0; i < endAnims.Length; i++) {
			endAnims[i].StopAnim();
		}
	}
	
	void PreparePart 	(int id, bool addRandomAngle = false) 
	{
		targetMiddleRotationEuler = parts[id].orbitRotationEuler;
		MoveToOrbit(id, true, addRandomAngle);
		FormsManager.Instance.MoveSelection(direction, id != 0);
		FormsManager.Instance.SetShadowTarget(parts[id].shadowScaleTarget);
	}
	
	public void MoveToOrbit 	(int id, bool withAnim = false, bool addRandomAngle = false) 
	{
		for(int i = 0; i < parts.Length; i++) {
			if(i == id) {
				direction = parts[id].MoveToOrbit(false, orbitParent, withAnim, addRandomAngle);
			}
			parts[i].SetActive(i <= id);
		}
	}
	
	public void StartRotate	() 
	{
		isInMiddle = false;
		isOrbitRotate = true;
	}
	
	public void StopRotate	() 
	{
		isOrbitRotate = false;
	}
	
	public void RestartCurrentPart	() 
	{
		CancelInvoke("HideOnlyParts");
		for(int i = 0; i <= currentID; i++) {
			parts[i].Reset(middleParent);
		}
		PreparePart(currentID, true);
    }
	
	public float GetCurrentAngle	(int addIndex = 0)
	{
		if(addIndex == 0) {
			return parts[currentID].GetAngle();
		} else {
			addIndex += currentID;
			if(addIndex >= parts.Length) {
				return -1;
			}
			return parts[addIndex].GetAngle();
		}
	}
	
	public float GetAngle	(int index)
	{
		if(index < 0 || index >= parts.Length) {
			return -1;
		}
		return parts[index].GetAngle();
	}

	public void Action	()
	{
		if(currentID >= parts.Length || !isOrbitRotate) {
			return;
		}
		if(FormsManager.Instance.GOOD_MODE || Vector3.Angle(parts[currentID].trans.position,parts[currentID].GetFlatPos()) <= FormsManager.Instance.circleCorrectAngle) {
			FormsManager.Instance.DecreaseClicks();
			if(currentID == parts.Length-1) {
				if(MultiplayerNetworkingManager.Instance.IsConnected()) {
					MultiplayerNetworkingManager.Instance.AddScore(0,(1+parts.Length));
				} else
				if(!FormsManager.Instance.isEasyModePerLevel) {
					CoinsManager.Instance.IncreaseCoins(parts.Length);
				}
			} else if(MultiplayerNetworkingManager.Instance.IsConnected()) {
				MultiplayerNetworkingManager.Instance.AddScore(0,1);
			}

			isOrbitRotate = false;
			parts[currentID].ClaimTo(middleParent);
			if(useSong && !MultiplayerNetworkingManager.Instance.IsConnected()) {
				soundID = currentID%song.Length;
			} else {
				if(currentID != 0) {
					soundID += songDirection;
				}
				if(soundID == 0) {
					songDirection = 1;
				} else if(soundID == (song.Length-1)) {
					songDirection = -1;
				}
			}
			SoundManager.Instance.PlayTapSound(song[soundID],60);
			MultiplayerNetworkingManager.Instance.SendProgress((float)(currentID+1)/parts.Length);
			if(currentID == (parts.Length-1)) {
				SoundManager.Instance.PlayTapSound(song[soundID],45);
                IsDone();
			} else {
				currentID++;
				PreparePart(currentID);
			}
		} else {
            if(FormsManager.Instance.isMiniTutorialEnabled) {
                FormsManager.Instance.ShowMiniTutorial(1);
            } else {
			FailClick();
			}
		}
	}
	
		private void FailClick 	()
		{
			SoundManager.Instance.PlayTapSound(song[soundID],45);
			SoundManager.Instance.PlayTapSound((song[soundID]-1 < 1) ? song[soundID]+1 : song[soundID]-1,45);
			SoundManager.Instance.PlayTapSound((song[soundID]-2 < 1) ? song[soundID]+2 : song[soundID]-2,45);
			parts[currentID].isRotateAnim = false;
			isOrbitRotate = false;
			if(MultiplayerNetworkingManager.Instance.IsConnected()) {
				parts[currentID].SetActive(false);
				isOrbitRotate = false;
				targetMiddleRotationEuler = vec3zero;
				FormsManager.Instance.ShowEndAnim();
				FormsManager.Instance.backgroundColorAnim.StartAnim();
			} else {
				FormsManager.Instance.StopGame();
			}
		}

	private void IsDone	()
	{
			isOrbitRotate = false;
			StartEndAnims();
			targetMiddleRotationEuler = vec3zero;
			FormsManager.Instance.ShowEndAnim();
	}
	
	void Update		()
	{
		if(isOrbitRotate) {
			orbitParent.Rotate(0, 0, Time.smoothDeltaTime * 60 * FormsManager.Instance.GameSpeed * direction);
			if(FormsManager.Instance.gameOverWhenNoClick) {
				if(!isInMiddle && Vector3.Angle(parts[currentID].trans.position,parts[currentID].GetFlatPos()) <= FormsManager.Instance.circleCorrectAngle) {
					isInMiddle = true;
				}
                if (isInMiddle && FormsManager.Instance.isMiniTutorialEnabled && Vector3.Angle(parts[currentID].trans.position, parts[currentID].GetFlatPos()) <= 2f)
                {

                    isOrbitRotate = false;
                    FormsManager.Instance.ShowMiniTutorial(0);
                }
				if(isInMiddle && currentID > 0 && !FormsManager.Instance.GOOD_MODE && !MultiplayerNetworkingManager.Instance.IsConnected() && Vector3.Angle(parts[currentID].trans.position,parts[currentID].GetFlatPos()) > FormsManager.Instance.circleCorrectAngle) {
					FailClick();
				}
			}
		}
		if(Quaternion.Angle(middleParent.localRotation, Quaternion.Euler(targetMiddleRotationEuler)) > 0.5f) {
			middleParent.localRotation = Quaternion.Lerp(middleParent.localRotation, Quaternion.Euler(targetMiddleRotationEuler), Time.smoothDeltaTime * 5 * FormsManager.Instance.rotateObjectSpeed);
		}
	}

	//  EDITOR
	public void GetElements_EDITOR 	()
	{
		Material mat = Resources.Load<Material>("Materials/GreenWithAlpha");
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		ResetElements_EDITOR();
		trans = transform;
		int tempID = 0;
		int count = 0;
		foreach(Transform t in transform) {
			if(int.TryParse(Regex.Match(t.name,@"\d+").Value, out tempID)) {
				count++;
			}
		}
		parts = new PartScript[count-1];
		middleParent = new GameObject("MiddleParent").transform;
		middleParent.parent = transform;
		middleParent.localPosition = Vector3.zero;
		middleParent.localScale = Vector3.one;
		middleParent.rotation = Quaternion.identity;
		endAnims	= trans.GetComponentsInChildren<FormEndAnimScript>();
		for(int i = 0; i < endAnims.Length; i++) {
			endAnims[i].transform.parent = middleParent;
			if(endAnims[i].objectToActive != null) {
				endAnims[i].objectToActive.transform.parent = middleParent;
			}
		}
		orbitParent = new GameObject("OrbitParent").transform;
		orbitParent.parent = transform;
		orbitParent.localPosition = Vector3.zero;
		orbitParent.localScale = Vector3.one;
		orbitParent.rotation = Quaternion.identity;
		foreach(Transform t in transform) {
			if(int.TryParse(Regex.Match(t.name,@"\d+").Value, out tempID) && tempID == 0) {
				t.parent = middleParent;
				partInMiddle = t.gameObject.AddComponent<PartScript>();
				partInMiddle.Init(this, -1);
				break;
			}
		}
		Transform[] t2 =  GetComponentsInChildren<Transform>();
		GameObject tempGO;
		Renderer tempRend;
		Material[] tempMat;
		int tempLength;
		foreach(Transform t in t2) {
			if(int.TryParse(Regex.Match(t.name,@"\d+").Value, out tempID) && tempID != 0 && !t.Equals(transform)) {
				tempGO = Instantiate<Transform>(t).gameObject;
				tempGO.name = t.name + "_highlight";
				tempGO.transform.parent = middleParent;
				tempRend = tempGO.GetComponent<Renderer>();
				tempLength = tempRend.sharedMaterials.Length;
				tempMat= new Material[tempLength];
				for (int i = 0; i < tempLength; i++) {
				tempMat[i] = mat;
				}
				tempRend.sharedMaterials = tempMat;	
				t.parent = middleParent;
				parts[tempID-1] = t.gameObject.AddComponent<PartScript>();
				parts[tempID-1].Init(this, tempID-1, tempGO);
				parts[tempID-1].CalculateOrbitPos_EDITOR(transform);
			}
		}
	}
	
	public void ResetElements_EDITOR()
	{
		ShowPartRotation_EDITOR(-1);
		if(partInMiddle != null) {
			partInMiddle.Reset(transform);
		}
		if(parts != null && parts.Length > 0) {
			for(int i = 0; i < parts.Length; i++) {
				parts[i].Reset(transform);
				DestroyImmediate(parts[i].highlightObject);
				DestroyImmediate(parts[i]);
			}
		}
		if(endAnims != null && endAnims.Length > 0) {
			for(int i = 0; i < endAnims.Length; i++) {
				if(endAnims[i] != null) {
					endAnims[i].transform.parent = trans;
					if(endAnims[i].objectToActive != null) {
						endAnims[i].objectToActive.transform.parent = trans;
					}
				}
			}
		}
		if(middleParent != null) {
			DestroyImmediate(middleParent.gameObject);
			middleParent = null;
		}
		if(orbitParent != null) {
			DestroyImmediate(orbitParent.gameObject);
			orbitParent = null;
		}
		if(partInMiddle != null) {
			DestroyImmediate(partInMiddle);
			partInMiddle = null;
		}
		parts = null;
	}
	
	public void MovePartsToDefault_EDITOR()
	{
		ShowPartRotation_EDITOR(-1);
	}
	
	public void MovePartsToOrbit_EDITOR(bool in3D)
	{
		ShowPartRotation_EDITOR(-1);
		for (int i = 0; i < parts.Length; i++) {
			parts[i].MoveToOrbit(in3D);
		}
	}
	
	public void RefreshAllDefaultOrbitRotations_EDITOR()
	{
		for (int i = 0; i < parts.Length; i++) {
			parts[i].RefreshDefaultOrbitRotation_EDITOR();
		}
	}
	
	public void RefreshAllOrbitRotationsPrefs_EDITOR()
	{
		for (int i = 0; i < parts.Length; i++) {
			parts[i].RefreshOrbitRotationPrefs_EDITOR();
			parts[i].SetNewAngle_EDITOR(parts[i].angle);
		}
	}
	
	public void SetPartRotation_EDITOR(int id)
	{
		Quaternion tempRotation = (transform.localRotation * middleParent.localRotation);
		parts[id].orbitRotationEuler = tempRotation.eulerAngles;
		transform.localRotation = Quaternion.identity;
		middleParent.localRotation = parts[id].GetOrbitRotate_EDITOR(0);
		parts[id].RefreshOrbitRotationPrefs_EDITOR();
		parts[id].shadowScaleTarget = GetShadowSize_EDITOR(id);
	}
	
	public void ShowPartRotation_EDITOR	(int id, int rotationType = 0) 
	{
		if(parts == null || parts.Length == 0) {
			return;
		}
		lastSelectedOption = id;
		transform.localRotation = Quaternion.identity;
		if(middleParent != null) {
			middleParent.localRotation = Quaternion.identity;
		}
		if(id == -1) {
			for(int i = 0; i < parts.Length; i++) {
				parts[i].SetActive(true);
				parts[i].Reset(middleParent);
			}
			FormsManager.Instance.MoveSelection_EDITOR(this, id, true);
			orbitParent.rotation = Quaternion.identity;
			FormsManager.Instance.SetMarkerLineRotation(vec3zero);
			FormsManager.Instance.SetShadowTarget(vec3one, true);
		} else {
			for(int i = 0; i < parts.Length; i++) {
				parts[i].Reset(middleParent);
			}
			MoveToOrbit(id);
			FormsManager.Instance.MoveSelection_EDITOR(this, id, false);
			FormsManager.Instance.SetShadowTarget(parts[id].shadowScaleTarget, true);
			middleParent.localRotation = parts[id].GetOrbitRotate_EDITOR(rotationType);
		}
		isInMiddle = false;
		isOrbitRotate = false;
	}
	
	public Vector3 GetShadowSize_EDITOR 	(int partID)
	{
		boundsSize = partInMiddle.rend.bounds;
		for(int i = 0; i < parts.Length; i++) {
			if(i < partID) {
				boundsSize.Encapsulate(parts[i].rend.bounds);
			}
		}
		tmpVec3.x = boundsSize.extents.x * 0.5f;
		tmpVec3.y = boundsSize.extents.z * 0.75f;
		tmpVec3.z = 1f;
		return tmpVec3;
	}
	
	public bool SongDelaysIsAvailable	()
	{
		return !string.IsNullOrEmpty(songNoteDelays);
	}

	public void RecalculateDeleys_EDITOR ()
	{
		tmpStringTab = songNoteDelays.Split(';',':','-',' ');
		float[] deleys = new float[tmpStringTab.Length];
		float[] song = new float[tmpStringTab.Length];
		try {
			for(int i = 0; i < deleys.Length; i++) {
				deleys[i] = float.Parse(tmpStringTab[i]);
			}

			for(int i = 0; i < song.Length; i++) {
				if(i == 0) {
					song[i] = deleys[i];
				} else {
					song[i] = deleys[i] - deleys[i-1];
				}
			}
		} catch (System.Exception e) {
			Debug.LogError("[MAGIK] Some issues in parse delays: "+e.Message);
			return;
		}
		string res = string.Empty;
		for(int i = 0; i < deleys.Length; i++) {
			deleys[i] -= angleFactore;
			if(i != 0)
				res += " ";
			res += deleys[i];
		}
		Debug.Log(res);
	}

	public void MakeMoreDeleys_EDITOR ()
	{
		tmpStringTab = songNoteDelays.Split(';',':','-',' ');
		float[] deleys = new float[tmpStringTab.Length];
		float[] resultDeleys = new float[tmpStringTab.Length];
		try {
			for(int i = 0; i < deleys.Length; i++) {
				deleys[i] = float.Parse(tmpStringTab[i]);
			}

			for(int i = 0; i < resultDeleys.Length; i++) {
				if(i == 0) {
					resultDeleys[i] = deleys[i];
				} else {
					resultDeleys[i] = deleys[i] - deleys[i-1];
				}
			}
		} catch (System.Exception e) {
			Debug.LogError("[MAGIK] Some issues in parse delays: "+e.Message);
			return;
		}
		float[] deleys2 = new float[deleys.Length*2+1];
		float[] deleys3 = new float[deleys.Length*3+2];
		float[] deleys4 = new float[deleys.Length*4+3];

		for(int i = 0; i < deleys.Length; i++) {
			deleys2[i] = deleys[i];
			deleys3[i] = deleys[i];
			deleys4[i] = deleys[i];
		}

		deleys2[deleys.Length] = deleys2[deleys.Length-1] + 170f/FormsManager.Instance.GetSpeedInAngle(deleys2.Length+1);
		deleys3[deleys.Length] = deleys3[deleys.Length-1] + 170f/FormsManager.Instance.GetSpeedInAngle(deleys3.Length+1);
		deleys4[deleys.Length] = deleys4[deleys.Length-1] + 170f/FormsManager.Instance.GetSpeedInAngle(deleys4.Length+1);

		for(int i = deleys.Length+1; i < deleys2.Length; i++) {
			deleys2[i] = deleys2[i-(deleys.Length+1)] + deleys2[deleys.Length];
			deleys3[i] = deleys3[i-(deleys.Length+1)] + deleys3[deleys.Length];
			deleys4[i] = deleys4[i-(deleys.Length+1)] + deleys4[deleys.Length];
		}

		deleys3[deleys2.Length] = deleys3[deleys2.Length-1] + 170f/FormsManager.Instance.GetSpeedInAngle(deleys3.Length+1);
		deleys4[deleys2.Length] = deleys4[deleys2.Length-1] + 170f/FormsManager.Instance.GetSpeedInAngle(deleys4.Length+1);

		for(int i = deleys2.Length+1; i < deleys3.Length; i++) {
			deleys3[i] = deleys3[i-(deleys2.Length+1)] + deleys3[deleys2.Length];
			deleys4[i] = deleys4[i-(deleys2.Length+1)] + deleys4[deleys2.Length];
		}

		deleys4[deleys3.Length] = deleys4[deleys3.Length-1] + 170f/FormsManager.Instance.GetSpeedInAngle(deleys4.Length+1);

		for(int i = deleys3.Length+1; i < deleys4.Length; i++) {
			deleys4[i] = deleys4[i-(deleys3.Length+1)] + deleys4[deleys3.Length];
		}


		string res2 = "2:";
		string res3 = "3:";
		string res4 = "4:";
		for(int i = 0; i < deleys4.Length; i++) {
			if(i < deleys2.Length) {
				res2 += " ";
				res2 += deleys2[i];
			}
			if(i < deleys3.Length) {
				res3 += " ";
				res3 += deleys3[i];
			}
				res4 += " ";
			res4 += deleys4[i];
		}
		Debug.Log(res2);
		Debug.Log(res3);
		Debug.Log(res4);
	}

	public void CalculateSongAnglesAndShow_EDITOR ()
	{
		if(!SongDelaysIsAvailable()) {
			Debug.LogWarning("[MAGIK] Fill field 'Song Note Delays' in this script ("+name+")");
			return;
		}
		tmpStringTab = songNoteDelays.Split(';',':','-',' ');
		float[] deleys = new float[parts.Length-1];
		float[] songAngleSpeedDelays = new float[parts.Length-1];
		try {
			for(int i = 0; i < deleys.Length; i++) {
				deleys[i] = float.Parse(tmpStringTab[i]);
			}
			for(int i = 0; i < songAngleSpeedDelays.Length; i++) {
				if(i == 0) {
					songAngleSpeedDelays[i] = deleys[i];
				} else {
					songAngleSpeedDelays[i] = deleys[i] - deleys[i-1];
				}
			}
		} catch (System.Exception e) {
			Debug.LogError("[MAGIK] Some issues in parse delays: "+e.Message);
			return;
		}

		if(!userAnglesIsSaved) {
			SaveUserAngles_EDITOR();
		}

		bool[] direction = new bool[parts.Length-1];
		for(int i = 1; i < parts.Length; i++) {
			direction[i-1] = Vector3.Cross(parts[i-1].orbitFlatPos,parts[i].orbitFlatPos).z > 0;
		}
		
		float[] tempAngle = new float[parts.Length];
		
		for(int i = 0; i < parts.Length; i++) {
			if(i == 0) {
				tempAngle[i] = 0;
			} else {
				tempAngle[i] = FormsManager.Instance.GetSpeedInAngle(parts.Length) * songAngleSpeedDelays[i-1];
				if (angleFactore != 0) {
					tmpFloat = tempAngle[i] + angleFactore;
					if (tmpFloat <= 5.0f) {
						Debug.LogError("[MAGIK] Kat ["+i+"] jest za maly! Wynosi: "+tmpFloat+" Zwieksz 'angleFactore'!");
					} else if (tmpFloat < (tempAngle[i] * 0.5f)) {
						Debug.LogWarning("[MAGIK] Kat ["+i+"] zostal zmniejszony wiecej niz o polowe! Wynosi: "+ (tmpFloat));
					}
					tempAngle[i] = tmpFloat;
				}
			}
			if(tempAngle[i] > 180.0f) {
				Debug.LogError("[MAGIK] Za duzy kat i bedzie przechodzilo w druga strone! \nkat: "+tempAngle[i]+" ||| nuta: "+i+" ||| czas: "+deleys[i-1]+" ||| Zmniejsz 'angleFactore' o: "+(tempAngle[i]-180) + " ||| Zmniejsz czas o: " + (tempAngle[i]-180)/FormsManager.Instance.GetSpeedInAngle(parts.Length));
			}
			if(i == 0) {
				parts[i].angleForSong = (float)System.Math.Round(parts[i].angle,2); 
			} else {
				parts[i].angleForSong = (float)System.Math.Round(((direction[i-1] ? parts[i-1].angleForSong + tempAngle[i] : parts[i-1].angleForSong - tempAngle[i] + 360) % 360),2); 
			}
			parts[i].SetNewAngle_EDITOR(parts[i].angleForSong);
		}

		if(lastSelectedOption != -1) {
			ShowPartRotation_EDITOR(lastSelectedOption);
		}
    }

	public void SaveUserAngles_EDITOR 	()
	{
		userAnglesIsSaved = true;
		savedAngles = new float[parts.Length];
		for(int i = 0; i < parts.Length; i++) {
			savedAngles[i] = parts[i].angle;
		}
	}

	public void LoadUserAngles_EDITOR 	()
	{
		if(userAnglesIsSaved) {
			for(int i = 0; i < parts.Length; i++) {
				parts[i].SetNewAngle_EDITOR(savedAngles[i]);
			}
		}
		if(lastSelectedOption != -1) {
			ShowPartRotation_EDITOR(lastSelectedOption);
		}
	}
	
	public void DeleteUserAngles_EDITOR 	()
	{
		if(userAnglesIsSaved) {
			userAnglesIsSaved = false;
		}
	}
}
