/*
 * Box the player pushes with a swipe. A drag picks a grid axis, and the box slides until something
 * is ahead, then snaps to whole units. It can throw a carried item, and it kills the player on
 * contact. Short taps make it hop instead. The player's boxpushing field lets only one box be
 * swiped at a time.
 */
using UnityEngine;
using System.Collections;

public class movableBox : MonoBehaviour {

	public float moveSpeed;
	/// <summary>
	/// True from a touch starting on this box until the swipe is resolved.
	/// </summary>
	private bool alive;
	private bool moving;
	private Vector2 lastMouse;
	private Vector2 currentMouse;
	private Vector3 direction;

	private pathfinder player;
	public AudioClip[] audioClip;
	public GameObject item;
	private Vector3 startPosition;

	private Transform shadow;
	
	// Use this for initialization
	void Start () {
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		player = players[0].gameObject.GetComponent<pathfinder>();
		startPosition = transform.position;

		foreach(Transform child in transform) {
			if(child.tag == "blobshadow") {
				shadow = child;
			}
		}
	}

	void OnMouseDown() {
		// A swipe can start only when no box is being pushed, the level is not finished and the
		// game is not paused.
		if(!alive && !moving && !player.objectiveCompleted && !player.paused && player.boxpushing == null) {
			alive = true;
			lastMouse = Input.mousePosition;
		}
	}
	
	void Update () {
		if(alive) {
			// The swipe ends on release, or once the pointer has moved more than 128 pixels.
			if(Input.GetMouseButtonUp(0) || (Vector2.Distance(Input.mousePosition,lastMouse) > (128))) {
				currentMouse = Input.mousePosition;
				alive = false;
				player.boxpushing = this.gameObject;
				
				if (Vector2.Distance(currentMouse, lastMouse) > 5) {
					// Screen x maps to world x and screen y to world z. The weaker axis is zeroed
					// and the result rounded. For example, a drag of (30, 10) normalizes to about
					// (0.95, 0, 0.32) and becomes (1, 0, 0).
					direction = Vector3.Normalize( new Vector3(currentMouse.x,0f,currentMouse.y) - new Vector3(lastMouse.x,0f,lastMouse.y));
					if(Mathf.Abs(direction.x) > Mathf.Abs(direction.z)) {
						direction.z = 0;
					} else {
						direction.x = 0;
					}
					direction = new Vector3(Mathf.Round(direction.x),0f,Mathf.Round(direction.z));
					moving = true;

					// A push that can actually move costs one multiplier step, but the multiplier
					// never drops below 1.
					if(player.scoreMultipier > 1 && checkForward()){
						player.scoreMultipier--;
						player.UpdateScore();
					}
					checkAchievements();
					
					PlaySound(0);
				} else {StartCoroutine(jump());}
			}
		}
		if(moving){
			if(checkForward()) {
				transform.Translate(direction * moveSpeed * Time.deltaTime,Space.World);
			} else {
				alive = false;
				moving = false;
				
				player.boxpushing = null;
				SnapToGrid();
				
				PlaySound(1);
				// The item is thrown only if the box has left its starting cell.
				if(item && transform.position != startPosition) {
					StartCoroutine(throwItem(direction));
				}
			}
		}
		// A tap or a finished slide hands boxpushing back.
		if(!moving && player.boxpushing == this.gameObject) {
			player.boxpushing = null;
		}
	}
	
	private void SnapToGrid () {
		Vector3 targetPos = transform.position;
		targetPos.x = Mathf.Round(targetPos.x);
		targetPos.y = Mathf.Round(targetPos.y);
		targetPos.z = Mathf.Round(targetPos.z);
		transform.position = targetPos;
	}
	
	private bool checkForward() {
		int mask = (1 << LayerMask.NameToLayer("PickupLayer"));
		mask = ~mask;
		
		RaycastHit hit;
        if (!Physics.Linecast (transform.position + (Vector3.up *0.2f), transform.position + (direction *  0.55f) + (Vector3.up *0.2f), out hit, mask)) {
            return true;
        }
		return false;
	}

	void OnTriggerEnter(Collider other) {
		if(other.tag == "Player"){
			player.Respawn();
			deathAchievements();
		}
	}

	void PlaySound(int clip){
		audio.clip = audioClip[clip];
		audio.Play();
	}

	/// <summary>
	/// The item is unparented, carried 2 units along the push over about 1/6 s, then dropped 1 unit
	/// over about 1/12 s. Clearing item afterwards means it is thrown only once.
	/// </summary>
	public IEnumerator throwItem (Vector3 dir) {
		PlaySound(2);
		item.transform.parent = null;
		float progress = 0f;
		float progress_b = 0f;
		float timeScale = 6f;
		Vector3 origin = item.transform.position;
		while( progress < 1f ) {
			progress += timeScale * Time.deltaTime;
			if(item) {
				item.transform.position = Vector3.Lerp(origin,origin + (dir * 2f),progress);
			}
			yield return null;
		}
		while( progress_b < 1f ) {
			progress_b += timeScale * Time.deltaTime * 2;
			if(item) {
				item.transform.position = Vector3.Lerp(origin + (dir * 2f),origin + (dir * 2f) - Vector3.up,progress_b);
			}
			yield return null;
		}
		item = null;
	}

	void checkAchievements() {
		if(checkForward()) {
			GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_BOX_PUSHES_1", 1, (bool success) => {});
			GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_BOX_PUSHES_2", 1, (bool success) => {});
			GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_BOX_PUSHES_3", 1, (bool success) => {});
		}
	}

	void deathAchievements() {
		Social.ReportProgress("ACHIEVEMENT_ID_BOX_DEATH", 100.0f, (bool success) => {});
		GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_BOX_DEATHS_1", 1, (bool success) => {});
		GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_BOX_DEATHS_2", 1, (bool success) => {});
	}

	/// <summary>
	/// The box rises 0.2 units and falls back, each way in about 1/16 s. Its blob shadow stays at
	/// the ground, so Start must have found a child tagged "blobshadow".
	/// </summary>
	public IEnumerator jump (){
		float progress = 0f;
		float timeScale = 16f;
		Vector3 origin = transform.position;
		while( progress < 1f ) {
			progress += timeScale * Time.deltaTime;
			transform.position = Vector3.Lerp(origin,origin + Vector3.up *0.2f,progress);
			shadow.position = origin + Vector3.up *0.01f;
			yield return null;
		}
		while( progress > 0f ) {
			progress -= timeScale * Time.deltaTime;
			transform.position = Vector3.Lerp(origin,origin + Vector3.up *0.2f,progress);
			shadow.position = origin + Vector3.up *0.01f;
			yield return null;
		}
	}
}
