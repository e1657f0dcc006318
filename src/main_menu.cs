/*
 * Runs the main menu as a state machine held in MAIN_STATE. set_mainmenu_state switches scenery
 * and raises MENU_STATE_CHANGED. Update notices the changed state, fades, and moves the camera
 * along a waypoint path or lerps it toward a fixed pose. OnGUI draws the current state's buttons
 * only after the fade finishes and that flag is cleared. Popups go through SetSystemQuestion,
 * which parks the state at 97, and ApplySystemQuestion, which acts on the result. Profile data,
 * prices and rewards come from the start_LogIn component on an object found or created by name.
 */
using UnityEngine;

public class main_menu : MonoBehaviour {

	public GameObject prefabLogo;

	public GUITexture fade;
	public Texture2D[] menu_icons;

	public GUIStyle stage_price_style;
	public GUIStyle user_info_text;
	public GUIStyle popup_style;
	public GUIStyle google_plus_button;
	public Texture2D popup_button_img;

	public Vector3 hs_camera_pos;
	public Vector3 hs_camera_rot;
	public Vector3 pf_camera_pos;
	public Vector3 pf_camera_rot;

	public GameObject[] points_to_beach;
	public GameObject[] points_to_airport;
	public GameObject[] points_to_far;
	public GameObject[] points_to_menu;

	public GameObject[] STAGES;
	public GameObject SHOP;

	/// <summary>
	/// Pose the camera is given at start. nextposition and nextrotation are the targets Update
	/// lerps toward each frame.
	/// </summary>
	Vector3 main_camera_pos;
	Quaternion main_camera_rot;

	Quaternion nextrotation;
	Vector3 nextposition;

	/// <summary>
	/// Values used: 99 first-run screen, 0 main menu, 1 to 3 stage screens, 10 high scores, 20
	/// shop, 30 level launch, 97 popup open, -1 level loading. 321 is an input alias that lands on
	/// 1.
	/// </summary>
	int MAIN_STATE;
	/// <summary>
	/// Last state Update acted on. A mismatch with MAIN_STATE triggers set_cameramove once per
	/// change.
	/// </summary>
	int MAIN_STATE_MEM;

	/// <summary>
	/// False while a waypoint path is being followed. OnGUI draws nothing until it is true again.
	/// </summary>
	bool cam_anim = true;
	/// <summary>
	/// While true, the menu stays hidden. cameramove, set_cameramove and some set_mainmenu_state
	/// branches clear it.
	/// </summary>
	bool MENU_STATE_CHANGED;

	/// <summary>
	/// -2 means a path is armed but not started. cameramove then moves it to the first or last
	/// waypoint depending on direction.
	/// </summary>
	int point_index;
	int max_point_index;

	/// <summary>
	/// Stage tied to the current screen, or -1 for screens without a camera path. A launch loads
	/// scene start_level+1.
	/// </summary>
	int start_level;
	GameObject[] points_move;
	
	/// <summary>
	/// Eighteen button slots, filled in Start. Each state's branch of draw_mainmenu uses its own
	/// subset.
	/// </summary>
	modUtilities.modGUI[] boton= new modUtilities.modGUI[18];
	TextMesh[] stagescore = new TextMesh[4];

	float mydelta;
	GameObject Logo;
	int[] stageunprice;
	/// <summary>
	/// Time left for the "You need more points" message. unlock_stage sets it to 5 and
	/// UnlockStageGUI counts it down by mydelta.
	/// </summary>
	float stage_nopoints;
	modUtilities.modWIN POPUP;
	SaveData USER_DATA;
	int OLD_MAIN_STATE;
	bool sysgui_changed;
	float check_time;
	bool check_cloud_start = true;

	/// <summary>
	/// n is the slot in boton, pos indexes modMath.boton_position and icon_index indexes
	/// menu_icons. Every button shares the AudioSource of the object tagged BUTTON_AUDIO.
	/// </summary>
	void add_menu_boton(int n,int pos,int icon_index) {
		GUIStyle my_style= new GUIStyle();
		
		my_style.normal.background=menu_icons[icon_index];
		my_style.alignment=TextAnchor.LowerCenter;
		my_style.fontSize=(int)modUtilities.modMath.resizeW(24);
		my_style.normal.textColor=Color.red;
		
		GameObject go =  GameObject.FindGameObjectWithTag("BUTTON_AUDIO");
		boton[n]=new modUtilities.modGUI(modUtilities.modMath.boton_position[pos], my_style, go.audio);
	}

