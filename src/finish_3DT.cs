/*
 * Shows the finish tally on two TextMesh objects, counting the shown values up from zero toward
 * the jumper's plPoints. While init is true, Update copies plPoints into SetPoints each frame.
 * Once the score (x) is positive, start_show lerps player_points_dest toward the target and
 * Actualiza_info writes the same text to both meshes.
 */
using UnityEngine;

public class finish_3DT : MonoBehaviour {
	
	public GameObject Finish3DT2;
	
	private bool init = true;
	private bool start_show;
	private TextMesh T_finish;
	private TextMesh T_finish2;
	private GameObject player;
	
	private Vector4 player_points;
	private Vector4 player_points_dest;
	
	// Use this for initialization
	void Start () {
		T_finish = (TextMesh)GetComponent("TextMesh");
		T_finish2 = (TextMesh)Finish3DT2.GetComponent("TextMesh");
		player = GameObject.FindGameObjectWithTag("player");
	}
	
	// Update is called once per frame
	void Update () {
		if (start_show) {
			init = false;
			player_points_dest = Vector4.Lerp(player_points_dest, player_points, (3f * modUtilities.modMath.RDT_delta));
			// A lerp only approaches its target, so once the score gap is under 5 all four values
			// snap to the final ones and counting stops. For example, a target of 1000 shown at
			// 996 jumps to 1000.
			if ((player_points.x - player_points_dest.x) < 5) {
				player_points_dest = player_points;
				start_show = false;
			}
			Actualiza_info();
		} else if (init) {
			// Runs every frame until the jumper's score is positive, because plPoints may still be
			// zero when this object becomes active.
			SetPoints(player.GetComponent<jumper>().plPoints);
		}
	}
	
	void SetPoints(Vector4 pl_points) {
		player_points_dest = Vector4.zero;
		player_points = pl_points;
		Actualiza_info();
		if (pl_points.x > 0) {
			start_show = true;
		}
	}
	
	void Actualiza_info() {
		string tmp = "\nscore: " + modUtilities.modMath.string_add_zero(((int)player_points_dest.x).ToString("0"),7);
		tmp += "\n\nRings: " + ((int)player_points_dest.y).ToString("0");
		tmp += "\nTricks: " + ((int)player_points_dest.z).ToString("0");
		tmp += "\nErrors: -" + ((int)player_points_dest.w).ToString("0");
		T_finish.text = tmp;
		T_finish2.text = tmp;
	}
}
