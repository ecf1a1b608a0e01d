/*
 * Drives a physics car from throttle and steer multipliers, which KeyboardInput fills each frame
 * unless MobileInput is set. While the game is running, each physics step runs Steer, Torque,
 * Brake, EngineSound, AirController and StabilizeBars in that order; once GameController reports
 * game over, it only locks the wheels and fades the engine audio. Steer runs before Torque, so it
 * uses the gear Torque picked in the previous step, while EngineSound uses the gear from this
 * step. Collisions send damage, score and effects to the shared GameController. lastCurrentSpeed,
 * set in Update and cleared on hard hits, controls the coasting torque in Torque.
 */
using UnityEngine;

public class Car : MonoBehaviour {
	private GameController gameController;
	private int currentGear;
	private float startHealth;
	private float currentSteerMultiplier;
	private bool steerByButton;
	private float lastCurrentSpeed;
	public float airStability = 1000;
	public float airStabilitySpeed = 1000 + 5;
	public float health;
	public float maxSpeed;
	public float steerIncrease;
	public float torqueIncreaseByButton;
	public float[] gearForce;
	public float[] gearMaxSpeed;
	public float[] gearSteer;
	public float currentSpeed;
	public float torqueInputMultiplier;
	public float steerInputMultiplier;
	public float stabilizeBar;
	public bool brake;
	public bool wheelsOffTheGround;
	public bool MobileInput;
	public Vector3 nearMissColliderScale;
	public MeshRenderer carRenderer;
	public GameObject spark;
	public GameObject nearHitSpark;
	public GameObject mediumGlassHit;
	public GameObject easyGlassHit;
	public GameObject collisionSound;
	public GameObject nearHitCollisionSound;
	public GameObject lastCollisionObject;
	public GameObject leftNearMissAnchor;
	public GameObject rightNearMissAnchor;
	public GameObject[] rearLightObjects;
	public WheelCollider[] torqueWheels;
	public WheelCollider[] steerWheels;
	public Material colorMaterial;
	public ParticleSystem windParticles;
	private float carAngle;

	// Use this for initialization
	void Awake () {
		windParticles.enableEmission = false;
	}

