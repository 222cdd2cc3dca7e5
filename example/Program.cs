// The start: plays Unity's part and no more. It builds the two scenes as the Unity editor's scene
// files would hold them, loads the first, and turns typed commands into what a player does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// Builds the two scenes and turns each typed line into engine calls; the tests call Start and Run
/// directly, which is why both are public.
/// </summary>
public static class Game
{
	static void Main ()
	{
		Start ();
		for (string line; (line = Console.ReadLine ()) != null;)
			Run (line);
	}
	public static void Start ()
	{
		// Clearing first keeps repeated starts, which every test makes, from listing the scenes
		// twice. The list order is the build index, so MainMenu is 0 and Race is 1.
		Engine.Scenes.Clear ();
		Engine.Scenes.Add (("MainMenu", MainMenu));
		Engine.Scenes.Add (("Race", Race));
		// Loading builds scene 0, then sends Awake and Start to its active behaviours before any
		// command runs.
		Engine.Load (0);
	}
	/// <summary>One typed command: a button's click, waiting, the mouse, or a look at an object.</summary>
	public static void Run (string line)
	{
		var word = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (word.Length == 0)
			return;
		// wait and show add no frame of their own. wait runs 50 frames for each second of its
		// argument, rounded, and show only prints.
		if (word[0] == "wait")
			Engine.Wait (Number (word[1]));
		else if (word[0] == "show")
			Engine.Out.WriteLine (Describe (Engine.Objects.FirstOrDefault (o => o.name == word[1])));
		else {
			// "mouse at X Y" moves the pointer, and "mouse down N" or "mouse up N" presses or
			// releases button N. Any second word other than down counts as up.
			if (word[0] == "mouse" && word[1] == "at")
				Input.mousePosition = new Vector3 (Number (word[2]), Number (word[3]), 0);
			else if (word[0] == "mouse")
				Engine.Mouse (int.Parse (word[2]), word[1] == "down");
			else
				Click (word[0], word.Length > 1 ? word[1] : null);
			// What a player does happens within a frame.
			Engine.Frame ();
		}
	}
	/// <summary>
	/// Parses with the invariant culture, so "0.02" reads the same whatever the machine's locale.
	/// </summary>
	static float Number (string text) => float.Parse (text, CultureInfo.InvariantCulture);

