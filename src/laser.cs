/*
 * Laser beam that stretches each frame to the first obstacle and respawns the player when the
 * player crosses it.
 */
using UnityEngine;

public class laser : MonoBehaviour {

	private float length;
	private pathfinder player;
	private Vector3 focusPoint;

	// Use this for initialization
	void Start () {
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		player = players[0].gameObject.GetComponent<pathfinder>();
	}
	
	// Update is called once per frame
	void Update () {
			// Casts start half a unit behind the transform, so the visible length is the hit
			// distance minus 0.5.
			focusPoint = transform.position - transform.forward*0.5f;
		 	
			int mask = (1 << LayerMask.NameToLayer("PickupLayer"));
			mask = ~mask;
		
			RaycastHit hit;
			if (Physics.Raycast(focusPoint, transform.forward, out hit,10f ,mask)) {
				this.length = hit.distance;
	 		}else {
				// With nothing within 10 units, the length is 0.51, which gives a z-scale of 0.01.
				this.length = 0.51f;	
			}
			transform.localScale = new Vector3(1f, 1f, this.length - 0.5f);
		
			// The inverted mask sees only PickupLayer objects, so the player is found only if its
			// collider is on that layer and within the beam's length.
			if (Physics.Raycast(focusPoint, transform.forward, out hit, this.length, ~mask)) {
				if (hit.transform.tag == "Player"){
					
					player.Respawn();
					
					Social.ReportProgress("ACHIEVEMENT_ID_LASER_DEATH", 100.0f, (bool success) => {});
					GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_ID_LASER_DEATHS", 1, (bool success) => {});
				}
	 		}

	}
}
