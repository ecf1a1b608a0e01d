/*
 * A window that only hides itself, by deactivating its own object.
 */
using UnityEngine;

public class CardWindow : MonoBehaviour {

	public void ClearWindow(){
		gameObject.SetActive(false);
	}
}
