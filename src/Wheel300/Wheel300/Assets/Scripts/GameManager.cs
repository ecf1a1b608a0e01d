/*
 * A lazily created singleton that activates the Play Games platform on first use of Instance, then
 * saves or loads a GameProgress string under the cloud name "progress". Saving skips the call
 * unless the progress is marked dirty. Loading writes the fetched wallet and best into PlayerPrefs
 * and the item lists into database tables. Every outcome ends in FinishCloudOperation, which needs
 * a CloudWindow in the scene to show the status and re-enable its buttons.
 */
using UnityEngine;
using System;
using GooglePlayGames;

//Login, ranking e progresso na nuvem (Google Play Games).
public class GameManager {

	const string SaveName = "progress";

	private static GameManager sInstance;

	GameProgress mProgress = new GameProgress();

	public static GameManager Instance {
		get {
			if (sInstance == null) {
				sInstance = new GameManager();
			}
			return sInstance;
		}
	}

	private GameManager() {
		PlayGamesPlatform.Activate();
	}

	public bool Authenticated {
		get { return Social.localUser.authenticated; }
	}

	public GameProgress Progress {
		get { return mProgress; }
	}

	public void SaveProgress() {
		if (!mProgress.Dirty) {
			FinishCloudOperation("NOTHING TO SAVE");
			return;
		}
		PlayGamesPlatform.Instance.SaveGame(SaveName, mProgress.ToString(), success => {
			//O próximo save parte do estado daquele momento.
			mProgress = new GameProgress();
			FinishCloudOperation(success ? "SAVED" : "SAVE FAILED");
		});
	}

	public void LoadFromCloud() {
		PlayGamesPlatform.Instance.LoadGame(SaveName, (success, data) => {
			if (success) {
				ApplyProgress(GameProgress.FromString(data));
			}
			FinishCloudOperation(success ? "LOADED" : "LOAD FAILED");
		});
	}

	void ApplyProgress(GameProgress p) {
		PlayerPrefs.SetInt("wallet", p.mPilotExp);
		PlayerPrefs.SetFloat("best", p.mHighscore);
		PlayerPrefs.Save();

		Database db = UnityEngine.Object.FindObjectOfType<CloudWindow>().db;
		ApplyList(db, "Weapon", "Purchased", p.mPurchasedGuns, ',');
		ApplyList(db, "Car", "Purchased", p.mPurchasedCars, ',');
		ApplyList(db, "Car", "CurrentColor", p.mCarColor, '&');
		ApplyList(db, "Card", "Qtd1", p.mPurchasedCardsLv1, ',');
		ApplyList(db, "Card", "Qtd2", p.mPurchasedCardsLv2, ',');
	}

	//Entradas "ID=valor" separadas por separator.
	static void ApplyList(Database db, string table, string column, string list, char separator) {
		// For a list "3=1,5=0" with ',' this runs "UPDATE Weapon SET Purchased = '1' WHERE ID =
		// 3", then the same for ID 5; an empty list runs nothing.
		foreach (string entry in list.Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries)) {
			string[] kv = entry.Split('=');
			db.ExecuteSQL("UPDATE " + table + " SET " + column + " = '" + kv[1] + "' WHERE ID = " + kv[0]);
		}
	}

	void FinishCloudOperation(string status) {
		CloudWindow w = UnityEngine.Object.FindObjectOfType<CloudWindow>();
		w.statusText.text = status;
		w.closeButton.interactable = true;
		w.saveButton.interactable = true;
		w.loadButton.interactable = true;
	}
}
