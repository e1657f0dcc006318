using UnityEngine;

public class finish : MonoBehaviour {
	
	public float end_y;
	private GameObject player;
	private GameObject maincam;
	private bool finished;
	
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag("player");
		maincam = GameObject.FindGameObjectWithTag("MainCamera");
	}
	
	// Update is called once per frame
	void Update () {
		if (!finished) {
			// Fires once: finished latches so the sound is not restarted every frame below end_y.
			if (player.transform.position.y <= end_y) {
				finished = true;
				audio.Play();
				maincam.audio.Stop();
			}
		}
	}
}