	void get_user_info(bool at_start) {
		USER_DATA = Logo.GetComponent<start_LogIn>().profile_data;

		if(at_start) {
			GameObject hs =  GameObject.FindGameObjectWithTag("highscores");
			TextMesh scoreSTR=(TextMesh)hs.GetComponent("TextMesh");
			
			scoreSTR.text=string.Empty;
			
			int HSlen=USER_DATA.HS_score.Length;
			// Walks the table from its last entry to its first, so with 10 entries x=9 becomes
			// rank 1. Ranks below 10 get a leading "0", giving lines like "01 - <score> ( name )",
			// with the score passed through string_add_zero with width 7.
			for(int x=HSlen-1;x>=0;x--) {
				int rnum=HSlen-x;
				if(rnum<10) {
					scoreSTR.text+="0";
				}
				string tmp=modUtilities.modMath.string_add_zero(USER_DATA.HS_score[x].ToString(),7);
				scoreSTR.text+=rnum.ToString()+" - "+tmp;
				scoreSTR.text+=" ( "+USER_DATA.HS_names[x]+" )\n";
			}
		}
	}

	/// <summary>
	/// Acts only on a still-locked stage. With enough score it unlocks the stage, plays its sound,
	/// reveals its best-score text and restarts the fade. Otherwise it just starts the 5-unit
	/// warning.
	/// </summary>
	void unlock_stage(int index) {
		if(!USER_DATA.stage_unlocked[index]) {

			if(USER_DATA.user_score>=stageunprice[index]) {
				Logo.GetComponent<start_LogIn>().unlockstage(index);
				STAGES[index].audio.Play();
				stagescore[index].renderer.enabled=true;
				modUtilities.modMath.FADE_CONFIG(fade,true);
			} else {
				stage_nopoints=5;
			}
		}
	}

