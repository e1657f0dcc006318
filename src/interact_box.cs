/*
 * Runs one ring object: it stays hidden until the player draws near on the y axis, spins while
 * shown, and on first contact plays its sound, passes points to the player's jumper component,
 * then swells and deactivates. IA_STATE goes 0 waiting, 1 collected, 2 gone.
 */
using UnityEngine;
using modUtilities;

public class interact_box : MonoBehaviour {
	
	public float helix_speed=100f;
	public float vision_distance=100f;
	public float destroy_distance=10f;
	public float width=1f;
	public float height=0.45f;
	public bool  giro_en_y=true;

	public int points=100;
	public Vector3 rotationlocal;
	private GameObject player;

	private Vector3 ringosize;
	private float ring_size;
	private int IA_STATE;
	private Renderer mesh;
	
	private float size_speed=4.0f;

	// Use this for initialization
	void Start () {
		
		player=GameObject.FindGameObjectWithTag("player");
		IA_STATE=0;
		ring_size=1.0f;
		ringosize=transform.localScale;
		mesh=GetComponentInChildren<Renderer>();
		mesh.enabled=false;
		// Negated so the check in Update means the ring is no more than 100 units below the player
		// with the default value.
		vision_distance*=-1f;
	
	}
	
	// Update is called once per frame
	void Update () {
	
		float RDT_delta=modMath.RDT_delta;
		float distance_y=transform.position.y-player.transform.position.y;
		
		if	(IA_STATE<2 && distance_y>vision_distance)
		{
			// With defaults, a ring over 10 units above the player is hidden, and over 30 units
			// above it is deactivated.
			if	(distance_y>destroy_distance) {
				mesh.enabled=false;

				if	(distance_y>destroy_distance*3f){
					DestroyMe();
				}
			}
			else
			{
				mesh.enabled=true;
				if    (giro_en_y){
					rotationlocal.y =modMath.incangle(rotationlocal.y,(helix_speed*RDT_delta));
				}
				else
				{
					rotationlocal.z =modMath. incangle(rotationlocal.z,(helix_speed*RDT_delta));
				}       
				transform.rotation = Quaternion.Euler(rotationlocal.x,rotationlocal.y,rotationlocal.z);
			
				if(IA_STATE==0){
					if	(modMath.collision2player (transform.position,player.transform.position,width,height)) {
					
						audio.Play ();
						IA_STATE=1;
						player.GetComponent<jumper>().jumper_ring (points,giro_en_y);
					}
				}
				else
				{
					// Growth starts at 1 and ends at 3, so the scale peaks just under three times
					// the starting scale.
					ring_size+=size_speed*RDT_delta;
					if	(ring_size>=3.0f){
						DestroyMe();
					}
					else
					{
						transform.localScale = (ringosize*ring_size);
					}
				}
		
			}
		}
	}
	
	private void DestroyMe(){
		// State 2 makes Update skip all its work even if the object is reactivated.
		IA_STATE=2;
		gameObject.SetActive(false);
	}
	
	
}
