// The engine's and the scene files' part: builds the menu scene (0) and the gameplay scene (1) with their
// prefabs in code, wired as the Unity scene and prefab files would hold them, and delivers the contacts of the
// car with the world as the physics engine would (SendMessage). Effects, sounds and art are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builders run inside Engine.LoadLevel after the previous scene is cleared, so every reference
/// they wire points at objects of the new scene. Contacts is meant to run after each Engine.Frame,
/// once that frame's movement is done.
/// </summary>
public static class Scenes {

	/// <summary>
	/// Has to run before the first LoadLevel and before PlayerPrefs or the database are touched,
	/// since both find their files through persistentDataPath. The two builders are only stored
	/// here, and they run again on every LoadLevel of their index.
	/// </summary>
	public static void Register (string persistentDataPath) {
		// streamingAssetsPath and Resources.Load are derived from dataPath, so DR.sql and the
		// sprite files are looked up in an Assets folder under the program's base directory.
		Application.dataPath = AppContext.BaseDirectory + "Assets";
		Application.persistentDataPath = persistentDataPath;
		// PlayerPrefs.Save and the SQLite file are written into this folder; CreateDirectory does
		// nothing when it already exists.
		System.IO.Directory.CreateDirectory (persistentDataPath);
		Engine.scenes [0] = BuildMenu;
		Engine.scenes [1] = BuildGameplay;
	}

	static GameObject Obj (string name, Transform parent = null, string tag = "Untagged") {
		GameObject g = new GameObject (name) { tag = tag };
		g.transform.parent = parent;
		return g;
	}

	/// <summary>
	/// Each call makes a new object for its one component, so fields filled through it never share
	/// an object.
	/// </summary>
	static T Add<T> (string name, Transform parent = null) where T : Component, new() => Obj (name, parent).AddComponent<T> ();

	/// <summary>
	/// Returns its argument so an object can be hidden inside the expression that stores it, as
	/// with gameOverUI and gunUI.
	/// </summary>
	static GameObject Hidden (GameObject g) {
		g.SetActive (false);
		return g;
	}

	// Each public engine-typed field still empty gets what the scene file would hold: a child object carrying
	// that component, a plain child object, or a new asset (material, clip).
	static T Fill<T> (T c) where T : Component {
		foreach (FieldInfo f in c.GetType ().GetFields ()) {
			Type type = f.FieldType;
			// These fields are left as they are. Fields already set are kept, so builders wire
			// their own values first and call Fill last. Arrays are built by hand, and a plain
			// Component has no concrete type to add. Game scripts such as Database sit in no
			// namespace, so the null check skips them. Structs like Color are never null, so they
			// are always skipped.
			if (f.GetValue (c) != null || type.IsArray || type == typeof (Component) || type.Namespace?.StartsWith ("UnityEngine") != true) {
				continue;
			}
			if (type == typeof (GameObject)) {
				// A GameObject field gets an empty child named after the field, so a later
				// SetActive on it has something to act on.
				f.SetValue (c, Obj (f.Name, c.transform));
			} else if (typeof (Component).IsAssignableFrom (type)) {
				// AddComponent is generic, so it is closed over the field's runtime type by
				// reflection; a Text field named title, for instance, gets a child object "title"
				// carrying a new Text.
				f.SetValue (c, typeof (GameObject).GetMethod ("AddComponent").MakeGenericMethod (type).Invoke (Obj (f.Name, c.transform), null));
			} else if (typeof (Object).IsAssignableFrom (type)) {
				// Other engine objects, such as a material or an animation clip, are created bare
				// and attached to nothing; Activator needs a public parameterless constructor for
				// this.
				f.SetValue (c, Activator.CreateInstance (type));
			}
		}
		// Returning the component lets calls chain, as in Fill (gun).gPoint.
		return c;
	}

	/// <summary>
	/// Engine.Prefab takes the object's hierarchy out of the running scene; it comes back only as
	/// Instantiate copies, which Engine.Copy rewires to point at themselves.
	/// </summary>
	static GameObject Prefab (string name, string tag = "Untagged") => Engine.Prefab (Obj (name, null, tag));

