/*
 * Runs one play session. Start counts sessions for the game-over ad and spawns the chosen car.
 * Update then calls PlayerUpdate each frame until gameOver is set, and after that builds the
 * result screen once. PlayerUpdate moves the camera, banks delayed drift, jump and combo points,
 * awards distance and milestone points and applies slow-speed damage. AddScore and TakeDamage are
 * the public entry points, and they feed the shared score, multiplier and health that the frame
 * logic and the game-over block read. NextWave raises spawn counts and grows the scenario
 * manager's zombie list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameController : MonoBehaviour {
	
	public GameObject cardManager;
	public float score;
	public int zombieCount;
	public int obstacleCount;
	public int trafficCount;
	public int wave;
	public float health;
	public float armor;
	public bool gameOver;
	public float zCameraOffset;
	public Color normalColor;
	public Color bonusColor;
	/// <summary>
	/// Most score additions are multiplied by this. HIGHSPEED scoring sets it to 2, and
	/// PlayerUpdate puts it back to 1 when speed drops below 24.
	/// </summary>
	public float bonusMultiplier = 1;
	public ScenarioManager scenarioManager;
	public Car car;
	public GameObject frontBoundary;
	public GameObject gameOverUI;
	public float bgColorAlpha;
	public GameObject rewardWindow;
	public GameObject armorLineObj;
	public GameObject[] gameplayUI;
	public GameObject[] toxicGas;
	public RectTransform damageLine;
	public RectTransform armorLine;
	public GameObject[] gunUI;
	public Image[] gunImg;
	public Text[] ammotxt;
	public Text[] scoreCount;
	public Text gameOverBonus;
	public Text gameOverScore;
	public Text gameOverEarnedCoin;
	public Text gameOverWallet;
	GameObject gameMusic;
	public GameObject scoreMarker;
	public GameObject notification;
	public GameObject offlineObject;
	public GameObject rewardButtonObject;
	public GameObject lookSupplyObject;
	public UnityEngine.UI.Button rewardButton;
	public Text timeToNextReward;
	public GameObject borderColor;

	private bool skidding;
	private bool reach0m;
	private bool reach1m;
	private bool reach2m;
	private bool reach3m;
	private bool reach4m;
	private bool reach5m;
	private bool outCards;
	private float lastSkidTime;
	private float lastNearMissTime;
	private float lastKillTime;
	/// <summary>
	/// Pending jump bonus, built up by JUMP events at five times their value and paid out by
	/// PlayerUpdate after landing.
	/// </summary>
	private float jumpScore;
	/// <summary>
	/// Grows while the car is slow and is never reset in this class, so later slow spells hurt more
	/// from their first frame.
	/// </summary>
	private float slowSpeedDamage;
	private float damageBarStartScale;
	private float startHealth;
	private float armorBarStartScale;
	private int nearMissCombo;
	/// <summary>
	/// Next whole z the car must pass to earn a distance point; see PlayerUpdate.
	/// </summary>
	private int lastZposition;
	private int totalNearMiss;
	private int totalKill;

	public bool highspeed;
	public float lastCarOffGroundTime;
	public int killCombo;
	public float skidScore;
	public float cashToEarn;
	/// <summary>
	/// Set at session start when this is the ad session, and cleared once the ad is shown.
	/// </summary>
	bool gameOverAd;
	float gameOverMoment;


	void LoadCar(){
		// The prefab path is the folder plus the stored car id as an integer, so each car prefab
		// must be named by its id.
		GameObject item = Resources.Load("Prefab/Gameplay/Car/" + PlayerPrefs.GetInt("currentCarID"), typeof(GameObject)) as GameObject;
		// The spawn point is 0.2 units up and 30 back along this object's axes, measured from the
		// world origin rather than from this object's position.
		GameObject clone = Instantiate(item, Vector3.zero + transform.up * 0.2f + -transform.forward * 30, Quaternion.identity) as GameObject;
		
		car = clone.GetComponent<Car>();
		health = car.health;
		startHealth = health;
		// The bar's starting width is captured here, so damageLine must be assigned before LoadCar
		// runs, and TakeDamage scales from this value.
		damageBarStartScale = damageLine.localScale.x;

		if (PlayerPrefs.GetInt("disableAudio") == 1) {
			clone.GetComponent<AudioSource>().mute = true;
			clone.GetComponent<AudioListener>().enabled = false;
		} else {
			clone.GetComponent<AudioSource>().mute = false;
			clone.GetComponent<AudioListener>().enabled = true;
		}
	}

	void Start () {
		// A persistent counter of sessions started. On the fifth session the game-over ad is
		// queued and the counter restarts at zero, so every fifth session shows an ad.
		PlayerPrefs.SetInt("gameOverAdQueue", PlayerPrefs.GetInt("gameOverAdQueue") + 1);
		int gameOverAdQueue = PlayerPrefs.GetInt("gameOverAdQueue");
		
		if(gameOverAdQueue == 5){
			gameOverAd = true;
			PlayerPrefs.SetInt("gameOverAdQueue", 0);
		}
		
		gameMusic = GameObject.FindGameObjectWithTag("GameMusic");
		notification.GetComponent<Animation>().clip.legacy = true;
		LoadCar();
		// Restores normal time in case a previous scene left it changed.
		Time.timeScale = 1;

	}

	void SlowSpeed(){
		// Damage per frame is the current rate times deltaTime, and the rate then rises by 40 per
		// second. So 2 seconds of slow driving reaches a rate of 80 per second.
		TakeDamage(slowSpeedDamage * Time.deltaTime);
		slowSpeedDamage += Time.deltaTime * 40;
	}

	public void TakeDamage(float damage){
		// Armor takes the whole hit while it is positive. A hit larger than the remaining armor
		// drives armor negative without touching health, and only later hits reach health.
		if(armor > 0){
			armor -= damage;
			// The armor bar width is armor/70, so 35 armor shows a half bar.
			armorLine.localScale = new Vector3(armor/70, armorLine.localScale.y, armorLine.localScale.z);
		} else {
			armorLineObj.SetActive(false);
			health -= damage;
			if(health <= 0){
				gameOver = true;
				damageLine.localScale = new Vector3(0, damageLine.localScale.y, damageLine.localScale.z);
			} else{
				// Example: with start scale 1 and health 60 of 120, the bar is 0.5 wide.
				damageLine.localScale = new Vector3(damageBarStartScale * health/startHealth, damageLine.localScale.y, damageLine.localScale.z);
			}
		}
	}
	
	public void Notification(string t){
		// Stopping first makes a new message restart the animation even if the previous one is
		// still playing.
		notification.GetComponent<Animation>().Stop();
		notification.GetComponent<Text>().text = t;
		// The underline width is 15 per character, so a 10-character message gets a 150-wide line.
		notification.transform.FindChild("Subline").GetComponent<RectTransform>().sizeDelta = new Vector2(t.Length * 15, 9);
		notification.SetActive(true);
		notification.GetComponent<Animation>().Play();
		notification.GetComponent<AudioSource>().Play();
	}

	public void AddScore(float scoreToAdd, string scoreMode){
		if (!gameOver) {

			// These modes are left out of the flat addition because each one adds its own
			// combo-weighted or deferred amount below.
			if (scoreMode != "DRIFT" && scoreMode != "NEAR MISS LEFT" && scoreMode != "NEAR MISS RIGHT" &&
				scoreMode != "KILL" && scoreMode != "JUMP HIT") {
				score += scoreToAdd * bonusMultiplier;
			}
			
			foreach(Text t in scoreCount){
				// The counters are refreshed before the mode-specific additions below, so KILL,
				// JUMP HIT and NEAR MISS points only show up on the next AddScore call.
				t.text = (int)score + string.Empty;
			}
			
			if (scoreMode == "DRIFT"){
				if (!skidding) {
					skidding = true;
				}
				lastSkidTime = Time.time;
				// Drift points are held here and only added to score in PlayerUpdate, 0.2 s after
				// the last DRIFT event.
				skidScore += scoreToAdd;
			}

			if (scoreMode == "HIGHSPEED") {
				// The HIGHSPEED value itself was already added above at the old multiplier. The 2x
				// applies from the next addition on.
				bonusMultiplier = 2;
			}

			if (scoreMode == "JUMP"){
				jumpScore += scoreToAdd * 5;
			}

			if (scoreMode == "KILL"){
				totalKill ++;
				lastKillTime = Time.time;
				// The kill combo is read here but not changed. Example: 50 points with killCombo 3
				// at 2x gives (50 + 200) * 2 = 500.
				score += (scoreToAdd + (killCombo - 1) * 100) * bonusMultiplier;
			}

			if (scoreMode == "JUMP HIT"){
				totalKill ++;
				lastKillTime = Time.time;
				score += (scoreToAdd + (killCombo - 1) * 100) * bonusMultiplier;
				Notification("JUMP HIT " + "+" + scoreToAdd * bonusMultiplier);
			}

			if (scoreMode == "NEAR MISS RIGHT"){
				nearMissCombo ++;
				totalNearMiss ++;
				// Each near miss in a running combo is worth 100 more than the last. Example: the
				// third one for 50 at 1x gives 50 + 200 = 250.
				score += (scoreToAdd + (nearMissCombo - 1) * 100) * bonusMultiplier;
				lastNearMissTime = Time.time;
				GetComponent<AudioSource>().Play();

				// A floating score text is spawned and parented to the car's right anchor so it
				// moves with the car.
				GameObject clone = Instantiate(scoreMarker, car.rightNearMissAnchor.transform.position, Quaternion.identity) as GameObject;
				clone.transform.parent = car.rightNearMissAnchor.transform;
				clone.transform.localPosition = Vector3.right * 0.8f;
				clone.GetComponent<TextMesh>().text = (scoreToAdd + (nearMissCombo - 1) * 100) * bonusMultiplier + "+";

				if (highspeed) {
					clone.GetComponent<TextMesh>().color = new Color(bonusColor.r, bonusColor.g, bonusColor.b, 3);
					clone.GetComponent<TextMesh>().fontSize = 32;
					// This writes to the scoreMarker prefab's component, not to the clone.
					scoreMarker.GetComponent<TextEffects>().startAlpha = 2;
				}
			}
			if (scoreMode == "NEAR MISS LEFT"){
				nearMissCombo ++;
				totalNearMiss ++;
				score += (scoreToAdd + (nearMissCombo - 1) * 100) * bonusMultiplier;
				lastNearMissTime = Time.time;
				GetComponent<AudioSource>().Play();

				GameObject clone = Instantiate(scoreMarker, car.leftNearMissAnchor.transform.position, Quaternion.identity) as GameObject;
				clone.transform.parent = car.leftNearMissAnchor.transform;
				clone.transform.localPosition = Vector3.left * 0.8f;
				clone.GetComponent<TextMesh>().text = (scoreToAdd + (nearMissCombo - 1) * 100) * bonusMultiplier + "+";

				if (highspeed) {
					clone.GetComponent<TextMesh>().color = new Color(bonusColor.r, bonusColor.g, bonusColor.b, 1);
					clone.GetComponent<TextMesh>().fontSize = 32;
					scoreMarker.GetComponent<TextEffects>().startAlpha = 2;
				}
			}
		}
	}

	void Update () {
		if (!gameOver) {

			// While playing, the music fades down toward 0.4 at 0.5 volume per second.
			if (gameMusic && gameMusic.GetComponent<AudioSource>().volume > 0.4f) {
				gameMusic.GetComponent<AudioSource>().volume -= Time.deltaTime * 0.5f;
			}

			if (car != null) {
				PlayerUpdate();
			}

		}
		if (gameOver) {
			// After game over, the music rises back toward 0.65. A volume of exactly 0 is left
			// alone, so muted music stays silent.
			if(gameMusic && gameMusic.GetComponent<AudioSource>().volume < 0.65f && gameMusic.GetComponent<AudioSource>().volume != 0){
				gameMusic.GetComponent<AudioSource>().volume += Time.deltaTime * 0.5f;
			}
			// gameOverMoment is set when the result screen opens, so the queued ad is shown on a
			// frame within one second after that, and only once.
			if(gameOverMoment + 1 > Time.time && gameOverAd){
				Advertisement.Show();
				gameOverAd = false;
			}
			// The result screen is inactive only on the first game-over frame. Activating it at
			// the end of this block makes the block run exactly once.
			if (gameOverUI.activeSelf == false) {
				gameOverMoment = Time.time;
				// Each kill and near miss is worth 50 at the end. Example: 4 kills and 6 near
				// misses give 500.
				float bonus = (totalKill + totalNearMiss) * 50;
				score += bonus;
				if (PlayerPrefs.GetFloat("best") < score) {
					PlayerPrefs.SetFloat("best", score);
					Social.ReportScore((long)PlayerPrefs.GetFloat("best"), "LEADERBOARD_ID", null);
				}
				if (Application.internetReachability != NetworkReachability.NotReachable){
					rewardButtonObject.SetActive(false);
					lookSupplyObject.SetActive(true);
					timeToNextReward.gameObject.SetActive(true);
					offlineObject.SetActive(false);
					
					// The stored string is read as a binary DateTime, the time the next reward
					// becomes available. The differences below are the seconds still remaining.
					System.DateTime oldDate = System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString("sysString")));
					
					if((oldDate - System.DateTime.Now).TotalSeconds > 90){
						timeToNextReward.text = "Sending supply team";
					}
					// The status text changes above 90 s, between 60 and 90 s, and between 0 and
					// 30 s. Between 30 and 60 s it keeps whatever text it had.
					if((oldDate - System.DateTime.Now).TotalSeconds > 60 && (oldDate - System.DateTime.Now).TotalSeconds < 90){
						timeToNextReward.text = "Supply team reached point";
					}
					if((oldDate - System.DateTime.Now).TotalSeconds < 30 && (oldDate - System.DateTime.Now).TotalSeconds > 0){
						timeToNextReward.text = "Supply team returning";
					}
					if(Advertisement.IsReady("rewardedVideoZone")){
						// The reward button replaces the status only when a rewarded ad is ready
						// and less than a second remains.
						if((oldDate - System.DateTime.Now).TotalSeconds < 1){
							rewardButtonObject.SetActive(true);
							lookSupplyObject.SetActive(false);
							timeToNextReward.gameObject.SetActive(false);
						}
					}
				} else {
					offlineObject.SetActive(true);
					rewardButtonObject.SetActive(false);
					lookSupplyObject.SetActive(false);
					timeToNextReward.gameObject.SetActive(true);
				}
				skidding = false;
				gameOverBonus.text = "Performance bonus +" + bonus;
				gameOverScore.text = "Score " + (int)score;
				gameOverEarnedCoin.text = "Earned\n" + EarnCash(score) + "$";
				gameOverWallet.text = "" + (PlayerPrefs.GetInt("wallet") + EarnCash(score));
				cashToEarn = EarnCash(score);

				foreach (GameObject g in gameplayUI) {
					g.SetActive(false);
				}

				// The earned cash is added to the stored wallet and saved right away, so it is
				// kept even if the player leaves from the result screen.
				PlayerPrefs.SetInt("wallet", PlayerPrefs.GetInt("wallet") + (int)EarnCash(score));
				PlayerPrefs.Save();
				gameOverUI.SetActive(true);

				gameOverUI.GetComponent<Animation>().clip.legacy = true;
				gameOverUI.GetComponent<Animation>().Play();
			}
		}
	}
	
	static float EarnCash(float score){
		float cash = 0;

		// Scores under 1000 earn 1. Higher scores earn one per full 1600 plus 1, so 5000 earns 4
		// and 1500 earns 1.
		if (score < 1000) {
			cash = 1;
		} else{
			cash = (int)(score / 1600) + 1;
		}
		return cash;
	}

	public void PlayerUpdate(){

		// Falling below y -5, for example off the road, ends the game.
		if(car.gameObject.transform.position.y < -5 && !gameOver){
			gameOver = true;
		}

		// The intro camera offset shrinks at 3.5 per second until it reaches 12. Crossing below 13
		// plays the card exit animation once.
		if (zCameraOffset < 13 && cardManager && !outCards) {
			cardManager.GetComponent<Animation>().Play("OutCards");
			outCards = true;
		}
		if (zCameraOffset > 12) {
			zCameraOffset -= Time.deltaTime * 3.5f;
		}
		
		// Camera height rises with speed: at speed 30 it sits at 8.
		Camera.main.transform.position = new Vector3(0, 7 + (car.currentSpeed/30), car.gameObject.transform.position.z - zCameraOffset);
		
		if (car.gameObject.transform.position.x > 4.6F) {
			// Outside the road edge at 4.6, the look target is shifted 4.6 back toward the centre.
			// A car at x 6 is viewed at x 1.4.
			Camera.main.transform.LookAt(car.gameObject.transform.position + (Vector3.forward * (car.currentSpeed/20 - 0.5f)) + (Vector3.up * 1.5f) + (Vector3.left * 4.6f));
		}
		
		if (car.gameObject.transform.position.x < -4.6f) {
			Camera.main.transform.LookAt(car.gameObject.transform.position + (Vector3.forward * (car.currentSpeed/20 - 0.5f)) + (Vector3.up * 1.5f) + (Vector3.right * 4.6f));
		}
		
		// Inside the edges the camera looks at the road centre. At exactly ±4.6 none of the three
		// branches runs, and the previous orientation stays.
		if (car.gameObject.transform.position.x < 4.6F && car.gameObject.transform.position.x > -4.6f) {
			Camera.main.transform.LookAt(new Vector3(0, car.gameObject.transform.position.y + 1.5f, car.gameObject.transform.position.z + (car.currentSpeed/20 - 0.5f)));
		}
		
		borderColor.transform.position = new Vector3(0, 8 - car.currentSpeed/10, car.gameObject.transform.position.z - 6);
		frontBoundary.transform.position = new Vector3(0, 4.5f, car.gameObject.transform.position.z + 150);

		// A drift is banked 0.2 s after its last DRIFT event. Only drifts over 150 get a
		// notification, but every drift is scored.
		if (lastSkidTime + 0.2F < Time.time && skidding) {
			if (skidScore > 150) {
				Notification("DRIFT " + "+" + (int)(skidScore * bonusMultiplier));
			}
			score += skidScore * bonusMultiplier;
			skidScore = 0;
			skidding = false;
		}

		// The jump bonus pays out 0.6 s after the car last left the ground, and only above 100
		// pending. It goes through AddScore with an empty mode, so it gets the flat multiplied
		// addition.
		if (Time.time - lastCarOffGroundTime > 0.6F && jumpScore > 100) {
			Notification("JUMP " + "+" + jumpScore * bonusMultiplier * 5);
			AddScore(jumpScore * 5, string.Empty);
			jumpScore = 0;
		}

		if ((int)car.gameObject.transform.position.z > lastZposition) {
			// The threshold jumps 5 past the current whole z, so one point comes about every 6
			// units. At z 10 the next point comes at z 16.
			lastZposition = (int)car.gameObject.transform.position.z + 5;
			AddScore(1, "DISTANCE");
		}

		
		if (car.currentSpeed < 11) {
			SlowSpeed();
		}

		// Highspeed starts above speed 28 (112/4) and ends below 24 (96/4). The gap stops it
		// flickering near one value. scoreCount needs at least two entries.
		if (car.currentSpeed * 4 > 112 && !highspeed) {
			Notification("Highspeed bonus 2X score");
			car.windParticles.enableEmission = true;
			highspeed = true;
		}
		if (car.currentSpeed * 4 > 112) {
			AddScore(2 * Time.deltaTime, "HIGHSPEED");
			scoreCount [0].color = bonusColor;
			scoreCount [0].fontSize = 34;
			scoreCount [1].fontSize = 34;
		} else if (car.currentSpeed * 4 < 96 && highspeed) {
			bonusMultiplier = 1;
			scoreCount [0].color = normalColor;
			scoreCount [0].fontSize = 29;
			scoreCount [1].fontSize = 29;
			car.windParticles.enableEmission = false;
			highspeed = false;
		}
		
		if (reach0m == false) {
			if(car.gameObject.transform.position.z > 500){
				// Each milestone pays once per session, added straight to score without the
				// multiplier.
				score += 500;
				Notification("500M TRAVELED" + " +500");
				reach0m = true;
			}
		}
		
		if (reach1m == false) {
			if(car.gameObject.transform.position.z > 1000){
				score += 1000;
				Notification("1000M TRAVELED" + " +1000");
				reach1m = true;	
			}
		}
		
		if (reach2m == false) {
			if(car.gameObject.transform.position.z > 2000){
				score += 2000;
				Notification("2000M TRAVELED" + " +2000");
				reach2m = true;	
			}
		}
		
		if (reach3m == false) {
			if(car.gameObject.transform.position.z > 3000){
				score += 3000;
				Notification("3000M TRAVELED" + " +3000");
				reach3m = true;	
			}
		}
		
		if (reach4m == false) {
			if(car.gameObject.transform.position.z > 4000){
				score += 4000;
				Notification("4000M TRAVELED" + " +4000");
				reach4m = true;
			}
		}
		
		if (reach5m == false) {
			if(car.gameObject.transform.position.z > 5000){
				score += 5000;
				Notification("5000M TRAVELED" + " +5000");
				reach5m = true;
			}
		}
		
		// A combo closes 1 s after its last event. Only combos above 2 pay the combo bonus, for
		// example 4 near misses at 2x give 800, but the count resets either way.
		if (Time.time - lastNearMissTime > 1 && nearMissCombo != 0) {
			if (nearMissCombo > 2) {
				score += nearMissCombo * 100 * bonusMultiplier;
				Notification("NEAR MISS COMBO " + "+" + nearMissCombo * 100 * bonusMultiplier);
			}
			nearMissCombo = 0;
		}
		if (Time.time - lastKillTime > 1 && killCombo != 0) {
			if (killCombo > 2) {
				score += killCombo * 100 * bonusMultiplier;
				Notification("KILL COMBO " + "+" + killCombo * 100 * bonusMultiplier);
			}
			killCombo = 0;
		}
		
	}
	
	public void NextWave(){
		// Waves 1 to 14 set spawn counts and add two copies of one special zombie, cycling indices
		// 0 to 7 and then 0 to 5. Later waves only raise the wave number. specialZombies needs at
		// least 8 entries, and the zombie list grows by two each wave.
		wave ++;
		
		if (wave == 1) {
			
			zombieCount = 10;
			obstacleCount = 1;
			trafficCount = 1;

			scenarioManager.zombies.Add(scenarioManager.specialZombies[0]);
			scenarioManager.zombies.Add(scenarioManager.specialZombies[0]);
		}
		
		if (wave == 2) {
			
			zombieCount = 10;
			obstacleCount = 2;
			trafficCount = 2;
			
			scenarioManager.zombies.Add(scenarioManager.specialZombies[1]);
			scenarioManager.zombies.Add(scenarioManager.specialZombies[1]);
		}
		
		if (wave == 3) {
			
			zombieCount = 11;
			obstacleCount = 2;
			trafficCount = 2;
			
			scenarioManager.zombies.Add(scenarioManager.specialZombies[2]);
			scenarioManager.zombies.Add(scenarioManager.specialZombies[2]);
		}
		
		if (wave == 4) {
			
			zombieCount = 11;
			obstacleCount = 2;
			trafficCount = 2;
			
			scenarioManager.zombies.Add(scenarioManager.specialZombies[3]);
			scenarioManager.zombies.Add(scenarioManager.specialZombies[3]);
		}
		
		if (wave == 5) {
			zombieCount = 12;
			obstacleCount = 2;
			trafficCount = 2;
			
			scenarioManager.zombies.Add(scenarioManager.specialZombies[4]);
			scenarioManager.zombies.Add(scenarioManager.specialZombies[4]);
		}
		
		if (wave == 6) {
			zombieCount = 12;
			obstacleCount = 2;
			trafficCount = 3;
			
			scenarioManager.zombies.Add(scenarioManager.specialZombies[5]);
			scenarioManager.zombies.Add(scenarioManager.specialZombies[5]);
		}
		
		if (wave == 7) {
			zombieCount = 13;
			obstacleCount = 2;
			trafficCount = 3;
			
			scenarioManager.zombies.Add(scenarioManager.specialZombies[6]);
			scenarioManager.zombies.Add(scenarioManager.specialZombies[6]);
		}
		
		if (wave == 8) {
			zombieCount = 14;
			obstacleCount = 2;
			trafficCount = 3;
			
			scenarioManager.zombies.Add(scenarioManager.specialZombies[7]);
			scenarioManager.zombies.Add(scenarioManager.specialZombies[7]);
		}
		
		
		if (wave == 9) {
			
			zombieCount = 15;
			obstacleCount = 2;
			trafficCount = 3;
			
			scenarioManager.zombies.Add(scenarioManager.specialZombies[0]);
			scenarioManager.zombies.Add(scenarioManager.specialZombies[0]);
		}
		
		if (wave == 10) {
			
			zombieCount = 16;
			obstacleCount = 2;
			trafficCount = 3;
			
			scenarioManager.zombies.Add(scenarioManager.specialZombies[1]);
			scenarioManager.zombies.Add(scenarioManager.specialZombies[1]);
		}
		
		if (wave == 11) {
			
			zombieCount = 17;
			obstacleCount = 2;
			trafficCount = 3;
			
			scenarioManager.zombies.Add(scenarioManager.specialZombies[2]);
			scenarioManager.zombies.Add(scenarioManager.specialZombies[2]);
		}
		
		if (wave == 12) {
			
			zombieCount = 18;
			obstacleCount = 2;
			trafficCount = 3;
			
			scenarioManager.zombies.Add(scenarioManager.specialZombies[3]);
			scenarioManager.zombies.Add(scenarioManager.specialZombies[3]);
		}
		
		if (wave == 13) {
			zombieCount = 19;
			obstacleCount = 2;
			trafficCount = 3;
			
			scenarioManager.zombies.Add(scenarioManager.specialZombies[4]);
			scenarioManager.zombies.Add(scenarioManager.specialZombies[4]);
		}
		
		if (wave == 14) {
			zombieCount = 20;
			obstacleCount = 2;
			trafficCount = 3;
			
			scenarioManager.zombies.Add(scenarioManager.specialZombies[5]);
			scenarioManager.zombies.Add(scenarioManager.specialZombies[5]);
		}
	}


}
