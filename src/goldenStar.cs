/*
 * Star pickup that raises the player's star count, adds a score worth more for each later star,
 * plays an effect and removes itself.
 */
using UnityEngine;

public class goldenStar : MonoBehaviour {

	private pathfinder player;
	public int scoreValue;
	public GameObject FX;
	public AudioClip[] audioClip;
	
	// Use this for initialization
	void Start () {
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		player = players[0].gameObject.GetComponent<pathfinder>();
	}

	void OnTriggerEnter(Collider other) {
		if(other.tag == "Player"){
			player.stars ++;
			// The count goes up first, so the nth star gives scoreValue × n: for example 10, then
			// 20, then 30.
			player.scoreDepth += scoreValue * player.stars;
			player.UpdateScore();
			GameObject spawn = Instantiate(FX, transform.position, transform.rotation) as GameObject;
			// One clip per star in pickup order, so audioClip needs at least as many entries as
			// there are stars.
			spawn.audio.clip = audioClip[player.stars - 1];
			spawn.audio.Play();
			Destroy(transform.gameObject);
		}
	}
}