	// Removed once the camera has passed it by cameraPositionOffset.
	static GameObject WithDestroyBy (GameObject g, float cameraPositionOffset) {
		DestroyBy d = g.AddComponent<DestroyBy> ();
		d.byCameraPosition = true;
		d.cameraPositionOffset = cameraPositionOffset;
		return g;
	}

	/// <summary>
	/// center is an offset from the object's position, which Overlap adds back; a center y of half
	/// the height, as 0.6 with 1.2 on the car, puts the box's bottom at the object's origin.
	/// </summary>
	static BoxCollider Box (GameObject g, Vector3 center, Vector3 size) {
		BoxCollider box = g.AddComponent<BoxCollider> ();
		box.center = center;
		box.size = size;
		return box;
	}

	// Scene 0: the menu, its windows and the dialog box.
	static void BuildMenu () {
		// The MainCamera tag is what Camera.main searches for.
		Obj ("Main Camera", null, "MainCamera").AddComponent<Camera> ().gameObject.AddComponent<AudioListener> ();
		Obj ("BG Music", null, "BGMusic").AddComponent<AudioSource> ();
		// Resources.Load returns entries of Engine.prefabs by exact path before looking at files,
		// so this key must match the path the game asks for.
		Engine.prefabs ["Prefab/Car/10"] = Prefab ("Car 10 model");

		GameObject menuObj = Obj ("Menu");
		// This one Database on the menu object is handed below to the gun, upgrade and cloud
		// windows, so they share a single connection.
		Database db = menuObj.AddComponent<Database> ();
		menuObj.AddComponent<Animator> ();
		menuObj.AddComponent<AudioSource> ();
		MenuController menu = menuObj.AddComponent<MenuController> ();
		menu.highscoreId = "LEADERBOARD_ID";
		menu.gasUI = new [] { Add<Animator> ("Gas 1").gameObject, Add<Animator> ("Gas 2").gameObject, Add<Animator> ("Gas 3").gameObject };

		// Fill has to run before the loop, because it is what creates yesObj, noObj, okObj and
		// moreFundsObj as children of the box; the box and its buttons then start hidden.
		DialogBox box = Fill (Add<DialogBox> ("Dialog Box"));
		foreach (GameObject button in new [] { box.gameObject, box.yesObj, box.noObj, box.okObj, box.moreFundsObj }) {
			button.SetActive (false);
		}
		menu.dialogBox = box.gameObject;

		// These two windows declare no fields, so they get no Fill.
		menu.vW = Add<VehicleWindow> ("Vehicle Window");
		menu.cW = Add<CardWindow> ("Card Window");
		GunWindow gun = Add<GunWindow> ("Gun Window");
		gun.gameObject.AddComponent<AudioSource> ();
		// db and dialogBox are set before Fill: Fill would leave the Database field empty, and
		// would give dialogBox a new empty child instead of the shared box.
		gun.db = db;
		gun.dialogBox = box.gameObject;
		menu.gW = Fill (gun);
		// The window is made inactive after Fill, so its children are built first. Engine.Frame
		// does not Start a behaviour on an inactive object, so the window's Start waits until it
		// is shown.
		Hidden (gun.gameObject);

		UpgradeWindow upgrade = Add<UpgradeWindow> ("Upgrade Window");
		upgrade.db = db;
		upgrade.dBox = box;
		Hidden (Fill (upgrade).gameObject);

		CloudWindow cloud = Add<CloudWindow> ("Cloud Window");
		cloud.db = db;
		Hidden (Fill (cloud).gameObject);
		// Last, so the fields set above survive and only the remaining engine fields get blanks.
		Fill (menu);
	}

