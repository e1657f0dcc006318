using UnityEngine;

/// <summary>
/// Plays the object's legacy Animation clips on real time, since the game runs with
/// Time.timeScale 0 and the engine would not advance them.
/// </summary>
public class NRS_animation : MonoBehaviour {
	
	private Animation anim;
	private AnimationState state;
	private float played;
	private bool playing;
	
	public void PlayAnimation(string clip, WrapMode mode, float speed) {
		anim = GetComponent<Animation>();
		if (state != null) {
			state.enabled = false;
		}
		state = anim[clip];
		played = 0;
		playing = true;
		state.wrapMode = mode;
		state.speed = speed;
		state.time = 0;
		state.weight = 1;
		state.enabled = true;
		anim.Sample();
	}
	
	public void OnAnimationCompleted() {
		playing = false;
		if (state != null) {
			state.time = 0;
		}
		anim = GetComponent<Animation>();
		anim.Sample();
		anim.Stop();
	}
	
	void Update () {
		if (playing) {
			played += modUtilities.modMath.RDT_delta * state.speed;
			float length = state.length;
			if (state.wrapMode == WrapMode.Loop) {
				state.time = Mathf.Repeat(played, length);
			} else if (state.wrapMode == WrapMode.PingPong) {
				state.time = Mathf.PingPong(played, length);
			} else if (played >= length) {
				// Once: hold the last frame.
				state.time = length;
				playing = false;
			} else {
				state.time = played;
			}
			anim.Sample();
		}
	}
}
