/*
 * Shows upgrades from the Upgrade table one at a time and raises the shown upgrade's level when
 * the player pays for it from the PlayerPrefs wallet. Each query is placed in db.windowReader and
 * read by RefreshWindow. RefreshWindow sets currentId, currentLv and nextCost for PressUpgrade and
 * DialogBoxTrue to use.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeWindow : MonoBehaviour {

	public Database db;
	public DialogBox dBox;

	public Image upgradeImage;
	public Text upgradeName;
	public Text cLevelProperty;
	public Text nLevelProperty;
	public Text nLevelCost;
	public Text cost;

	/// <summary>
	/// State of the shown upgrade; currentId is 0 after a query that returned no row.
	/// </summary>
	int currentId;
	int currentLv;
	int nextCost;	

	public void LoadWindow(){
		db.windowReader = db.BasicQuery("SELECT * FROM Upgrade ORDER BY ID ASC LIMIT 1");
		RefreshWindow();
	}

	void RefreshWindow(){
		currentId = 0;

		while(db.windowReader.Read()){
			currentId = int.Parse((db.windowReader["ID"])+"");
			currentLv = int.Parse((db.windowReader["CurrentLevel"])+"");
			// Column names are built from the level: at level 2 this reads Cost3, and the lines
			// below read LevelProperty2 and LevelProperty3.
			nextCost = int.Parse((db.windowReader["Cost"+(currentLv+1)])+"");
			upgradeName.text = (db.windowReader["Name"])+"";
			cLevelProperty.text = (db.windowReader["LevelProperty"+currentLv])+"" + " " + (db.windowReader["Name"])+"";
			nLevelProperty.text = (db.windowReader["LevelProperty"+(currentLv+1)])+"" + " " + (db.windowReader["Name"])+"";
			nLevelCost.text = (db.windowReader["Cost"+(currentLv+1)])+"" + "$";
			upgradeImage.sprite = Resources.Load("Image/Upgrade/" + int.Parse((db.windowReader["ID"])+""), typeof(Sprite)) as Sprite;
			
		}

	}

	public void DialogBoxTrue(){
		// Pays nextCost, writes the new level and saves, then re-queries this upgrade by ID so the
		// texts and next cost match the new level.
		currentLv++;
		PlayerPrefs.SetInt("wallet",PlayerPrefs.GetInt("wallet") - nextCost);
		cost.text = PlayerPrefs.GetInt("wallet") + "$";
		db.ExecuteSQL("UPDATE Upgrade SET CurrentLevel=" + currentLv + " WHERE ID = " + currentId);
		PlayerPrefs.Save();

		db.windowReader = db.BasicQuery("SELECT * FROM Upgrade WHERE ID =" + currentId);
		RefreshWindow();
	}

	public void DialogBoxFalse(){}

	public void PressUpgrade(){

		// The two checks are opposites, so exactly one dialog is set up and handed this component.
		if(PlayerPrefs.GetInt("wallet")>=nextCost){
			dBox.title.text = "Confirm purchase";
			dBox.description.text = "Do you want to upgrade " + upgradeName.text + "?";
			dBox.yesObj.SetActive(true);
			dBox.noObj.SetActive(true);
			dBox.componentRecieved = GetComponent<UpgradeWindow>();
			dBox.gameObject.SetActive(true);	

		}

		if(PlayerPrefs.GetInt("wallet")<nextCost){
			dBox.title.text = "Get more funds";
			dBox.description.text = "Not enough funds to upgrade " + upgradeName.text;
			dBox.okObj.SetActive(true);
			dBox.moreFundsObj.SetActive(true);
			dBox.componentRecieved = GetComponent<UpgradeWindow>();
			dBox.gameObject.SetActive(true);	
			
		}

		

	}

	public void ChangeItem(int side){
		if(side==1){
			db.windowReader = db.BasicQuery("SELECT * FROM Upgrade WHERE ID > " +
			                                    currentId + " ORDER BY ID ASC LIMIT 1");	
			RefreshWindow();
			
			// Stepping past the last ID leaves currentId at 0, so the view wraps to the first
			// upgrade. Stepping back from the first wraps to the last.
			if(currentId == 0){
				db.windowReader = db.BasicQuery("SELECT * FROM Upgrade ORDER BY ID ASC LIMIT 1");
				RefreshWindow();	
			}
			
		}else{
			db.windowReader = db.BasicQuery("SELECT * FROM Upgrade WHERE ID < " +
			                                    currentId + " ORDER BY ID DESC LIMIT 1");
			RefreshWindow();
			
			if(currentId == 0){
				db.windowReader = db.BasicQuery("SELECT * FROM Upgrade ORDER BY ID DESC LIMIT 1");
				RefreshWindow();	
			}
			
		}
	}
}