	// Scene 1: camera, game controller, scenarios and their prefabs, the car prefab and the gameplay UI.
	static void BuildGameplay () {
		Obj ("Main Camera", null, "MainCamera").AddComponent<Camera> ().farClipPlane = 150;
		Obj ("Canvas", null, "Canvas").AddComponent<TouchInput> ();

		// One effect prefab fills every effect, spark and sound slot below, with its DestroyBy set
		// to lifetime mode and a lifetime of 1.
		GameObject effect = Prefab ("Effect");
		effect.AddComponent<DestroyBy> ().byLifetime = true;
		effect.GetComponent<DestroyBy> ().lifetime = 1;
		GameObject marker = Prefab ("Score Marker");
		marker.AddComponent<TextMesh> ();
		marker.AddComponent<TextEffects> ();
		Engine.prefabs ["Prefab/Gameplay/Car/10"] = PlayerCar (effect);

		GameObject controllerObj = Obj ("Game Controller", null, "GameController");
		controllerObj.AddComponent<AudioSource> ();
		GameController gc = controllerObj.AddComponent<GameController> ();
		gc.armor = 20;
		gc.zCameraOffset = 15;
		gc.normalColor = new Color (1, 1, 1, 1);
		gc.bonusColor = new Color (1, 0.8f, 0, 1);
		gc.scoreMarker = marker;
		gc.cardManager = Add<Animation> ("Card Manager").gameObject;
		gc.notification = Add<Text> ("Notification").gameObject;
		gc.notification.AddComponent<AudioSource> ();
		gc.notification.AddComponent<Animation> ().clip = new AnimationClip ();
		Obj ("Subline", gc.notification.transform).AddComponent<RectTransform> ();
		// Starts hidden; Program ends the run as soon as this object becomes active.
		gc.gameOverUI = Hidden (Add<Animation> ("Game Over UI").gameObject);
		gc.gameOverUI.GetComponent<Animation> ().clip = new AnimationClip ();
		gc.gunUI = new [] { Hidden (Obj ("Gun UI 1")), Hidden (Obj ("Gun UI 2")) };
		gc.gunImg = new [] { Add<Image> ("Gun Image 1"), Add<Image> ("Gun Image 2") };
		gc.ammotxt = new [] { Add<Text> ("Ammo 1"), Add<Text> ("Ammo 2") };
		gc.scoreCount = new [] { Add<Text> ("Score"), Add<Text> ("Score Shadow") };
		// gameplayUI holds the same two objects as gunUI, so showing or hiding through either
		// array changes both.
		gc.gameplayUI = new [] { Obj ("HUD"), gc.gunUI [0], gc.gunUI [1] };
		Fill (gc);

		// Two root objects, one per side; Contacts treats every NearMissController in the scene as
		// a sensor, taking its box from its transform's position and scale.
		foreach (string side in new [] { "LEFT", "RIGHT" }) {
			NearMissController nearMiss = Add<NearMissController> ("Near Miss " + side);
			nearMiss.side = side;
			nearMiss.nearMissScore = 100;
		}

		ScenarioManager sm = Add<ScenarioManager> ("Scenario Manager");
		gc.scenarioManager = sm;
		sm.gameController = gc;
		// Scenarios start 120 apart along z, which is the length of the road terrain below; the
		// manager and the controller reference each other both ways.
		sm.scenarios = new [] { Scenario (0), Scenario (120) };
		sm.zombiesArray = new [] { Zombie ("Zombie", false, effect, marker) };
		// Eight special zombies, i from 1 to 8; those with even i (2, 4, 6, 8) explode, the other
		// four do not.
		sm.specialZombies = Enumerable.Range (1, 8).Select (i => Zombie ("Special Zombie " + i, i % 2 == 0, effect, marker)).ToArray ();
		sm.obstacles = new [] { Obstacle ("Barrel", true, effect), Obstacle ("Roadblock", false, effect) };
		sm.traffic = new [] { Traffic () };
		sm.leftBlocks = new [] { WithDestroyBy (Prefab ("Left Block"), 150) };
		sm.rightBlocks = new [] { WithDestroyBy (Prefab ("Right Block"), 150) };
		sm.connectionTerrains = new [] { Terrain ("Connection Terrain") };
		sm.roadTerrains = new [] { Terrain ("Road Terrain") };
		// Only the road terrain gets a tag, a layer and a collider: 20 wide, 120 long and 1 thick,
		// centred 0.5 below so its top is at y 0.
		sm.roadTerrains [0].tag = "Boundary";
		sm.roadTerrains [0].layer = 10;
		Box (sm.roadTerrains [0], new Vector3 (0, -0.5f, 0), new Vector3 (20, 1, 120));
		// Four lanes, 2.2 apart and symmetric about x 0.
		sm.trafficWayPosition = new [] { -3.3f, -1.1f, 1.1f, 3.3f };
	}

