/*
 * Barrier that opens once its linked key object has been destroyed.
 */
using UnityEngine;
using System.Collections;

public class keyBlock : MonoBehaviour {

	public GameObject key;
	private bool locked = true;
	private Animator animator;

	void Start () {
		animator = GetComponent<Animator>();
	}

	// Update is called once per frame
	void Update () {
		// A destroyed Unity object compares equal to null. The locked flag makes the unlock start
		// only once.
		if(key == null && locked) {
			locked = false;
			StartCoroutine(unlock());
		}
	}

	/// <summary>
	/// The sound and animation play first, the collider turns off after 0.6 s, and the block is
	/// removed 0.4 s later.
	/// </summary>
	public IEnumerator unlock() {
		audio.Play();
		animator.SetTrigger("unlock");
		yield return new WaitForSeconds(0.6f);
		collider.enabled = false; 
		yield return new WaitForSeconds(0.4f);
		Destroy(transform.gameObject);
	}
}
