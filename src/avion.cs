/*
 * Moves the object around a horizontal circle of radius distance, centred on where it started.
 * Each frame it advances an angle and derives its yaw from that same angle.
 */
using UnityEngine;

public class avion : MonoBehaviour {
	
	float angle;
	Vector3 my_origin;
	public float distance=40;
	public float speed=0.5f;
	
	// Use this for initialization
	void Start () {
		my_origin=transform.position;
		angle=Random.Range(-360f,360f);
	}
	
	// Update is called once per frame
	void Update () {

		float avionspeed=speed*modUtilities.modMath.RDT_delta;
		angle=modUtilities.modMath.incangle(angle,avionspeed);
		
		// Sin drives x and Cos drives z, so the one angle traces a circle. Meanwhile y bobs by at
		// most ±0.1 around the starting height.
		float nx=my_origin.x+(Mathf.Sin(angle)*distance);
		float ny=my_origin.y+(Mathf.Sin(angle)/10);
		float nz=my_origin.z+(Mathf.Cos(angle)*distance);
		
		transform.position=new Vector3(nx,ny,nz);
		
		float new_rot=modUtilities.modMath.radians2degrees(angle);
		float final=modUtilities.modMath.incangle(90,new_rot);
		
		transform.rotation= Quaternion.Euler(270,final,0);
		
	}
}
