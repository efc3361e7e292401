/*
 * Init creates the AudioSources lazily: one looped music source, one effects source for one-shots,
 * and one looped source per SoundType on its first looped play. Every public method except
 * StopSound calls Init, so calls made before Awake still work. Clips are cached by name after the
 * first load.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Effects, music, tap notes and looped waiting songs through AudioSources on this object; clips
/// come from Resources "Sounds/<name>", notes from "Sounds/Notes/<number>" (FormScript's numbers,
/// C1 = 1). Int volumes are velocities (0-127). The music and sound switches are saved.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private static SoundManager instance = null;
	public static SoundManager Instance
	{
		get {
			if(instance == null) {
				instance = FindObjectOfType<SoundManager>();
				if(instance == null) {
					Debug.LogError("[ZENMENIX] NIE ZNALAZLEM: SoundManager");
				}
			}
			return instance;
		}
	}

	private AudioSource music;
	private AudioSource effects;
	private Dictionary<SoundType, AudioSource> loops = new Dictionary<SoundType, AudioSource>();
	private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	private bool isMusic;
	private bool isSound;
	private bool isMusicPlaying;

	void Awake	()
	{
		instance = this;
		Init();
	}

	void Init	()
	{
		// A non-null effects source marks Init as done, so only the first call creates sources.
		if(effects != null) {
			return;
		}
		// The default is 1, so music and sound are on when nothing has been saved.
		isMusic = PlayerPrefs.GetInt("MusicOn", 1) == 1;
		isSound = PlayerPrefs.GetInt("SoundOn", 1) == 1;
		music = gameObject.AddComponent<AudioSource>();
		music.clip = GetClip("Music");
		music.loop = true;
		effects = gameObject.AddComponent<AudioSource>();
	}

	AudioClip GetClip	(string name)
	{
		AudioClip clip;
		if(!clips.TryGetValue(name, out clip)) {
			clip = Resources.Load<AudioClip>("Sounds/" + name);
			// A missing resource is cached as null, so Resources.Load runs only once per name.
			clips[name] = clip;
		}
		return clip;
	}

	public void PlaySound	(SoundType type, float volume = 1f)
	{
		Init();
		if(isSound && type != SoundType.None) {
			// The enum name is the resource name: SoundType.Button loads "Sounds/Button".
			effects.PlayOneShot(GetClip(type.ToString()), volume);
		}
	}

	public void PlaySound	(SoundType type, int velocity)
	{
		// Velocity maps linearly to volume: 127 gives 1.0 and 64 gives about 0.5.
		PlaySound(type, velocity / 127f);
	}

	public void PlaySound	(SoundType type, bool loop)
	{
		if(!loop) {
			PlaySound(type);
			return;
		}
		Init();
		if(!isSound || type == SoundType.None) {
			return;
		}
		AudioSource source;
		// Each SoundType reuses its own source, and Play restarts it from the beginning.
		if(!loops.TryGetValue(type, out source)) {
			source = gameObject.AddComponent<AudioSource>();
			source.clip = GetClip(type.ToString());
			source.loop = true;
			loops[type] = source;
		}
		source.Play();
	}

	public void StopSound	(SoundType type)
	{
		AudioSource source;
		if(loops.TryGetValue(type, out source)) {
			source.Stop();
		}
	}

	public void PlayTapSound	(int note, int velocity)
	{
		Init();
		if(isSound) {
			// Note 60 loads the clip at "Sounds/Notes/60".
			effects.PlayOneShot(GetClip("Notes/" + note), velocity / 127f);
		}
	}

	public void PlayMusic	()
	{
		Init();
		// isMusicPlaying keeps a second PlayMusic call from restarting the track.
		if(isMusic && !isMusicPlaying) {
			isMusicPlaying = true;
			music.Play();
		}
	}

	public void StopMusic	()
	{
		Init();
		if(isMusicPlaying) {
			isMusicPlaying = false;
			music.Stop();
		}
	}

	public void SwitchMusicState	()
	{
		Init();
		isMusic = !isMusic;
		PlayerPrefs.SetInt("MusicOn", isMusic ? 1 : 0);
		PlayerPrefs.Save();
		if(isMusic) {
			PlayMusic();
		} else {
			StopMusic();
		}
	}

	public void SwitchSoundState	()
	{
		Init();
		isSound = !isSound;
		PlayerPrefs.SetInt("SoundOn", isSound ? 1 : 0);
		PlayerPrefs.Save();
		// Only looped sources are stopped; one-shots on the effects source keep playing, and
		// switching back on does not restart the loops.
		if(!isSound) {
			foreach(AudioSource source in loops.Values) {
				source.Stop();
			}
		}
	}

	public bool IsSound	()
	{
		Init();
		return isSound;
	}
}