	/// <summary>
	/// Unlike the prefabs, a scenario is built straight into the running scene; its points are
	/// children placed by local position relative to the scenario.
	/// </summary>
	static GameObject Scenario (float z) {
		Scenario s = Add<Scenario> ("Scenario " + z);
		s.transform.position = new Vector3 (0, 0, z);
		Transform Point (string name, float x, float pz) {
			Transform t = Obj (name, s.transform).transform;
			t.localPosition = new Vector3 (x, 0, pz);
			return t;
		}
		s.obstaclePointsLeft = new [] { Point ("Obstacle Left A", -4, 0), Point ("Obstacle Left B", -2, 0) };
		s.obstaclePointsRight = new [] { Point ("Obstacle Right A", 2, 0), Point ("Obstacle Right B", 4, 0) };
		s.leftBlockPoints = Point ("Left Block Point", -15, 0);
		s.rightBlockPoints = Point ("Right Block Point", 15, 0);
		s.roadTerrainPoint = Point ("Road Terrain Point", 0, 0);
		s.connectionTerrainPoint = Point ("Connection Terrain Point", 0, 60);
		return s.gameObject;
	}

	/// <summary>
	/// A terrain prefab 20 by 120 in size, removed once the camera is 150 past it.
	/// </summary>
	static GameObject Terrain (string name) {
		GameObject g = Prefab (name);
		g.AddComponent<Terrain> ().terrainData = new TerrainData { size = new Vector3 (20, 10, 120) };
		return WithDestroyBy (g, 150);
	}

	/// <summary>
	/// Tagged Player, which is how Contacts finds the car; if more than one object has that tag,
	/// only the one FindGameObjectWithTag returns is checked.
	/// </summary>
	static GameObject PlayerCar (GameObject effect) {
		GameObject g = Prefab ("Car 10", "Player");
		g.AddComponent<Rigidbody> ().mass = 1200;
		g.AddComponent<AudioSource> ();
		g.AddComponent<AudioListener> ();
		Box (g, new Vector3 (0, 0.6f, 0), new Vector3 (2, 1.2f, 4.5f));
		Car car = g.AddComponent<Car> ();
		car.health = 100;
		car.maxSpeed = 40;
		car.steerIncrease = 3;
		car.torqueIncreaseByButton = 300;
		car.stabilizeBar = 5000;
		// The gear arrays line up by index, four gears each.
		car.gearForce = new float[] { 900, 700, 500, 350 };
		car.gearMaxSpeed = new float[] { 10, 20, 30, 45 };
		car.gearSteer = new float[] { 30, 20, 12, 8 };
		car.nearMissColliderScale = new Vector3 (2, 2, 5);
		// The same effect prefab goes into all six spark and sound slots.
		car.spark = car.nearHitSpark = car.mediumGlassHit = car.easyGlassHit = car.collisionSound = car.nearHitCollisionSound = effect;
		WheelCollider Wheel (string name, float x, float z) {
			WheelCollider w = Add<WheelCollider> (name, g.transform);
			w.transform.localPosition = new Vector3 (x, 0.5f, z);
			return w;
		}
		// Rear wheels drive and front wheels steer, 1.8 apart across the car and 2.8 apart along
		// it.
		car.torqueWheels = new [] { Wheel ("Wheel RL", -0.9f, -1.4f), Wheel ("Wheel RR", 0.9f, -1.4f) };
		car.steerWheels = new [] { Wheel ("Wheel FL", -0.9f, 1.4f), Wheel ("Wheel FR", 0.9f, 1.4f) };
		car.rearLightObjects = new [] { Add<MeshRenderer> ("Rear Light L", g.transform).gameObject, Add<MeshRenderer> ("Rear Light R", g.transform).gameObject };
		car.leftNearMissAnchor = Obj ("Left Near Miss Anchor", g.transform);
		car.leftNearMissAnchor.transform.localPosition = new Vector3 (-2, 0.75f, 0);
		car.rightNearMissAnchor = Obj ("Right Near Miss Anchor", g.transform);
		car.rightNearMissAnchor.transform.localPosition = new Vector3 (2, 0.75f, 0);
		// After the manual wiring, so Fill only adds what is still missing.
		Fill (car);
		// Gun 1 sits at x -0.5 and gun 2 at 0.5; gunPosition carries the same number.
		for (int position = 1; position <= 2; position++) {
			Gun gun = Add<Gun> ("Gun " + position, g.transform);
			gun.transform.localPosition = new Vector3 (position == 1 ? -0.5f : 0.5f, 1.6f, 0.5f);
			gun.gunPosition = position;
			gun.shotForce = 5;
			gun.lineRendererTime = 0.05f;
			gun.gameObject.AddComponent<LineRenderer> ();
			gun.gameObject.AddComponent<AudioSource> ();
			gun.smokeHit = gun.bloodHit = effect;
			gun.shotTrailEffect = Add<LineRenderer> ("Shot Trail", gun.transform).gameObject;
			// Fill supplies gPoint, which is then moved 0.6 ahead of the gun.
			Fill (gun).gPoint.localPosition = new Vector3 (0, 0, 0.6f);
		}
		return g;
	}