	void Start () {
		if (colorMaterial) {
			string str_color = PlayerPrefs.GetString ("currentColor");
			string[] splits_color = str_color.Split (',');
			Color newColor = new Color (float.Parse (splits_color [0]), float.Parse (splits_color [1]), float.Parse (splits_color [2]), 1);
			colorMaterial.color = newColor;
		}
		gameController = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
		GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, 14);
		startHealth = health;
	}
	void Update () {
		// Field of view grows with speed, e.g. 25 at rest and 35 at speed 27.
		Camera.main.fieldOfView = 25 + (currentSpeed / 2.7f);
		// Latch for coasting: when throttle input drops to zero the speed at that moment is
		// captured once and held until throttle returns; Torque compares against it. If the
		// captured speed is zero it is re-captured on the next frame.
		if (torqueInputMultiplier != 0 && lastCurrentSpeed != 0) {
			lastCurrentSpeed = 0;
		}
		if (torqueInputMultiplier == 0 && lastCurrentSpeed == 0) {
			lastCurrentSpeed = currentSpeed;
		}
		if (!MobileInput) {
			KeyboardInput ();
		}
		// eulerAngles.y lies in [0,360); this maps it to (-180,180], e.g. 350 becomes -10, so
		// Steer can counter-steer toward a heading of zero.
		if (gameObject.transform.eulerAngles.y > 180) {
			carAngle = gameObject.transform.eulerAngles.y - 360;
		} else {
			carAngle = gameObject.transform.eulerAngles.y;
		}
	}
	void FixedUpdate () {
		if (!gameController.gameOver) {
			Steer ();
			Torque ();
			Brake ();
			EngineSound ();
			AirController ();
			StabilizeBars ();
		} else {
			GameOver ();
		}
	}
	void Steer () {
		// Steering angle comes from the current gear's entry, quadrupled while braking, e.g.
		// gearSteer 10 and input 0.5 give 5 degrees, or 20 while braking. With no input the wheels
		// turn against carAngle to straighten the car.
		if (steerInputMultiplier != 0) {
			foreach (WheelCollider wheel in steerWheels) {
				if (!brake) {
					wheel.steerAngle = gearSteer [currentGear] * steerInputMultiplier;
				} else {
					wheel.steerAngle = gearSteer [currentGear] * steerInputMultiplier * 4;
				}
			}
		} else {
			foreach (WheelCollider wheel in steerWheels) {
				wheel.steerAngle = -carAngle;
			}
		}
	}
	void Torque () {
		currentSpeed = gameObject.GetComponent<Rigidbody> ().velocity.magnitude;
		if (currentSpeed < maxSpeed && !brake) {
			foreach (WheelCollider wheel in torqueWheels) {
				// Only true while coasting below the latched speed, since lastCurrentSpeed is
				// non-zero only while input is zero; torque is then computed as if the input were
				// 1.
				if (currentSpeed < lastCurrentSpeed) {
					wheel.motorTorque = gearForce [currentGear] + 1 * torqueIncreaseByButton;
				} else {
					wheel.motorTorque = gearForce [currentGear] + torqueInputMultiplier * torqueIncreaseByButton;
				}
			}
		}
		// At exactly maxSpeed with no brake neither block runs, so the wheels keep the torque from
		// the previous step.
		if (brake || currentSpeed > maxSpeed) {
			foreach (WheelCollider wheel in torqueWheels) {
				wheel.motorTorque = 0;
			}
		}
		// Picks the first gear whose top speed exceeds the current speed, e.g. {10,20,30} at speed
		// 15 gives gear 1; above the last entry the gear is left unchanged. gearForce and
		// gearSteer must be at least as long as gearMaxSpeed.
		for (int i = 0; i < gearMaxSpeed.Length; i++) {
			if (gearMaxSpeed [i] > currentSpeed) {
				currentGear = i;
				break;
			}
		}
	}
	void Brake () {
		// Negative vertical input means braking. The brake flag set here is read by Steer and
		// Torque on the next physics step, because they run earlier in FixedUpdate.
		if (torqueInputMultiplier < 0) {
			brake = true;
			foreach (GameObject rearObject in rearLightObjects) {
				rearObject.GetComponent<MeshRenderer> ().material.color = new Color (1f, 0, 0, 1f);
			}
			foreach (WheelCollider wheel in torqueWheels) {
				wheel.brakeTorque = 500;
			}
		} else {
			brake = false;
			foreach (GameObject rearObject in rearLightObjects) {
				rearObject.GetComponent<MeshRenderer> ().material.color = new Color (0.25f, 0, 0, 1f);
			}
			foreach (WheelCollider wheel in torqueWheels) {
				wheel.brakeTorque = 0;
			}
		}
	}
	void OnCollisionEnter (Collision other) {
		// Impact strength is the relative velocity along the first contact normal, scaled by
		// mass/800, e.g. mass 1600 and 6 units along the normal give 12.
		float relativeVelocity = Vector3.Dot(other.contacts[0].normal, other.relativeVelocity) * GetComponent<Rigidbody> ().mass / 800;
		if (other.gameObject.tag == "Pedestrian") {
			foreach (Material currentMaterial in carRenderer.materials) {
				// Texture scale follows the ratio of GameController's health to this car's
				// starting health.
				currentMaterial.SetTextureScale ("_MainTex", new Vector2 (0.3f + 0.35f * gameController.health / startHealth, 1 + 0.35f * gameController.health / startHealth));
			}
		}
		if (other.gameObject.tag == "Traffic" || other.gameObject.tag == "Obstacle") {
			// Between 0 and 10 it counts as a near hit for score; above 10 it is a crash; exactly
			// 10 does neither.
			if (relativeVelocity > 0 && relativeVelocity < 10) {
				NearHit (other);
			}
			if (relativeVelocity > 10) {
				// Resetting the latch stops the coasting torque boost after a crash.
				lastCurrentSpeed = 0;
				if (other.gameObject.tag == "Traffic") {
					Instantiate (mediumGlassHit, new Vector3 (0.5f, 0.5f, 0), Quaternion.identity);
					gameController.TakeDamage (relativeVelocity);
				}
				if (other.gameObject.tag == "Obstacle") {
					// Obstacles deal their own fixed damage rather than the impact strength.
					gameController.TakeDamage (other.gameObject.GetComponent<Obstacle> ().damage);
					if (other.gameObject.GetComponent<Obstacle> ().explode) {
						Instantiate (other.gameObject.GetComponent<Obstacle> ().explosion, other.transform.position, other.transform.rotation);
						Instantiate (mediumGlassHit, new Vector3(0.5f, 0.5f, 0), Quaternion.identity);
						Destroy (other.gameObject.GetComponent<Obstacle> ().objectToDestroy);
					} else {
						Instantiate (easyGlassHit, new Vector3(0.5f, 0.5f, 0), Quaternion.identity);
					}
				}
				for (int i = 0; i < other.contacts.Length; i++) {
					gameController.skidScore = 0;
					Instantiate (spark, other.contacts [i].point, Quaternion.identity);
					Instantiate (collisionSound, other.contacts [i].point, Quaternion.identity);
				}
			}
		}
		// Boundaries need a harder hit, over 18, and deal half the impact strength.
		if (other.gameObject.tag == "Boundary" && relativeVelocity > 18) {
			lastCurrentSpeed = 0;
			Instantiate (mediumGlassHit, new Vector3(0.5f, 0.5f, 0), Quaternion.identity);
			gameController.GetComponent<GameController> ().TakeDamage (relativeVelocity / 2);
			for (int i = 0; i < other.contacts.Length; i++) {
				gameController.skidScore = 0;
				Instantiate (spark, other.contacts [i].point, Quaternion.identity);
				Instantiate (collisionSound, other.contacts [i].point, Quaternion.identity);
			}
		}
		lastCollisionObject = other.gameObject;
	}
	void KeyboardInput () {
		// Throttle is taken raw with no smoothing. Steering ramps by steerIncrease per second
		// toward -1 or 1 and can slightly pass those limits because the check comes before the
		// step. Releasing the key snaps it back to 0.
		torqueInputMultiplier = Input.GetAxisRaw ("Vertical");
		if (Input.GetAxisRaw ("Horizontal") < 0 && currentSteerMultiplier > -1) {
			currentSteerMultiplier -= Time.deltaTime * steerIncrease;
		}
		if (Input.GetAxisRaw ("Horizontal") > 0 && currentSteerMultiplier < 1) {
			currentSteerMultiplier += Time.deltaTime * steerIncrease;
		}
		if (Input.GetAxisRaw ("Horizontal") == 0) {
			currentSteerMultiplier = 0;
		}
		steerInputMultiplier = currentSteerMultiplier;
	}
	void AirController () {
		// Rotates the up vector by an angle proportional to the angular velocity to predict where
		// up is heading. The cross product with world up gives a torque axis that turns the car
		// back upright, scaled by airStabilitySpeed squared.
		Vector3 CurrentAngular = Quaternion.AngleAxis(Mathf.Rad2Deg * GetComponent<Rigidbody>().angularVelocity.magnitude * airStability / airStabilitySpeed, GetComponent<Rigidbody>().angularVelocity) * transform.up;
		Vector3 averageAngular = Vector3.Cross(CurrentAngular, Vector3.up);
		GetComponent<Rigidbody>().AddTorque(averageAngular * airStabilitySpeed * airStabilitySpeed);
		// Airborne only when all four listed wheels are off the ground above speed 8. Score is
		// then added at 100 per second; inside FixedUpdate, Time.deltaTime gives the fixed step.
		if (!torqueWheels [0].isGrounded && !torqueWheels [1].isGrounded && !steerWheels [0].isGrounded && !steerWheels [1].isGrounded && currentSpeed > 8) {
			wheelsOffTheGround = true;
			gameController.AddScore (100 * Time.deltaTime, "JUMP");
			gameController.lastCarOffGroundTime = Time.time;
		} else {
			wheelsOffTheGround = false;
		}
	}
	void GameOver () {
		// Very high drag is applied only once the car is nearly stopped; until then the 500000
		// brake torque slows it.
		if (currentSpeed < 1) {
			GetComponent<Rigidbody> ().drag = 99999;
		}
		foreach (WheelCollider wheel in torqueWheels) {
			wheel.brakeTorque = 500000;
			wheel.motorTorque = 0;
		}
		foreach (WheelCollider wheel in steerWheels) {
			wheel.brakeTorque = 500000;
			wheel.motorTorque = 0;
		}
		if (GetComponent<AudioSource> ().volume > 0) {
			// Volume falls by about 1 per second each physics step until it reaches 0 or below.
			GetComponent<AudioSource> ().volume -= Time.deltaTime;
		}
	}
	void EngineSound () {
		float minimumGearSpeed = 0;
		float maximumGearSpeed = 0;

		if (currentGear == 0) {
			minimumGearSpeed = 0;
			maximumGearSpeed = gearMaxSpeed [currentGear];
		} else {
			minimumGearSpeed = gearMaxSpeed [currentGear - 1];
			maximumGearSpeed = gearMaxSpeed [currentGear];
		}
		// t is the speed's position within the current gear's band, and pitch = (t+0.3)/3+0.7, so
		// a gear change drops pitch back toward 0.8. Example: bands {10,20}, gear 1, speed 15
		// gives t 0.5 and pitch about 0.967. Above the top gear, t exceeds 1.
		float pitch = (((currentSpeed - minimumGearSpeed) / (maximumGearSpeed - minimumGearSpeed)) + 0.3f)/3 + 0.7f;
		GetComponent<AudioSource> ().pitch = pitch;
	}
	void StabilizeBars () {
		WheelHit hit;
		float factorL = 1.0f;
		float factorR = 1.0f;

		bool groundedL = steerWheels [0].GetGroundHit (out hit);
		if (groundedL) {
			// Suspension travel ratio: 0 means fully compressed and 1 fully extended. An airborne
			// wheel keeps the default of 1.
			factorL = (-steerWheels [0].transform.InverseTransformPoint (hit.point).y - steerWheels [0].radius) / steerWheels [0].suspensionDistance;
		}

		bool groundedR = steerWheels [1].GetGroundHit (out hit);
		if (groundedR) {
			factorR = (-steerWheels [1].transform.InverseTransformPoint (hit.point).y - steerWheels [1].radius) / steerWheels [1].suspensionDistance;
		}

		// Anti-roll force pushes the more extended side down and the other side up, e.g. left 0.8,
		// right 0.4 and stabilizeBar 5000 give 2000.
		float antiRoll = (factorL - factorR) * stabilizeBar;

		if (groundedL) {
			GetComponent<Rigidbody> ().AddForceAtPosition (steerWheels [0].transform.up * -antiRoll, steerWheels [0].transform.position);
		}
		if (groundedR) {
			GetComponent<Rigidbody> ().AddForceAtPosition (steerWheels [1].transform.up * antiRoll, steerWheels [1].transform.position);
		}
	}
	void NearHit (Collision other) {
		for (int i = 0; i < other.contacts.Length; i++) {
			Instantiate (nearHitSpark, other.contacts [i].point, Quaternion.identity);
			Instantiate (nearHitCollisionSound, other.contacts [i].point, Quaternion.identity);
		}
		// The side is chosen by x position; equal x awards nothing.
		if (transform.position.x < other.gameObject.transform.position.x) {
			gameController.AddScore (100, "NEAR MISS RIGHT");
		}
		if (transform.position.x > other.gameObject.transform.position.x) {
			gameController.AddScore (100, "NEAR MISS LEFT");
		}
	}
}
