/*
 * Holds a zombie dormant until the camera's far clip distance reaches it. Once active, it
 * optionally turns to face the player and periodically snaps its height to ground it hits by
 * raycast. Shots route through Hit into Die, which either plays a death animation or explodes, and
 * awards combo and score when the player caused it. Touching the player car either damages the
 * player or scores a jump hit, spawns gore or an explosion, and removes the zombie. Touching
 * traffic kills it without score.
 */
using UnityEngine;

public class Zombie : MonoBehaviour
{
    public float health;

    public bool explode;

    public bool burn;

    public bool follow;

    public float damage;

    public float dieScore;

    public GameObject ragdoll;

    public GameObject explosionByTraffic;

    public GameObject explosionByShot;

    public GameObject bloodParticles;

    public GameObject bloodDecal;

    public GameObject bloodHitEffect;

    public float timeBetweenRays;

    private float nextRayTime;

	private GameController gameController;

    private Transform player;

    public GameObject scoreMarker;

	private int layerMask;

	private bool activateZombie;

    // Use this for initialization
    void Start()
    {
		// The mask limits the ground raycast to layer 10 only.
		layerMask = 1 << 10;

		player = GameObject.FindGameObjectWithTag ("Player").transform;
	
		gameController = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();

		GetComponent<Animator> ().enabled = false;
		GetComponent<AudioSource> ().enabled = false;
		GetComponent<DestroyBy> ().enabled = false;
		GetComponent<BoxCollider> ().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
		if (!activateZombie) {
			// Stays inert until inside the camera's far clip distance ahead; activateZombie makes
			// the switch-on happen only once.
			if (Camera.main.transform.position.z + Camera.main.farClipPlane > transform.position.z) {
				GetComponent<Animator> ().enabled = true;
				GetComponent<AudioSource> ().enabled = true;
				GetComponent<DestroyBy> ().enabled = true;
				GetComponent<BoxCollider> ().enabled = true;
				activateZombie = true;
			}
		}
        
        if (activateZombie && follow && health > 0)
        {
            // Turns only around the vertical axis by using its own height as the target y, and
            // stops once health reaches zero.
            transform.LookAt(new Vector3(player.position.x, transform.position.y, player.position.z));
        }

    }

	void FixedUpdate () {
		if (activateZombie && nextRayTime < Time.time) {
			

			// Casts downward from 3 units above the zombie, up to 100 units, so ground slightly
			// above its feet is still found; the cast repeats only every timeBetweenRays seconds.
			Ray ray = new Ray(transform.position + transform.up * 3f, -transform.up * 5f);
			RaycastHit hit;

			if (Physics.Raycast (ray, out hit, 100, layerMask)) {
				if (hit.collider.tag == "Boundary") {
					transform.position = new Vector3 (transform.position.x, hit.point.y, transform.position.z);
				}
			}

			nextRayTime = Time.time + timeBetweenRays;
		}

	}

    void ScoreMarker()
    {
        GameObject instantiateScoreMarker = Instantiate(scoreMarker, transform.position, Quaternion.identity) as GameObject;
        // Die raises killCombo before this runs, so dieScore 100, combo 3 and multiplier 2 show
        // "600+".
        instantiateScoreMarker.GetComponent<TextMesh>().text = (dieScore + (gameController.killCombo - 1) * 100) * gameController.bonusMultiplier + "+";


        if (gameController.highspeed)
        {
            // In high speed the alpha is set above 1 and the text is enlarged, giving the marker a
            // larger and longer bonus display.
            instantiateScoreMarker.GetComponent<TextMesh>().color = new Color(gameController.bonusColor.r, gameController.bonusColor.g, gameController.bonusColor.b, 3f);
            instantiateScoreMarker.GetComponent<TextMesh>().fontSize = 35;
            instantiateScoreMarker.GetComponent<TextEffects>().startAlpha = 2f;

        }


    }

    public void Die(bool byPlayerAction)
    {

		// A non-exploding zombie stays in place with its collider off after the Die trigger; an
		// exploding one spawns the effect that matches its cause and is destroyed.
		if (!explode) { 

			GetComponent<Animator> ().SetTrigger ("Die");
			GetComponent<AudioSource> ().loop = false;
			GetComponent<BoxCollider> ().enabled = false;

		} else {
			if (byPlayerAction) {
				Instantiate (explosionByShot, transform.position, transform.rotation);
			} else {
				Instantiate (explosionByTraffic, transform.position, transform.rotation);
			}
			// Destroy takes effect only after the current frame, so the scoring below still runs
			// for exploding zombies.
			Destroy (gameObject);
		}


		// Only player kills add combo and score; traffic kills call Die(false) and award nothing.
		if (byPlayerAction) {
			gameController.killCombo += 1;
			ScoreMarker ();
			gameController.AddScore (dieScore, "KILL");
		}

    }

    public void Hit(float damage)
    {

        // Any hit spawns blood even when it kills, and health can go negative.
        health -= damage;
        if (health <= 0)
        {

            Die(true);
        }

        BloodParticles();

    }

    public void BloodParticles()
    {

        Instantiate(bloodParticles, new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z + 1), transform.rotation);
        Instantiate(bloodDecal, new Vector3(transform.position.x, 0.08f, transform.position.z), Quaternion.identity);
    }

	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag == "Player"){
            // A grounded car takes this zombie's damage; an airborne car takes none and scores a
            // jump hit instead.
            if (!other.gameObject.GetComponent<Car>().wheelsOffTheGround)
            {

                GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().TakeDamage(damage);

            } else
            {

                gameController.AddScore(dieScore, "JUMP HIT");
                gameController.killCombo += 1;
                ScoreMarker();
            }

            if(!explode)
            {

                // At speeds above 50, no ragdoll or extra blood is spawned for a non-exploding
                // zombie.
                if (other.gameObject.GetComponent<Car>() && other.gameObject.GetComponent<Car>().currentSpeed > 50)
                {

                }
                else
                {
                    // The gore spawns further ahead as speed rises; at speed 40, the ragdoll
                    // appears 1.5 units ahead and the blood about 2.5 units ahead.
                    Instantiate(ragdoll, transform.position + other.gameObject.transform.forward * (1 + other.gameObject.GetComponent<Car>().currentSpeed / 80f) + Vector3.up * 0.5f, transform.rotation);
                    Instantiate(bloodParticles, transform.position + other.gameObject.transform.forward * (1.78f + other.gameObject.GetComponent<Car>().currentSpeed / 55f) + Vector3.up * 0.6f, transform.rotation);
                }

            } else
            {
                Instantiate(explosionByTraffic, transform.position + other.gameObject.transform.forward * 1.1f + Vector3.up * 0.4f, transform.rotation);
            }

            // Spawned at a fixed point near the world origin rather than at the zombie.
            Instantiate(bloodHitEffect, new Vector3(0.5f, 0.5f, 0), Quaternion.identity);
			BloodParticles();
            Destroy (gameObject);

		} else if(other.tag == "Traffic")
        {

            // Forcing health below zero keeps the follow logic from turning the zombie during its
            // death animation.
            health = -1;
            Die(false);
            BloodParticles();
        }

	}


}
