using UnityEngine;

public class setVolume : MonoBehaviour {

	void Start () {
		adjustVolume();
	}

	// The options' sound slider saves soundVolume; full volume until then.
	public void adjustVolume () {
		audio.volume = PlayerPrefs.GetFloat("soundVolume",1f);
	}
}
