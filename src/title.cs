using UnityEngine;

public class title : MonoBehaviour {

	Vector3 title_rot;
	Vector3 title_ori;
	float angle;

	// Use this for initialization
	void Start () {
		title_ori=new Vector3(270,180,0);
		title_rot=title_ori;
	}
	
	// Update is called once per frame
	void Update () {
		// Mathf.Sin takes radians, so the sway is at most about ±1 degree on z.
		angle+=2*modUtilities.modMath.RDT_delta;
		if(angle>2*Mathf.PI) {
			angle-=2*Mathf.PI;
		}
		title_rot.z=Mathf.Sin(angle);
		transform.localRotation=Quaternion.Euler(title_rot.x,title_rot.y,title_rot.z);
	}
}
