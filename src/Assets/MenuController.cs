/*
 * Drives the main menu scene. It fills a showcase with car prefabs from the Car table, writes
 * saved defaults on first run and applies the audio preference. It also decides which reward,
 * offline and sign-in buttons are visible. Other UI actions switch windows, open links, load
 * scenes and report the best score to a leaderboard. Windows are swapped through RefreshWindow,
 * which keeps lastWindow as the one open panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;
using GooglePlayGames;

public class MenuController : MonoBehaviour {

	public GameObject[] gasUI;

	GameObject[] vehicleWindowPrefabs;

	public GameObject dialogBox;


	public Text highscoreUI;
	public string highscoreId;
	public GameObject lastWindow;

	public VehicleWindow vW;
	public CardWindow cW;
	public GunWindow gW;

	public Text timeToNextReward;

	public Transform prefabPoint;

	public GameObject lookSupplyObject;

	public GameObject rewardButtonObject;
	public GameObject offlineObject;

	public GameObject cloudButton;
	public GameObject loginButton;
	public GameObject rankingButton;

	public void LoginButton ()
	{
		// The callback toggles the sign-in button against the cloud and ranking buttons, so
		// exactly one group is visible after the attempt.
		Social.localUser.Authenticate(success => 
		{
			if (success) 
			{            	
				cloudButton.SetActive(true);
				rankingButton.SetActive(true);
				loginButton.SetActive(false);
			}
			else
			{
				cloudButton.SetActive(false);
				rankingButton.SetActive(false);
				loginButton.SetActive(true);
			}
		});
		
	}

	public void ButtonSound(){
		GetComponent<AudioSource>().Play();
	}

	public void LoadURL(string urlToLoad){
		Application.OpenURL(urlToLoad);

	}

	public void ReloadHighscore(){
		// The best score is stored as a float and truncated for display: 1234.7 shows as 1234.
		highscoreUI.text = (int)PlayerPrefs.GetFloat("best") + "";	
	}

	// Use this for initialization
	void Start () {

		// Car prefabs are built before the rest of the menu setup.
		LoadPrefabs();

		// Resets the time scale to normal speed for the menu.
		Time.timeScale= 1;
		if(GameObject.FindGameObjectWithTag ("GameMusic")){
			Destroy(GameObject.FindGameObjectWithTag("GameMusic"));
		}

		//Primeira vez que o jogo roda, inicia variáveis.

		if(PlayerPrefs.GetInt("notFirstPlay")==0){
			// First-run defaults are written only while notFirstPlay is 0. Setting it to 1 at the
			// end keeps later launches from resetting the wallet and car.
			PlayerPrefs.SetInt("currentCarID", 10);
			
			PlayerPrefs.SetString("currentColor","0.8,0.8,0.8,1");
			PlayerPrefs.SetInt("wallet",200);

			// Stores the current time as a DateTime binary string. Start compares it with now
			// further down, so the first reward is available at once.
			PlayerPrefs.SetString("sysString",System.DateTime.Now.AddSeconds(0).ToBinary().ToString());
			PlayerPrefs.SetInt("onlyButtons",1);

			PlayerPrefs.SetInt("notFirstPlay",1);

			

		}


				

		GetComponent<Animator>().SetTrigger("Boot");

		// Each gas UI animator gets its own playback speed; gasUI needs at least three entries.
		gasUI[0].GetComponent<Animator>().speed = 0.2f;
		gasUI[1].GetComponent<Animator>().speed = 0.3f;
		gasUI[2].GetComponent<Animator>().speed = 1.5f;

		highscoreUI.text = (int)PlayerPrefs.GetFloat("best") + "";

		// Disabled audio mutes BGMusic and also turns off the main camera's AudioListener. The
		// other branch only unmutes BGMusic and leaves the listener as it is.
		if(PlayerPrefs.GetInt("disableAudio")==1){
			if(GameObject.FindGameObjectWithTag ("BGMusic")){
				GameObject.FindGameObjectWithTag ("BGMusic").GetComponent<AudioSource>().mute = true;
			}

			Camera.main.gameObject.GetComponent<AudioListener>().enabled = false;
		}else{
			if(GameObject.FindGameObjectWithTag ("BGMusic")){
				GameObject.FindGameObjectWithTag ("BGMusic").GetComponent<AudioSource>().mute = false;
			}
		}
		

		DateTime oldDate = System.DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("sysString")));

		if(Application.internetReachability != NetworkReachability.NotReachable){
			// A reward is offered when the stored time is less than a second ahead of now and an
			// ad in rewardedVideoZone is ready. For example, a stored time 600 seconds ahead hides
			// the button and shows the countdown text instead.
			if((oldDate - System.DateTime.Now).TotalSeconds<1 && Advertisement.IsReady("rewardedVideoZone")){
				rewardButtonObject.SetActive(true);
				lookSupplyObject.SetActive(false);
				timeToNextReward.gameObject.SetActive(false);
				offlineObject.SetActive(false);
			}else{
				rewardButtonObject.SetActive(false);
				lookSupplyObject.SetActive(true);
				timeToNextReward.gameObject.SetActive(true);
				offlineObject.SetActive(false);
			}

		}else{
			// Without network access only the offline notice is shown.
			offlineObject.SetActive(true);
			rewardButtonObject.SetActive(false);
			lookSupplyObject.SetActive(false);
			timeToNextReward.gameObject.SetActive(false);
		}

		// Sign-in state comes from GameManager.Instance.Authenticated and picks the same button
		// groups as LoginButton.
		if(!GameManager.Instance.Authenticated){
			cloudButton.SetActive(false);
			rankingButton.SetActive(false);
			loginButton.SetActive(true);				

		}else{		

			loginButton.SetActive(false);
			cloudButton.SetActive(true);
			rankingButton.SetActive(true);


		}


	}

	public void LoadPrefabs(){


		Database db = GetComponent<Database>();
		// The database is opened only for this loop and closed after it.
		db.OpenDB("DR.db");
		db.windowReader = db.BasicQuery("SELECT * FROM Car");
		
		
		while (db.windowReader.Read()) {
			
			// Each car's prefab is loaded by ID, placed at prefabPoint, named after the Name
			// column, shrunk to 60% and parented to prefabPoint.
			GameObject myObject = Resources.Load("Prefab/Car/" + int.Parse((db.windowReader["ID"])+""), typeof(GameObject)) as GameObject;
			GameObject myObj = Instantiate(myObject,prefabPoint.transform.position,prefabPoint.transform.rotation) as GameObject;

			
			myObj.name = (db.windowReader["Name"])+""; 
			myObj.transform.localScale *= 0.6f;
			myObj.transform.parent = prefabPoint.transform;
			
		}		

		
		db.CloseDB();


	}

	public void RefreshWindow(GameObject w){

		// Both the card and vehicle windows are cleared on every switch, whichever window is
		// opening.
		cW.ClearWindow();
		vW.ClearWindow();


		// Only one window stays active: the previous one is hidden before w is shown. Passing the
		// open window hides it and shows it again.
		if(lastWindow){
			lastWindow.SetActive(false);
		}

		lastWindow = w;
		w.SetActive(true);

	}

	public void StartButton(){
		GetComponent<Animator>().SetTrigger("Start");
	}

	public void LoadScene(int s){

		// Background music is muted before the scene at build index s loads.
		if(GameObject.FindGameObjectWithTag ("BGMusic")){
			GameObject.FindGameObjectWithTag ("BGMusic").GetComponent<AudioSource>().mute = true;
		}
		
		

		
		Application.LoadLevel(s);
	}



	public void EnableObj(GameObject obj){

		obj.SetActive(true);

	}

	public void DisableObj(GameObject obj){
		obj.SetActive(false);
	}

	public void RankingButton(){

		// The best score is reported as an int first, and the leaderboard opens only if the report
		// succeeds.
		Social.ReportScore((int)PlayerPrefs.GetFloat("best"), highscoreId, success =>
		{
			if(success){
				((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(highscoreId);
			}});

	}

}
