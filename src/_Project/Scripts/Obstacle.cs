/*
 * Keeps an obstacle's rigidbody kinematic until it comes within the main camera's far clip
 * distance ahead, then hands it to physics.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {
	
	public int damage;
	public bool explode;
	public GameObject explosion;
	public GameObject objectToDestroy;
	
	void Start () {
		GetComponent<Rigidbody>().isKinematic = true;
	}

	void Update () {
		if (Camera.main.transform.position.z + Camera.main.farClipPlane > transform.position.z) {
			if (GetComponent<Rigidbody>().isKinematic) {
				GetComponent<Rigidbody>().isKinematic = false;
			}
		}
	}
}