	static GameObject Zombie (string name, bool explode, GameObject effect, GameObject marker) {
		// The Pedestrian tag makes Contacts send the car's box to this zombie as OnTriggerEnter,
		// instead of sending a collision to the car.
		GameObject g = Prefab (name, "Pedestrian");
		g.AddComponent<Animator> ();
		g.AddComponent<AudioSource> ();
		Box (g, new Vector3 (0, 1, 0), new Vector3 (0.8f, 2, 0.8f));
		// Removed once the camera is 20 past it, as obstacles and traffic are.
		Zombie z = WithDestroyBy (g, 20).AddComponent<Zombie> ();
		z.health = 2;
		z.explode = explode;
		z.follow = true;
		z.damage = 8;
		z.dieScore = 100;
		z.timeBetweenRays = 0.5f;
		z.scoreMarker = marker;
		z.ragdoll = z.explosionByTraffic = z.explosionByShot = z.bloodParticles = z.bloodDecal = z.bloodHitEffect = effect;
		return g;
	}

	static GameObject Obstacle (string name, bool explode, GameObject effect) {
		GameObject g = Prefab (name, "Obstacle");
		g.AddComponent<Rigidbody> ().mass = 50;
		Box (g, new Vector3 (0, 0.5f, 0), new Vector3 (1, 1, 1));
		Obstacle o = WithDestroyBy (g, 20).AddComponent<Obstacle> ();
		o.damage = 15;
		o.explode = explode;
		o.explosion = effect;
		// Points at the prefab root; Engine.Copy remaps references inside the copied hierarchy, so
		// each instance gets itself.
		o.objectToDestroy = g;
		return g;
	}

	static GameObject Traffic () {
		GameObject g = Prefab ("Traffic Car", "Traffic");
		g.AddComponent<Rigidbody> ().mass = 1000;
		g.AddComponent<AudioSource> ().loop = true;
		Box (g, new Vector3 (0, 0.75f, 0), new Vector3 (2, 1.5f, 4.5f));
		Traffic t = WithDestroyBy (g, 20).AddComponent<Traffic> ();
		t.motorForce = 300;
		// Both rear wheels are children of the prefab; Fill then covers the remaining single
		// engine fields.
		t.wheelsRear = new [] { Add<WheelCollider> ("Wheel RL", g.transform), Add<WheelCollider> ("Wheel RR", g.transform) };
		Fill (t);
		return g;
	}

