using UnityEngine;

public class TouchInput : MonoBehaviour {

	public Gun[] gun = new Gun[2];

	//Botão de tiro: atira com as armas equipadas.
	public void FireButton(){
		foreach(Gun g in gun){
			if(g && g.gameObject.activeSelf){
				g.Shoot();
			}
		}
	}
}
