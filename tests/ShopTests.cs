/*
 * Exercises the gun and upgrade shop windows against stored player data. Each test builds a menu,
 * opens a window, loads it, then drives its buttons and the shared dialog box. Results are checked
 * on the window's text, images and button states, on the "wallet" player preference, and on
 * database rows read back with Query.
 */
using UnityEngine;
using Xunit;

public class ShopTests : Run {

	[Fact]
	public void BrowsingGunsShowsEachGunAndWrapsAtBothEnds () {
		GunWindow guns = Open<GunWindow> (Menu ());
		guns.LoadWindow ();
		Assert.Equal ("Pistol", guns.itemTitle.text);
		Assert.Equal ("150", guns.itemCost.text);
		Assert.Equal ("0 OWNED", guns.itemQtd.text);
		// Clip fill is the gun's clip size over a 60-round scale: 12 / 60 = 0.2.
		Assert.Equal (12 / 60f, guns.itemClip.fillAmount);
		Assert.Equal (Resources.Load ("Image/Gun/1", typeof (Sprite)), guns.itemImg.sprite);
		// Equip stays disabled for a gun with 0 owned.
		Assert.False (guns.equipButton.interactable);

		// Three guns cycle Pistol, SMG, Shotgun: two steps forward past the end land back on
		// Pistol, and -1 from Pistol lands on the last one, Shotgun.
		guns.ChangeItem (1);
		Assert.Equal ("SMG", guns.itemTitle.text);
		guns.ChangeItem (1);
		guns.ChangeItem (1);
		Assert.Equal ("Pistol", guns.itemTitle.text);
		guns.ChangeItem (-1);
		Assert.Equal ("Shotgun", guns.itemTitle.text);
	}

	[Fact]
	public void BuyingAGunAsksFirstAndTakesTheCostUpToTwoOwned () {
		MenuController menu = Menu ();
		PlayerPrefs.SetInt ("wallet", 400);
		GunWindow guns = Open<GunWindow> (menu);
		DialogBox box = menu.dialogBox.GetComponent<DialogBox> ();
		guns.LoadWindow ();

		guns.BuyButton ();
		Assert.Equal ("Confirm purchase", box.title.text);
		Assert.True (box.gameObject.activeSelf && box.yesObj.activeSelf && box.noObj.activeSelf);
		// Declining closes the box and its buttons and charges nothing.
		box.NoButton ();
		Assert.False (box.gameObject.activeSelf || box.yesObj.activeSelf || box.noObj.activeSelf);
		Assert.Equal (400, PlayerPrefs.GetInt ("wallet"));

		guns.BuyButton ();
		box.YesButton ();
		guns.BuyButton ();
		box.YesButton ();
		// Two confirmed Pistol buys at 150 each take the wallet from 400 to 100.
		Assert.Equal (100, PlayerPrefs.GetInt ("wallet"));
		Assert.Equal ("2", Query ("SELECT Purchased FROM Weapon WHERE ID = 1"));
		Assert.Equal ("2 OWNED", guns.itemQtd.text);
		// With two owned and 100 left, the buy button is disabled.
		Assert.False (guns.buyButton.interactable);
	}

	[Fact]
	public void BuyingATooDearGunOnlyOffersMoreFunds () {
		MenuController menu = Menu ();
		GunWindow guns = Open<GunWindow> (menu);
		DialogBox box = menu.dialogBox.GetComponent<DialogBox> ();
		guns.LoadWindow ();
		guns.BuyButton ();
		box.NoButton ();
		guns.ChangeItem (1);

		// The SMG costs more than 200, so the box offers more funds instead of yes and no.
		guns.BuyButton ();
		Assert.Equal ("Get more funds", box.title.text);
		Assert.True (box.okObj.activeSelf && box.moreFundsObj.activeSelf);
		Assert.False (box.yesObj.activeSelf || box.noObj.activeSelf);
		box.CloseBox ();
		Assert.False (box.gameObject.activeSelf || box.okObj.activeSelf || box.moreFundsObj.activeSelf);
		Assert.Equal (200, PlayerPrefs.GetInt ("wallet"));
		// Closing the box charges nothing and records no purchase.
		Assert.Equal ("0", Query ("SELECT Purchased FROM Weapon WHERE ID = 2"));
	}