	void Start () {
		google_plus_button.fontSize=(int)modUtilities.modMath.resizeW(26);
		google_plus_button.padding=new RectOffset(0,(int)modUtilities.modMath.resizeW(16),0,0);
		popup_style.fontSize=(int)modUtilities.modMath.resizeW(26);
		popup_style.contentOffset=new Vector2(0,modUtilities.modMath.resizeH(10));
		
		GameObject[] stages_score =  GameObject.FindGameObjectsWithTag("bestscore");
		
		// Some slots share a screen position, such as 0 and 3 at position 1, because they appear
		// in different states. Slots 10, 12 and 13 to 17 are reused across stage screens.
		add_menu_boton(0,1,0);
		add_menu_boton(1,2,1);
		add_menu_boton(2,3,7);
		add_menu_boton(3,1,0);
		add_menu_boton(4,0,3);
		add_menu_boton(5,3,2);
		add_menu_boton(6,2,4);
		add_menu_boton(7,0,5);
		add_menu_boton(8,1,6);
		add_menu_boton(9,3,4);
		add_menu_boton(10,1,8);
		add_menu_boton(11,5,10);
		add_menu_boton(12,2,10);
		add_menu_boton(13,2,9);
		add_menu_boton(14,4,11);
		add_menu_boton(15,4,9);
		add_menu_boton(16,0,9);
		add_menu_boton(17,2,9);
		
		user_info_text.fontSize=(int)modUtilities.modMath.resizeW(36);
		user_info_text.padding.right=(int)modUtilities.modMath.resizeW(10);
		stage_price_style.fontSize=(int)modUtilities.modMath.resizeW(18);
		
		// Reuses an existing UnityLogo object if one is found, otherwise instantiates the prefab.
		// The rename makes a later Find by that name match the copy.
		Logo = GameObject.Find("UnityLogo");
		if(!Logo) {
			Logo = (GameObject)Instantiate(prefabLogo, new Vector3(0.1f, 0.875f, -1), Quaternion.identity);
		}
		Logo.name="UnityLogo";
		
		Logo.GetComponent<start_LogIn>().main_copy.fontSize=(int)modUtilities.modMath.resizeW(20);
		Logo.GetComponent<start_LogIn>().UpdateEquipmentObject();
		stageunprice=Logo.GetComponent<start_LogIn>().stage_price;
		
		get_user_info(true);
		
		// Freezes scaled time. The menu's own timing runs on RDT_delta and RealDeltaTime instead.
		Time.timeScale=0;
		modUtilities.modMath.FADE_CONFIG(fade,true);
		
		for(int x=0;x<stages_score.Length;x++) {
			// Mapping is reversed: stagescore[0] takes the third found object, [1] the second and
			// [2] the first.
			stagescore[x]=(TextMesh)stages_score[(2-x)].GetComponent("TextMesh");
			stagescore[x].text="My Best Score: "+USER_DATA.stage_score[x];
			stagescore[x].renderer.enabled=USER_DATA.stage_unlocked[x];
		}

		STAGES [0].SetActive(false);
		STAGES [1].SetActive(false);
		STAGES [2].SetActive(false);
		
		// First run starts in state 99 with the camera far back at z -288.8. Later runs go
		// straight to the main menu at z 18.8.
		if(Logo.GetComponent<start_LogIn>().first_time) {
			MAIN_STATE=99;
			main_camera_pos=new Vector3(0,0.69F,-288.8F);
			main_camera_rot=Quaternion.Euler(357,0,0);
			
			STAGES [3].SetActive(false);
			STAGES [4].SetActive(true);
			Logo.GetComponent<start_LogIn>().check_cloud_data=true;
		} else {
			MAIN_STATE=0;
			main_camera_pos=new Vector3(0,0.69F,18.8F);
			main_camera_rot=Quaternion.Euler(357,0,0);
			
			STAGES [3].SetActive(true);
			STAGES [4].SetActive(false);
			
			Logo.GetComponent<start_LogIn>().UpdateActualEquipment(true);
		}
		
		// Syncing MAIN_STATE_MEM and clearing the flag after the call stops Update from starting a
		// camera path for the initial state. The menu then appears as soon as the fade ends.
		set_mainmenu_state(MAIN_STATE);
		MAIN_STATE_MEM=MAIN_STATE;
		MENU_STATE_CHANGED=false;
		
		Logo.GetComponent<start_LogIn>().first_time=false;
		
		nextrotation=main_camera_rot;
		nextposition=main_camera_pos;
		
		max_point_index=points_to_airport.Length;
		modUtilities.modSocial.ActiveSocial();

		if(Application.platform == RuntimePlatform.Android) {
			AdvertisementHandler.ShowAds();
		}
	}
	
