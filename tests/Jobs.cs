/*
 * Plays the game through Game.Run commands as xUnit tests and checks objects, saved values and
 * printed screen lines. Each test gets a new Jobs instance, which points PlayerPrefs at a new temp
 * file, sends everything Engine prints into a StringWriter and starts the menu; Dispose deletes
 * that file. Engine, Time and PlayerPrefs are static, so tests cannot run in parallel. Timing
 * checks count 50 frames a second, plus one frame for each command other than wait or show.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>One test a job of the game, played through the start's scenes with its commands.</summary>
public class Jobs : System.IDisposable
{
	readonly StringWriter screen = new ();

	public Jobs ()
	{
		PlayerPrefs.path = Path.GetTempFileName ();
		Engine.Out = screen;
		Game.Start ();
	}
	public void Dispose () => File.Delete (PlayerPrefs.path);
	/// <summary>
	/// Spaces in the save become line breaks, giving key=value lines. Reassigning the path clears
	/// the cached dictionary, so the file is read again, and then the menu restarts on it.
	/// </summary>
	void Save (string save)
	{
		File.WriteAllText (PlayerPrefs.path, save.Replace (' ', '\n'));
		PlayerPrefs.path = PlayerPrefs.path;
		Game.Start ();
	}
	static void Do (params string[] commands)
	{
		foreach (var command in commands)
			Game.Run (command);
	}
	/// <summary>Picks the mode and plays the race scene's first frame.</summary>
	static void Race (int round = 0) => Do ((round == 0 ? new[] { "MainMenuManager.quickRaceBtnFun", "MainMenuManager.playSelectionMode" }
		: new[] { "MainMenuManager.tournamentBtnFun", "MainMenuManager.playSelectionMode", "MainMenuManager.roundSelection " + round }).Append ("wait 0.02").ToArray ());
	/// <summary>
	/// First throws when no object has the name, so a missing object fails the test at once.
	/// </summary>
	static GameObject O (string name) => Engine.Objects.First (o => o.name == name);
	static bool On (string name) => O (name).activeSelf;
	/// <summary>
	/// Keeps the given order and returns only the names whose objects are active.
	/// </summary>
	static string[] Shown (params string[] names) => names.Where (On).ToArray ();
	static T Of<T> (string name) => O (name).GetComponent<T> ();
	static string Label (string name) => Of<Text> (name).text;
	static int Saved (string key) => PlayerPrefs.GetInt (key);
	/// <summary>
	/// Matches printed lines by their start, across everything printed since the test began.
	/// </summary>
	string[] Lines (string start) => screen.ToString ().Split ('\n').Where (l => l.StartsWith (start)).ToArray ();
	static float[] Speeds () => new[] { "Bull1", "Bull2", "Bull3", "Bull4" }.Select (b => Of<NavMeshSetForBoy> (b).speed).ToArray ();

	[Fact]
	public void MenuOpensOnTheSave ()
	{
		Save ("CompleteLevel=2 played=3 TotalCash=50");
		Assert.True (On ("HomePanel"));
		Assert.Equal ("50", Label ("CashText"));
		// With CompleteLevel 2 saved, only the fourth round's lock is expected to stay shown.
		Assert.Equal (new[] { "Round4Lock" }, Shown ("Round2Lock", "Round3Lock", "Round4Lock"));
		Assert.Equal (new[] { "PromoPanel" }, Shown ("PromoPanel", "LaterBtn", "PromoPlayBtn"));
		// Fifteen frames later, the promo buttons are expected to show as well.
		Do ("wait 0.3");
		Assert.Equal (3, Shown ("PromoPanel", "LaterBtn", "PromoPlayBtn").Length);
	}

	[Fact]
	public void PanelsOpenOneAtATime ()
	{
		void Opens (string click, string panel)
		{
			Do ("MainMenuManager." + click);
			Assert.Equal (new[] { panel }, Shown ("HomePanel", "SettingPanel", "AboutPanel", "ModePanel", "BullPanel", "RoundPanel", "RewardPanel", "ExitPanel"));
		}
		Opens ("play", "ModePanel");
		Opens ("setting", "SettingPanel");
		// The analytics service prints each hit, so counting lines checks that the setting panel
		// sends exactly one.
		Assert.Single (Lines ("analytics setting"));
		Opens ("settingClose", "HomePanel");
		Opens ("aboutPanel", "AboutPanel");
		Opens ("rewardSystem", "RewardPanel");
		Opens ("bullSelection", "BullPanel");
		Assert.Equal (new[] { "ShowcaseCamera" }, Shown ("MenuCamera", "ShowcaseCamera"));
		Opens ("exit", "HomePanel");
		Assert.Equal (new[] { "MenuCamera" }, Shown ("MenuCamera", "ShowcaseCamera"));
		// A second exit, made from the home panel, opens the exit panel.
		Opens ("exit", "ExitPanel");
	}

	[Fact]
	public void SoundSwitchesOffAndOn ()
	{
		Do ("MainMenuManager.soundonOffFun 1");
		Assert.True (AudioListener.pause);
		Assert.Equal (new[] { "SoundOnBtn" }, Shown ("SoundOnBtn", "SoundOffBtn"));
		Do ("MainMenuManager.soundonOffFun 0");
		Assert.False (AudioListener.pause);
		Assert.Equal (new[] { "SoundOffBtn" }, Shown ("SoundOnBtn", "SoundOffBtn"));
	}

	[Fact]
	public void QuickRaceLoadsTheRaceWith240Seconds ()
	{
		Race ();
		// The quick race saves levelSelection 1 and 240 seconds, and has loaded scene 1 by the end
		// of the frame the click runs in.
		Assert.Equal ((1, 240f, 1), (Saved ("levelSelection"), PlayerPrefs.GetFloat ("RaceTime"), Engine.scene));
	}

	/// <summary>
	/// Round 22 expects 70 seconds and round 30 expects 180.
	/// </summary>
	[Theory, InlineData (22, 70), InlineData (30, 180)]
	public void TournamentRoundSetsItsTime (int round, float time)
	{
		Do ("MainMenuManager.tournamentBtnFun", "MainMenuManager.playSelectionMode");
		Assert.True (On ("RoundPanel"));
		Do ("MainMenuManager.roundSelection " + round);
		Assert.Equal ((round, time, 1), (Saved ("levelSelection"), PlayerPrefs.GetFloat ("RaceTime"), Engine.scene));
	}

	[Fact]
	public void StarsAndLinksOpenTheirPages ()
	{
		Do ("MainMenuManager.StarBtn 3");
		// StarBtn 3 is expected to show four stars and StarBtn 1 two.
		Assert.Equal (4, Shown ("Star1", "Star2", "Star3", "Star4", "Star5").Length);
		Do ("MainMenuManager.StarBtn 1", "MainMenuManager.more", "MainMenuManager.rateUs", "MainMenuManager.CrossPromotionAds https://example.org/bulls");
		Assert.Equal (new[] { "Star1", "Star2" }, Shown ("Star1", "Star2", "Star3", "Star4", "Star5"));
		Assert.Equal (new[] { "open https://play.google.com/store/apps/details?id=YOUR_APP_ID", "open https://valretro.wordpress.com/contact/",
			"open https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID", "open https://play.google.com/store/apps/details?id=YOUR_APP_ID",
			"open https://example.org/bulls" }, Lines ("open "));
	}

	[Fact]
	public void PromotionButtonsPutThePanelOff ()
	{
		Do ("MainMenuManager.crossPromotion");
		Assert.Equal (-5000, Saved ("played"));
		Assert.Single (Lines ("open https://play.google.com/store/apps/details?id=YOUR_CROSS_PROMO_APP_ID"));
		Do ("MainMenuManager.crossPromotionPanelClose");
		Assert.Equal (-1, Saved ("played"));
		Assert.False (On ("PromoPanel"));
	}

	[Fact]
	public void RewardedVideoPays20 ()
	{
		// The rewarded video plays at once and pays 20 each time, so two videos make 40, both in
		// the save and on the label.
		Do ("MainMenuManager.ShowRewardedVideo", "MainMenuManager.ShowRewardedVideo");
		Assert.Equal (2, Lines ("rewarded video played").Length);
		Assert.Equal (40, Saved ("TotalCash"));
		Assert.Equal ("40", Label ("CashText"));
	}

	[Fact]
	public void BullBrowsingWrapsAndShowsLocks ()
	{
		// Going back from the first bull wraps to the fourth, priced 600 and locked. Going forward
		// from there wraps to the first, which is free and unlocked.
		Do ("MainMenuManager.bullSelection", "GunSelectionTest.backword");
		Assert.Equal (new[] { "ShowBull4", "Bull4Bar", "BuyBtn", "LockIcon", "PriceBack" }, Shown ("ShowBull1", "ShowBull4", "Bull1Bar", "Bull4Bar", "SelectBtn", "BuyBtn", "LockIcon", "PriceBack"));
		Assert.Equal ("600", Label ("PriceText"));
		Do ("GunSelectionTest.forward");
		Assert.Equal (new[] { "ShowBull1", "Bull1Bar", "SelectBtn" }, Shown ("ShowBull1", "ShowBull4", "Bull1Bar", "Bull4Bar", "SelectBtn", "BuyBtn", "LockIcon", "PriceBack"));
		Assert.Equal ("0", Label ("PriceText"));
	}

	[Fact]
	public void BullsAreBoughtInOrderWithEnoughCash ()
	{
		// Five videos give 100 cash. The third bull costs 300, so buying it is expected to change
		// nothing and show no warning.
		for (int i = 0; i < 5; i++)
			Do ("MainMenuManager.ShowRewardedVideo");
		Do ("MainMenuManager.bullSelection", "GunSelectionTest.forward", "GunSelectionTest.forward", "GunSelectionTest.buy");
		Assert.Equal ((100, 0), (Saved ("TotalCash"), Saved ("totalgunUnlock")));
		Assert.False (On ("NotEnoughMoney"));
		// The second bull costs exactly 100, leaving 0 cash and one bull bought.
		Do ("GunSelectionTest.backword", "GunSelectionTest.buy");
		Assert.Equal ((0, 1), (Saved ("TotalCash"), Saved ("totalgunUnlock")));
		Assert.Equal (new[] { "SelectBtn" }, Shown ("SelectBtn", "BuyBtn", "LockIcon", "PriceBack"));
		Do ("GunSelectionTest.forward", "GunSelectionTest.buy");
		Assert.Equal ((0, 1), (Saved ("TotalCash"), Saved ("totalgunUnlock")));
		Assert.True (On ("NotEnoughMoney"));
		Do ("wait 2");
		Assert.False (On ("NotEnoughMoney"));
		// After a restart, the bought second bull still shows no lock, so the purchase is kept in
		// the save.
		Game.Start ();
		Do ("MainMenuManager.bullSelection", "GunSelectionTest.forward");
		Assert.False (On ("LockIcon"));
	}

	[Fact]
	public void ChosenBullIsSavedAndTheMenuReturns ()
	{
		Do ("MainMenuManager.bullSelection", "GunSelectionTest.forward", "GunSelectionTest.startFun");
		Assert.Equal (1, Saved ("gunNo"));
		Assert.True (On ("ModePanel"));
		Do ("MainMenuManager.bullSelection", "GunSelectionTest.mainMenuGun");
		Assert.True (On ("HomePanel"));
	}

	[Fact]
	public void ShowcaseCameraSpinsTurnsZoomsAndPans ()
	{
		Do ("MainMenuManager.bullSelection", "wait 1");
		var camera = O ("ShowcaseCamera").transform;
		Assert.Equal (1, camera.eulerAngles.y, 1);
		// 192 pixels is a tenth of the 1920-pixel screen width Camera assumes, and 108 is a tenth
		// of its 1080 height. So each drag below covers 0.1 of the viewport.
		Do ("mouse at 0 0", "mouse down 0", "mouse at 192 0", "wait 0.5", "mouse up 0");
		// A degree a second over all 80 frames, and 0.4 more a frame over the 26 that the drag lasted.
		Assert.Equal (80 * 0.02f + 26 * 0.4f, camera.eulerAngles.y, 2);
		var turned = camera.forward;
		var start = camera.position;
		Do ("mouse at 0 0", "mouse down 2", "mouse at 0 108", "wait 0.5", "mouse up 2");
		var zoom = camera.position - start;
		Assert.Equal (26 * 0.4f, zoom.magnitude, 2);
		// The zoom is expected to move along the facing saved before it, and the pan at right
		// angles to that facing.
		Assert.Equal (26 * 0.4f, zoom.x * turned.x + zoom.z * turned.z, 1);
		start = camera.position;
		Do ("mouse at 0 0", "mouse down 1", "mouse at 192 0", "wait 0.5", "mouse up 1");
		var pan = camera.position - start;
		Assert.Equal (26 * 0.4f, pan.magnitude, 2);
		Assert.InRange (pan.x * turned.x + pan.z * turned.z, -0.2f, 0.2f);
	}

	[Fact]
	public void RaceStartsWithTheChosenBullAndRound ()
	{
		Do ("MainMenuManager.bullSelection", "GunSelectionTest.backword", "GunSelectionTest.startFun");
		// Round 23 picks the third finish and finish line, and the runner shown is the fourth bull
		// chosen just before.
		Race (23);
		Assert.Equal (new[] { "RunnerBull4", "Round3Finish", "Round3Line", "TutorialImage" },
			Shown ("RunnerBull1", "RunnerBull4", "QuickFinish", "Round3Finish", "Round4Finish", "Round3Line", "TutorialImage"));
		Assert.Equal (1, Saved ("played"));
		Assert.Equal ("时间   1 : 19", Label ("TimeText"));
		Assert.True (Of<EZCameraShake.CameraShaker> ("RaceCamera").enabled);
		Do ("wait 0.5");
		Assert.False (Of<EZCameraShake.CameraShaker> ("RaceCamera").enabled);
		Do ("wait 1.25");
		Assert.False (On ("TutorialImage"));
		// Returning to the menu and starting a quick race shows only the quick finish and counts a
		// second play.
		Do ("GameManager.OnMainMenu", "MainMenuManager.play", "MainMenuManager.playSelectionMode");
		Assert.Equal (new[] { "QuickFinish" }, Shown ("QuickFinish", "Round1Finish", "TutorialImage"));
		Assert.Equal (2, Saved ("played"));
	}

	[Fact]
	public void CountdownFailsTheRaceOnceAtZero ()
	{
		Race (21);
		// After the start frame and 75 more, 1.52 seconds have passed, and the label is expected
		// to read 0 : 58.
		Do ("wait 1.5");
		Assert.Equal ("时间   0 : 58", Label ("TimeText"));
		// 58.5 more seconds bring the clock to zero and show the fail panel. The extra second
		// checks that the fail hit is sent only once.
		Do ("wait 58.5");
		Assert.True (On ("FailPanel"));
		Assert.Equal ("时间   0 : 00", Label ("TimeText"));
		Do ("wait 1");
		Assert.Single (Lines ("analytics fail"));
	}

	[Fact]
	public void RunButtonStartsAndStopsTheRunner ()
	{
		Race ();
		var runner = O ("Player").transform;
		Do ("GameManager.NormalRun", "wait 1");
		// Run is pressed before its own frame runs, so 51 frames of 15 × 0.02 = 0.3 units each
		// move the runner 15.3.
		Assert.Equal (51 * 0.3f, runner.position.z, 2);
		Do ("GameManager.StopRun", "wait 1");
		Assert.Equal (51 * 0.3f, runner.position.z, 2);
		ThirdPersonUserControl.instance.playerDeath = true;
		Do ("GameManager.NormalRun", "wait 1");
		Assert.Equal (51 * 0.3f, runner.position.z, 2);
	}

	[Fact]
	public void BullsFollowTheWaypointsAndAttackNearTheRunner ()
	{
		Race ();
		var bull = Of<NavMeshSetForBoy> ("Bull1");
		Do ("wait 1");
		// The start frame and 50 more are expected to carry Bull1 about 10 units, to z -240,
		// compared to whole units.
		Assert.Equal (-250 + 10, bull.transform.position.z, 0);
		Assert.Same (O ("WayPoint1"), bull.target);
		Do ("wait 24");
		Assert.Same (O ("WayPoint2"), bull.target);
		Assert.True (bull.enemyAttackBool);
		Assert.Equal ("Run Attack", Of<Animator> ("Bull1").state);
		Do ("wait 1");
		Assert.False (bull.enemyAttackBool);
		// Hiding the quick finish keeps the race going, so the bull can reach WayPoint12.
		// Engine.Call prints an exception's type name, so no IndexOutOfRange line means none was
		// thrown.
		Do ("QuickFinish.SetActive false", "wait 110");
		Assert.Same (O ("WayPoint12"), bull.target);
		Assert.Empty (Lines ("IndexOutOfRange"));
	}

	[Fact]
	public void NosIsFreeOnceThenCosts10FromTheWallet ()
	{
		Do ("MainMenuManager.ShowRewardedVideo");
		Race ();
		var runner = O ("Player").transform;
		Do ("GameManager.NormalRun", "GameManager.NOSEnter");
		Assert.True (ThirdPersonUserControl.instance.doubleSped);
		Assert.True (Of<EZCameraShake.CameraShaker> ("RaceCamera").enabled);
		Do ("wait 1");
		// Run moves 0.3 on its own frame, then the NOS frame and the 50 waited frames move double,
		// 0.6 each.
		Assert.Equal (0.3f + 51 * 0.6f, runner.position.z, 1);
		Do ("wait 1");
		Assert.False (ThirdPersonUserControl.instance.doubleSped);
		Assert.Equal (new[] { 14f, 13.5f, 13f, 14.3f }, Speeds ());
		Assert.True (On ("CircleImage"));
		Assert.Equal (new[] { "NOSBtn hidden", "NOSBtn shown" }, Lines ("NOSBtn"));
		// The 20 from the video is untouched, so the first NOS is free. The next two take 10 each
		// and empty the wallet, and the one after that is refused.
		Assert.Equal (20, Saved ("TotalCash"));
		Do ("GameManager.NOSEnter", "wait 2", "GameManager.NOSEnter", "wait 2");
		Assert.Equal ((0, "0"), (Saved ("TotalCash"), Label ("CoinText")));
		Assert.True (On ("CostText"));
		Do ("GameManager.NOSEnter");
		Assert.False (ThirdPersonUserControl.instance.doubleSped);
	}

	[Fact]
	public void DoubleSpeedBlursAndSpeedsTheHerdBehindFor3Point5Seconds ()
	{
		Race ();
		var blur = Of<MotionBlur> ("RaceCamera");
		Do ("GameManager.NOSEnter");
		Assert.True (blur.enabled);
		// NOS turns the blur on at once, and it stays on for 3.5 seconds. The herd's expected
		// speeds are higher while it lasts.
		Assert.Equal (new[] { 19f, 18.5f, 18.5f, 18f }, Speeds ());
		Do ("wait 3.5");
		Assert.False (blur.enabled);
		Assert.Equal (new[] { 13f, 12.5f, 12f, 13.3f }, Speeds ());
	}

	[Fact]
	public void AttacksAndTheWallCostHealthUntilTheRunnerDies ()
	{
		Race ();
		var health = Of<playerHealthManager> ("Player");
		health.playerHealth = 21.75f;
		Do ("GameManager.NormalRun", "wait 2.5", "GameManager.StopRun");
		// Health of 21.75 is expected to drop to 20 after the run through the wall, shown as a bar
		// scale of 0.2, with one flash of the blood image.
		Assert.Equal (20, health.playerHealth);
		Assert.Equal (0.2f, O ("HealthBar").transform.localScale.x, 3);
		Assert.Equal (new[] { "BloodImage shown", "BloodImage hidden" }, Lines ("BloodImage"));
		Do ("wait 28");
		Assert.Equal (0, health.playerHealth);
		Assert.Equal (2, Lines ("vibrate").Length);
		Assert.True (ThirdPersonUserControl.instance.playerDeath);
		Assert.Equal ("Death", Of<Animator> ("Player").state);
		Do ("wait 2");
		Assert.True (On ("RevivePanel"));
		Assert.Single (Lines ("RevivePanel shown"));
		// The revive panel appears once, and the game stops with timeScale 0.
		Assert.Equal (0, Time.timeScale);
	}

	[Fact]
	public void ReviveStandsTheRunnerUpAndGivingUpLaysItDown ()
	{
		Race ();
		ThirdPersonUserControl.instance.playerDeath = true;
		// RESURECTION clears the death flag, so the run that follows carries the runner past z 10.
		Do ("playerHealthManager.RESURECTION", "GameManager.NormalRun", "wait 1");
		Assert.False (ThirdPersonUserControl.instance.playerDeath);
		Assert.True (O ("Player").transform.position.z > 10);
		Do ("playerHealthManager.DeathPlayer");
		Assert.Equal ("Death", Of<Animator> ("Player").state);
		Assert.Equal (RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ,
			Of<Rigidbody> ("Player").constraints);
	}

	[Theory, InlineData (0), InlineData (21)]
	public void RunnerFirstAtTheFinishCompletes (int round)
	{
		Race (round);
		// 55 seconds at 15 a second carry the runner to about z 825, past both the quick finish at
		// 800 and round 21's finish at 400.
		Do ("GameManager.NormalRun", "wait 55");
		Assert.Equal (new[] { "CompletePanel" }, Shown ("CompletePanel", "FailPanel", "InGamePanel"));
		// Finishing is expected to pay 200 in both modes, but to raise CompleteLevel only in a
		// tournament round.
		Assert.Equal ((200, round == 21 ? 1 : 0), (Saved ("TotalCash"), Saved ("CompleteLevel")));
		Assert.Equal (("200", "400", "200"), (Label ("ComMissionReward"), Label ("ComDoubleReward"), Label ("ComTotalReward")));
		Assert.Equal (round != 0, On ("NextBtn"));
	}

	[Fact]
	public void BullFirstAtTheFinishFails ()
	{
		Save ("CompleteLevel=2 TotalCash=30");
		Race ();
		// If the runner never starts, the herd reaches the finish first. The fail is expected to
		// reset CompleteLevel and leave the 30 cash.
		Do ("wait 110");
		Assert.Equal (new[] { "FailPanel" }, Shown ("CompletePanel", "FailPanel", "InGamePanel"));
		Assert.Equal (("0", "0", "30", ""), (Label ("FailMissionReward"), Label ("FailDoubleReward"), Label ("FailTotalReward"), Label ("ComMissionReward")));
		Assert.Equal (0, Saved ("CompleteLevel"));
		Assert.Single (Lines ("analytics fail"));
	}

	[Fact]
	public void PauseResumeRestartMainMenuAndNext ()
	{
		Race (21);
		Do ("GameManager.OnPause", "wait 1");
		Assert.True (On ("PausePanel"));
		Assert.Equal ("时间   0 : 59", Label ("TimeText"));
		Do ("GameManager.OnResume");
		Assert.Equal (new[] { "InGamePanel" }, Shown ("PausePanel", "InGamePanel"));
		Assert.Equal (1, Time.timeScale);
		Do ("GameManager.OnRestart");
		Assert.Equal ((1, 2), (Engine.scene, Saved ("played")));
		// Next moves on to round 22, so its second finish shows and its clock reads 1 : 09 after
		// one frame.
		Do ("GameManager.OnNext", "wait 0.02");
		Assert.Equal (22, Saved ("levelSelection"));
		Assert.True (On ("Round2Finish"));
		Assert.Equal ("时间   1 : 09", Label ("TimeText"));
		Do ("GameManager.OnMainMenu");
		Assert.Equal (0, Engine.scene);
	}

	[Fact]
	public void CoinLabelShowsTheWallet ()
	{
		Do ("MainMenuManager.ShowRewardedVideo");
		Race ();
		Assert.Equal ("20", Label ("CoinText"));
	}

	[Fact]
	public void DeadBullStopsAndIsRemoved ()
	{
		Race ();
		// "Bull2.Death" calls the first of Bull2's components that has a public Death method,
		// because no component type is named Bull2.
		Do ("wait 1", "Bull2.Death");
		var bull = O ("Bull2").transform;
		float z = bull.position.z;
		Do ("wait 1");
		Assert.Equal (z, bull.position.z);
		Assert.Equal ("Death", Of<Animator> ("Bull2").state);
		Do ("wait 4");
		// Within five more seconds the bull is expected to be gone from Engine.Objects, because
		// Destroy removes it when its timer runs.
		Assert.DoesNotContain (Engine.Objects, o => o.name == "Bull2");
	}
}
