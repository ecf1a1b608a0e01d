using System;

//Progresso do jogador guardado na nuvem.
public class GameProgress {

	public int mPilotExp;
	public int mHighscore;
	public string mPurchasedGuns = "";
	public string mPurchasedCars = "";
	public string mCarColor = "";
	public string mPurchasedCardsLv1 = "";
	public string mPurchasedCardsLv2 = "";

	bool mDirty;

	public bool Dirty {
		get { return mDirty; }
	}

	//Marca o progresso como pronto para salvar.
	public void SetLevelProgress() {
		mDirty = true;
	}

	//Forma de texto: campos separados por '|' (as listas já usam ',', '=' e '&').
	public override string ToString() {
		return string.Join("|", mPilotExp, mHighscore, mPurchasedGuns, mPurchasedCars, mCarColor,
		                   mPurchasedCardsLv1, mPurchasedCardsLv2);
	}

	public static GameProgress FromString(string s) {
		string[] p = s.Split('|');
		GameProgress progress = new GameProgress();
		progress.mPilotExp = Convert.ToInt32(p[0]);
		progress.mHighscore = Convert.ToInt32(p[1]);
		progress.mPurchasedGuns = p[2];
		progress.mPurchasedCars = p[3];
		progress.mCarColor = p[4];
		progress.mPurchasedCardsLv1 = p[5];
		progress.mPurchasedCardsLv2 = p[6];
		return progress;
	}
}
