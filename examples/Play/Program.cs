// The start: runs the menu (scene 0) as a player would, presses Play and drives the gameplay scene (scene 1) for
// the seconds given, holding throttle and fire. PlayerPrefs and DR.db stay in the save folder for the next start.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program {

	public static void Main (string[] args) {
		float seconds = args.Length > 0 ? float.Parse (args [0]) : 60;
		Scenes.Register (Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "Wheel300"));
		Console.WriteLine ("Save folder: " + Application.persistentDataPath);

		Engine.LoadLevel (0);
		for (int i = 0; i < 5; i++) {
			Engine.Frame ();
		}
		MenuController menu = Object.FindObjectOfType<MenuController> ();
		GameObject[] buttons = { menu.loginButton, menu.cloudButton, menu.rankingButton, menu.rewardButtonObject, menu.lookSupplyObject, menu.offlineObject };
		Console.WriteLine ("Menu: wallet " + PlayerPrefs.GetInt ("wallet") + ", best " + menu.highscoreUI.text + ", showing "
			+ string.Join (", ", buttons.Where (b => b.activeSelf).Select (b => b.name)));

		// In the gun shop: with no gun on the car, buy the first gun if the wallet allows and put it on point 1.
		GunWindow shop = menu.gW;
		menu.RefreshWindow (shop.gameObject);
		Engine.Frame ();
		shop.LoadWindow ();
		if (shop.gP1ID == 0 && shop.gP2ID == 0 && shop.purchased == 0 && PlayerPrefs.GetInt ("wallet") >= shop.cost) {
			shop.BuyButton ();
			menu.dialogBox.GetComponent<DialogBox> ().YesButton ();
			shop.EquipWeapon ();
			shop.SelectGunPoint (1);
			Console.WriteLine ("Bought " + shop.itemTitle.text + " and put it on gun point 1; wallet " + PlayerPrefs.GetInt ("wallet"));
		}

		Console.WriteLine ("Play");
		menu.LoadScene (1);
		Input.axes ["Vertical"] = 1;
		Input.keys.Add (KeyCode.Space);
		GameController gc = null;
		for (int frame = 1; frame <= seconds * 50; frame++) {
			Engine.Frame ();
			Scenes.Contacts ();
			gc = gc ?? Object.FindObjectOfType<GameController> ();
			if (frame % 50 == 0) {
				Console.WriteLine ($"{frame / 50,4}s  distance {gc.car.transform.position.z + 30,6:0} m  speed {gc.car.currentSpeed * 4,4:0} km/h  score {(int)gc.score,6}"
					+ $"  wave {gc.wave,2}  health {gc.health,5:0.0}  armor {gc.armor,5:0.0}  ammo {gc.ammotxt [0].text}/{gc.ammotxt [1].text}");
			}
			if (gc.gameOverUI.activeSelf) {
				Console.WriteLine ("GAME OVER  " + gc.gameOverBonus.text + "  " + gc.gameOverScore.text + "  " + gc.gameOverEarnedCoin.text.Replace ("\n", " ")
					+ "  wallet " + gc.gameOverWallet.text + "  best " + (int)PlayerPrefs.GetFloat ("best"));
				break;
			}
		}
		PlayerPrefs.Save ();
	}
}