	[Fact]
	public void EquippingASingleGunMovesItFromPointToPoint () {
		MenuController menu = Menu ();
		GunWindow guns = Open<GunWindow> (menu);
		guns.LoadWindow ();
		guns.BuyButton ();
		menu.dialogBox.GetComponent<DialogBox> ().YesButton ();

		// The gun must be bought before it can be equipped: equipping shows the point prompt and
		// enables the point buttons.
		guns.EquipWeapon ();
		Assert.True (guns.selectGunPositionTxt.activeSelf && guns.gun0Button.interactable);
		// Point 1 stores the gun in WeaponID1 and shows it in the first equipped slot, leaving the
		// second slot on the none image.
		guns.SelectGunPoint (1);
		Assert.Equal ("1", Query ("SELECT WeaponID1 FROM Car"));
		Assert.Equal (Resources.Load ("Image/Gun/1", typeof (Sprite)), guns.gun0EquippedImg.sprite);
		Assert.Equal (Resources.Load ("Image/none", typeof (Sprite)), guns.gun1EquippedImg.sprite);

		guns.EquipWeapon ();
		// Moving the gun to point 2 clears point 1 back to 0 and ends point selection.
		guns.SelectGunPoint (2);
		Assert.Equal ("0", Query ("SELECT WeaponID1 FROM Car"));
		Assert.Equal ("1", Query ("SELECT WeaponID2 FROM Car"));
		Assert.Equal (Resources.Load ("Image/none", typeof (Sprite)), guns.gun0EquippedImg.sprite);
		Assert.False (guns.selectGunPositionTxt.activeSelf || guns.gun0Button.interactable);
	}

	[Fact]
	public void BrowsingUpgradesShowsLevelsAndWraps () {
		UpgradeWindow upgrades = Open<UpgradeWindow> (Menu ());
		upgrades.LoadWindow ();
		Assert.Equal ("Armor", upgrades.upgradeName.text);
		Assert.Equal ("0 Armor", upgrades.cLevelProperty.text);
		Assert.Equal ("20 Armor", upgrades.nLevelProperty.text);
		Assert.Equal ("100$", upgrades.nLevelCost.text);
		Assert.NotNull (upgrades.upgradeImage.sprite);

		upgrades.ChangeItem (1);
		// Two steps forward from Armor reach Gas, a third wraps back to Armor, so there are three
		// upgrades.
		upgrades.ChangeItem (1);
		Assert.Equal ("Gas", upgrades.upgradeName.text);
		upgrades.ChangeItem (1);
		Assert.Equal ("Armor", upgrades.upgradeName.text);
		upgrades.ChangeItem (-1);
		Assert.Equal ("Gas", upgrades.upgradeName.text);
	}

	[Fact]
	public void BuyingAnUpgradeMovesBothLevelsOnUntilFundsRunOut () {
		MenuController menu = Menu ();
		UpgradeWindow upgrades = Open<UpgradeWindow> (menu);
		DialogBox box = upgrades.dBox;
		upgrades.LoadWindow ();

		upgrades.PressUpgrade ();
		Assert.Equal ("Confirm purchase", box.title.text);
		box.YesButton ();
		Assert.Equal (100, PlayerPrefs.GetInt ("wallet"));
		// After one 100 buy from 200, the window's cost text shows the remaining 100 and the next
		// level costs 250.
		Assert.Equal ("100$", upgrades.cost.text);
		Assert.Equal ("20 Armor", upgrades.cLevelProperty.text);
		Assert.Equal ("40 Armor", upgrades.nLevelProperty.text);
		Assert.Equal ("250$", upgrades.nLevelCost.text);
		Assert.Equal ("1", Query ("SELECT CurrentLevel FROM Upgrade WHERE ID = 1"));

		// The next level's 250 is more than the 100 left, so the box offers more funds and leaves
		// the wallet unchanged.
		upgrades.PressUpgrade ();
		Assert.Equal ("Get more funds", box.title.text);
		Assert.False (box.yesObj.activeSelf);
		box.CloseBox ();
		Assert.Equal (100, PlayerPrefs.GetInt ("wallet"));
	}
}
