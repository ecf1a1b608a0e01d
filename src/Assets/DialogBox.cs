/*
 * The box sends DialogBoxTrue or DialogBoxFalse to componentRecieved by SendMessage when Yes or No
 * is pressed. It then hides all four buttons and itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogBox : MonoBehaviour {

	public Text title;
	public Text description;

	public GameObject yesObj;
	public GameObject noObj;
	public GameObject okObj;
	public GameObject moreFundsObj;

	public Component componentRecieved;

	public void YesButton(){
		componentRecieved.SendMessage("DialogBoxTrue");
		CloseBox();
	}

	public void NoButton(){
		componentRecieved.SendMessage("DialogBoxFalse");
		CloseBox();
	}

	//Botões ok e "more funds": só fecham a caixa.
	public void CloseBox(){
		yesObj.SetActive(false);
		noObj.SetActive(false);
		okObj.SetActive(false);
		moreFundsObj.SetActive(false);
		gameObject.SetActive(false);
	}
}
