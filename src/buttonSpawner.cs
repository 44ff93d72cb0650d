/*
 * Builds a level-select screen one world at a time. nextWorld clears this object's children,
 * spawns one numbered levelButton per level and saves the chosen world in PlayerPrefs.
 * checkNextWorld then either enables the next arrow or shows a padlock with the star cost.
 * unlockWorld checks that cost against the saved star total.
 */
using UnityEngine;
using UnityEngine.UI;

public class buttonSpawner : MonoBehaviour {
public int numberOfLevels;
public int numberOfWorlds;
public levelButton button;
int currentWorld = 0;
public Button prevButton;
public Button nextButton;
public string[] worldNames;
public Text currentWorldName;
int collectedStars;
public Text starCounter;
public GameObject padlock;
int starsToUnlock;
public AudioClip[] sounds;
public GameObject whiteSpace;

void Start () {
	Instantiate(whiteSpace, Vector3.zero, Quaternion.identity);
	currentWorld = PlayerPrefs.GetInt ("currentWorld", 0);
	nextWorld(0);


	collectedStars = PlayerPrefs.GetInt ("allstar", 0);
	// Worlds are numbered from 0, hence the +1. For example, 12 levels and worlds 0 to 4 give
	// 12*5*3 = 180 possible stars.
	starCounter.text = collectedStars + "/" +  (numberOfLevels * (numberOfWorlds+1) * 3);
	checkNextWorld();
}

void Update(){
	if (Input.GetKeyUp (KeyCode.Escape)) {
		mainMenu();
		}

	//SKIP STAR COLLECTION
	if (Input.GetKeyUp (KeyCode.S)) {

		collectedStars = 180;
		starCounter.text = collectedStars + "/" +  (numberOfLevels * (numberOfWorlds+1) * 3);

		PlayerPrefs.SetInt("levelProgress"+ 0, 12);
		nextWorld(0);
	}
}
void spawnButtons(int firstLevel){
	for (int i = firstLevel; i < firstLevel+numberOfLevels; i++){
levelButton go =	Instantiate (button,Vector3.zero,Quaternion.identity) as levelButton;
		go.levelName = i;
		go.transform.SetParent(transform);	
	}
}
public void nextWorld(int dir){
	// Valid worlds run from 0 to numberOfWorlds inclusive, and a step outside that range does
	// nothing. A dir of 0 rebuilds the current world without a sound.
	if ((currentWorld + dir >= 0) && (currentWorld + dir <= numberOfWorlds))
	{
		if(dir != 0){PlaySound (0);}
		int childs = transform.childCount;
		for (int i = childs - 1; i > -1; i--)
		{
			Destroy(transform.GetChild(i).gameObject);
		}

		currentWorld+=dir;
		PlayerPrefs.SetInt("currentWorld",currentWorld);
		// Level numbers start at 1, so with 12 levels, world 1 spawns levels 13 to 24.
		spawnButtons(currentWorld*numberOfLevels + 1);

		if (currentWorld < worldNames.Length && currentWorld >= 0)
		{
			currentWorldName.text = worldNames[currentWorld];

		}
		if (currentWorld == 0)
		{
			prevButton.interactable = false;
		}
		else
		{
			prevButton.interactable = true;
		}

		checkNextWorld();
	}



}

public void unlockWorld()
{
	if (collectedStars >= starsToUnlock)
	{
		// The key is joined as text, so world 0 writes "worldUnlocked01". checkNextWorld reads the
		// same form.
		PlayerPrefs.SetInt("worldUnlocked" + currentWorld + 1, 1);
		checkNextWorld();
		PlaySound(2);
	}
	else
	{
		PlaySound(1);
	}
}

void checkNextWorld()
{

	// The cost grows by 30 per world: 20 stars to leave world 0 and 50 to leave world 1.
	starsToUnlock = ((1 + currentWorld) * 30 - 10);

	if (currentWorld != numberOfWorlds)
	{
		if (PlayerPrefs.GetInt("worldUnlocked" + currentWorld + 1, 0) == 0)
		{
			nextButton.interactable = false;
			padlock.SetActive(true);
			padlock.GetComponentInChildren<Text>().text = starsToUnlock.ToString() ;
		}

		else
		{
			nextButton.interactable = true;
			padlock.SetActive(false);
		}
	}
	else
	{
		nextButton.interactable = false;
		padlock.SetActive(false);
	}
}
public void mainMenu(){
	Application.LoadLevel(0);
}


	public void PlaySound(int clip) {
		if (sounds[clip])
		{
			audio.clip = sounds[clip];
			audio.Play();
		}
	}
}
