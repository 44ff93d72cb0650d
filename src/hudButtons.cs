/*
 * In-level HUD. It handles pause and resume, with Escape as a toggle, restart, return to the level
 * menu, and moving on to the next level. On a world's last level it locks the next-level button
 * until that world's unlock pref is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class hudButtons : MonoBehaviour {

	private int curWorld;
	public Button nextLevelButton;
	public Sprite lockedButton;
	private bool nextWorldLocked;
	private int curLvl;

	private pathfinder player;
	public GameObject pausescreen;

	// Use this for initialization
	void Start () {
		curWorld = PlayerPrefs.GetInt("currentWorld",0);
		curLvl = Application.loadedLevel - 2;
		// A level that is a multiple of 12 for the current world (for example 12 in world 0) is
		// the world's last one.
		if(curLvl == (curWorld + 1) * 12 && PlayerPrefs.GetInt("worldUnlocked" + curWorld + 1, 0) == 0){
			nextLevelButton.image.overrideSprite = lockedButton;
			nextWorldLocked = true;
		}
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		player = players[0].gameObject.GetComponent<pathfinder>();
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyUp(KeyCode.Escape)){
			if(!player.paused){
				pause();
			}else{
				resume();
			}
		}
	}

	public void ResetLevel () {
		Application.LoadLevel(Application.loadedLevel);
	}

	public void gotoMenu () {
		Application.LoadLevel(1);
	}

	public void pause() {
		pausescreen.SetActive (true);
		player.paused = true;
		audio.Play();	
	}
	
	public void resume () {
		pausescreen.SetActive (false);
		player.paused = false;
		audio.Play();	
	}

	public void nextLevel () {
		// It falls back to the menu when there is no further scene or the next world is locked.
		if(Application.loadedLevel + 1 < Application.levelCount && !nextWorldLocked) {
			Application.LoadLevel(Application.loadedLevel + 1);
			// Leaving a world's last level makes the next world current. The method keeps running
			// after LoadLevel, so this write still happens.
			if(curLvl == (curWorld + 1) * 12) {
				PlayerPrefs.SetInt("currentWorld", curWorld + 1);
			}
		} else {
			gotoMenu();
		}
	}
	
}