	/// <summary>
	/// Pairs of sensor and object that overlapped on the last check; enter and exit are reported
	/// only on a change, once each. The set is static, so it outlives scene loads.
	/// </summary>
	static readonly HashSet<(Component, GameObject)> touching = new HashSet<(Component, GameObject)> ();

	// What the physics engine would report each frame: the car's box meeting a zombie (its trigger), traffic or an
	// obstacle (the car's collision), and an object leaving a near-miss trigger.
	public static void Contacts () {
		// Nothing to check until a Player-tagged object exists, as in the menu scene.
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		if (!player) {
			return;
		}
		// The car's own box comes first, then every near-miss controller of the scene; Where (n =>
		// n) drops objects without one through Object's bool conversion.
		List<Component> sensors = new List<Component> { player.GetComponent<BoxCollider> () };
		sensors.AddRange (Engine.objects.Select (g => g.GetComponent<NearMissController> ()).Where (n => n));
		// A snapshot, because messages sent in the loop may destroy or spawn objects and change
		// Engine.objects.
		foreach (GameObject other in Engine.objects.Where (g => g.tag == "Pedestrian" || g.tag == "Traffic" || g.tag == "Obstacle").ToList ()) {
			BoxCollider box = other.GetComponent<BoxCollider> ();
			foreach (Component sensor in sensors) {
				// An object destroyed by an earlier message tests false, as does a disabled box,
				// so either counts as no longer touching.
				bool now = other && box.enabled && Overlap (sensor, box), was = touching.Contains ((sensor, other));
				if (now && !was) {
					touching.Add ((sensor, other));
					// A zombie entering the car's box gets OnTriggerEnter with the car's collider,
					// as its own trigger would.
					if (sensor is BoxCollider && other.tag == "Pedestrian") {
						other.SendMessage ("OnTriggerEnter", sensor);
					} else if (sensor is BoxCollider) {
						// For traffic and obstacles hitting the car, the normal points from the
						// other object to the car, the point is midway, and relativeVelocity is
						// the other's velocity minus the car's. With both at x 0, y 0, the car at
						// z 10 and an obstacle at z 12, the normal is (0, 0, -1) and the point is
						// at z 11.
						Vector3 normal = (player.transform.position - other.transform.position).normalized;
						player.SendMessage ("OnCollisionEnter", new Collision {
							gameObject = other, transform = other.transform,
							contacts = new [] { new ContactPoint { point = (player.transform.position + other.transform.position) / 2, normal = normal } },
							relativeVelocity = other.GetComponent<Rigidbody> ().velocity - player.GetComponent<Rigidbody> ().velocity
						});
					}
				} else if (!now && was) {
					touching.Remove ((sensor, other));
					// Near-miss triggers hear only of an exit and get no enter message above,
					// while the car's box gets no exit message.
					if (sensor is NearMissController) {
						sensor.gameObject.SendMessage ("OnTriggerExit", box);
					}
				}
			}
		}
	}

	// Boxes as axis-aligned bounds: a near-miss trigger is a unit box scaled by its transform.
	static bool Overlap (Component a, BoxCollider b) {
		// A near-miss controller has no BoxCollider, so its size is its localScale and its centre
		// is its position.
		Vector3 sizeA = a is BoxCollider boxA ? boxA.size : a.transform.localScale;
		Vector3 centerA = a.transform.position + (a is BoxCollider ca ? ca.center : Vector3.zero), centerB = b.transform.position + b.center;
		// Strict inequality, ignoring rotation. Along z, the car's 4.5 box at 0 and an obstacle's
		// 1 box at 2.7 give 5.4 < 5.5, so they are touching. At 2.75 the sides only meet, and 5.5
		// < 5.5 is false.
		return Math.Abs (centerA.x - centerB.x) * 2 < sizeA.x + b.size.x && Math.Abs (centerA.y - centerB.y) * 2 < sizeA.y + b.size.y
			&& Math.Abs (centerA.z - centerB.z) * 2 < sizeA.z + b.size.z;
	}
}