	/// <summary>Calls the public method on the active component of that type, or on the object of that name.</summary>
	static void Click (string target, string arg)
	{
		// The part before the last dot picks the target and the rest is the method, so
		// "QuickFinish.SetActive false" gives who QuickFinish and method SetActive. With no dot,
		// dot is -1, who is empty and the whole word is the method.
		int dot = target.LastIndexOf ('.');
		string who = target.Substring (0, Math.Max (dot, 0)), method = target.Substring (dot + 1);
		var named = Engine.Objects.FirstOrDefault (o => o.name == who);
		// Candidates come in this order: components on active objects whose type name equals who,
		// then the object named who, then its components. The first one with a public method of
		// that name is called, so a type name wins over an object name.
		var found = Engine.Objects.Where (o => o.activeSelf).SelectMany (o => o.components).Where (c => c.GetType ().Name == who)
			.Concat (named == null ? new object[0] : named.components.Prepend<object> (named))
			.Select (t => (t, m: t.GetType ().GetMethod (method))).FirstOrDefault (p => p.m != null);
		if (found.m == null)
			Engine.Out.WriteLine ("nothing active answers " + target);
		else {
			var parameters = found.m.GetParameters ();
			// Only the first parameter is filled, converted from the text argument with the
			// invariant culture. A missing argument becomes "0", so an int parameter gets 0.
			Engine.Call (found.t, found.m, parameters.Length == 0 ? null : new[] { Convert.ChangeType (arg ?? "0", parameters[0].ParameterType, CultureInfo.InvariantCulture) });
		}
	}
	/// <summary>
	/// Prints the object's state, then each behaviour on it with its public instance fields and the
	/// public properties its own type declares.
	/// </summary>
	static string Describe (GameObject o) => o == null ? "no such object" : $"{o.name}: {(o.activeSelf ? "active" : "inactive")}, tag {o.tag}, position {o.transform.position}, turned {o.transform.eulerAngles.y:F1}, scale {o.transform.localScale}"
		+ string.Concat (o.components.OfType<Behaviour> ().Select (c => $"\n  {c.GetType ().Name}{(c.enabled ? "" : " (disabled)")}: " + string.Join (", ", Fields (c))));
	static IEnumerable<string> Fields (object c) => c.GetType ().GetFields ().Where (f => !f.IsStatic).Select (f => f.Name + " " + Value (f.GetValue (c)))
		.Concat (c.GetType ().GetProperties (BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Select (p => p.Name + " " + Value (p.GetValue (c))));
	/// <summary>
	/// Unity objects print by name, or as none when null or destroyed, which the implicit bool
	/// tests. Arrays print their items the same way, inside brackets.
	/// </summary>
	static string Value (object v) => v is UnityEngine.Object u ? (u ? u.name : "none") : v is Array a ? "[" + string.Join (" ", a.Cast<object> ().Select (Value)) + "]" : "" + v;

	static GameObject[] Objects (bool active, params string[] names) => names.Select (n => new GameObject (n, active)).ToArray ();
	static GameObject At (GameObject o, float x, float z)
	{
		o.transform.position = new Vector3 (x, 0, z);
		return o;
	}
	static Collider Box (GameObject o, float x, float y, float z)
	{
		var box = o.AddComponent<Collider> ();
		box.size = new Vector3 (x, y, z);
		return box;
	}
	/// <summary>
	/// A finish is an inactive trigger box, 20 wide, 4 high and 1 deep, lying across the track at z
	/// and carrying MissionComplete.
	/// </summary>
	static GameObject Finish (string name, float z)
	{
		var finish = At (new GameObject (name, false), 0, z);
		Box (finish, 20, 4, 1).isTrigger = true;
		finish.AddComponent<MissionComplete> ();
		return finish;
	}
	static Text Label (string name, string text = "")
	{
		var label = new GameObject (name).AddComponent<Text> ();
		label.text = text;
		return label;
	}
	static GameObject Camera (string name, bool active)
	{
		// Both menu cameras carry the MainCamera tag, so Camera.main finds whichever comes first
		// among the active objects.
		var o = new GameObject (name, active) { tag = "MainCamera" };
		o.AddComponent<UnityEngine.Camera> ();
		return o;
	}

	/// <summary>Scene 0: the menu's panels, buttons and texts, its two cameras and the bull showcase.</summary>
	static void MainMenu ()
	{
		// Each scene makes its own Analytics object, because loading a scene drops every object of
		// the one before.
		new GameObject ("Analytics").AddComponent<AnalyticsManager> ();
		var menu = new GameObject ("MainMenu").AddComponent<MainMenuManager> ();
		// The panel order fixes the indices; index 4 is BullPanel, which carries the bull selector
		// set up below.
		menu.pannels = Objects (false, "HomePanel", "SettingPanel", "AboutPanel", "ModePanel", "BullPanel", "RoundPanel", "RewardPanel", "ExitPanel");
		menu.soundsBtn = new[] { new GameObject ("SoundOnBtn", false), new GameObject ("SoundOffBtn") };
		menu.stars = Objects (false, "Star1", "Star2", "Star3", "Star4", "Star5");
		menu.cameraNo = new[] { Camera ("MenuCamera", true), Camera ("ShowcaseCamera", false) };
		// The showcase camera, index 1, stands 8 behind the origin and turns with
		// SlowlyRotateCamera.
		At (menu.cameraNo[1], 0, -8).AddComponent<SlowlyRotateCamera> ();
		menu.levelLock = Objects (true, "Round2Lock", "Round3Lock", "Round4Lock");
		menu.totalCashText = Label ("CashText");
		menu.greenBar = Objects (false, "TournamentBar", "QuickRaceBar");
		menu.crossPormo = new GameObject ("PromoPanel");
		menu.laterBTN = new GameObject ("LaterBtn", false);
		menu.playBTN = new GameObject ("PromoPlayBtn", false);

		var bulls = menu.pannels[4].AddComponent<GunSelectionTest> ();
		// One price per bull, in showcase order; the first bull costs nothing.
		bulls.gunPrice = new[] { 0, 100, 300, 600 };
		bulls.nextBtn = new GameObject ("SelectBtn");
		bulls.buyBtn = new GameObject ("BuyBtn", false);
		bulls.gunLock = new GameObject ("LockIcon", false);
		bulls.notenoughMoney = new GameObject ("NotEnoughMoney", false);
		bulls.priceBack = new GameObject ("PriceBack", false);
		bulls.guns = Objects (false, "ShowBull1", "ShowBull2", "ShowBull3", "ShowBull4");
		bulls.sniperBar = Objects (false, "Bull1Bar", "Bull2Bar", "Bull3Bar", "Bull4Bar");
		bulls.guns[0].SetActive (true);
		bulls.sniperBar[0].SetActive (true);
		bulls.gunPriceText = Label ("PriceText", "0");
		bulls.totalCashGunText = Label ("BullCashText");
	}

	/// <summary>
	/// Scene 1: a straight track along z. The runner stands at 0 facing the finishes (quick 800,
	/// rounds 400 to 700); the herd waits 250 behind, and its waypoints run to 1100.
	/// </summary>
	static void Race ()
	{
		new GameObject ("Analytics").AddComponent<AnalyticsManager> ();
		var camera = Camera ("RaceCamera", true);
		camera.AddComponent<EZCameraShake.CameraShaker> ();
		camera.AddComponent<MotionBlur> ().enabled = false;

		var player = new GameObject ("Player") { tag = "Player" };
		Box (player, 1, 2, 1);
		player.AddComponent<Rigidbody> ();
		player.AddComponent<Animator> ();
		player.AddComponent<ThirdPersonUserControl> ();
		player.AddComponent<playerHealthManager> ().playerHealthBar = new GameObject ("HealthBar");

		var level = new GameObject ("LevelManager").AddComponent<LevelManager> ();
		level.bull = Objects (false, "RunnerBull1", "RunnerBull2", "RunnerBull3", "RunnerBull4");
		level.qucikRaceComTriger = Finish ("QuickFinish", 800);
		// Round i's finish stands at 300 + 100 i, so rounds 1 to 4 end at 400, 500, 600 and 700.
		// Each finish line sits at the same z as its finish.
		level.tournamentComTrigger = Enumerable.Range (1, 4).Select (i => Finish ("Round" + i + "Finish", 300 + 100 * i)).ToArray ();
		level.finishLine = Enumerable.Range (1, 4).Select (i => At (new GameObject ("Round" + i + "Line", false), 0, 300 + 100 * i)).ToArray ();
		// The 6 by 3 by 0.5 wall crosses the runner's path at z 30. The runner's box is 1 deep, so
		// the two overlap while the runner's z is between 29.25 and 30.75.
		Box (At (new GameObject ("Wall") { tag = "Wall" }, 0, 30), 6, 3, 0.5f);

		// Twelve waypoints, 100 apart, from WayPoint1 at z 0 to WayPoint12 at z 1100. Every bull
		// shares the same array.
		var waypoints = Enumerable.Range (0, 12).Select (i => At (new GameObject ("WayPoint" + (i + 1)), 0, 100 * i)).ToArray ();
		var herd = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			// Bulls alternate between x -1 and x 1 and stand 4 apart from z -250, so Bull1 is at
			// -250 and Bull4 at -262.
			herd[i] = At (new GameObject ("Bull" + (i + 1)) { tag = "enemy" }, i % 2 == 0 ? -1 : 1, -250 - 4 * i);
			Box (herd[i], 1.5f, 2, 3);
			herd[i].AddComponent<Rigidbody> ();
			herd[i].AddComponent<Animator> ();
			herd[i].AddComponent<NavMeshAgent> ();
			herd[i].AddComponent<EnemyBullHealth> ();
			herd[i].AddComponent<NavMeshSetForBoy> ().targetPoint = waypoints;
		}

		// The race manager gets the herd, the camera to shake, and its panels, labels and NOS
		// button. The pause, fail, complete and revive panels and the tutorial, circle and cost
		// images all start hidden.
		var game = new GameObject ("GameManager").AddComponent<GameManager> ();
		game.bloodImage = new GameObject ("BloodImage", false);
		game.bull = herd;
		game.cameraShakeTest = camera;
		game.pausePanel = new GameObject ("PausePanel", false);
		game.failPanel = new GameObject ("FailPanel", false);
		game.completePanel = new GameObject ("CompletePanel", false);
		game.inGamePanel = new GameObject ("InGamePanel");
		game.RevivePanel = new GameObject ("RevivePanel", false);
		game.completeNextBtn = new GameObject ("NextBtn");
		game.misComMissionReward = Label ("ComMissionReward");
		game.misComDoubleReward = Label ("ComDoubleReward");
		game.missComTotalReward = Label ("ComTotalReward");
		game.misFailMissionReward = Label ("FailMissionReward");
		game.misFailDoubleReward = Label ("FailDoubleReward");
		game.missFailTotalReward = Label ("FailTotalReward");
		game.coinText = Label ("CoinText");
		game.tutsImage = new GameObject ("TutorialImage", false);
		game.raceTime = Label ("TimeText");
		game.circleImage = new GameObject ("CircleImage", false);
		game.CostTextAnimation = new GameObject ("CostText", false);
		game.btnNOS = new GameObject ("NOSBtn").AddComponent<Button> ();
	}
}
