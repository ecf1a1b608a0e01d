/*
 * Tests the cloud window against the in-memory Play Games platform. When signed in, a save
 * followed by local changes and then a load brings back the wallet, the best score and the
 * database's weapon, car and card rows. When signed out, both save and load fail, and all three
 * buttons are made interactable again.
 */
using UnityEngine;
using Xunit;

public class CloudTests : Run {

	[Fact]
	public void SaveThenLoadRestoresWalletBestGunsCarsAndCards () {
		MenuController menu = Menu ();
		menu.LoginButton ();
		CloudWindow cloud = Open<CloudWindow> (menu);
		PlayerPrefs.SetFloat ("best", 900);
		cloud.db.ExecuteSQL ("UPDATE Weapon SET Purchased = 1 WHERE ID = 2");
		cloud.db.ExecuteSQL ("UPDATE Card SET Qtd1 = 3, Qtd2 = 1 WHERE ID = 1");
		cloud.SaveButton ();
		Assert.Equal ("SAVED", cloud.statusText.text);
		Assert.True (cloud.closeButton.interactable && cloud.saveButton.interactable && cloud.loadButton.interactable);

		// Everything changed after the save must return on load. The wallet of 5 goes back to 200,
		// the value it held when the save was made.
		PlayerPrefs.SetInt ("wallet", 5);
		PlayerPrefs.SetFloat ("best", 0);
		cloud.db.ExecuteSQL ("UPDATE Weapon SET Purchased = 0");
		cloud.db.ExecuteSQL ("UPDATE Car SET Purchased = 0, CurrentColor = '1,0,0,1'");
		cloud.db.ExecuteSQL ("UPDATE Card SET Qtd1 = 0, Qtd2 = 0");
		cloud.LoadButton ();

		Assert.Equal ("LOADED", cloud.statusText.text);
		Assert.True (cloud.loadButton.interactable);
		Assert.Equal (200, PlayerPrefs.GetInt ("wallet"));
		Assert.Equal (900, PlayerPrefs.GetFloat ("best"));
		Assert.Equal ("1", Query ("SELECT Purchased FROM Weapon WHERE ID = 2"));
		// Car 10 gets back Purchased 1 and the colour 0.8,0.8,0.8,1. These are the first-start car
		// and colour the menu tests check, so the load overwrites the '1,0,0,1' written just
		// before.
		Assert.Equal ("1 0.8,0.8,0.8,1", Query ("SELECT Purchased || ' ' || CurrentColor FROM Car WHERE ID = 10"));
		Assert.Equal ("3 1", Query ("SELECT Qtd1 || ' ' || Qtd2 FROM Card WHERE ID = 1"));
	}

	[Fact]
	public void SaveAndLoadFailSignedOutAndGiveTheButtonsBack () {
		CloudWindow cloud = Open<CloudWindow> (Menu ());
		cloud.SaveButton ();
		Assert.Equal ("SAVE FAILED", cloud.statusText.text);
		cloud.LoadButton ();
		Assert.Equal ("LOAD FAILED", cloud.statusText.text);
		Assert.True (cloud.closeButton.interactable && cloud.saveButton.interactable && cloud.loadButton.interactable);
	}
}
