/*
 * Gives each test a fresh save folder and resets the input, ad, network and sign-in state, which
 * live in static fields. Parallel tests are turned off for the same reason. Frames steps the
 * engine and then calls Scenes.Contacts once per frame. Menu, Open and Gameplay reach scenes and
 * windows the way a player does.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test plays the start's scenes from a first play, in a save folder of its own.
public abstract class Run : IDisposable {
	readonly string folder = Path.Combine (Path.GetTempPath (), "wheel300-test-" + Guid.NewGuid ());

	protected Run () {
		Scenes.Register (folder);
		Input.axes.Clear ();
		Input.keys.Clear ();
		Advertisement.ready = false;
		Advertisement.showRequests = 0;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		PlayGamesPlatform.refuseSignIn = false;
		// The Play Games instance is static, so this undoes a sign-in left by an earlier test.
		PlayGamesPlatform.Instance.authenticated = false;
	}

	public void Dispose () => Directory.Delete (folder, true);

	protected static void Frames (int count) {
		for (int i = 0; i < count; i++) {
			Engine.Frame ();
			Scenes.Contacts ();
		}
	}

	protected static MenuController Menu () {
		Engine.LoadLevel (0);
		Frames (2);
		return Object.FindObjectOfType<MenuController> ();
	}

	protected static T Open<T> (MenuController menu) where T : Component {
		// The first object in the scene that carries a T is opened as the menu opens windows,
		// followed by one frame.
		T window = Engine.objects.Select (g => g.GetComponent<T> ()).First (w => w);
		menu.RefreshWindow (window.gameObject);
		Frames (1);
		return window;
	}

	// The menu, then Play; gunId goes on gun point 1 first.
	protected static GameController Gameplay (int gunId = 0) {
		MenuController menu = Menu ();
		// Every car row gets the gun on point 1 before Play, and 0 leaves no gun there.
		menu.GetComponent<Database> ().ExecuteSQL ("UPDATE Car SET WeaponID1 = " + gunId);
		menu.LoadScene (1);
		Frames (2);
		return Object.FindObjectOfType<GameController> ();
	}

	protected static string Query (string sql) {
		IDataReader reader = Object.FindObjectOfType<Database> ().BasicQuery (sql);
		reader.Read ();
		return reader [0] + "";
	}

	protected static GameObject Spawn (GameObject prefab, Vector3 position) => (GameObject)Object.Instantiate (prefab, position, Quaternion.identity);
}
