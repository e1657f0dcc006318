/*
 * Keeps an obstacle hidden until the player's height comes within a window around it. On contact
 * it plays its sound and passes a push-out point to the player's jumper_impact. The player is
 * found by the "player" tag, falling back to the main camera.
 */
using UnityEngine;

public class flags : MonoBehaviour {

	public float scrollSpeed;
	public float width=1;
	public float vision_distance=-100;
	public float destroy_distance=6;

	Renderer mesh;
	GameObject player;

	// Use this for initialization
	void Start () {
		// Integer Random.Range excludes its upper bound, so an unset speed becomes 0 or 0.25. It
		// is applied once as a fixed texture offset.
		if(scrollSpeed==0) {
			scrollSpeed=0.25f*Random.Range(0,2);
		}
		
		mesh=GetComponentInChildren<Renderer>();
		mesh.material.SetTextureOffset ("_MainTex", new Vector2(scrollSpeed, 0));
		
		mesh.enabled=false;
		player = GameObject.FindGameObjectWithTag("player");
		if(player==null) {
			player = GameObject.FindGameObjectWithTag("MainCamera");
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The mesh shows only while this height gap lies above vision_distance and at or below
		// destroy_distance (defaults -100 and 6).
		float distz=transform.position.y-player.transform.position.y;
		
		if (distz>vision_distance) {
			if (distz>destroy_distance) {
				mesh.enabled=false;
			} else {
				
				mesh.enabled=true;
				if(modUtilities.modMath.collision2player(transform.position, player.transform.position, width, 7.50f/2f)) {
					if(!audio.isPlaying) {
						audio.Play();
					}
					float angle=modUtilities.modMath.angle2points(transform.position, player.transform.position);
					// The push-out point is one width from this object's centre, along the angle
					// returned by angle2points, at the player's own height.
					float nx=transform.position.x+(Mathf.Cos(angle)*width);
					float nz=transform.position.z+(Mathf.Sin(angle)*width);
					
					player.GetComponent<jumper>().jumper_impact(100,new Vector3(nx,player.transform.position.y,nz));
				}
			}
		}
	}
}
