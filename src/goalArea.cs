/*
 * Handles the end of a level once the player stands exactly on the goal. It stops the player,
 * saves the level's stars, balloon and score, and unlocks the next level, all in PlayerPrefs. It
 * then plays the animated score screen and reports game-service achievements. The world and
 * overall star and balloon totals change only by each level's improvement, so replaying a level
 * never counts it twice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class goalArea : MonoBehaviour {
	
	/// <summary>
	/// The tagged player's pathfinder, which holds the run's score, multiplier and star count read
	/// at the goal.
	/// </summary>
	private pathfinder player;
	private float totalScore;
	private int totalStars;
	
	public GameObject scoreScreen;
	public Text scoreText;
	public Text percentText;
	public Image starA;
	public Image starB;
	public Image starC;
	public Image imageNewRecord;
	public GameObject balloon;

	private float visibleScore;
	private float percentage;
	public int maxScore;
	private bool newRecord;
	/// <summary>
	/// Level number, taken as the scene index minus 2; levelButton loads scene levelName + 2, so
	/// the two agree.
	/// </summary>
	private int curLvl;

	public AudioClip[] audioClip;
	public ParticleSystem[] particles;

	// Use this for initialization
	void Start () {
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		player = players[0].gameObject.GetComponent<pathfinder>();
		starA.fillAmount = 0f;
		starB.fillAmount = 0f;
		starC.fillAmount = 0f;
		imageNewRecord.fillAmount = 0f;
		balloon.SetActive(false);

		// Scene 3 gives level 1.
		curLvl = Application.loadedLevel - 2;
	}

	// darun yfir enda!. Teljari sindur stigin og comparar vid gomul stig, ef hærri, þá save.
	void OnTriggerStay(Collider other) {
		// The trigger fires every physics step while overlapping, but this branch runs only when
		// the player sits exactly on the goal's position.
		if (other.tag == "Player" && other.transform.position == transform.position) {
			player.transform.position = new Vector3(player.transform.position.x, 0.35f, player.transform.position.z); //Gameapi fix
			player.objectiveCompleted = true;
			// The player is sent walking one unit to the right, which moves it off the exact goal
			// position again.
			player.startWalking(player.transform.position + Vector3.right);


			int curWorld = PlayerPrefs.GetInt("currentWorld",0);
			totalScore = player.score * player.scoreMultipier;
			totalStars = player.stars;


            // Only the improvement over the saved best is added to the totals. For example, a
            // saved 1 star and a new 3 stars add 2 to "worldstar" and "allstar" and store 3.
            if (totalStars >= PlayerPrefs.GetInt("stars" + curLvl, 0)) {
                int worldTstar = PlayerPrefs.GetInt("worldstar" + curWorld, 0);
                PlayerPrefs.SetInt("worldstar" + curWorld, worldTstar + totalStars - PlayerPrefs.GetInt("stars" + curLvl, 0));
                int AllTstar = PlayerPrefs.GetInt("allstar", 0);
                PlayerPrefs.SetInt("allstar", AllTstar + totalStars - PlayerPrefs.GetInt("stars" + curLvl, 0));
                PlayerPrefs.SetInt("stars" + curLvl, totalStars);
            }

			// A score at or above maxScore earns the balloon. Adding 1 minus the saved "complete"
			// flag counts each level's balloon once: the first time adds 1, repeats add 0.
			if (totalScore / maxScore >= 1f) {
                int worldTbloon = PlayerPrefs.GetInt("worldbloon" + curWorld, 0);
                PlayerPrefs.SetInt("worldbloon" + curWorld, worldTbloon + 1 - PlayerPrefs.GetInt("complete" + curLvl, 0));
                int AllTbloon = PlayerPrefs.GetInt("allbloon", 0);
                PlayerPrefs.SetInt("allbloon", AllTbloon + 1 - PlayerPrefs.GetInt("complete" + curLvl, 0));
                PlayerPrefs.SetInt("complete" + curLvl, 1);
			}

			if (totalScore > PlayerPrefs.GetFloat("score" + curLvl,0f))	{
				// It is a new record only when it beats an earlier positive score, so a first
				// clear shows no record stamp.
				if(PlayerPrefs.GetFloat("score" + curLvl,0f) > 0f){
					newRecord = true;
				}
				PlayerPrefs.SetFloat("score" + curLvl,totalScore);
			}

			// The next level unlocks only when this level is the world's furthest unlocked one.
			// The default is the world's first level, curWorld*12+1. For example, clearing level 1
			// of world 0 stores 2.
			if(curLvl == PlayerPrefs.GetInt("levelProgress" + curWorld, curWorld*12+1)) {
				PlayerPrefs.SetInt("levelProgress" + curWorld, curLvl+1);
			} 
			
			StartCoroutine(scoreCounter());
			audio.clip = audioClip[1];
			audio.Play();
			particles[0].enableEmission = false;
			particles[1].enableEmission = false;
		}
	}

	/// <summary>
	/// Runs after the goal is reached. It waits 2.5 s, fills the earned stars, counts the score up,
	/// then shows the balloon and the new-record stamp if they apply. Each loop yields once per
	/// frame.
	/// </summary>
	public IEnumerator scoreCounter () {
		yield return new WaitForSeconds(2.5f);
		scoreScreen.SetActive(true);
		audio.Stop();
		audio.loop = false;
		float starShine = 0f;
		while(starShine < 1f) {
			if(totalStars >= 1){
				starA.fillAmount += 3f * Time.deltaTime;
			}
			if(totalStars >= 2){
				starB.fillAmount += 2f * Time.deltaTime;
			}
			if(totalStars >= 3){
				starC.fillAmount += 1f * Time.deltaTime;
			}
			// The star phase lasts 1/(4 - stars) seconds: 1 s for 3 stars (star C fills at 1 per
			// second), 0.25 s for 0 stars.
			starShine += (4-totalStars)*Time.deltaTime;
			yield return null;
		}

		starAchievement();

		float progress = 0f;
		float timeScale = 0.5f;
		// At a rate of 0.5 per second, the count-up takes about 2 s. The shown percentage is the
		// shown score over maxScore, rounded to a whole percent.
		while( progress < 1f ) {
			progress += timeScale * Time.deltaTime;
			visibleScore = Mathf.Lerp(0f,totalScore,progress);
			visibleScore = Mathf.RoundToInt(visibleScore);
			scoreText.text = visibleScore.ToString();
			percentage = visibleScore / maxScore;
			percentage = Mathf.Round(percentage * 100f);
			percentText.text = percentage + "% of Max";
			yield return null;
		}

		if(totalScore / maxScore >= 1f) {
			balloon.SetActive(true);
			audio.clip = audioClip[2];
			audio.Play();
			balloonAchievement();
			yield return new WaitForSeconds(0.6f);
		}

		if(newRecord){
			audio.clip = audioClip[3];
			audio.Play();
			float bestStamp = 0f;
			// The record stamp fills at 5 per second, so it takes about 0.2 s.
			while(bestStamp < 1f) {
				imageNewRecord.fillAmount += 5f * Time.deltaTime;
				bestStamp += 5f * Time.deltaTime;
				yield return null;
			}
		}
	}

	/// <summary>
	/// Reports the world's star achievement when the world total is exactly 36, and the all-stars
	/// achievement at exactly 180. It works from the totals just saved by OnTriggerStay.
	/// </summary>
	public void starAchievement() {
		int curWorld = PlayerPrefs.GetInt("currentWorld",0);
		if(PlayerPrefs.GetInt("worldstar" + curWorld, 0) == 36) {

			string achievementID = "null";
			switch (curWorld) {
			
			case 0:
				achievementID = "ACHIEVEMENT_ID_WORLD_1_STARS";
				break;
			case 1:
				achievementID = "ACHIEVEMENT_ID_WORLD_2_STARS";
				break;
			case 2:
				achievementID = "ACHIEVEMENT_ID_WORLD_3_STARS";
				break;
			case 3:
				achievementID = "ACHIEVEMENT_ID_WORLD_4_STARS";
				break;
			case 4:
				achievementID = "ACHIEVEMENT_ID_WORLD_5_STARS";
				break;
			}
			Social.ReportProgress(achievementID, 100.0f, (bool success) => {});
		}

		if(PlayerPrefs.GetInt("allstar", 0) == 60 * 3) {
			Social.ReportProgress("ACHIEVEMENT_ID_ALL_STARS", 100.0f, (bool success) => {});
		}
	}

	/// <summary>
	/// The first-balloon achievement is reported on every balloon. The world one is reported when
	/// that world has 12, and the overall one when there are 60.
	/// </summary>
	public void balloonAchievement(){
		int curWorld = PlayerPrefs.GetInt("currentWorld",0);
		
		Social.ReportProgress("ACHIEVEMENT_ID_FIRST_BALLOON", 100.0f, (bool success) => {});
		
		if(PlayerPrefs.GetInt("worldbloon" + curWorld, 0) == 12) {
			
			string achievementID = "null";
			switch (curWorld) {
				
			case 0:
				achievementID = "ACHIEVEMENT_ID_WORLD_1_BALLOONS";
				break;
			case 1:
				achievementID = "ACHIEVEMENT_ID_WORLD_2_BALLOONS";
				break;
			case 2:
				achievementID = "ACHIEVEMENT_ID_WORLD_3_BALLOONS";
				break;
			case 3:
				achievementID = "ACHIEVEMENT_ID_WORLD_4_BALLOONS";
				break;
			case 4:
				achievementID = "ACHIEVEMENT_ID_WORLD_5_BALLOONS";
				break;
			}
			Social.ReportProgress(achievementID, 100.0f, (bool success) => {});
		}
		
		if(PlayerPrefs.GetInt("allbloon", 0) == 60) {
			Social.ReportProgress("ACHIEVEMENT_ID_ALL_BALLOONS", 100.0f, (bool success) => {});
		}
	}
}
