using UnityEngine;

public class helice : MonoBehaviour {

	Vector3 rotationlocal;

	public float helix_speed;

	// Use this for initialization
	void Start () {
		rotationlocal=transform.localRotation.eulerAngles;
		if(helix_speed==0) {
			// Zero in the inspector falls back to 1800 per second.
			helix_speed=1800;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		rotationlocal.y=modUtilities.modMath.incangle(rotationlocal.y,helix_speed*modUtilities.modMath.RDT_delta);
		
		transform.localRotation=Quaternion.Euler(rotationlocal.x,rotationlocal.y,rotationlocal.z);
	}
}
