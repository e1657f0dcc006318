/*
 * Keeps one persistent player profile alive across scenes and handles its local and cloud saving.
 * Awake builds the player parts, resets the bonus multipliers, loads the local save, then applies
 * equipped items and the daily reward. Most score, stage, reward and equipment changes go through
 * SaveUserData, which writes the local file and, when signed in, a colon-delimited string to the
 * cloud manager. LoadCloudData is polled until the cloud load finishes or times out; newer cloud
 * data replaces the profile and restarts the game from scene 0.
 */
using UnityEngine;
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using modUtilities; 

/**********************************************************/
/* class methods related to the creation of user profile
 * and logIn to the app.
 *
 * The main object is not destroyed in the execution
 * to keep alive through the level progress. It registers the user data
 * and score. Also this object stores the equipment bonus multipliers.
 * 
 */
 /*********************************************************/
public class start_LogIn : MonoBehaviour
{
	/************************ VARS **************************/
	
    // tricks,ring and finish multipliers . Default = 1.0, trick bonus and time sum = 0
    public float [] trick_multy = new float [6];
	/// <summary>
	/// Flat bonuses added to trick scores; these default to 0, while the three multiplier arrays
	/// default to 1.0.
	/// </summary>
	public int [] trick_add = new int [6];
    public float [] ring_multy = new float [4];
	public float [] finish_multy = new float [3];
	public bool first_time = true;
	// daily bonus var
	public bool newreward;
	/*********************************************/
	 
	public GUIStyle main_copy;
	public int [] stage_price; // unlock stage prices
	public int [] jump_price; // jump prices

	public GUIStyle [] REWARDS;
	
	/// <summary>
	/// One entry per visual part, filled in GetPlayerTextureInfo; entry i pairs with equipment
	/// slots 2i and 2i+1.
	/// </summary>
	public player_element [] player_part = new player_element [3];
	
	public SaveData profile_data = new SaveData();
	
	private CloudManager cloud_manager;

	/************************ FUNCTIONS **************************/

	private void Awake()
	{
		//	Tell Unity to keep this object (and all child objects) active
	   DontDestroyOnLoad(this);
		
		// Created before LoadUserData because SaveUserData, reached through RestoreUserData, uses
		// it.
		this.cloud_manager = new CloudManager();
		
		GetPlayerTextureInfo();
			
		// Resets the multipliers before SetActualEquipment adds item bonuses onto them, so bonuses
		// stack from 1.0 and 0.
		SetDefaultEquipment();

		// AND 'while I'm here', Let's load up my save file and see what's waiting
		LoadUserData();

		// Runs after loading because it compares the saved user_day with the current time.
		CheckDailyReward();
		
		uinfo_recback = new Rect(0,
							     0,
							     Screen.width,
								 modMath.resizeW(48));
       
		uinfo_rectop  = new Rect(modMath.resizeW(96),
							     0,
							     Screen.width-modMath.resizeW(128),
								 modMath.resizeW(48));
                       
		uinfo_rectpause  = new Rect(modMath.resizeW(32),
							     0,
							     Screen.width-modMath.resizeW(64),
								 modMath.resizeW(48));
	}
	
	/// <summary>
	/// Destroys this persistent object and reloads scene 0, so a fresh instance runs Awake again
	/// and reloads the save.
	/// </summary>
	void RestartGame(){
		
		if ( Application.platform == RuntimePlatform.Android ) {
			AdvertisementHandler.HideAds();
		}

		Destroy( gameObject );
		Application.LoadLevel( 0 );
	}
	
	private Rect uinfo_recback;
	private Rect uinfo_rectop;
	private Rect uinfo_rectpause;
	
