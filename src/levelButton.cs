/*
 * Level-select button that shows its number, stars and completion flag from PlayerPrefs. It is
 * clickable only up to the current world's saved progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class levelButton : MonoBehaviour {

	public int levelName;
	public Text lvlName;
	public GameObject StarA;
	public GameObject StarB;
	public GameObject StarC;
	public GameObject Flag;
	private Button button;
	private int stars;
	private int complete;
	private int levelProgress;
	private int currentWorld;

	// Use this for initialization
	void Start () {
		lvlName.text = levelName.ToString();
		
		currentWorld = PlayerPrefs.GetInt("currentWorld",0);
		// With no saved progress, only the world's first level (curWorld*12+1) is unlocked.
		levelProgress = PlayerPrefs.GetInt("levelProgress"+currentWorld,currentWorld*12+1);
		button = GetComponent<Button>();
		
		if (levelName > levelProgress)
		{
			button.interactable = false;
		} else {
			button.interactable = true;
		}
		
		stars = PlayerPrefs.GetInt("stars" + levelName,0);
		if (stars >= 1){
			StarA.SetActive(true);
		}
		if (stars >= 2){
			StarB.SetActive(true);
		}
		if (stars >= 3){
			StarC.SetActive(true);
		}
		
		complete = PlayerPrefs.GetInt("complete" + levelName,0);
		if (complete == 1){
			Flag.SetActive(true);
		}
		transform.localScale = new Vector3(1f,1f,1f);
	}
	
	public void gotoLevel(){
		// Level n is scene n + 2. The guard ignores numbers below 1 and scenes that do not exist.
		if(levelName + 2 < Application.levelCount && levelName > 0) {
			Application.LoadLevel(levelName + 2);
		}
	}
}
