/*
 * Score pickup that adds a flat scoreValue, with no star multiplier, and removes itself when the
 * player enters it.
 */
using UnityEngine;

public class invisibleCoin : MonoBehaviour {

	private pathfinder player;
	public int scoreValue;

	// Use this for initialization
	void Start () {
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		player = players[0].gameObject.GetComponent<pathfinder>();
	}

	void OnTriggerEnter(Collider other) {
		if(other.tag == "Player"){
			player.scoreDepth += scoreValue;
			player.UpdateScore();
			Destroy(transform.gameObject);
		}
	}

	/// <summary>
	/// Draws the pickup's 0.4-radius outline in the editor's scene view.
	/// </summary>
	void OnDrawGizmos() {
		Gizmos.DrawWireSphere(transform.position, 0.4f);
	}
}
