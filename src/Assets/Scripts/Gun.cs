/*
 * Fires a weapon mounted in slot gunPosition, a 1-based index whose value minus one indexes
 * GameController's gun UI arrays and TouchInput's gun array. On Start it reads the slot's weapon
 * ID from the Car table of the SQLite database, then that weapon's stats from the Weapon table,
 * and sets the model scale, HUD sprite and ammo text. It then registers itself with TouchInput,
 * which can call Shoot and Reload. nextShotTime serves as both the fire-interval timer and the end
 * of a reload, which Update completes. Update also fires while Space is held and hides the shot
 * visuals after lineRendererTime.
 */
using UnityEngine;
using System;
using System.Data;
using Mono.Data.SqliteClient;

public class Gun : MonoBehaviour {
	public int gunPosition;
	public float shotForce;
	public float lineRendererTime;
	public Transform gPoint;
	public GameObject gunRenderer;
	public GameObject smokeHit;
	public GameObject bloodHit;
	public ParticleSystem gunEffect;
	public GameObject shotTrailEffect;
	public AudioClip shotAudio;
	public AudioSource reloadingAudio;
	public AudioSource finishReloadingAudio;
	private int gID;
	public float damage;
	public int ammoPerMag;
	private float range;
	private float secondsBetweenShots;
	private float reloadTime;
	private float accuracy;
	private bool reloading;
	private int currentAmmo;
	private float disableLineRendererTime;
	private float nextShotTime;
	private LineRenderer lineRenderer;
	private GameController gameController;
	#region load gun
	private void LoadGun () {
		string id_ref = "WeaponID" + gunPosition;
		SqliteConnection mConnection = new SqliteConnection ("URI=file:" + Application.persistentDataPath + "/DR.db");
		IDbCommand dbCmd = mConnection.CreateCommand ();
		mConnection.Open ();
		dbCmd.CommandText = "SELECT WeaponID" + gunPosition + " FROM Car";
		IDataReader reader = dbCmd.ExecuteReader ();
		// If several rows come back, the last row's value wins.
		while (reader.Read ()) {
			gID = int.Parse (reader [id_ref] + "");
		}
		dbCmd.CommandText = "SELECT * FROM Weapon WHERE ID = " + gID;
		IDataReader reader2 = dbCmd.ExecuteReader ();
		while (reader2.Read ()) {
			damage = float.Parse(reader2 ["Damage"] + "");
			ammoPerMag = int.Parse (reader2 ["Clip"] + "");
			accuracy = int.Parse (reader2 ["Accuracy"] + "");
			range = float.Parse(reader2 ["Range"] + "");
			reloadTime = float.Parse(reader2 ["ReloadTime"] + "");
			secondsBetweenShots = float.Parse(reader2 ["Interval"] + "");
			float size = float.Parse(reader2 ["Size"] + "");
			// Any slot other than 1 is mirrored by a negative z scale.
			if (gunPosition == 1) {
				gunRenderer.transform.localScale = new Vector3 (size, size, size);
			} else {
				gunRenderer.transform.localScale = new Vector3 (size, size, -size);
			}

			gunEffect.gameObject.transform.position = gPoint.position;
			shotTrailEffect.gameObject.transform.position = gPoint.position;
			currentAmmo = ammoPerMag;
			Sprite imgBefore = gameController.gunImg [gunPosition-1].sprite;
			gameController.gunImg [gunPosition-1].sprite = Resources.Load ("Image/Gun/" + int.Parse (reader2 ["ID"] + ""), typeof(Sprite)) as Sprite;
			gameController.ammotxt [gunPosition - 1].text = currentAmmo + "";
			// The slot's UI is shown only when the loaded sprite differs from the one already
			// assigned.
			if (imgBefore != gameController.gunImg [gunPosition-1].sprite) {
				gameController.gunUI [gunPosition-1].SetActive(true);
			}
		}
		reader.Close ();
		reader = null;
		reader2.Close ();
		reader2 = null;
		dbCmd.Dispose ();
		dbCmd = null;
		mConnection.Close ();
		mConnection = null;
		// An ID of 0 means the slot is empty, so the gun is hidden and deactivated. The
		// registration below still runs.
		if (gID == 0) {
			gunRenderer.SetActive (false);
			gameObject.SetActive (false);
		}
		GameObject.FindGameObjectWithTag ("Canvas").GetComponent<TouchInput> ().gun[gunPosition-1] = this.GetComponent<Gun>();
	}
	#endregion

