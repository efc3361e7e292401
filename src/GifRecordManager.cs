using UnityEngine;

/// <summary>
/// A GIF clip of the level: recording, paused or stopped, and how long the clip is. Capturing and
/// encoding the frames needs a renderer, so only the clip's state is kept here.
/// </summary>
public class GifRecordManager : MonoBehaviour
{
	public enum RecordState { STOPPED, RECORDING, PAUSED }

	private static GifRecordManager instance = null;
	public static GifRecordManager Instance { get { if(instance == null) { instance = FindObjectOfType<GifRecordManager>();
		if(instance == null) Debug.LogError("[ZENMENIX] NIE ZNALAZLEM: GifRecordManager"); } return instance; } }

	public bool recorderEnabled;
	public float maxClipLength = 10f;
	public RecordState State { get; private set; }
	public float ClipLength { get; private set; }
	public bool HasClip { get { return ClipLength > 0f; } }

	void Awake() {
		instance = this;
	}

	void Update() {
		if(State == RecordState.RECORDING) ClipLength = Mathf.Min(ClipLength + Time.deltaTime, maxClipLength);
	}

	/// <summary>
	/// Resumes a paused clip; after a stop a new clip begins.
	/// </summary>
	public void StartRecordGIF() {
		if(!recorderEnabled) return;
		if(State == RecordState.STOPPED) ClipLength = 0f;
		State = RecordState.RECORDING;
	}

	public void PauseRecordGIF() {
		if(State == RecordState.RECORDING) State = RecordState.PAUSED;
	}

	public void StopRecordGIF() {
		State = RecordState.STOPPED;
	}

	public void ProcessGIF(Vector3 position) {
		if(!HasClip) {
			Debug.Log("[GifRecordManager] ProcessGIF: no clip recorded");
			return;
		}
		PauseRecordGIF();
		Debug.Log("[GifRecordManager] ProcessGIF: clip of " + ClipLength.ToString("0.0") + " s (encoding its frames needs a renderer)");
		PluginsBinding.Instance.Share(Translator.GetString("ShareTitleInLevelEnd"), Translator.GetString("ShareMessageLevelEnd"), ShareType.END_GAME, position);
	}
}
