/*
 * Background music player that lives across scenes as a single instance and picks a clip from the
 * loaded scene index.
 */
using UnityEngine;

public class jukebox : MonoBehaviour {
	public AudioClip[] audioClip;

	private static jukebox instance = null;
	public static jukebox Instance {
		get { return instance; }
	}

	void Awake() {
		// Any later copy destroys itself before it can start music, so only the first survives
		// scene loads.
		if (instance != null && instance != this) {
			Destroy(this.gameObject);
			return;
		}else {
			instance = this;
		}
		DontDestroyOnLoad(this.gameObject);
		determineMusic(Application.loadedLevel);
		adjustVolume(PlayerPrefs.GetFloat("musicVolume",0.5f));
	}

	void OnLevelWasLoaded (int level) {
		// A copy that is waiting to be destroyed still gets this callback, so it is made to do
		// nothing.
		if (instance == this) {
			determineMusic(level);
		}
	}

	void determineMusic(int lvl){
		// Scenes 0–2 share clip 0, which starts only if nothing is playing. Every level scene
		// restarts with clip 1.
		if (lvl <= 2) {
			audio.clip = audioClip[0];
			if(!audio.isPlaying) {
				audio.Play();
			}
		} else {
			audio.clip = audioClip[1];
			audio.Play();
		}
	}

	public void adjustVolume(float value){
		audio.volume = value;
	}
}