	/// <summary>
	/// Draws an IMGUI status bar, so it must be called from OnGUI; the rectangles are computed in
	/// Awake. Returns the current profile to the caller.
	/// </summary>
	public SaveData draw_profile_info(bool InGame, string stage){
		
		// Show equipment
		string cad = "Helmet: "+profile_data.equipment[1].ToString("0");
		cad = cad + " | Jumpsuit: "+profile_data.equipment[3].ToString("0");
		cad = cad + " | Parachute: "+profile_data.equipment[5].ToString("0");
		
		GUI.Label(uinfo_recback, cad, main_copy);
		
		// Show profile name, score and stage status
		GUIStyle sales_copy = new GUIStyle();
		sales_copy.fontSize = main_copy.fontSize;
		sales_copy.alignment = TextAnchor.MiddleLeft;
		
		cad = "Points: "+profile_data.user_score.ToString("#,#");
		
		string signedStatus = modUtilities.modSocial.SignedStatus();
		
		// Shows the cloud manager's message when the sign-in status text is empty.
		if	(signedStatus == string.Empty)
			cad = cad + "\n" + cloud_manager.SystemMsg;
		else
			cad = cad + "\n" + signedStatus;
			
		if (InGame){
			// Both labels share one rectangle; the second is right-aligned so the stage text sits
			// at the opposite end.
			GUI.Label(uinfo_rectpause, cad, sales_copy);
		
			sales_copy.alignment = TextAnchor.MiddleRight;
			cad =  "Stage: "+stage;
			GUI.Label(uinfo_rectpause, cad, sales_copy);
		}
		else {
			GUI.Label(uinfo_rectop, cad, sales_copy);
		}
		
		return profile_data;	
	}

	/// <summary>
	/// Wipes progress to a fresh SaveData but keeps the user name, then saves it locally and, when
	/// signed in, to the cloud.
	/// </summary>
	public void RestoreUserData(bool Restart){	
		
		SetDefaultEquipment();
		string name = profile_data.user_name;
		profile_data = new SaveData();
		
		profile_data.user_name = name;
		
		SaveUserData();
		if (Restart)
			RestartGame();
	}
	
	// when game open - we have loaded the game before
	public void LoadUserData(){
		
		profile_data	= SaveLoad.Load();	// Loads last user_data from disk	

		// A "##" name marks a profile with no valid progress, which is reset; otherwise the
		// equipped items are applied.
		if (profile_data.user_name == "##") {
			RestoreUserData(false);
		} else {
			SetActualEquipment();
		}
	}
	
	// date and time reference for sequential save
	private string GenerateCloudKey(){
				
		return System.DateTime.Now.Ticks.ToString("0");
	}
	
	public void SaveUserData(){

		if (modSocial.IsSignedIn()) {
			// A new tick-based key on every cloud save lets DeSerializeGameData treat the larger
			// key as the newer save.
			profile_data.CLOUD_KEY = GenerateCloudKey();
			cloud_manager.SaveState(SerializeGameData());
		}
		SaveLoad.Save(profile_data);
	}
	
	/// <summary>
	/// Joins fields with ':' in a fixed order: key, name, score, stage flags, equipment, day,
	/// reward, free jumps, jumpsuit flags, stage scores. DeSerializeGameData reads them in this
	/// exact order, so both must change together.
	/// </summary>
	public string SerializeGameData(){
		
		string Data = profile_data.CLOUD_KEY;
		Data = Data + ":" + profile_data.user_name;
		Data = Data + ":" + profile_data.user_score.ToString("0");
		for (int i=0;i<profile_data.stage_unlocked.Length;i++){
			Data = Data + ":" + profile_data.stage_unlocked[i].ToString();
		}
		for (int i=0;i<profile_data.equipment.Length;i++){
			Data = Data + ":" + profile_data.equipment[i].ToString();
		}
		Data = Data + ":" + profile_data.user_day.ToString("0");
		Data = Data + ":" + profile_data.user_reward.ToString("0");
		Data = Data + ":" + profile_data.user_freejump.ToString("0");
		for (int i=0;i<profile_data.dr_jumpsuit.Length;i++){
			Data = Data + ":" + profile_data.dr_jumpsuit[i].ToString();
		}
		for (int i=0;i<profile_data.stage_score.Length;i++){
			Data = Data + ":" + profile_data.stage_score[i].ToString();
		}
		
		return Data;
	}
		
