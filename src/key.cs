/*
 * Pickup that disappears when the player touches it; a keyBlock watches for that.
 */
using UnityEngine;

public class key : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
		if(other.tag == "Player"){
			Destroy(transform.gameObject);
		}
	}

}
