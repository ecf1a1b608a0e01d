/*
 * Starts the gameplay scene from the menu and steps it frame by frame. It checks driving, scoring
 * and combos, jumps, damage, firing, waves, the game-over payout, and how world objects wake and
 * are cleaned up. Most tests place prefab copies relative to the car with Ahead and feed input
 * through Input.axes or TouchInput.FireButton. One test calls a trigger directly with SendMessage.
 * Assertions read the GameController fields and UI texts that the scripts update.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class GameplayTests : Run {

	static Text Notification (GameController gc) => gc.notification.GetComponent<Text> ();

	/// <summary>
	/// A copy of the prefab goes x to the side and z ahead of the car, 0.2 below its height. A z of
	/// 0 puts it right on the car.
	/// </summary>
	static GameObject Ahead (GameController gc, GameObject prefab, float x, float z) => Spawn (prefab, gc.car.transform.position + new Vector3 (x, -0.2f, z));

	/// <summary>
	/// The TouchInput sits on the object tagged Canvas. Its two gun slots are what the tests check
	/// and fire.
	/// </summary>
	static TouchInput Touch () => GameObject.FindGameObjectWithTag ("Canvas").GetComponent<TouchInput> ();

	// 10 m ahead, wide enough for any shot of the gun's spread to hit.
	static GameObject Target (GameController gc, GameObject prefab) {
		GameObject target = Ahead (gc, prefab, 0, 10);
		// Physics.Raycast slab-tests this size in the target's own space. A 40 by 6 by 1 box 10
		// ahead therefore crosses every straight shot from the car.
		target.GetComponent<BoxCollider> ().size = new Vector3 (40, 6, 1);
		return target;
	}

	[Fact]
	public void AStartedRunLoadsTheChosenCarItsGunAndTheRoad () {
		PlayerPrefs.SetInt ("disableAudio", 1);
		GameController gc = Gameplay (1);
		Assert.Equal ("Player", gc.car.tag);
		Assert.Equal (100, gc.health);
		Assert.True (gc.car.GetComponent<AudioSource> ().mute);
		Assert.False (gc.car.GetComponent<AudioListener> ().enabled);
		// Gun 1 on point 1 shows 12 rounds, and only the first gun UI and gun slot are active.
		Assert.Equal ("12", gc.ammotxt [0].text);
		Assert.True (gc.gunUI [0].activeSelf);
		Assert.False (gc.gunUI [1].activeSelf);
		Assert.True (Touch ().gun [0].gameObject.activeSelf);
		Assert.False (Touch ().gun [1].gameObject.activeSelf);
		// The road starts with two left blocks. A passed scenario adds a third, as the scenario
		// test shows.
		Assert.Equal (2, Engine.objects.Count (g => g.name == "Left Block"));
		Assert.Single (Engine.objects, g => g.name == "Road Terrain");
	}

	[Fact]
	public void DrivingAppliesThrottleSteerAndBrakeAndTheCameraFollows () {
		GameController gc = Gameplay ();
		Car car = gc.car;
		Input.axes ["Vertical"] = 1;
		Input.axes ["Horizontal"] = 1;
		Frames (20);
		// After 20 frames of full throttle, the torque wheel's motor torque is checked as 700 +
		// 300 = 1000.
		Assert.Equal (700 + 300, car.torqueWheels [0].motorTorque);
		Assert.True (car.steerInputMultiplier > 0);
		Assert.Equal (20 * car.steerInputMultiplier, car.steerWheels [0].steerAngle, 3);
		// The field of view follows speed at 25 plus one degree per 2.7 speed units. For example,
		// a speed of 27 gives 35.
		Assert.Equal (25 + car.currentSpeed / 2.7f, Camera.main.fieldOfView, 3);
		// The camera trails the car on z by zCameraOffset.
		Assert.Equal (car.transform.position.z - gc.zCameraOffset, Camera.main.transform.position.z, 3);

		// Pulling the vertical axis back brakes. The rear torque wheel gets 500 brake torque and
		// no motor torque, and the rear light turns red. The steering angle grows to four times
		// its value under throttle.
		Input.axes ["Vertical"] = -1;
		Frames (3);
		Assert.Equal (500, car.torqueWheels [1].brakeTorque);
		Assert.Equal (0, car.torqueWheels [1].motorTorque);
		Assert.Equal (new Color (1, 0, 0, 1), car.rearLightObjects [0].GetComponent<MeshRenderer> ().material.color);
		Assert.Equal (20 * car.steerInputMultiplier * 4, car.steerWheels [0].steerAngle, 3);
	}

	[Fact]
	public void DistanceMilestonesNearMissesAndKillsScoreWithCombosAndFadingMarkers () {
		GameController gc = Gameplay ();
		gc.scenarioManager.enabled = false;
		float score = gc.score;
		// The car is set to 501 on z, just past the 500 milestone. The expected gain is 1 plus the
		// 500 of the milestone.
		gc.car.transform.position = new Vector3 (0, 0.2f, 501);
		Frames (1);
		Assert.Equal ("500M TRAVELED +500", Notification (gc).text);
		Assert.Equal (score + 1 + 500, gc.score);

		// A bare object tagged Traffic is enough for the right near-miss trigger. Each exit in a
		// row scores 100 more than the last: 100, 200, 300.
		GameObject passing = new GameObject ("Passing Car") { tag = "Traffic" };
		GameObject right = Engine.objects.First (g => g.GetComponent<NearMissController> ()?.side == "RIGHT");
		score = gc.score;
		for (int i = 0; i < 3; i++) {
			right.SendMessage ("OnTriggerExit", passing.AddComponent<BoxCollider> ());
		}
		Assert.Equal (score + 100 + 200 + 300, gc.score);
		// The newest TextEffects object is the marker of the third near miss, parented to the
		// car's right anchor. It is near half alpha 25 frames on and destroyed 35 frames later.
		GameObject marker = Engine.objects.Last (g => g.GetComponent<TextEffects> ());
		Assert.Equal ("300+", marker.GetComponent<TextMesh> ().text);
		Assert.Equal (gc.car.rightNearMissAnchor.transform, marker.transform.parent);
		Frames (25);
		Assert.InRange (marker.GetComponent<TextMesh> ().color.a, 0.4f, 0.6f);
		Frames (35);
		Assert.False (marker);
		Assert.Equal ("NEAR MISS COMBO +300", Notification (gc).text);

		// With killCombo already at 3, a 100-point kill adds 300. Sixty frames later the combo is
		// reported and killCombo is back at 0.
		gc.killCombo = 3;
		score = gc.score;
		gc.AddScore (100, "KILL");
		Assert.Equal (score + 300, gc.score);
		Frames (60);
		Assert.Equal ("KILL COMBO +300", Notification (gc).text);
		Assert.Equal (0, gc.killCombo);
	}

	[Fact]
	public void JumpsScoreOnLandingAndAZombieHitInTheAirIsAKill () {
		GameController gc = Gameplay ();
		// Every wheel is set off the ground, so after 15 frames the car counts as airborne.
		WheelCollider[] wheels = gc.car.torqueWheels.Concat (gc.car.steerWheels).ToArray ();
		foreach (WheelCollider w in wheels) {
			w.isGrounded = false;
		}
		Frames (15);
		Assert.True (gc.car.wheelsOffTheGround);
		// A zombie placed on the airborne car is destroyed as a kill, which starts killCombo at 1,
		// and health stays 100.
		GameObject zombie = Ahead (gc, gc.scenarioManager.zombiesArray [0], 0, 0);
		Frames (2);
		Assert.False (zombie);
		Assert.Equal (1, gc.killCombo);
		Assert.Equal (100, gc.health);
		// With bonusMultiplier at 2, landing scores the number shown after 'JUMP +'. Up to 10 more
		// points are allowed for other scoring during those 40 frames.
		gc.bonusMultiplier = 2;
		float score = gc.score;
		foreach (WheelCollider w in wheels) {
			w.isGrounded = true;
		}
		Frames (40);
		Assert.StartsWith ("JUMP +", Notification (gc).text);
		float jump = float.Parse (Notification (gc).text.Substring (6));
		Assert.InRange (gc.score - score, jump, jump + 10);
	}

	[Fact]
	public void HighSpeedDoublesScoringAndSlowSpeedWearsTheCarDown () {
		GameController gc = Gameplay ();
		// Rigidbody.Step moves the body by its velocity each fixed step, so setting velocity sets
		// the speed. A z speed of 30 brings the 2X bonus and wind. A speed of 5 removes both and
		// wears the armor below its starting 20.
		gc.car.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 30);
		Frames (2);
		Assert.Equal (2, gc.bonusMultiplier);
		Assert.Equal ("Highspeed bonus 2X score", Notification (gc).text);
		Assert.True (gc.car.windParticles.enableEmission);

		gc.car.GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 5);
		Frames (3);
		Assert.Equal (1, gc.bonusMultiplier);
		Assert.False (gc.car.windParticles.enableEmission);
		Assert.True (gc.armor < 20);
	}

	[Fact]
	public void FiringThroughTouchInputSpendsAmmoKillsAZombieAndReloads () {
		GameController gc = Gameplay (1);
		TouchInput touch = Touch ();
		GameObject zombie = Target (gc, gc.scenarioManager.zombiesArray [0]);
		Frames (1);
		// Each press fires only the active gun slots. The second press, 20 frames later, kills the
		// zombie for 200, disables its collider and starts killCombo at 1.
		touch.FireButton ();
		Assert.Equal ("11", gc.ammotxt [0].text);
		Frames (20);
		float score = gc.score;
		touch.FireButton ();
		Assert.Equal (score + 200, gc.score);
		Assert.Equal ("Die", zombie.GetComponent<Animator> ().trigger);
		Assert.False (zombie.GetComponent<BoxCollider> ().enabled);
		Assert.Equal (1, gc.killCombo);

		// Eleven more presses at 20-frame spacing leave 0 rounds shown, and 80 frames later the
		// count is back at 12.
		for (int i = 0; i < 11; i++) {
			Frames (20);
			touch.FireButton ();
		}
		Assert.Equal ("0", gc.ammotxt [0].text);
		Frames (80);
		Assert.Equal ("12", gc.ammotxt [0].text);
	}

	[Fact]
	public void ShotsExplodeBarrelsAndPushTraffic () {
		GameController gc = Gameplay (1);
		// A hit barrel is destroyed within one frame. A hit traffic car only has its Rigidbody
		// velocity changed, since forces here add force/mass per step to velocity.
		GameObject barrel = Target (gc, gc.scenarioManager.obstacles [0]);
		Frames (1);
		Touch ().FireButton ();
		Frames (1);
		Assert.False (barrel);

		GameObject traffic = Target (gc, gc.scenarioManager.traffic [0]);
		Frames (20);
		Vector3 velocity = traffic.GetComponent<Rigidbody> ().velocity;
		Touch ().FireButton ();
		Assert.NotEqual (velocity, traffic.GetComponent<Rigidbody> ().velocity);
	}

	[Fact]
	public void HittingZombiesTrafficAndBarrelsHurtsTheCar () {
		GameController gc = Gameplay ();
		// With armor at 0, every hit reaches health: a zombie costs 8, a traffic car between 20
		// and 21.5, and a barrel 15.
		gc.armor = 0;
		GameObject zombie = Ahead (gc, gc.scenarioManager.zombiesArray [0], 0, 4);
		Frames (8);
		Assert.False (zombie);
		Assert.Equal (92, gc.health);

		GameObject traffic = Ahead (gc, gc.scenarioManager.traffic [0], 0.5f, 8);
		Frames (1);
		// Zeroing the traffic car's velocity after its first frame keeps it in the car's path.
		traffic.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		Frames (15);
		Assert.InRange (gc.health, 92 - 21.5f, 92 - 20);

		float health = gc.health;
		GameObject barrel = Ahead (gc, gc.scenarioManager.obstacles [0], 0, 6);
		Frames (15);
		Assert.False (barrel);
		Assert.Equal (health - 15, gc.health);

		// Damage equal to the remaining health ends the game, and the health bar is scaled to 0.
		gc.TakeDamage (gc.health);
		Assert.True (gc.gameOver);
		Assert.Equal (0, gc.damageLine.localScale.x);
	}

	[Fact]
	public void DamageTakesTheArmorFirstThenTheHealth () {
		GameController gc = Gameplay ();
		// Armor starts at 20, takes damage first, and its bar is scaled against 70. Armor may drop
		// below zero, here to -5, while health stays 100. Later hits reach health, scaled against
		// 100, and the armor bar is hidden.
		gc.TakeDamage (15);
		Assert.Equal (5, gc.armor);
		Assert.Equal (5 / 70f, gc.armorLine.localScale.x, 4);
		gc.TakeDamage (10);
		Assert.Equal (-5, gc.armor);
		Assert.Equal (100, gc.health);
		gc.TakeDamage (10);
		Assert.Equal (90, gc.health);
		Assert.False (gc.armorLineObj.activeSelf);
		Assert.Equal (0.9f, gc.damageLine.localScale.x, 4);
		Assert.False (gc.gameOver);
	}

	[Theory]
	[InlineData (500, 1)]
	[InlineData (3200, 3)]
	public void GameOverPaysOnceKeepsTheBestAndShowsTheGameOverScreen (float score, int cash) {
		MenuController menu = Menu ();
		// With gameOverAdQueue at 4, this game over asks for exactly one ad.
		PlayerPrefs.SetInt ("gameOverAdQueue", 4);
		menu.LoginButton ();
		menu.LoadScene (1);
		Frames (2);
		GameController gc = Object.FindObjectOfType<GameController> ();
		gc.score = score - 150;
		gc.AddScore (100, "NEAR MISS RIGHT");
		gc.armor = 0;
		gc.TakeDamage (100);
		Frames (2);

		Assert.True (gc.gameOverUI.activeSelf);
		Assert.DoesNotContain (gc.gameplayUI, g => g.activeSelf);
		Assert.Equal ("Performance bonus +50", gc.gameOverBonus.text);
		Assert.Equal ("Score " + score, gc.gameOverScore.text);
		Assert.Equal ("Earned\n" + cash + "$", gc.gameOverEarnedCoin.text);
		Assert.Equal (score, PlayerPrefs.GetFloat ("best"));
		Assert.Equal (1, Advertisement.showRequests);
		Frames (50);
		Assert.Equal (200 + cash, PlayerPrefs.GetInt ("wallet"));
	}

	[Fact]
	public void PassedScenariosMoveAheadWithANewWaveOfZombiesAndObstacles () {
		GameController gc = Gameplay ();
		// Placing the car at 120 passes the first scenario, which moves ahead to 240. Wave 1 then
		// begins with 5 to 9 pedestrians, 2 obstacles and a third left block.
		gc.car.transform.position = new Vector3 (0, 0.2f, 120);
		Frames (2);
		Assert.Equal (240, gc.scenarioManager.scenarios [0].transform.position.z);
		Assert.Equal (1, gc.wave);
		Assert.InRange (Engine.objects.Count (g => g.tag == "Pedestrian"), 5, 9);
		Assert.Equal (2, Engine.objects.Count (g => g.tag == "Obstacle"));
		Assert.Equal (3, Engine.objects.Count (g => g.name == "Left Block"));
	}

	[Fact]
	public void WavesRaiseTheCountsAndAddTwoSpecialZombiesEach () {
		GameController gc = Gameplay ();
		ScenarioManager sm = gc.scenarioManager;
		// After fourteen NextWave calls there are 20 zombies, 2 obstacles and 3 traffic per wave.
		// The zombie list grows from 1 to 29 entries, two special zombies per wave, and the first
		// special zombie appears 4 times.
		for (int wave = 1; wave <= 14; wave++) {
			gc.NextWave ();
		}
		Assert.Equal (20, gc.zombieCount);
		Assert.Equal (2, gc.obstacleCount);
		Assert.Equal (3, gc.trafficCount);
		Assert.Equal (1 + 28, sm.zombies.Count);
		Assert.Equal (4, sm.zombies.Count (z => z == sm.specialZombies [0]));
	}

	[Fact]
	public void WorldObjectsWakeNearTheCameraDriveFollowAndAreCleanedUp () {
		GameController gc = Gameplay ();
		// At 400 ahead, objects stay asleep: the traffic is kinematic and the zombie's collider is
		// off. Moved to 50 ahead, they wake. The traffic then drives at about 12 on z, and the
		// zombie faces toward positive x and negative z.
		GameObject traffic = Ahead (gc, gc.scenarioManager.traffic [0], 3.3f, 400);
		GameObject zombie = Ahead (gc, gc.scenarioManager.zombiesArray [0], -3.3f, 400);
		Frames (1);
		Assert.True (traffic.GetComponent<Rigidbody> ().isKinematic);
		Assert.False (zombie.GetComponent<BoxCollider> ().enabled);

		traffic.transform.position -= new Vector3 (0, 0, 350);
		zombie.transform.position -= new Vector3 (0, 0, 350);
		Frames (1);
		Assert.InRange (traffic.GetComponent<Rigidbody> ().velocity.z, 11, 13);
		Assert.True (zombie.GetComponent<BoxCollider> ().enabled && zombie.GetComponent<DestroyBy> ().enabled);
		Assert.True (zombie.transform.forward.x > 0 && zombie.transform.forward.z < 0);

		// A zombie killed by traffic gets the Die trigger but adds nothing to killCombo. Both
		// objects are destroyed once the car is 200 further on.
		zombie.SendMessage ("OnTriggerEnter", traffic.GetComponent<BoxCollider> ());
		Assert.Equal ("Die", zombie.GetComponent<Animator> ().trigger);
		Assert.Equal (0, gc.killCombo);
		gc.car.transform.position += new Vector3 (0, 0, 200);
		Frames (2);
		Assert.False (zombie);
		Assert.False (traffic);

		// The first spark copy removes itself between 45 and 55 frames. The second spark's
		// DestroyBy has objToDestroy set, so it takes Spark Target along at the same time.
		GameObject spark = Ahead (gc, gc.car.spark, 0, 0);
		GameObject sparkTarget = new GameObject ("Spark Target");
		Ahead (gc, gc.car.spark, 0, 0).GetComponent<DestroyBy> ().objToDestroy = sparkTarget;
		Frames (45);
		Assert.True (spark && sparkTarget);
		Frames (10);
		Assert.False (spark || sparkTarget);

		// An object marked atGameOver is gone one frame after gameOver is set.
		GameObject atGameOver = Ahead (gc, gc.scenarioManager.traffic [0], 3.3f, 20);
		atGameOver.GetComponent<DestroyBy> ().atGameOver = true;
		Frames (1);
		gc.gameOver = true;
		Frames (1);
		Assert.DoesNotContain (atGameOver, Engine.objects);
	}
}