	void set_mainmenu_state(int state) {
		MENU_STATE_CHANGED=true;
		stage_nopoints=0;

		switch(state) {
			
			case 99:
				start_level=-1;
				MAIN_STATE=99;
				break;

			case 0:
				start_level=0;
				MAIN_STATE=0;
				GameObject.Find("QuadLight").renderer.enabled=false;
				STAGES [0].SetActive(false);
				STAGES [1].SetActive(false);
				STAGES [2].SetActive(false);
				STAGES [3].SetActive(true);
				STAGES [4].SetActive(false);
				
				SHOP.GetComponent<eshop>().OnShop(false);
				get_user_info(false);
				
				// The flag is read before CheckDailyReward, so a reward pending from earlier or
				// one granted now both open popup 2. Clearing MENU_STATE_CHANGED lets that popup
				// draw immediately.
				bool rwrd=Logo.GetComponent<start_LogIn>().newreward;
				Logo.GetComponent<start_LogIn>().CheckDailyReward();
				
				if(Logo.GetComponent<start_LogIn>().newreward || rwrd) {
					Logo.GetComponent<start_LogIn>().newreward=false;
					SetSystemQuestion(2);
					MENU_STATE_CHANGED=false;
				}
				
				GameObject ply=GameObject.FindGameObjectWithTag("player");
				
				if(ply) {
					ply.GetComponent<NRS_animation>().OnAnimationCompleted();
				}

			break;

			case 1:
				start_level=1;
				MAIN_STATE=1;
				GameObject.Find("QuadLight").renderer.enabled=true;
				STAGES [0].SetActive(true);
				STAGES [3].SetActive(false);
				break;
			
			case 2:
				start_level=2;
				MAIN_STATE=2;
				STAGES [1].SetActive(true);
				STAGES [0].SetActive(false);
				break;
			
			case 3:
				start_level=3;
				MAIN_STATE=3;
				STAGES [2].SetActive(true);
				STAGES [0].SetActive(false);
				break;

			case 10:
				start_level=-1;
				MAIN_STATE=10;
				break;
			
			case 20:
				start_level=-1;
				MAIN_STATE=20;
				SHOP.GetComponent<eshop>().OnShop(true);
				break;

			// start_level 1 to 3 maps to jump price index 0 to 2, and start_level 0 charges
			// nothing. A free jump is spent first, otherwise the price is deducted. If the score
			// is too low the old state returns, so no launch happens.
			case 30:
				int oldstate=MAIN_STATE;
				MAIN_STATE=30;

				int scene_index=(start_level-1);
				if(scene_index>=0 && scene_index<=2) {
					int jump_price=Logo.GetComponent<start_LogIn>().jump_price[scene_index];

					if(USER_DATA.user_freejump>0) {
						Logo.GetComponent<start_LogIn>().profile_data.user_freejump--;
					} else if(USER_DATA.user_score>=jump_price) { 
						USER_DATA.user_score=Logo.GetComponent<start_LogIn>().UpdateUserScore(jump_price*-1);
					} else {
						MAIN_STATE=oldstate;
						MENU_STATE_CHANGED=false;
					}
				}
				break;

			// start_level is left at 2 or 3 here. Update therefore walks the previous path
			// backwards with cameramove(-1), which then sets start_level to 1.
			case 321:
				MAIN_STATE=1;
				STAGES [0].SetActive(true);
				STAGES [1].SetActive(false);
				STAGES [2].SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Remembers the state to return to, builds the popup and parks the menu at 97. Question 3
	/// turns into a sign-out popup with code 4 when already signed in.
	/// </summary>
	void SetSystemQuestion(int num) {
		OLD_MAIN_STATE=MAIN_STATE;
		
		switch(num) {
			case 0:
				POPUP= new modUtilities.modWIN(400,"Close App\n\nAre you sure?",num);
				break;
			case 1:
				POPUP= new modUtilities.modWIN(400,"Restore App data\n\nAre you sure?",num);
				break;

			case 2:
				POPUP= new modUtilities.modWIN(800,"DAILY REWARD",num,USER_DATA.user_reward,Logo.GetComponent<start_LogIn>().REWARDS);
				break;

			case 3:
				if(!modUtilities.modSocial.IsSignedIn()) {
					POPUP= new modUtilities.modWIN(500,"Google+ Sign In\n\nYou can share your high scores, complet achievements and save your progrees in the cloud.",num,google_plus_button,"Sign In");
				} else {
					POPUP= new modUtilities.modWIN(500,"Google+ Sign Out\n\nYour local profile data will be restored to defaults.\nAre you sure?",4,google_plus_button,"Sign Out");
				}
				break;

			case 5:
				POPUP= new modUtilities.modWIN(400,string.Empty, num);
				break;


		}
		
		MAIN_STATE=97;
	}

	/// <summary>
	/// Only positive popup results act and close the popup. 102 quits, 202 restores data, 402 and
	/// 502 run social sign-in (402 then opens popup 5), and any other value restores the old state.
	/// Each such result plays the shop button's click.
	/// </summary>
	void ApplySystemQuestion(int SystemQuestionNum) {
		
		if(SystemQuestionNum>0) {
			POPUP=null;
			
			switch(SystemQuestionNum) {
				case 102:
					
					Application.Quit();
					break;
				
				case 202:
					
					Logo.GetComponent<start_LogIn>().RestoreUserData(true);
					break;

				case 402:

					if(Application.platform == RuntimePlatform.Android) {
						AdvertisementHandler.HideAds();
					}

					modUtilities.modSocial.SigningSocial();
					MAIN_STATE=OLD_MAIN_STATE;
					SetSystemQuestion(5);
					break;

				case 502:

					if(Application.platform == RuntimePlatform.Android) {
						AdvertisementHandler.HideAds();
					}

					modUtilities.modSocial.SigningSocial();
					MAIN_STATE=OLD_MAIN_STATE;
					break;
					
				default:

					if(Application.platform == RuntimePlatform.Android) {
						AdvertisementHandler.ShowAds();
					}

					MAIN_STATE=OLD_MAIN_STATE;
					break;
			}
			
			SHOP.GetComponent<eshop>().button.audio.Play();
		}
	}
	
	void draw_profile_info(bool showGPS) {
		// Refreshes USER_DATA from start_LogIn on every GUI pass. Checks elsewhere therefore see
		// the latest profile.
		USER_DATA=Logo.GetComponent<start_LogIn>().draw_profile_info(false,string.Empty);
		
		if(showGPS) {
			if(boton[11].Button()) {
				SetSystemQuestion(3);
			}
		}
	}

	/// <summary>
	/// Example: 3 free jumps gives "Free x3". With 0 free jumps and enough score for a price of
	/// 1500 it gives "1,500", and with too little score it gives "WAIT".
	/// </summary>
	string JumpButtonText(int index) {
		
		int oldfreejumpvalue=Logo.GetComponent<start_LogIn>().profile_data.user_freejump;
		string BText="Free x"+oldfreejumpvalue.ToString("0");
		
		if(oldfreejumpvalue<=0) {
			if(USER_DATA.user_score>=Logo.GetComponent<start_LogIn>().jump_price[index]) {
				BText=Logo.GetComponent<start_LogIn>().jump_price[index].ToString("#,#");
			} else {
				BText="WAIT";
			}
		}
		
		return BText;
	}

	/// <summary>
	/// mode 0 shows one stage's board, 1 all boards, 2 achievements. Without sign-in the sign-in
	/// popup opens instead.
	/// </summary>
	void CheckSocialIn(int mode,int stage) {
		
		if(modUtilities.modSocial.IsSignedIn()) {
			
			switch(mode) {
				case 0:
					modUtilities.modSocial.ShowHighScores(stage);
					break;
				
				case 1:
					modUtilities.modSocial.ShowAllHighScores();
					break;
				
				case 2:
					modUtilities.modSocial.ShowAchievements();
					break;
			}
		} else {
			SetSystemQuestion(3);
		}
	}

	void draw_copyright() {
		GUI.Label(new Rect(0, 0, Screen.width, modUtilities.modMath.resizeW(48)),"Created and Developed by Alex Sample [2014] - Powered by Unity", Logo.GetComponent<start_LogIn>().main_copy);
	}

	void draw_mainmenu() {
		// The shared GUI skin is restyled only once, on the first draw.
		if(!sysgui_changed) {
			GUI.skin.window=popup_style;
			GUI.skin.button.fontSize=popup_style.fontSize;
			GUI.skin.button.normal.background=popup_button_img;
			GUI.skin.button.normal.textColor=Color.black;
			GUI.skin.button.hover=GUI.skin.button.normal;
			GUI.skin.button.active=GUI.skin.button.normal;
			sysgui_changed=true;
		}
		
		switch(MAIN_STATE) {
			
			case 97:
				
				if(OLD_MAIN_STATE!=99) {
					draw_profile_info(false);
				} else {
					draw_copyright();
				}
				
				if(POPUP!=null) {
					ApplySystemQuestion(POPUP.drawWIN());
				}
				
			break;
			
			case 99:
				
				draw_copyright();
				
				// On the first-run screen, while user_name is "Y", it waits up to 4 units for
				// sign-in before offering popup 5. If check_cloud_data is false at sign-in, the
				// wait simply ends. Any other case stops waiting and clears check_cloud_data.
				if(check_cloud_start) {
					
					check_time+=modUtilities.modMath.RDT_delta;
					if(Logo.GetComponent<start_LogIn>().profile_data.user_name=="Y" && check_time<4) {
						
						if(modUtilities.modSocial.IsSignedIn()) {
							check_cloud_start=false;
							check_time=5;
							if(Logo.GetComponent<start_LogIn>().check_cloud_data) {
								SetSystemQuestion(5);
							}
						}
						
					} else {
						check_time=5;
						check_cloud_start=false;
						Logo.GetComponent<start_LogIn>().check_cloud_data=false;
					}
					
				} else {
					
					if(boton[0].Button()) {
						set_mainmenu_state(0);
					} else if(modUtilities.modMath.isDeviceBackPress()) {
						SetSystemQuestion(0);
					} else if(boton[12].Button()) {
						SetSystemQuestion(3);
					}
					
					if(boton[2].Button()) {
						SetSystemQuestion(1);
					}
					
				}
				
				break;
				
			case 0:
				
				draw_profile_info(true);
				
				if(boton[0].Button()) {
					set_mainmenu_state(1);
				} else if(boton[1].Button()) {
					set_mainmenu_state(10);
				} else if(boton[7].Button()) {
					set_mainmenu_state(20);
				} else if(boton[5].Button() || modUtilities.modMath.isDeviceBackPress()) {
					SetSystemQuestion(0);
				}
				
				break;
				
			case 1:

				draw_profile_info(true);
				
				if(boton[6].Button()) {
					set_mainmenu_state(3);
				} else if(boton[10].Button(JumpButtonText(0))) {
					set_mainmenu_state(30);
				} else if(boton[4].Button()) {
					set_mainmenu_state(2);
				} else if(boton[15].Button()) {
					CheckSocialIn(0,1);
				} else if(modUtilities.modMath.isDeviceBackPress() || boton[5].Button()) {
					set_mainmenu_state(0);
				}
				
				
				break;
				
			case 2:
				
				draw_profile_info(true);
				if(modUtilities.modMath.isDeviceBackPress() || boton[6].Button()) {
					set_mainmenu_state(321);
				} else if(boton[16].Button()) {
					CheckSocialIn(0,2);
				} else {
					UnlockStageGUI(1);
				}
				
				break;
				
			case 3:
				
				draw_profile_info(true);
				if(modUtilities.modMath.isDeviceBackPress() || boton[4].Button()) {
					set_mainmenu_state(321);
				} else if(boton[17].Button()) {
					CheckSocialIn(0,3);
				} else  {
					UnlockStageGUI(2);
				}
				break;
				
			case 10:
				
				draw_profile_info(true);
				
				if(modUtilities.modMath.isDeviceBackPress() || boton[4].Button()) {
					set_mainmenu_state(0);
				} else if(boton[13].Button()) {
					CheckSocialIn(1,0);
				}
				break;
				
			case 20:
				
				draw_profile_info(false);
				if(modUtilities.modMath.isDeviceBackPress() || boton[9].Button()) {
					set_mainmenu_state(0);
				}
				break;
				
		}

	}

	void UnlockStageGUI(int index) {
		
		if(!USER_DATA.stage_unlocked[index]) {
			
			float h=modUtilities.modMath.resizeH(66);
			
			Rect NR= new Rect(0,Screen.height/2-h/2,Screen.width,h);
			// SQ is the same object as user_info_text, so alignment and colour changes here alter
			// that shared style. The colour is reset to black after the red message.
			GUIStyle SQ=user_info_text;
			SQ.alignment=TextAnchor.LowerCenter;
			
			GUI.Label(NR,"STAGE LOCKED", stage_price_style);
			if(stage_nopoints<=0) {
				stage_nopoints=0;
				GUI.Label(NR, stageunprice[index].ToString("#,#"), SQ);	
			} else {
				stage_nopoints-=mydelta;
				SQ.normal.textColor=Color.red;
				GUI.Label(NR,"You need more points",SQ);
				SQ.normal.textColor=Color.black;
			}
			
			SQ.alignment=TextAnchor.LowerRight;
			if(boton[8].Button()) {
				unlock_stage(index);
			}
		} else if(boton[10].Button(JumpButtonText(index))) {
			set_mainmenu_state(30);
		}
	}
	
	void OnGUI() {
		// The level loads only once: state -1 blocks later passes. For example, start_level 1
		// loads scene 2.
		if(MAIN_STATE>-1) {
			if(cam_anim) {
				if(MAIN_STATE!=30) {
					if(modUtilities.modMath.FADE_FINISH) {
						if(!MENU_STATE_CHANGED) {
							draw_mainmenu();
						}
					}
				} else {
					if(!modUtilities.modMath.FADE_FINISH) {
						MAIN_STATE=-1;
						Application.LoadLevel(start_level+1);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// mydelta comes from RealDeltaTime, so movement still runs while timeScale is 0.
	/// </summary>
	void Update () {
		float deltaspeed=1;
		mydelta=modUtilities.modMath.RealDeltaTime();
		modUtilities.modMath.DeviceBackButton();
		
		if(MAIN_STATE>-1) {
			if(MAIN_STATE==30) {
				// FADE IN
				modUtilities.modMath.FADE_IN();
			} else {
				// FADE OUT
				modUtilities.modMath.FADE_OUT();
				
				// While a popup is open the camera holds still.
				if(MAIN_STATE!=97) {
					
					if(MAIN_STATE_MEM!=MAIN_STATE) {
						MAIN_STATE_MEM=MAIN_STATE;
						set_cameramove(start_level);
					}
					
					if(MAIN_STATE==0 || MAIN_STATE==99) {
						// The main and first-run screens lerp four times faster.
						deltaspeed=4;
						if(!cam_anim) {
							cam_anim = cameramove(-1);
						}
					} else if(MAIN_STATE==10) {
						nextposition=hs_camera_pos;
						nextrotation=Quaternion.Euler(hs_camera_rot);
					} else if(MAIN_STATE==20) {
						nextposition=pf_camera_pos;
						nextrotation=Quaternion.Euler(pf_camera_rot);
					} else if(MAIN_STATE==1) {
						if(!cam_anim) {
							if(start_level!=1) {
								cam_anim = cameramove(-1);
							} else {
								cam_anim = cameramove(1);
							}
						}
					} else if(!cam_anim) {
						cam_anim = cameramove(1);
					}
					
					// Each frame moves a fraction mydelta*deltaspeed of the remaining gap. For
					// example, 0.02 × 4 closes 8% per frame.
					transform.position=Vector3.Lerp(transform.position,nextposition, mydelta*deltaspeed);
					transform.rotation=Quaternion.Lerp(transform.rotation,nextrotation, mydelta*deltaspeed);
				}

			}
		}
	}

	/// <summary>
	/// Steps start_pos toward end_pos by speed_move without overshooting. For example, 10 toward 7
	/// at speed 2 gives 8, then 7.
	/// </summary>
	float transition_position(float start_pos,float end_pos,float speed_move) {
		
		if(start_pos>end_pos) {
			start_pos-=speed_move;
			if(start_pos<=end_pos) {
				start_pos=end_pos;
			}
		} else if(start_pos<end_pos) {
			start_pos+=speed_move;
			if(start_pos>=end_pos) {
				start_pos=end_pos;
			}
		}
		
		return start_pos;
	}
	
	/// <summary>
	/// A stage of 1 to 3 arms its own path, and 0 arms the path back to the menu. Screens with
	/// start_level -1 arm nothing and just clear the flag so the menu can draw.
	/// </summary>
	void set_cameramove(int stage) {
			if(stage>-1) {
				if(stage==1) {
					points_move=points_to_airport;
				} else if(stage==2) {
					points_move=points_to_beach;
				} else if(stage==3) {
					points_move=points_to_far;
				} else {
					points_move=points_to_menu;
				}
				max_point_index=points_move.Length;
				
				cam_anim=false;
				point_index=-2;
			} else {
				MENU_STATE_CHANGED=false;
			}
	}
	
	/// <summary>
	/// Moves to the next waypoint each time collision2player(camera, target, 1000, 1000) returns
	/// true. Forward runs from 0 up to the last waypoint; backward runs down to 0, then stores
	/// MAIN_STATE in start_level. At either end the index steps back inside the array.
	/// </summary>
	bool cameramove(int direction) {
		
		bool cam_end=false;
		
		if(direction>0) {
			if(point_index==-2) {
				point_index=-1;
			}
			
			if(point_index<max_point_index) {
				
				if(modUtilities.modMath.collision2player(transform.position,nextposition,1000,1000)) {
					point_index++;
					if(point_index<max_point_index) {
						nextposition=points_move[point_index].transform.position;
						nextrotation=points_move[point_index].transform.rotation;
					}
				}
				
			} else {
				cam_end=true;
				point_index--;
			}
		} else {
			
			if(point_index==-2) {
				point_index=max_point_index;
			}
			
			if(point_index>-1) {
				if(modUtilities.modMath.collision2player(transform.position,nextposition,1000,1000)) {
					point_index--;
					if(point_index>-1) {
						nextposition=points_move[point_index].transform.position;
						nextrotation=points_move[point_index].transform.rotation;
					}
				}
			} else {
				cam_end=true;
				point_index++;
				
				start_level=MAIN_STATE;
			}
		}
		
		// Keeps the menu hidden while the camera is still travelling.
		MENU_STATE_CHANGED=!cam_end;
		return cam_end;
	}
}
