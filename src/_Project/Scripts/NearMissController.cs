/*
 * Keeps a trigger collider attached to the player car's left or right near-miss anchor. When
 * traffic, a pedestrian or an obstacle leaves it without having been the car's last collision, it
 * reports a near miss to the GameController.
 */
using UnityEngine;

public class NearMissController : MonoBehaviour {

	public int nearMissScore;
	public string side;
	public Transform nearMissParent;

	private Car car;
	private int attachCount;
	private GameController gameController;
	

	void Start () {
	
	}
	

	void Update () {
		if (!car) {
			car = GameObject.FindGameObjectWithTag("Player").GetComponent<Car>();
		}
		if (!gameController) {
			gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		}
		// The car and controller are looked up each frame until found. attachCount makes the scale
		// and parenting happen once.
		if (car && attachCount == 0) {
			transform.localScale = GameObject.FindGameObjectWithTag("Player").GetComponent<Car>().nearMissColliderScale;

			if (side == "RIGHT") {
				transform.parent = GameObject.FindGameObjectWithTag("Player").GetComponent<Car>().rightNearMissAnchor.transform;
			}
			if (side == "LEFT") {
				transform.parent = GameObject.FindGameObjectWithTag("Player").GetComponent<Car>().leftNearMissAnchor.transform;
			}
			// Zeroing the local position after parenting puts the trigger exactly on the anchor.
			transform.localPosition = Vector3.zero;
			attachCount++;
		}
	}

	void OnTriggerExit (Collider other) {

		if (other.gameObject.tag == "Traffic" || other.gameObject.tag == "Pedestrian" || other.gameObject.tag == "Obstacle") {

			if (car.lastCollisionObject != other.gameObject || car.lastCollisionObject == null) {
				// The mode string only matches AddScore's near-miss branches when side is exactly
				// "RIGHT" or "LEFT".
				gameController.AddScore(nearMissScore, "NEAR MISS " + side);
			}

		}
	}

}