	#region native function
	// Use this for initialization
	void Start () {
		lineRenderer = GetComponent<LineRenderer> ();
		// Inspector value for now; LoadGun replaces it with the clip size from the database.
		currentAmmo = ammoPerMag;
		gameController = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();

		LoadGun ();
	}
	void Update () {
		if (Input.GetKey (KeyCode.Space) && !gameController.gameOver) {
			Shoot ();
		}
		if (lineRenderer != null && lineRenderer.enabled && disableLineRendererTime < Time.time) {
			lineRenderer.enabled = false;
			gunEffect.loop = false;
			shotTrailEffect.SetActive (false);
		}
		// Reload stores its end time in nextShotTime; once it passes, the magazine refills and the
		// HUD updates.
		if (reloading && nextShotTime < Time.time) {
			currentAmmo = ammoPerMag;
			gameController.ammotxt [gunPosition - 1].text = currentAmmo + "";
			finishReloadingAudio.Play ();
			reloading = false;
		}
	}
	#endregion

	#region reload function
	public void Reload () {
		// The flag keeps repeated calls, such as Shoot with an empty magazine, from restarting the
		// reload timer.
		if (!reloading) {
			reloadingAudio.Play ();
			reloading = true;
			currentAmmo = 0;
			gameController.ammotxt [gunPosition - 1].text = currentAmmo + "";
			nextShotTime = Time.time + reloadTime;
		}
	}
	#endregion
	public void Shoot () {
		if (currentAmmo > 0 && !gameController.gameOver) {
			if (nextShotTime < Time.time) {
				currentAmmo--;
				gameController.ammotxt [gunPosition-1].text = currentAmmo + "";
				gunEffect.loop = true;
				shotTrailEffect.SetActive (true);
				gunEffect.Emit (1); 
				GetComponent<AudioSource>().clip = shotAudio;
				GetComponent<AudioSource> ().Play ();
				disableLineRendererTime = Time.time + lineRendererTime;

				// Sideways spread is a random integer in [-100,99] divided by accuracy, e.g.
				// accuracy 50 gives up to about ±2. The downward component equals range, so a
				// larger range aims steeper. Ray normalizes the direction.
				Ray ray = new Ray(gPoint.position, new Vector3((transform.forward.x +
					UnityEngine.Random.Range(-100, 100)/accuracy) * 0.5f,
					-range, transform.forward.z*0.5f));

				RaycastHit hit;

				if (Physics.Raycast(ray, out hit, 150)) {
					// The muzzle line spans 0.15 to 1 unit along the ray; the trail runs to the
					// hit point. With no hit, the effects still play but these positions are not
					// updated.
					lineRenderer.SetPosition(0, ray.origin + (ray.direction * 0.15f));
					lineRenderer.SetPosition(1, ray.origin + (ray.direction));
					shotTrailEffect.GetComponent<LineRenderer>().SetPosition(0, ray.origin);
					shotTrailEffect.GetComponent<LineRenderer>().SetPosition(1, hit.point);
					lineRenderer.enabled = true;
					//Instantiate Hit Effect
					if (hit.collider.gameObject.tag == "Pedestrian" && hit.collider.gameObject.GetComponent<Zombie>()) {
						hit.collider.gameObject.GetComponent<Zombie>().Hit(damage);
						Instantiate (bloodHit, hit.point, Quaternion.identity);
						gameController.AddScore(hit.collider.gameObject.GetComponent<Zombie>().dieScore, "KILL");

					} else {
						Instantiate (smokeHit, hit.point, Quaternion.identity);
					}
					if (hit.collider.gameObject.GetComponent<Obstacle> () && hit.collider.gameObject.GetComponent<Obstacle> ().explode) {
						Instantiate (hit.collider.gameObject.GetComponent<Obstacle> ().explosion, hit.collider.transform.position, hit.collider.transform.rotation);
						Destroy (hit.collider.GetComponent<Obstacle> ().objectToDestroy);
					}
					if (hit.collider.gameObject.tag == "Obstacle") {
						hit.collider.gameObject.GetComponent<Rigidbody>().AddForce(damage*shotForce*ray.direction.x, damage*shotForce*ray.direction.y, damage*shotForce*ray.direction.z);

					}
					if (hit.collider.gameObject.tag == "Traffic") {
						// Traffic gets 200 times the force of an obstacle, applied at the hit
						// point so it also spins.
						hit.collider.gameObject.GetComponent<Rigidbody>().AddForceAtPosition(new Vector3 (damage*shotForce*200*ray.direction.x, damage*shotForce*200*ray.direction.y, damage*shotForce*200*ray.direction.z), hit.point);
					}



				}
				// The interval is restarted after every shot, hit or not.
				nextShotTime = Time.time + secondsBetweenShots;
			}
		} else if (!gameController.gameOver) {
			Reload ();
		}
	}
}
