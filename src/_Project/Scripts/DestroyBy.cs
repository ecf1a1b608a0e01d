/*
 * Destroys a target object, which is objToDestroy or this object when that field is unassigned. It
 * fires on a timer set in Start, on the tagged GameController's gameOver flag, or once the object
 * falls behind the main camera. DestroyNow does the same on demand.
 */
using UnityEngine;

public class DestroyBy : MonoBehaviour {
	
	public bool byLifetime;
	public bool byCameraPosition;
	public bool atGameOver;

	public float lifetime;
	public float cameraPositionOffset;
	private GameController gameController;

	public GameObject objToDestroy;

	void Start () {
		if (byLifetime) {
			if (!objToDestroy) {
				Destroy(gameObject, lifetime);
			} else {
				Destroy(objToDestroy, lifetime);
			}
		}
	}
	
	void Update () {
		if (gameController == null){
			gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		} 
		if (atGameOver && gameController.gameOver ) {
			if (!objToDestroy) {
				Destroy(gameObject);
			} else {
				Destroy(objToDestroy);
			}
		}
		if (byCameraPosition) {
			// Example: an object at z 10 with offset 5 is destroyed once the camera passes z 15.
			if(transform.position.z + cameraPositionOffset < Camera.main.transform.position.z) {
				if (!objToDestroy) {
					Destroy(gameObject);
				} else {
					Destroy(objToDestroy);
				}
			}
		}
	}

	public void DestroyNow(){
		if (!objToDestroy) {
			Destroy(gameObject);
		} else {
			Destroy(objToDestroy);
		}
	}
}
