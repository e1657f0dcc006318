/*
 * Simulates a falling player. Each Update turns tilt or mouse input into horizontal moves of pl_p
 * within ±stage_limit, lowers pl_p.y by gravity scaled by the current trick, and eases the model
 * toward rotation pl_r. Tricks form a state machine in IA_trick_state: jumper_trick enters a state
 * and awards points, jumper_trick_control advances it each frame until its time runs out, and
 * jumper_endtrick returns it to 0. Other objects call jumper_ring, jumper_impact and
 * jumper_forcetrick. back_pressed picks play (0), pause (1) or finished (2) and is copied to
 * camera_player. OnGUI draws the HUD and menus.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class jumper : MonoBehaviour
{
	/// <summary>
	/// puntos is the running total. The other three split it by source and are recombined with
	/// finish_multy when state 6 begins.
	/// </summary>
	private int puntos = 0;
	private int puntos_anillos = 0;
	private int puntos_errores = 0;
	private int puntos_tricks = 0;
	/// <summary>
	/// Written only by menu_finish as (puntos, rings, tricks, errors), for finish_3DT to read.
	/// </summary>
	public Vector4 plPoints;
	public GameObject prefabLogo;
	
	public int ST_INDEX;
	public string ST_NAME;
	public float start_altura;
	public float control_speed;
	public float gravity_speed;
	public float stage_limit;
	public int back_pressed;
	public GUIStyle icon_pause;
	public GUIStyle icon_continue;
	public GUIStyle icon_exit;
	public AudioClip[] jumper_sounds;
	public GameObject PARACHUTE;
	
	private GameObject player;
	private Vector3 pl_p;
	private Vector3 pl_r;
	private string puntos_tx = string.Empty;
	/// <summary>
	/// Score currently displayed. OnGUI steps it toward puntos so changes count visibly.
	/// </summary>
	private float puntos_mem = 0;
	private TextMesh T_altura;
	private TextMesh T_score;
	private Color T_score_basecolor;
	private GameObject FINISH_3DT;
	
	private Vector2 fingerPos;
	private Vector2 fingerPos_mem;
	
	/// <summary>
	/// 0 means no trick; 1–3 are started by input, 4 and 5 by jumper_impact or jumper_forcetrick,
	/// and 6 by reaching the altitude near the end.
	/// </summary>
	public int IA_trick_state = 0;
	private float IA_trick_time = 0f;
	private Vector3 trick_rotation;
	private bool trick_force_end;
	/// <summary>
	/// trick_speed_up scales the gravity step and trick_move_speed scales tilt movement. A negative
	/// speed_up (state 5) makes the player rise. jumper_endtrick resets both to 1.
	/// </summary>
	private float trick_speed_up = 1f;
	private float trick_move_speed = 1f;
	
	protected Animator animator;
	private bool BACK_TO_MENU = false;
	
	private float mydelta;
	private GameObject tmplogo;
	private modUtilities.modWIN POPUP;

	// Use this for initialization
	void Start()
	{
		// Update steps with modMath.RealDeltaTime instead of Time.deltaTime, so movement still
		// runs with timeScale at 0.
		Time.timeScale = 0f;
		tmplogo = GameObject.Find("UnityLogo");
		// Reuses the object named "UnityLogo" if it exists; otherwise it instantiates the prefab
		// and renames it, so GameObject.Find matches it next time.
		if (!tmplogo) {
			tmplogo = (GameObject) Instantiate(prefabLogo, new Vector3(0.1f, 0.875f, -1f), Quaternion.identity);
		}
		tmplogo.name = "UnityLogo";
		tmplogo.GetComponent<start_LogIn>().UpdatePlayerVisualEquipment();
		if (!tmplogo.GetComponent<start_LogIn>().profile_data.tutorial_completed) {
			// Gravity is 0 in the tutorial (see Update), so the player holds this raised height.
			// The +25 also raises the ceiling Update clamps to.
			start_altura += 25f;
			pl_p.y = start_altura;
		}
		PARACHUTE.SetActive(false);
		FINISH_3DT = GameObject.Find("3DT_finish");
		// Found before being deactivated, because GameObject.Find skips inactive objects.
		// menu_finish reactivates it through this reference.
		FINISH_3DT.SetActive(false);
		player = GameObject.FindGameObjectWithTag("jumper_model");
		pl_p = new Vector3(0, start_altura, 0);
		transform.position = pl_p;
		pl_r = Vector3.zero;
		back_pressed = 0;
		fingerPos = Vector2.zero;
		fingerPos_mem = fingerPos;
		IA_trick_state = 0;
		IA_trick_time = 0f;	
		animator = player.GetComponent<Animator>();
		
		T_altura = (TextMesh) GameObject.Find("3DT_altura").GetComponent("TextMesh");
		T_score = (TextMesh) GameObject.Find("3DT_score").GetComponent("TextMesh");
		// Starting score is trick_add[0] × trick_multy[0], counted as trick points too.
		puntos = SetTrickPoints(0, 0);
		puntos_tricks = puntos;
		// Kept so OnGUI can restore the colour after showing a decrease in red.
		T_score_basecolor = T_score.color;
		
	}
	
	void OnGUI()
	{
		if (!BACK_TO_MENU && modUtilities.modMath.FADE_FINISH) {
			if (back_pressed == 0) {
				if (puntos_mem != puntos) {
					// The display rises by 180 × mydelta per call and falls twice as fast; with
					// mydelta 0.02 it rises 3.6 per call.
					float fade = mydelta * 180f;
					if (puntos < 0) {
						puntos = 0;
					}
					if (puntos_mem < puntos) {
						puntos_mem += fade;
						if (puntos_mem > puntos){
							puntos_mem = puntos;
							T_score.color = T_score_basecolor;
						}
					} else {
						T_score.color = Color.red;
						puntos_mem -= (fade * 2);
						if (puntos_mem <= puntos) {
							puntos_mem = puntos;
							T_score.color = T_score_basecolor;
						}
					}
					puntos_tx = ((int) puntos_mem).ToString();
					T_score.text = "score: " + modUtilities.modMath.string_add_zero(puntos_tx, 7);
				}
				// The cast happens before the multiply. For example, y 14.7 becomes 14, then 140,
				// which is under 150 and shows red.
				int altura = (int) pl_p.y * 10;
				string alturatmp = altura.ToString();
				if (altura < 150) {
					T_altura.color = Color.red;
				} else if (altura < 300) {
					T_altura.color = Color.yellow;
				}
				T_altura.text = modUtilities.modMath.string_add_zero(alturatmp, 4) + "m";
                
				// Pausing is unavailable once state 6 starts.
				if (IA_trick_state != 6) {
					if ( 
					modUtilities.modMath.isDeviceBackPress() 
					|| GUI.Button(new Rect (10f,10f,32,32),"",icon_pause) ) {
						menu_pause(1);
					}
				}
			} else if (back_pressed == 1) {
				tmplogo.GetComponent<start_LogIn>().draw_profile_info(true, ST_NAME);
				
				// While a popup exists, its result goes to show_window and the continue and exit
				// buttons are not drawn.
				if (POPUP != null) {
					show_window(POPUP.drawWIN());
				} else if (modUtilities.modMath.isDeviceBackPress() || GUI.Button(modUtilities.modMath.boton_position[1],"",icon_continue)) {
					menu_pause(0);
				} else if (GUI.Button(modUtilities.modMath.boton_position[0],"",icon_exit)) {
					EnableQuestion();
				}
			} else if (back_pressed == 2) {
				// Leaving from the finish screen saves the score through menu_back(true).
				if ( modUtilities.modMath.isDeviceBackPress() || GUI.Button(modUtilities.modMath.boton_position[2],"",icon_continue)) {
					menu_back(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Pausing the app during play opens the pause menu; it has no effect if the game is already
	/// paused or finished.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
    	if (pauseStatus && back_pressed == 0) {
			menu_pause(1);
		}
    }
	
	void EnableQuestion() {
		audio.clip = jumper_sounds[3];
		audio.Play();
		POPUP = new modUtilities.modWIN("Back to main menu\n\nAre you sure?");
	}
	
	/// <summary>
	/// 0 or less keeps the popup open. Any positive answer closes it, and only 102 leaves to the
	/// menu without saving.
	/// </summary>
	void show_window(int answer) {
		if (answer > 0) {
			POPUP = null;
			if (answer == 102) {
				menu_back(false);
			}
		}
	}
	
	/// <summary>
	/// Both paths set the camera's back_to_menu flag, which makes camera_player fade and load scene
	/// 1. Only save passes puntos to start_LogIn; otherwise UpdateUserScore gets 0.
	/// </summary>
	void menu_back(bool save) {
		audio.clip = jumper_sounds[3];
		audio.Play();
		BACK_TO_MENU = true;
		if (save) {
			tmplogo.GetComponent<start_LogIn>().UpdateActualEquipment(false);
			tmplogo.GetComponent<start_LogIn>().UpdateStageScore(puntos, ST_INDEX);
			tmplogo.GetComponent<start_LogIn>().AddRankingScore(puntos, ST_NAME);
			tmplogo.GetComponent<start_LogIn>().UpdateUserScore(puntos);
		} else {
			tmplogo.GetComponent<start_LogIn>().UpdateActualEquipment(false);
			tmplogo.GetComponent<start_LogIn>().UpdateUserScore(0);
		}		
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<camera_player>().back_to_menu = true;
	}
	
	void menu_pause(int mode) {
		audio.clip = jumper_sounds[3];
		audio.Play();
		back_pressed = mode;
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<camera_player>().back_pressed = back_pressed;
	}
	
	/// <summary>
	/// mode 1 gives back_pressed 2. The points are captured before the HUD is hidden and the finish
	/// text is shown.
	/// </summary>
	void menu_finish(int mode) {
		plPoints = new Vector4(puntos, puntos_anillos, puntos_tricks, puntos_errores);
		back_pressed = 2 * mode;
		GameObject.FindGameObjectWithTag("MainCamera").GetComponent<camera_player>().back_pressed = back_pressed;
		GameObject.Find("3DT_score").renderer.enabled = false;
		GameObject.Find("3DT_altura").renderer.enabled = false;
		FINISH_3DT.SetActive(true);
	}
	
	// Update is called once per frame
	void Update()
	{
		// The back button is polled here each frame, before OnGUI checks isDeviceBackPress.
		mydelta = modUtilities.modMath.RealDeltaTime();
		modUtilities.modMath.DeviceBackButton();
		float rot_speed = 1;
		if (!BACK_TO_MENU && modUtilities.modMath.FADE_FINISH) {
			if (back_pressed == 0) {
				
				Vector3 plMove = Vector3.zero;
				if (SystemInfo.deviceType == DeviceType.Desktop) {
					plMove.x = Input.GetAxis("Mouse Y");
					plMove.z = Input.GetAxis("Mouse X");
				} else {
					plMove.x = Input.acceleration.y;
					plMove.z = Input.acceleration.x;
				}
				// Normalised only above length 1, so small tilts keep a proportional speed.
				if (plMove.sqrMagnitude > 1)
					plMove.Normalize();
				// Uses the unscaled input, so the bank is up to 90° whatever control_speed is. For
				// example, z 0.5 gives pl_diff 45 and pl_r.z 315, while z -0.5 gives pl_r.z 45.
				float pl_diff = 90 * plMove.z;
				plMove *= control_speed * mydelta;
				pl_p.x += plMove.z * trick_move_speed;
				pl_p.z += plMove.x * 2.5f * trick_move_speed;
				if (plMove.z > 0) {
					pl_r.z = 360 - pl_diff;
				} else if (plMove.z < 0) {
					pl_r.z = pl_diff * -1;
				} else {
					pl_r.z = 0;
				}
				// New tricks start only from state 0. On Android a swipe from Began to Ended of
				// the first touch is measured: up gives 1, right gives 3, left gives 2. Elsewhere,
				// holding A, S or D does the same.
				if (IA_trick_state == 0) {
					if (Application.platform == RuntimePlatform.Android) {
		                if (Input.touchCount > 0) {
		                    if (Input.GetTouch(0).phase == TouchPhase.Began) {
		                        fingerPos_mem = Input.GetTouch(0).position;
		                    } else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
		                        fingerPos = Input.GetTouch(0).position;
		                        if (modUtilities.modMath.percent_on_y(fingerPos.y - fingerPos_mem.y) >= 0.006f && 
		                            modUtilities.modMath.percent_on_x(Mathf.Abs(fingerPos.x - fingerPos_mem.x)) <= 0.04f
		                           ) {
		                            rot_speed = jumper_trick(1);
		                        } else if (modUtilities.modMath.percent_on_x(fingerPos.x - fingerPos_mem.x) >= 0.003f && 
		                            modUtilities.modMath.percent_on_y(Mathf.Abs(fingerPos.y - fingerPos_mem.y)) <= 0.08f
		                           ) {
		                            rot_speed = jumper_trick(3);
		                        } else if (modUtilities.modMath.percent_on_x(fingerPos.x - fingerPos_mem.x) <= -0.003f && 
		                            modUtilities.modMath.percent_on_y(Mathf.Abs(fingerPos.y - fingerPos_mem.y)) <= 0.08f
		                           ) {
		                            rot_speed = jumper_trick(2);
		                        }
		                        fingerPos_mem = fingerPos;
		                    }
		                }
					} else if (Input.GetKey(KeyCode.A)) {
						rot_speed = jumper_trick(1);
					} else if (Input.GetKey(KeyCode.S)) {
						rot_speed = jumper_trick(2);
					} else if (Input.GetKey(KeyCode.D)) {
						rot_speed = jumper_trick(3);
					}
				} else {
					rot_speed = jumper_trick_control();
				}
				float pl_gravity = 1f;
				if (!tmplogo.GetComponent<start_LogIn>().profile_data.tutorial_completed) {
					pl_gravity = 0f;
				}
				// Falls only while 0 < y ≤ start_altura. At 104 or below, state 6 is entered once.
				// At 100 the height is clamped and menu_finish sets back_pressed 2, so this branch
				// stops on later frames.
				if (pl_p.y > 0 && pl_p.y <= start_altura) {
					pl_p.y -= gravity_speed * mydelta * trick_speed_up * pl_gravity;
					if (pl_p.y <= 104f) {
						if (IA_trick_state != 6) jumper_trick(6);
						
						if (pl_p.y <= 100f) {
							pl_p.y = 100f;
							menu_finish(1);
						}
					} else if (pl_p.y >= start_altura) {
						pl_p.y = start_altura;
					}
				}
				
				if (pl_p.x > stage_limit) {
					pl_p.x = stage_limit;
				} else if (pl_p.x < (stage_limit*-1)) {
					pl_p.x = stage_limit*-1;
				}
				
				if (pl_p.z > stage_limit) {
					pl_p.z = stage_limit;
				} else if (pl_p.z < (stage_limit*-1)) {
					pl_p.z = stage_limit*-1;
				}
				transform.position = pl_p;
				// rot_speed is 1 with no input trick, 5 on the frame a trick starts, and 5 or 100
				// while one runs.
				player.transform.rotation = Quaternion.Lerp(player.transform.rotation, Quaternion.Euler(pl_r.x, pl_r.y, pl_r.z), rot_speed * mydelta);
			} else if (back_pressed == 2) {
				// After finishing, the model keeps easing at fixed speed 8 toward state 6's
				// rotation.
				rot_speed = 8;
				player.transform.rotation = Quaternion.Lerp(player.transform.rotation, Quaternion.Euler(pl_r.x, pl_r.y, pl_r.z), rot_speed * mydelta);
			}
		}
	}
	
	/// <summary>
	/// Computes (base + trick_add[index]) × trick_multy[index], truncated. For example, (50 + 10) ×
	/// 1.5 gives 90.
	/// </summary>
	int SetTrickPoints(int base_points, int index) {
		int result_points = base_points + tmplogo.GetComponent<start_LogIn>().trick_add[index];
		result_points = (int)(result_points * tmplogo.GetComponent<start_LogIn>().trick_multy[index]);
		return result_points;
	}
	
	float jumper_trick(int trick) {
		int trick_points = 0;
		AudioClip headSFX = null;
		switch (trick) {
			case 1:
				// The dive doubles the fall speed, halves sideways movement and pitches the model
				// 90°.
				trick_speed_up = 2f;
				trick_move_speed = 0.5f;
				trick_points = 50;
				trick_rotation = new Vector3(90, 0, 0);
				player.GetComponent<NRS_animation>().PlayAnimation("anim_picado", WrapMode.PingPong, 0.5f);
				headSFX = jumper_sounds[1];
			break;
			case 2:
			case 3:
				trick_speed_up = 0.25f;
				trick_move_speed = 0.25f;
				trick_points = 25;
				trick_rotation = Vector3.zero;
				player.GetComponent<NRS_animation>().PlayAnimation("anim_picado", WrapMode.PingPong, 0.5f);
				headSFX = jumper_sounds[1];
			break;
			case 4:
				trick_force_end = false;
				trick_speed_up = 1.25f;
				trick_move_speed = 0f;
				trick_points = 0;
				trick_rotation = Vector3.zero;
				player.GetComponent<NRS_animation>().PlayAnimation("anim_caida", WrapMode.Loop, 0.5f);
				headSFX = jumper_sounds[0];
			break;
			case 5:
				trick_force_end = false;
				trick_speed_up = -2f;
				trick_move_speed = 0f;
				trick_points = 0;
				trick_rotation = Vector3.zero;
				player.GetComponent<NRS_animation>().PlayAnimation("anim_caida", WrapMode.Loop, 0.5f);
			break;
			case 6:
				trick_speed_up = 0.25f;
				trick_move_speed = 0f;
				trick_points = 0;
				trick_rotation = new Vector3(270, 0, 0);
				player.GetComponent<NRS_animation>().PlayAnimation("anim_finish", WrapMode.PingPong, 0.5f);
				headSFX = jumper_sounds[2];
				PARACHUTE.SetActive(true);
				PARACHUTE.GetComponent<NRS_animation>().PlayAnimation("open", WrapMode.Once, 0.75f);
				GameObject.FindGameObjectWithTag("MainCamera").GetComponent<camera_player>().DIST_Y_PLAYER = 10f;
				// Truncation happens at each step. For example, 200 ring points × 1.5 = 300 and
				// 100 trick points × 2 = 200; minus 50 errors gives 450, which is then scaled by
				// finish_multy[0].
				puntos_anillos = (int)(puntos_anillos * tmplogo.GetComponent<start_LogIn>().finish_multy[1]);
				puntos_tricks = (int)(puntos_tricks * tmplogo.GetComponent<start_LogIn>().finish_multy[2]);
				puntos = (puntos_anillos + puntos_tricks - puntos_errores);
				puntos = (int)(puntos * tmplogo.GetComponent<start_LogIn>().finish_multy[0]);
			break;
		}
		
		// In the tutorial the base is 0, but SetTrickPoints still adds trick_add × trick_multy.
		if (!tmplogo.GetComponent<start_LogIn>().profile_data.tutorial_completed) {
			trick_points = 0;
		}
		
		if (headSFX != null) {
			// The clip restarts only if it differs or has stopped, so a repeated trick doesn't cut
			// off its own sound.
			if (!audio.isPlaying || audio.clip != headSFX) {
				audio.clip = headSFX;
				audio.Play();
			}
		}
		IA_trick_state = trick;
		// State 6 skips this because it has already recomputed puntos.
		if (trick < 6) {
			trick_points = SetTrickPoints(trick_points, trick);
			puntos_tricks += trick_points;
			puntos += trick_points;
		} 
		pl_r = trick_rotation;
		return 5f;
	}
	
	float jumper_trick_control() {
		float trick_length = 0f;
		float rot_speed = 5f;
		switch (IA_trick_state) {
			case 1:
				trick_length = 2.5f;
			break;
			case 2:
				trick_length = 1f;
				// States 2 and 3 drift 10 units per second sideways and spin 1500° per second
				// around z.
				pl_p.x -= (mydelta * 10f);
				trick_rotation += new Vector3(0,0,1500f * mydelta);
				rot_speed = 100f;
			break;
			case 3:
				trick_length = 1f;
				pl_p.x += (mydelta * 10f);
				trick_rotation += new Vector3(0,0,-1500f * mydelta);
				rot_speed = 100f;
			break;
			case 4:
				trick_length = 1.25f;
				trick_rotation += new Vector3(-600f * mydelta, 0, -600f * mydelta);
				rot_speed = 100f;
			break;
			case 5:
				trick_length = 3f;
				trick_rotation += new Vector3(0, -600f * mydelta, 0);
				rot_speed = 100f;
			break;
			case 6:
				trick_length = 2000.5f;
				// Reset every frame, so state 6's duration is never reached by time.
				IA_trick_time = 0;
			break;
		}
		pl_r = trick_rotation;
		IA_trick_time += mydelta;
		// A forced state is entered through jumper_trick, which also runs SetTrickPoints, so
		// states 4 and 5 add trick_add × trick_multy for their index.
		if (trick_force_end) {
			jumper_trick(IA_trick_state);
		} else if (IA_trick_time > trick_length) {
			jumper_endtrick();
		}
		return rot_speed;
	}
	
	void jumper_endtrick() {
		trick_force_end = false;
		trick_speed_up = 1f;
		trick_move_speed = 1f;
		IA_trick_state = 0;
		IA_trick_time = 0f;
		pl_r = Vector3.zero;
		player.GetComponent<NRS_animation>().PlayAnimation("anim_caida", WrapMode.Loop, 1f);
	}
	
	public void jumper_impact(int npoints, Vector3 imp_pos) {
		if (IA_trick_state != 4 && IA_trick_state != 6) {
			// An impact ignores npoints and costs a fraction of the current score, set by
			// trick_multy[4]; repeated hits during state 4, or with the parachute open (state 6),
			// cost nothing more.
			npoints = (int)(puntos * tmplogo.GetComponent<start_LogIn>().trick_multy[4]);
			puntos -= npoints;
			puntos_errores += npoints;
			// The next jumper_trick_control call sees this flag and enters state 4 through
			// jumper_trick.
			trick_force_end = true;
			IA_trick_state = 4;
		}
		// Position moves to imp_pos even when no points are taken.
		pl_p = imp_pos;
	}
	
	public void jumper_forcetrick(int state) {
		// Otherwise the state is entered on the next Update through jumper_trick_control.
		if (IA_trick_state == 6) return;
		trick_force_end = true;
		IA_trick_state = state;
	}
	
	public void jumper_ring(int npoints, bool rojo) {
		if (rojo) {
			// Truncation happens at each step. For example, a non-red ring of 10 × ring_multy[3] 2
			// gives 20, and × ring_multy[1] 1.5 during state 2 gives 30.
			npoints = (int)(npoints * tmplogo.GetComponent<start_LogIn>().ring_multy[0]);
		} else {
			npoints = (int)(npoints * tmplogo.GetComponent<start_LogIn>().ring_multy[3]);
			if (IA_trick_state == 2) {
				npoints = (int)(npoints * tmplogo.GetComponent<start_LogIn>().ring_multy[1]);
			} else if (IA_trick_state == 3) {
				npoints = (int)(npoints * tmplogo.GetComponent<start_LogIn>().ring_multy[2]);
			}
		}
		puntos += npoints;
		puntos_anillos += npoints;
	}	
}
