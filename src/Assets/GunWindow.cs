/*
 * Shows one weapon at a time from the Weapon table, lets the player buy it with the wallet stored
 * in PlayerPrefs, and assigns it to one of two weapon points in the Car table. Each query result
 * is put in db.windowReader or db.carReader. RefreshGunInfo or RefreshCarInfo then reads it and
 * copies the row into the UI and into lastID, purchased and cost. Buying, equipping and stepping
 * between weapons all use those fields for the weapon on screen, so each query here is followed at
 * once by its refresh call.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunWindow : MonoBehaviour {

	/// <summary>
	/// ID of the weapon on screen. RefreshGunInfo sets it to 0 when its query returns no row, and
	/// ChangeItem takes that as the sign to wrap around.
	/// </summary>
	public int lastID;

	/// <summary>
	/// Owned count of the shown weapon. RefreshButtons sets the buttons for the values 0, 1 and 2.
	/// </summary>
	public int purchased;
	public float cost;
	/// <summary>
	/// Weapon IDs currently in the car's WeaponID1 and WeaponID2 columns, as last read by
	/// RefreshCarInfo.
	/// </summary>
	public int gP1ID;
	public int gP2ID;

	public Image itemImg;
	public Text itemTitle;
	public Text itemQtd;
	public Text itemCost;
	public Image itemDmg;
	public Image itemClip;
	public Image itemReload;
	public Text wallet;
	public GameObject selectGunPositionTxt;

	public Button buyButton;
	public Button buyLine;
	public Button equipButton;
	public Button equipLine;
	public Button gun0Button;
	public Button gun1Button;
	public Image gun0EquippedImg;
	public Image gun1EquippedImg;

	public Database db;
	public GameObject dialogBox;

	void Start(){
		wallet.text = PlayerPrefs.GetInt("wallet") + "";		
	}	

	public void LoadWindow(){

		wallet.text = PlayerPrefs.GetInt("wallet") + "";

		// Loads the lowest-ID weapon, so the window opens on the first entry.
		db.windowReader = db.BasicQuery("SELECT * FROM Weapon ORDER BY ID ASC LIMIT 1");
		RefreshGunInfo();
		RefreshCarInfo();
	}

	public void BuyButton(){


		// The two checks are opposites, so exactly one dialog is set up. The int wallet is
		// compared against the float cost.
		if(PlayerPrefs.GetInt("wallet") >= cost){
			DialogBox db = dialogBox.GetComponent<DialogBox>();

			db.title.text = "Confirm purchase";
			db.description.text = "Do you want to buy a " + itemTitle.text + "?";
			db.yesObj.SetActive(true);
			db.noObj.SetActive(true);
			// The dialog is handed this component; DialogBoxTrue below holds the purchase step
			// itself.
			db.componentRecieved = GetComponent<GunWindow>();
			dialogBox.SetActive(true);			
		}

		if(PlayerPrefs.GetInt("wallet") < cost){

			DialogBox db = dialogBox.GetComponent<DialogBox>();

			db.title.text = "Get more funds";
			db.description.text = "Not enough funds to buy a " + itemTitle.text ;
			db.okObj.SetActive(true);
			db.moreFundsObj.SetActive(true);
			db.componentRecieved = GetComponent<GunWindow>();
			dialogBox.SetActive(true);	

		}

	}

	public void DialogBoxTrue(){
		GetComponent<AudioSource>().Play();
		purchased++;
		// The subtraction is done in float and cast back to int: a wallet of 200 and a cost of 150
		// leave 50.
		PlayerPrefs.SetInt("wallet",(int)(PlayerPrefs.GetInt("wallet")-cost));		
		wallet.text = PlayerPrefs.GetInt("wallet") + "";
		// Stores the new owned count in the Weapon row for this weapon.
		db.ExecuteSQL("UPDATE Weapon SET Purchased=" + purchased + " WHERE ID = " + lastID);
		itemQtd.text = purchased + " OWNED";
		PlayerPrefs.Save();

		// Buttons are recomputed from the new count, so reaching 2 owned disables buying.
		RefreshButtons();		
	}

	public void DialogBoxFalse(){}

	public void SelectGunPoint(int gunPoint){

		gun0Button.interactable = false;
		gun1Button.interactable = false;

		selectGunPositionTxt.SetActive(false);

		GetComponent<AudioSource>().Play();

		// gunPoint is appended to the column name, so 1 writes WeaponID1 and 2 writes WeaponID2.
		// The statement has no WHERE, so every Car row is updated.
		db.ExecuteSQL("UPDATE Car SET WeaponID" + gunPoint + " = " + lastID);
		RefreshCarInfo();	
	}

	public void EquipWeapon(){

		gun0Button.interactable = true;
		gun1Button.interactable = true;

		selectGunPositionTxt.SetActive(true);

		// When only one copy is owned and it already sits in a slot, that slot is reset to 0
		// before the player picks a point, so the single copy is first removed from where it was.
		if(purchased == 1){
			if(gP1ID == lastID){
				db.ExecuteSQL("UPDATE Car SET WeaponID1 = " + 0);
			}
			if(gP2ID == lastID){
				db.ExecuteSQL("UPDATE Car SET WeaponID2 = " + 0);
			}
		}

		RefreshCarInfo();
	}

	public void ChangeItem(int side){


		gun0Button.interactable = false;
		gun1Button.interactable = false;

		selectGunPositionTxt.SetActive(false);

		if(side==1){
			db.windowReader = db.BasicQuery("SELECT * FROM Weapon WHERE ID > " +
		                                    lastID + " ORDER BY ID ASC LIMIT 1");	
			RefreshGunInfo();

			// No row above lastID leaves lastID at 0, so the view wraps to the lowest ID: with IDs
			// 1 to 5 and ID 5 shown, the query returns nothing and ID 1 is loaded.
			if(lastID == 0){
				db.windowReader = db.BasicQuery("SELECT * FROM Weapon ORDER BY ID ASC LIMIT 1");
				RefreshGunInfo();	
			}

		}else{
			db.windowReader = db.BasicQuery("SELECT * FROM Weapon WHERE ID < " +
		                                    lastID + " ORDER BY ID DESC LIMIT 1");
			RefreshGunInfo();

			// Same wrap in reverse: stepping back from the lowest ID loads the highest.
			if(lastID == 0){
				db.windowReader = db.BasicQuery("SELECT * FROM Weapon ORDER BY ID DESC LIMIT 1");
				RefreshGunInfo();	
			}

		}
	}

	public void RefreshGunInfo(){
		// Reset first, so an empty result shows to callers as lastID == 0.
		lastID = 0;

		while (db.windowReader.Read()) {
			purchased = int.Parse((db.windowReader["Purchased"])+"");

			buyButton.interactable = true;

			// Two or more owned disables buying here; RefreshButtons at the end sets the buttons
			// again from purchased.
			if(purchased > 1){
				buyButton.interactable = false;
			}

			cost = float.Parse((db.windowReader["Cost"])+"");

			lastID = int.Parse((db.windowReader["ID"])+"");
			itemTitle.text = (db.windowReader["Name"]) + ""; 
			itemQtd.text = db.windowReader["Purchased"] + " OWNED"; 
			itemCost.text = (db.windowReader["Cost"]) + ""; 
			// Stat bars are scaled by fixed divisors, and fillAmount clamps to 0..1. A Clip of 30
			// fills half the bar, and anything above 60 shows it full.
			itemDmg.fillAmount = float.Parse((db.windowReader["Damage"])+"")/4;
			itemClip.fillAmount = float.Parse((db.windowReader["Clip"])+"")/60;
			itemReload.fillAmount = float.Parse((db.windowReader["ReloadTime"])+"")/4;
			// The sprite path uses the weapon ID, e.g. Image/Gun/3.
			itemImg.sprite = Resources.Load("Image/Gun/" +  int.Parse((db.windowReader["ID"])+""), typeof(Sprite)) as Sprite;
			 
		}
		
		RefreshButtons();

	}

	public void RefreshButtons(){

		// Values other than 0, 1 or 2 match none of these blocks and leave the buttons as they
		// were.
		if(purchased == 0){
			equipButton.interactable = false;
			equipLine.interactable = false;

			buyButton.interactable = true;
			buyLine.interactable = true;
		}

		if(purchased == 1){

			buyButton.interactable = true;
			buyLine.interactable = true;

			
			equipButton.interactable = true;
			equipLine.interactable = true;
		}

		if(purchased == 2){
			equipButton.interactable = true;
			equipLine.interactable = true;

			buyButton.interactable = false;
			buyLine.interactable = false;
		}
	}

	public void RefreshCarInfo(){
		// Reads every Car row; with several rows, the last row's weapon IDs win.
		db.carReader = db.BasicQuery("SELECT * FROM Car");

		while (db.carReader.Read()) {

			gP1ID = int.Parse((db.carReader["WeaponID1"])+"");
			gP2ID = int.Parse((db.carReader["WeaponID2"])+"");

			Sprite sp1 = Resources.Load("Image/Gun/" + gP1ID, typeof(Sprite)) as Sprite;
			Sprite sp2 = Resources.Load("Image/Gun/" + gP2ID, typeof(Sprite)) as Sprite;			

			// When Resources has no sprite for the ID, Image/none is shown instead.
			if(sp1 != null){
				gun0EquippedImg.sprite = sp1;
			}else{
				gun0EquippedImg.sprite = Resources.Load("Image/none", typeof(Sprite)) as Sprite;
			}

			if(sp2 != null){
				gun1EquippedImg.sprite = sp2;
			}else{
				gun1EquippedImg.sprite = Resources.Load("Image/none", typeof(Sprite)) as Sprite;
			}




		}


	}

}