	/// <summary>
	/// Parses a cloud string into a temporary profile and returns true only if it was adopted. With
	/// check false any valid data replaces the profile; with check true its key must also be
	/// strictly larger.
	/// </summary>
	public bool DeSerializeGameData(string ServerGameData, bool check){
	

		// deserialize GameData and set main objects
		check_cloud_data = false;
		if (ServerGameData != string.Empty){
			SaveData temp_data = new SaveData();
			
			string[] value	    = ServerGameData.Split(':');
			// Fewer than 21 fields cannot hold the fixed layout, so the data is rejected before
			// indexing.
			if	(value.Length < 21) {
				return false;
			}
			
			int position = 0;
			temp_data.CLOUD_KEY	    = value[position];
			position++;
			temp_data.user_name	    = value[position];
			// Only a one-character name is accepted.
			if	((temp_data.user_name.Length > 1) || 
				 (temp_data.user_name.Length <= 0)){
					 return false;
			}
			position++;
			temp_data.user_score    = Convert.ToInt32(value[position]);
			if	((temp_data.user_score > 9999999) ||
				 (temp_data.user_score < 0)){
					 return false;
			}
			
			for (int i=0;i<temp_data.stage_unlocked.Length;i++){
				position++;
				temp_data.stage_unlocked[i] =  Convert.ToBoolean(value[position]);
			}
			for (int i=0;i<temp_data.equipment.Length;i++){
				position++;
				temp_data.equipment[i] = Convert.ToInt32(value[position]);
			}
			position++;
			temp_data.user_day = Convert.ToInt64(value[position]);
			position++;
			temp_data.user_reward = Convert.ToInt32(value[position]);
			if	((temp_data.user_reward > 5) ||
				 (temp_data.user_reward < 0)){
					 return false;
			}
			position++;
			temp_data.user_freejump = Convert.ToInt32(value[position]);
			if	((temp_data.user_freejump > 3) ||
				 (temp_data.user_freejump < 0)){
					 return false;
			}
			for (int i=0;i<temp_data.dr_jumpsuit.Length;i++){
				position++;
				temp_data.dr_jumpsuit[i] =  Convert.ToBoolean(value[position]);
			}
			
			for (int i=0;i<temp_data.stage_score.Length;i++){
				position++;
				temp_data.stage_score[i] = Convert.ToInt32(value[position]);
			}
			if (check == false){
				profile_data = temp_data;
				// Setting the name also writes the adopted profile to local storage.
				UpdateUserName("Y");
			}
			else 
			if	(temp_data.CLOUD_KEY != profile_data.CLOUD_KEY){
				if ( Convert.ToInt64(temp_data.CLOUD_KEY) 
					               > Convert.ToInt64(profile_data.CLOUD_KEY)){
					profile_data = temp_data;
					UpdateUserName("Y");
				}	
				else
					return false;
			}
			else
				return false;

			return true;
		}
		return false;
	}
	
	public	bool check_cloud_data = false;
	/* 
	 * load cloud data in the first execution of the app or
	 * the game is restarted.
	 */
	private bool startloading;
	private bool endloaddata_restart;
	private float Cloud_time;
	/// <summary>
	/// Polled repeatedly; returns true when no load is in progress. The first call starts a load
	/// once the cloud manager is not saving; later calls wait for NowLoading to clear or for ten
	/// seconds of accumulated RDT_delta.
	/// </summary>
	public bool LoadCloudData(){
		if (endloaddata_restart)
			return false;
		if (startloading == false){
			if (cloud_manager.NowSaving == false) {
				startloading = true;
				cloud_manager.LoadState();
			}
		} else {
			Cloud_time += modMath.RDT_delta;
			if (cloud_manager.NowLoading == false) {
				// Adopted data restarts the game; endloaddata_restart makes any later call on this
				// instance return false at once.
				if (DeSerializeGameData(cloud_manager.HJ_GameData, check_cloud_data)){
					Cloud_time = 0;
					startloading = false;
					endloaddata_restart = true;
					RestartGame();
				} else {
					startloading = false;
					UpdateUserName("Y");
					Cloud_time = 0;
				}
			}
			
			// if timeout stop loading
			if (Cloud_time > 10.0f){
				Cloud_time = 0;
				startloading = false;
				UpdateUserName("Y");
			}
		}
		return (startloading == false);
	}
	
	/// <summary>
	/// Keeps the best score per stage; only values strictly between 0 and 9,999,999 count.
	/// </summary>
	public void UpdateStageScore(int new_score, int ST_INDEX)
	{
		if ( new_score > 0 && new_score < 9999999 ) {
			if ( profile_data.stage_score[ST_INDEX] < new_score ) {
				profile_data.stage_score[ST_INDEX] = new_score;
			}
		}
	}
	
	// Update ranking score
	public void AddRankingScore(int new_score, string name)
	{
		if	((new_score > 0) && (new_score < 9999999)){
			// HS_score is kept ascending, so index 0 is the lowest entry; a score at least that
			// high replaces it, and sorting the scores together with their names restores the
			// order.
			if (profile_data.HS_score[0] <= new_score)
			{
				profile_data.HS_score[0] = new_score;
				profile_data.HS_names[0] = name;
				
				Array.Sort(profile_data.HS_score,profile_data.HS_names);
			}
        
			// send data to online ranking API
			modSocial.UploadHighScore(new_score,name);
			// Every valid score is uploaded under the given name and under "world", even if it did
			// not enter the local table.
			modSocial.UploadHighScore(new_score,"world");
		}
	}
	
