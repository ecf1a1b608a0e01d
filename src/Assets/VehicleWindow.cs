/*
 * A window that only hides itself, by deactivating its own object.
 */
using UnityEngine;

public class VehicleWindow : MonoBehaviour {

	public void ClearWindow(){
		gameObject.SetActive(false);
	}
}
