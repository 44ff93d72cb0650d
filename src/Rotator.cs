using UnityEngine;

public class Rotator : MonoBehaviour {
//rotation speed multiplier
public Vector3 rotationXYZ;

	void Update()
{
	//speen
	transform.Rotate(rotationXYZ * Time.deltaTime);


}

}