	// unlock new stage and substract jumps from total
	public void unlockstage(int index){
		profile_data.stage_unlocked[index] = true;
		// Charges the stage price through UpdateUserScore, which floors the score at 0 and saves.
		UpdateUserScore(stage_price[index]*-1); // new stage cost
	}

	/// <summary>
	/// Grants a reward when the profile has no day yet or the clock is not ahead of it, continues
	/// the streak when one to two days have passed, and restarts it when more have passed.
	/// </summary>
	public	void CheckDailyReward(){
		newreward = false;
		bool norm = false;
		if	(profile_data.user_day == 0){
			norm = true;
		}
		else{
			long clock = System.DateTime.Now.Ticks;
			long interv = clock - profile_data.user_day;
			if (interv <= 0){
				norm = true;
			}
			else {
				// Whole days elapsed plus one, so 1 under one day and 2 between one and two days.
				// For example, 36 hours gives 2 and continues the streak. 1 gives no reward.
				int interv_days = new System.TimeSpan(interv).Days + 1;
				if (interv_days == 2) {
					SetDailyReward (true);
					newreward = true;
				} else { 
					if (interv_days > 2)
						norm = true;
				}
			}
		}
		if (norm) {
			SetDailyReward (false);
			newreward = true;
		}
	}
	
	public String ShowDailyTime()
	{
		long clock = System.DateTime.Now.Ticks;
		long interv = clock - profile_data.user_day;
		System.DateTime interv_date = System.DateTime.FromFileTimeUtc(interv);
		return interv_date.ToLongTimeString();
	}
	
	/// <summary>
	/// Stamps the current time and advances the reward streak from 1 to 5, going back to 1 after 5
	/// or when not continuing. For example, reward 3 with inc becomes 4 and unlocks the third
	/// jumpsuit. Free jumps always refill to 3.
	/// </summary>
	private	void SetDailyReward(bool inc){
		profile_data.user_day = System.DateTime.Now.Ticks;
		// modify user_reward
		if (inc && (profile_data.user_reward > 0) && 
			       (profile_data.user_reward <= 4))
			profile_data.user_reward++;
		else profile_data.user_reward = 1;
		
		profile_data.user_freejump = 3;
		bool save = true;
		switch(profile_data.user_reward ){
		case 1:
			// Score rewards skip the final save because UpdateUserScore already saves.
			save = false;
			profile_data.user_score = UpdateUserScore(2000);
			break;
		case 2:
			profile_data.dr_jumpsuit[0] = true;
			break;
		case 3:
			profile_data.dr_jumpsuit[1] = true;
			break;
		case 4:
			profile_data.dr_jumpsuit[2] = true;
			break;
		case 5:
			save = false;
			profile_data.user_score = UpdateUserScore(100000);
			break;
		}
		if	(save == true)
			SaveUserData();
	}
	
