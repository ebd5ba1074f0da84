/*
 * Drives the real scene builders and controllers through Program.Do, the same command path the
 * console program uses, and checks the resulting objects and prefs. The constructor resets the
 * static engine state the tests depend on and redirects the console so that printed output can be
 * asserted. Load builds a scene and runs its first frame; Obj and Text then read objects directly,
 * inactive ones included.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job, played through the program's own scenes and commands. The engine's state is
// static, so these tests share one class and run one after another, each from a fresh install.
public class JobTests
{
	StringWriter output = new StringWriter();

	public JobTests()
	{
		PlayerPrefs.DeleteAll();
		// timeScale is static and outlives each test.
		Time.timeScale = 1;
		Scenes.Register();
		// Lines printed by the ad stub and OpenURL land in output for the asserts.
		Console.SetOut(output);
	}

	static void Load(int scene)
	{
		Application.LoadLevel(scene);
		// One frame runs Start, and Program's last snapshot follows the new scene.
		Program.Do("wait 0");
	}

	static void Do(params string[] lines)
	{
		foreach (var line in lines) Program.Do(line);
	}

	/// <summary>
	/// Resources lists inactive objects too, unlike GameObject.Find; where names are shared, the
	/// first object made wins.
	/// </summary>
	static GameObject Obj(string name) => Resources.FindObjectsOfTypeAll<GameObject>().First(g => g.name == name);
	static string Text(string name) => Obj(name).GetComponent<Text>().text;

	[Fact]
	public void LoadingScreenFillsItsBarAndOpensTheMenu()
	{
		Load(0);
		// 0.2 seconds is 10 frames, so the bar must be partway; 50 more frames must have reached
		// scene 1.
		Do("wait 0.2");
		Assert.InRange(Obj("fillBar").GetComponent<Image>().fillAmount, 0.1f, 0.89f);
		Do("wait 1");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void MenuSlidersSetTheVolumesForLaterScenes()
	{
		Load(1);
		Do("Sound 0.4", "Music 0.3");
		Assert.Equal(0.4f, Obj("Tap").GetComponent<AudioSource>().volume);
		Load(2);
		// Load(2) destroys the menu's objects, so equal volumes show the settings outlived the
		// scene.
		Assert.Equal(0.4f, Obj("Tap").GetComponent<AudioSource>().volume);
		Assert.Equal(0.3f, Obj("BGMusic").GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void MenuLinksOpenTheirUrls()
	{
		Load(1);
		Do("MoreGame", "RateUs", "FB");
		// This is an exact match, so nothing else may print during Load(1) and the three commands.
		Assert.Equal("OpenURL https://example.com/more-games\nOpenURL https://example.com/rate-us\nOpenURL https://example.com/social\n", output.ToString());
	}

	[Fact]
	public void MenuBackKeyQuits()
	{
		bool quit = false;
		Action onQuit = () => quit = true;
		Application.quitting += onQuit;
		Load(1);
		Do("wait 0.1");
		Assert.False(quit);
		Do("Escape");
		// The handler is removed before asserting, so it is gone from the static event even if the
		// assert fails.
		Application.quitting -= onQuit;
		Assert.True(quit);
	}

	[Fact]
	public void MenuPlayShowsAnAdAndLoadsTheGarage()
	{
		Load(1);
		Do("Play", "wait 0.2");
		Assert.Contains("no ad shown", output.ToString());
		Assert.True(Obj("LoadingPanel").activeSelf);
		Assert.InRange(Obj("fillBar").GetComponent<Image>().fillAmount, 0.1f, 0.99f);
		Do("wait 1");
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void GarageBrowsingWrapsAndShowsPriceAndOwnership()
	{
		PlayerPrefs.SetInt("Coins", 1200);
		Load(2);
		// From the first vehicle, Pervious wraps to the last, priced 5000; with 1200 coins it
		// shows Buy, not Select.
		Do("Pervious");
		Assert.Equal("5000 Cr", Text("PriceText"));
		Assert.Equal(new[] { false, false, true, true, false }, new[] { "Price0", "Price1", "Price2", "Buy", "Select" }.Select(n => Obj(n).activeSelf));
		Do("Next");
		Assert.Equal("0 Cr", Text("PriceText"));
		Assert.True(Obj("Select").activeSelf);
		Assert.False(Obj("Buy").activeSelf);
		Assert.Equal("1200", Text("CoinTxt"));
		Do("wait 3");
		// 150 frames of a fixed 0.02 s give a repeatable camera position.
		Assert.Equal("(29.25, 1.74, -3.37)", Obj("Camera").transform.position.ToString());
	}

	[Fact]
	public void GarageBuysOnlyWithEnoughCoins()
	{
		PlayerPrefs.SetInt("Coins", 1500);
		Load(2);
		Do("Next", "BuyMethod");
		Assert.True(Obj("insuffcent").activeSelf);
		Assert.Equal(1500, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(0, PlayerPrefs.GetInt("1"));
		// Ok gets the panel by name, which Find resolves only while the panel is active.
		Do("Ok insuffcent");
		Assert.False(Obj("insuffcent").activeSelf);
		PlayerPrefs.SetInt("Coins", 2500);
		// 2500 - 2000 leaves 500, and key "1" records vehicle 1 as owned.
		Do("BuyMethod");
		Assert.Equal(500, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("1"));
		Assert.True(Obj("Congrats").activeSelf && Obj("Select").activeSelf);
		Assert.False(Obj("Buy").activeSelf);
	}

	[Fact]
	public void GarageFreeCoinsAskForARewardedVideo()
	{
		PlayerPrefs.SetInt("Ads", 1);
		Load(2);
		Do("AddCoin");
		Assert.Equal(0, PlayerPrefs.GetInt("Ads"));
		Assert.Contains("rewarded video", output.ToString());
	}

	[Fact]
	public void GarageSelectSavesTheVehicleAndBackOpensTheMenu()
	{
		Load(2);
		Do("Next", "SelectMethod", "wait 1");
		Assert.Equal(1, PlayerPrefs.GetInt("Bike"));
		Assert.Equal(3, Application.loadedLevel);
		Load(2);
		Do("BackMethod", "wait 1");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void LevelSelectionUnlocksUpToTheSavedLevel()
	{
		Load(3);
		Assert.Equal(1, PlayerPrefs.GetInt("Level"));
		// Buttons come back in creation order, Level0 to Level12, so index i is level i; a fresh
		// install unlocks levels 0 and 1.
		Assert.Equal(Enumerable.Range(0, 13).Select(i => i <= 1), Resources.FindObjectsOfTypeAll<Button>().Select(b => b.interactable));
		Assert.Equal(Enumerable.Range(0, 13).Select(i => i > 1), Enumerable.Range(0, 13).Select(i => Obj("Lock" + i).activeSelf));
		Do("LevelBtn 1");
		Assert.True(Obj("Selected1").activeSelf && Obj("Play").activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("CLevel"));
		Do("PlayBtn", "wait 1");
		Assert.Equal(4, Application.loadedLevel);
		Load(3);
		Do("BackBtn", "wait 1");
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void GameplayStartsTheChosenVehicleAndLevel()
	{
		PlayerPrefs.SetInt("Bike", 1);
		PlayerPrefs.SetInt("CLevel", 2);
		Load(4);
		Assert.All(new[] { "Policeskin1", "RobotSkin1", "BikeSkin1", "BikeSkin2-1", "BikeSkin3-1", "Mission2" }, n => Assert.True(Obj(n).activeSelf));
		// CLevel 2 puts the player on LevelPos2.
		Assert.Equal(Obj("LevelPos2").transform.position, Obj("Player").transform.position);
		Do("wait 0.12");
		Assert.Equal("", Text("ObjectiveText"));
		Do("wait 0.12");
		// After 12 more frames only "S" shows; a paused second adds nothing, and a running one
		// completes the text.
		Assert.Equal("S", Text("ObjectiveText"));
		Do("LevelPause", "wait 1");
		Assert.Equal("S", Text("ObjectiveText"));
		Do("Resume", "wait 1");
		Assert.Equal("Stop 4 robbers", Text("ObjectiveText"));
		Do("okBtn ObjectivePenal");
		Assert.False(Obj("ObjectivePenal").activeSelf);
		Assert.False(Obj("4x4 Police").GetComponent<Rigidbody>().isKinematic);
	}

	[Theory]
	[InlineData(1, 1, 2)]
	[InlineData(0, 1, 1)]
	[InlineData(12, 12, 12)]
	public void KillsCompleteTheLevelOnceAndUnlockTheNext(int level, int highest, int unlocked)
	{
		// Rows: finishing level 1 with highest 1 unlocks 2; replaying level 0 leaves 1; the last
		// level, 12, unlocks nothing further.
		PlayerPrefs.SetInt("CLevel", level);
		PlayerPrefs.SetInt("Level", highest);
		PlayerPrefs.SetInt("Coins", 100);
		Load(4);
		Do("wait 1", "okBtn ObjectivePenal", "timeValue 125.42");
		// 125.42 seconds shows as 2 minutes 5 seconds.
		Assert.Equal("02 : 05", Text("TimeTxt"));
		Do("Coins 50", "TempKill " + (level + 1));
		Assert.Equal((level + 1) + "/" + (level + 2), Text("KillTxt"));
		Assert.Equal("50", Text("CoinsTxt"));
		Assert.False(Obj("LevelCompletePenal").activeSelf);
		// Level + 2 kills is the target, so this kill completes the level; saved coins go from 100
		// to 550.
		Do("TempKill " + (level + 2), "wait 0.5");
		Assert.True(Obj("LevelCompletePenal").activeSelf);
		Assert.Equal(550, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(unlocked, PlayerPrefs.GetInt("Level"));
	}

	[Fact]
	public void RunningOutOfTimeFailsTheLevel()
	{
		PlayerPrefs.SetInt("Coins", 100);
		Load(4);
		Do("Coins 30", "timeValue 0.5", "wait 1");
		Assert.True(Obj("LevelFailPenal").activeSelf);
		// Failing still banks the level's 30 coins: 100 + 30.
		Assert.Equal(130, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void PauseStopsTimeAndMutesTheCameraUntilResume()
	{
		Load(4);
		Do("LevelPause");
		float left = GameManager.instence.timeValue;
		Do("wait 1");
		Assert.Equal(left, GameManager.instence.timeValue);
		Assert.False(Obj("CarCam").GetComponent<AudioListener>().enabled);
		Do("Resume", "wait 0.1");
		Assert.True(Obj("CarCam").GetComponent<AudioListener>().enabled);
		Assert.True(GameManager.instence.timeValue < left);
	}

	[Theory]
	[InlineData("Restart", 4)]
	[InlineData("Home", 1)]
	[InlineData("Next", 2)]
	public void EndButtonsOpenTheirScenes(string button, int scene)
	{
		Load(4);
		var game = GameManager.instence;
		Do(button);
		Assert.Equal(scene, Application.loadedLevel);
		// The load destroys the old GameManager, so it converts to false.
		Assert.False(game);
	}

	[Fact]
	public void ConvertTurnsTheCarIntoTheRobotAndBack()
	{
		Load(4);
		var car = Obj("4x4 Police").transform;
		car.position = new Vector3(5, 0, 7);
		car.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
		Do("wait 1", "okBtn ObjectivePenal", "Convert", "wait 2.9");
		// At 2.9 seconds the switch hasn't happened yet: Bike2 is shown while the car is still
		// active.
		Assert.True(Obj("Bike2").activeSelf && car.gameObject.activeSelf);
		Do("wait 0.2");
		Assert.Equal(new[] { false, false, true, true }, new[] { "4x4 Police", "CarCam", "Player", "PlayerCam" }.Select(n => Obj(n).activeSelf));
		// The player takes over the car's spot and heading, and the minimap follows it.
		Assert.Equal(car.position, Obj("Player").transform.position);
		Assert.Equal(car.rotation, Obj("Player").transform.rotation);
		Assert.Same(Obj("Player"), bl_MiniMap.instence.m_Target);
		Do("LevelPause");
		Assert.False(Obj("PlayerCam").GetComponent<AudioListener>().enabled);
		Do("Resume", "Convert", "wait 3.1");
		Assert.True(car.gameObject.activeSelf && Obj("CarCam").activeSelf);
		Assert.Same(car.gameObject, bl_MiniMap.instence.m_Target);
	}
}
