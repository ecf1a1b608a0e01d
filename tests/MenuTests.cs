/*
 * Checks the menu scene from a first start. It covers the player defaults written to PlayerPrefs
 * and which of the login, cloud, ranking, reward, supply and offline objects show. It also covers
 * Play Games sign-in, leaderboard reporting, window navigation and loading the gameplay scene.
 * Each Menu call reloads scene 0, so a test can change PlayerPrefs, ad readiness or reachability
 * and start the menu again to see the effect.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class MenuTests : Run {

	[Fact]
	public void FirstStartSetsUpThePlayerAndShowsTheMenu () {
		MenuController menu = Menu ();

		// A first start picks car 10, a wallet of 200, onlyButtons 1 and the colour 0.8,0.8,0.8,1.
		// The only object under prefabPoint is the Pickup.
		Assert.Equal (10, PlayerPrefs.GetInt ("currentCarID"));
		Assert.Equal (200, PlayerPrefs.GetInt ("wallet"));
		Assert.Equal (1, PlayerPrefs.GetInt ("onlyButtons"));
		Assert.Equal ("0.8,0.8,0.8,1", PlayerPrefs.GetString ("currentColor"));
		Assert.Equal ("0", menu.highscoreUI.text);
		Assert.Equal ("Pickup", Assert.Single (Engine.objects, g => g.transform.parent == menu.prefabPoint).name);
		Assert.Equal ("Boot", menu.GetComponent<Animator> ().trigger);
		Assert.True (menu.loginButton.activeSelf);
		Assert.False (menu.cloudButton.activeSelf || menu.rankingButton.activeSelf);
		Assert.True (menu.lookSupplyObject.activeSelf);
		Assert.False (menu.rewardButtonObject.activeSelf || menu.offlineObject.activeSelf);
	}

	[Fact]
	public void StartShowsRewardWhenAnAdIsReadyAndOfflineWithoutNetwork () {
		// The first start writes the defaults, and the second start reads the changed best, audio
		// and ad settings. A best of 1234.7 shows as 1234.
		Menu ();
		PlayerPrefs.SetFloat ("best", 1234.7f);
		PlayerPrefs.SetInt ("disableAudio", 1);
		Advertisement.ready = true;
		MenuController menu = Menu ();
		Assert.True (menu.rewardButtonObject.activeSelf);
		Assert.False (menu.lookSupplyObject.activeSelf);
		Assert.Equal ("1234", menu.highscoreUI.text);
		Assert.True (GameObject.FindGameObjectWithTag ("BGMusic").GetComponent<AudioSource> ().mute);
		Assert.False (Camera.main.GetComponent<AudioListener> ().enabled);

		// With no network, the offline object replaces both the reward and the supply objects.
		Application.internetReachability = NetworkReachability.NotReachable;
		menu = Menu ();
		Assert.True (menu.offlineObject.activeSelf);
		Assert.False (menu.rewardButtonObject.activeSelf || menu.lookSupplyObject.activeSelf);
	}

	[Fact]
	public void SignInShowsCloudAndRankingAndRefusalShowsLogin () {
		MenuController menu = Menu ();
		menu.LoginButton ();
		Assert.True (menu.cloudButton.activeSelf && menu.rankingButton.activeSelf);
		Assert.False (menu.loginButton.activeSelf);
		// A new menu start still shows the cloud button, because the platform instance stays
		// signed in.
		Assert.True (Menu ().cloudButton.activeSelf);

		PlayGamesPlatform.refuseSignIn = true;
		menu.LoginButton ();
		Assert.False (menu.cloudButton.activeSelf || menu.rankingButton.activeSelf);
		Assert.True (menu.loginButton.activeSelf);
	}

	[Fact]
	public void RankingReportsTheBestScoreAndShowsTheBoardOnlyWhenRecorded () {
		MenuController menu = Menu ();
		// A fresh board name keeps scores from earlier tests out, since the Play Games instance is
		// static.
		menu.highscoreId = "Ranking " + System.Guid.NewGuid ();
		// Console output is captured because the leaderboard only prints. Signed out, nothing is
		// printed. Signed in, both presses print 500, since the lower best of 300 does not replace
		// it.
		StringWriter output = new StringWriter ();
		System.Console.SetOut (output);
		PlayerPrefs.SetFloat ("best", 500);
		menu.RankingButton ();
		Assert.Equal ("", output.ToString ());

		menu.LoginButton ();
		menu.RankingButton ();
		PlayerPrefs.SetFloat ("best", 300);
		menu.RankingButton ();
		// Standard output is restored before asserting so later output is not swallowed.
		System.Console.SetOut (new StreamWriter (System.Console.OpenStandardOutput ()) { AutoFlush = true });
		Assert.Equal (2, output.ToString ().Split ("Leaderboard " + menu.highscoreId + ": best 500").Length - 1);
	}

	[Fact]
	public void NavigationSwitchesWindowsAndRunsTheButtons () {
		MenuController menu = Menu ();
		GunWindow guns = Open<GunWindow> (menu);
		Assert.True (guns.gameObject.activeSelf);
		Assert.False (menu.vW.gameObject.activeSelf || menu.cW.gameObject.activeSelf);
		UpgradeWindow upgrades = Open<UpgradeWindow> (menu);
		Assert.False (guns.gameObject.activeSelf);
		Assert.True (upgrades.gameObject.activeSelf);

		menu.DisableObj (upgrades.gameObject);
		Assert.False (upgrades.gameObject.activeSelf);
		menu.EnableObj (upgrades.gameObject);
		Assert.True (upgrades.gameObject.activeSelf);
		menu.StartButton ();
		Assert.Equal ("Start", menu.GetComponent<Animator> ().trigger);
		menu.ButtonSound ();
		Assert.True (menu.GetComponent<AudioSource> ().isPlaying);
		menu.LoadURL ("https://example.com/game");
		Assert.Equal ("https://example.com/game", Application.openedURL);
		PlayerPrefs.SetFloat ("best", 77.9f);
		menu.ReloadHighscore ();
		Assert.Equal ("77", menu.highscoreUI.text);
	}

	[Fact]
	public void PlayMutesTheMusicAndLoadsTheGameplayScene () {
		MenuController menu = Menu ();
		AudioSource music = GameObject.FindGameObjectWithTag ("BGMusic").GetComponent<AudioSource> ();
		menu.LoadScene (1);
		Assert.True (music.mute);
		Frames (2);
		Assert.NotNull (GameObject.FindGameObjectWithTag ("Player"));
		Assert.DoesNotContain (Engine.objects, g => g.GetComponent<MenuController> ());
	}
}
