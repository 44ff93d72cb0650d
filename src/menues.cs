/*
 * Menu controller for the main, level-select and options scenes. It saves the sound and music
 * sliders and passes them on, and it resets all progress once three confirmations are ticked.
 */
using UnityEngine;
using UnityEngine.UI;

public class menues : MonoBehaviour {

	public GameObject whiteSpace;
	public Slider sndSlider;
	public RectTransform sndGear;
	public Slider musSlider;
	public RectTransform musGear;
	jukebox jukebox;
	public GameObject resetMenu;
	public Toggle[] toggle;
	public setVolume optionsSounds;

	void Start () {
		// The jukebox may be missing, so every later use checks it first.
		GameObject[] jukeboxes = GameObject.FindGameObjectsWithTag("Jukebox");
		if(jukeboxes.Length > 0) {
			this.jukebox = jukeboxes[0].gameObject.GetComponent<jukebox>();
		}
		
		Screen.sleepTimeout = 0;
		
		// Only scenes that have the sliders load them. The defaults, 1 for sound and 0.5 for
		// music, match those used by jukebox.
		if(sndSlider) {
			sndSlider.value = PlayerPrefs.GetFloat("soundVolume",1f);
			musSlider.value = PlayerPrefs.GetFloat("musicVolume",0.5f);
		}
	}

	void OnLevelWasLoaded (int level) {
		// A whiteSpace object is spawned at the origin on every scene load.
		Instantiate(whiteSpace,Vector3.zero, Quaternion.identity);
	}

	public void mainMenu() {
		Application.LoadLevel(0);
	}

	public void levelSelect() {
		Application.LoadLevel(1);
	}

 	public void options() {
		Application.LoadLevel(2);
	}

	public void SoundSlider(float value){
		// The gear turns from 180° at 0 to 0° at 1; for example, 0.5 gives 90°.
		sndGear.rotation = Quaternion.Euler(0,0,Mathf.Lerp(180f,0f,value));
		PlayerPrefs.SetFloat("soundVolume",value);
		// The value is saved before adjustVolume is called.
		optionsSounds.adjustVolume();
	}

	public void MusicSlider(float value){
		musGear.rotation = Quaternion.Euler(0,0,Mathf.Lerp(180f,0f,value));
		PlayerPrefs.SetFloat("musicVolume",value);
		if(jukebox){
			this.jukebox.adjustVolume(value);
		}
	}

	public void openReset() {
		resetMenu.SetActive(true);
	}

	public void closeReset() {
		toggle[0].isOn = false;
		toggle[1].isOn = false;
		toggle[2].isOn = false;
		resetMenu.SetActive(false);
	}

	public void resetGame() {
		// All three toggles must be on; otherwise nothing happens.
		if(toggle[0].isOn && toggle[1].isOn && toggle[2].isOn){
			PlayerPrefs.DeleteAll();
			if(jukebox) {
				// The persistent jukebox is destroyed along with the wiped prefs before going back
				// to scene 0.
				Destroy(this.jukebox.gameObject,0f);
			}
			Application.LoadLevel(0);
		}
	}

	public void neckboltAchievement() {
		Social.ReportProgress("ACHIEVEMENT_ID_NECKBOLT", 100.0f, (bool success) => {});
	}

	void Update () {
		// Escape returns to the main menu from any scene except the main menu itself.
		if(Input.GetKeyUp(KeyCode.Escape) && Application.loadedLevel != 0) {
			mainMenu();
		}
	}
}
