/*
 * Places and aims this object's camera around the object tagged "player", and fades out to scene 1
 * when asked. Each Update picks one of three framings by back_pressed, which jumper writes here
 * from menu_pause and menu_finish: 0 follows behind and above, 1 is a fixed side offset, and any
 * other value is a front view. Setting back_to_menu switches Update to calling FADE_IN, and loads
 * scene 1 once FADE_FINISH reads false.
 */
using UnityEngine;

public class camera_player : MonoBehaviour {
	
	public int back_pressed;
	public GUITexture fade;
	public bool back_to_menu;
	
	private GameObject player;
	private Vector3 cam_pos;
	private Vector3 nextPosition;
	private float moveSpeed;
	private float mydelta;
	private float DIST_PLY;
	/// <summary>
	/// Target camera height above the player. DIST_PLY eases toward it, so when jumper's state 6
	/// raises it to 10 the camera climbs gradually.
	/// </summary>
	public float DIST_Y_PLAYER = 4f;
	
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag("player");
		cam_pos = player.transform.position;
		nextPosition = player.transform.position;
		moveSpeed = 2.5f;
		modUtilities.modMath.FADE_CONFIG(fade, true);
		DIST_PLY = DIST_Y_PLAYER;
	}
	
	// Update is called once per frame
	void Update () {
		mydelta = modUtilities.modMath.RDT_delta;
		if (back_to_menu) {
			modUtilities.modMath.FADE_IN();
			if (!modUtilities.modMath.FADE_FINISH) {
				Application.LoadLevel(1);
			}
		} else {
			modUtilities.modMath.FADE_OUT();
			if (back_pressed == 0) {
				cam_pos.x = Mathf.Lerp(cam_pos.x, player.transform.position.x, mydelta * moveSpeed);
				DIST_PLY = Mathf.Lerp(DIST_PLY, DIST_Y_PLAYER, mydelta * 1f);
				cam_pos.y = player.transform.position.y + DIST_PLY;
				cam_pos.z = player.transform.position.z - 0.05f;
				transform.position = cam_pos;
				
				nextPosition = Vector3.Lerp(nextPosition, player.transform.position, mydelta * moveSpeed);
				nextPosition.z = player.transform.position.z;
				transform.LookAt(nextPosition);
			} else if (back_pressed == 1) {
				// In the pause and finish framings the offset is recomputed from the player each
				// frame, and only the camera position is eased toward it.
				cam_pos = player.transform.position + new Vector3(2.1f, 1.5f, -2.25f);
				nextPosition = player.transform.position;
				transform.position = Vector3.Lerp(transform.position, cam_pos, mydelta * moveSpeed);
				transform.LookAt(nextPosition);
			} else {
				cam_pos = player.transform.position + new Vector3(-1.5f, -0.25f, 3.5f);
				nextPosition = player.transform.position + new Vector3(0.8f, -0.25f, 0.75f);
				transform.position = Vector3.Lerp(transform.position, cam_pos, mydelta * moveSpeed);
				transform.LookAt(nextPosition);
			}
		}
	}
}
