/*
 * Save copies the wallet, best score and per-ID purchase, color and card-count rows from the local
 * database into GameManager's progress as "ID=value" strings, then asks GameManager to save. Load
 * asks GameManager to load from the cloud. Both disable all three buttons first and leave them
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Data;

public class CloudWindow : MonoBehaviour {

	public Button closeButton;
	public Button saveButton;
	public Button loadButton;
	public Text statusText;

	public Database db;

	int wallet;

	public void SaveButton() {                                                                                                                              
		closeButton.interactable = false;
		saveButton.interactable = false;
		loadButton.interactable = false;
		wallet = PlayerPrefs.GetInt ("wallet");
		GameProgress p = GameManager.Instance.Progress;
		p.mPilotExp = wallet;
		p.mHighscore = (int)PlayerPrefs.GetFloat ("best");
		db.windowReader = db.BasicQuery ("SELECT * FROM Weapon");
		while (db.windowReader.Read ()) {
			// Appends to whatever the progress field already holds, with "," after each entry.
			p.mPurchasedGuns += db.windowReader ["ID"] + "=" + db.windowReader ["Purchased"] + ",";
		}

		db.windowReader = db.BasicQuery ("SELECT * FROM Car");
		while (db.windowReader.Read ()) {
			p.mPurchasedCars += db.windowReader ["ID"] + "=" + db.windowReader ["Purchased"] + ",";
			// Colors use "&" as their entry separator, unlike the other lists.
			p.mCarColor += db.windowReader ["ID"] + "=" + db.windowReader ["CurrentColor"] + "&";
		}
		db.windowReader = db.BasicQuery ("SELECT * FROM Card");
		while (db.windowReader.Read ()) {
			p.mPurchasedCardsLv1 += db.windowReader ["ID"] + "=" + db.windowReader ["Qtd1"] + ",";
			p.mPurchasedCardsLv2 += db.windowReader ["ID"] + "=" + db.windowReader ["Qtd2"] + ",";
		}

		p.SetLevelProgress ();
		statusText.text = "SAVING";
		GameManager.Instance.SaveProgress ();
	}

	public void LoadButton() {
		closeButton.interactable = false;
		saveButton.interactable = false;
		loadButton.interactable = false;
		statusText.text = "LOADING";
		GameManager.Instance.LoadFromCloud ();
	}
}