	// not allow negative values
	public int UpdateUserScore(int AddPoints){
		profile_data.user_score = profile_data.user_score + AddPoints;
		if (profile_data.user_score >= 9999999) profile_data.user_score = 9999999;
		if (profile_data.user_score <= 0) profile_data.user_score = 0;
		SaveUserData();
		return profile_data.user_score;
	}
	public void UpdateUserName(string name){
		profile_data.user_name = name;
		// "N" wipes progress and restarts; any other name is only saved locally.
		if (name == "N"){
			RestoreUserData(true);
		} else {
			SaveLoad.Save(profile_data);
		}
	}
	/// <summary>
	/// Looks up the item whose reference is stored at the given slot, through the eshop component
	/// on the object tagged "SHOP".
	/// </summary>
	private eshop_element FindEquipmentByindex(int index){
		int res = profile_data.equipment[index];
		var sho = GameObject.FindGameObjectWithTag("SHOP");
		var playshop = sho.GetComponent<eshop>();
		return playshop.GetElementByRef(res);
	}
	private void SetDefaultEquipment(){
		modMath.InitFloatArray(trick_multy,1.0f, false);
		modMath.InitIntArray(trick_add, 0, false);	
		modMath.InitFloatArray(ring_multy,1.0f, false); 
		modMath.InitFloatArray(finish_multy,1.0f, false); 
	}
	/// <summary>
	/// Equipment is stored in pairs: the even index holds the shop reference and the odd index the
	/// remaining count. Each pair with a positive count and a known item applies its bonus and
	/// model to the matching player part; other pairs are zeroed.
	/// </summary>
	private void SetActualEquipment(){
		// read all equipment and set global vars
		// AND same for object layout
		eshop_element equ = null;
		int iter = profile_data.equipment.Length;
		int i = 0;
		for (int j=0; j < iter; j+=2){
			if (profile_data.equipment[j+1] > 0){
				equ = FindEquipmentByindex(j);
				if (equ != null) {
					SetEquipment(equ.tipo, equ.index, equ.value);
					
					player_part[i].ChangePlayerElement(  equ.model_texture, 
														 equ.model_mesh,
														 equ.extra_texture);
				} 
				else{
					profile_data.equipment[j] = 0;
					profile_data.equipment[j+1] = 0;
				}
			}
			else{
				profile_data.equipment[j] = 0;
				profile_data.equipment[j+1] = 0;
			}
			i++;
		}
	}
	/// <summary>
	/// With check false, decrements every slot's count, flooring it at 0. With check true, removes
	/// the bonus of every slot whose count is 0 and restores that part's default look.
	/// </summary>
	public void UpdateActualEquipment(bool check){
		int iter = profile_data.equipment.Length;
		for (int j=0; j < iter; j+=2){
			if (check == false) {
				profile_data.equipment[j+1]--;
				if (profile_data.equipment[j+1] <= 0)
						profile_data.equipment[j+1] = 0;
			} else if (profile_data.equipment[j+1] <= 0) {
				UnSetEquipment(j);
				player_part[j / 2].SetDefaultElement();
			}
		}
	}
	/// <summary>
	/// Reverses SetEquipment by subtracting the same increment, then clears the slot pair even when
	/// the item is not found.
	/// </summary>
	public void UnSetEquipment(int index){
		eshop_element equ  = FindEquipmentByindex(index);
		if (equ != null) {
				// i + n_ Bonus are incremental factors, thats why '-1'
			float increment;
			switch(equ.tipo) {
			case 0:
				increment = equ.value - 1.0f;
				trick_multy[equ.index] -= increment; // global var
				break;
			case 1:
				trick_add[equ.index] -= (int)equ.value; 
				break;
			case 2:
				increment = equ.value - 1.0f;
				ring_multy[equ.index] -= increment; 
				break;
			case 3:
				increment = equ.value - 1.0f;
				finish_multy[equ.index] -= increment; 
				break;
			case 4:
				increment = equ.value - 1.0f; 
				modMath.InitFloatArray(trick_multy, (increment * -1.0f), true);
				break;
			case 5:
				modMath.InitIntArray(trick_add, ((int)(equ.value) * -1), true);
				break;
			}
		}
		profile_data.equipment[index] = 0;
		profile_data.equipment[index+1] = 0;
	}
	/// <summary>
	/// Multiplier types add value minus 1, so bonuses stack on the 1.0 default; for example, a 1.5
	/// ring item adds 0.5, giving 1.5. Types 4 and 5 apply to every trick entry at once.
	/// </summary>
	public void SetEquipment(int tipo, int index, float value){
		// value can be negative
		switch(tipo) {
		case 0:
			value--;
			trick_multy[index] += value; 
			break;
		case 1:
			trick_add[index] += (int)value; 
			break;
		case 2:
			value--;
			ring_multy[index] += value; 
			break;
		case 3:
			value--;
			finish_multy[index] += value; 
			break;
		case 4:
			value--;
			modMath.InitFloatArray(trick_multy, value, true);
			break;
		case 5:
			modMath.InitIntArray(trick_add, (int)value, true);
			break;
		}
	}
	
	/// <summary>
	/// Entries 0, 1 and 2 are the helmet, the body model and the bag, the order that
	/// SetActualEquipment and UpdateActualEquipment rely on.
	/// </summary>
	private void GetPlayerTextureInfo()
	{
		player_part[0] = new player_element ("player_helmet");
												
		player_part[1] = new player_element ("player_model");

		player_part[2] = new player_element ("player_bag");
	}
	
	public void UpdateEquipmentObject() 
	{
		player_part[0].UpdateObject();
		player_part[1].UpdateObject();
		player_part[2].UpdateObject();
	}
	
	public void UpdatePlayerVisualEquipment() 
	{
		player_part[0].UpdateVisual("player_helmet","");
		player_part[1].UpdateVisual("player_model","");
		player_part[2].UpdateVisual("player_bag","player_parachute");
	}
	
}
