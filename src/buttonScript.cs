/*
 * Sets the activated flag when something enters this trigger, showing the glow object and moving
 * the mesh texture's horizontal offset to 0.5. Leaving resets all three.
 */
using UnityEngine;

public class buttonScript : MonoBehaviour {
public bool activated;
public GameObject glow;
public GameObject mesh;
	// Use this for initialization
	void Start () {
		activated = false;
	}

	
	void OnTriggerEnter(){
		activated = true;
		glow.SetActive(true);
		mesh.renderer.material.SetTextureOffset("_MainTex",new Vector2(0.5f,0.0f));
	}
	void OnTriggerExit(){
		activated = false;
		glow.SetActive(false);
		mesh.renderer.material.SetTextureOffset("_MainTex", new Vector2(0.0f,0.0f));
	}
}
