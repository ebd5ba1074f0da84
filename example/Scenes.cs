/*
 * Builds each of the five scenes as plain objects when the engine loads it. Register stores the
 * builders in build order, so index 0 is the loading screen and 4 is gameplay. Each builder makes
 * its objects through New and its helpers, then fills its controller's public fields with them
 * before the engine calls Awake. Names matter, since commands, Snap output and tests find objects
 * by name.
 */
using UnityEngine;
using UnityEngine.UI;

// The game's scenes in build order, each built as its inspector would hold it, with plain values.
public static class Scenes
{
	public static void Register()
	{
		Application.scenes = new System.Action[] { LoadingScreen, Menu, Garage, LevelSelect, Gameplay };
	}

	static GameObject New(string name, bool active = true, GameObject parent = null)
	{
		var obj = new GameObject(name);
		obj.SetActive(active);
		// A child of an inactive object is inactive in the hierarchy, so GameObject.Find and
		// commands can't reach it until its parent is shown.
		if (parent) obj.transform.parent = parent.transform;
		return obj;
	}

	/// <summary>
	/// The new object shares the component's name, which Snap uses as the key prefix, as in "Tap
	/// volume".
	/// </summary>
	static T Add<T>(string name) where T : Component, new() => New(name).AddComponent<T>();

	// Numbered objects; a spacing above 0 sets them apart along x.
	static GameObject[] Many(string name, int count, bool active = false, float spacing = 0)
	{
		var objects = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			objects[i] = New(name + i, active);
			// Example: Many("Vehicle", 3, true, 20) puts Vehicle0 at x 20, Vehicle1 at 40 and
			// Vehicle2 at 60; a spacing of 0 leaves all of them at the origin.
			objects[i].transform.position = new Vector3(spacing * (i + 1), 0, 0);
		}
		return objects;
	}

	static GameObject Bar(GameObject panel)
	{
		var bar = New("fillBar", true, panel);
		// The bar starts empty, since a new Image is full.
		bar.AddComponent<Image>().fillAmount = 0;
		return bar;
	}

	static GameObject Cam(string name, bool active)
	{
		var cam = New(name, active);
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		return cam;
	}

	static void LoadingScreen()
	{
		var screen = New("LoadingScreen");
		Bar(New("Bar", true, screen));
		screen.AddComponent<Loading>();
	}

	static void Menu()
	{
		var menu = New("MainMenu").AddComponent<MainMenu>();
		menu.Tap = Add<AudioSource>("Tap");
		menu.BG = Add<AudioSource>("BG");
		menu.moregame = "https://example.com/more-games";
		menu.rateus = "https://example.com/rate-us";
		menu.SocialMediaLink = "https://example.com/social";
		menu.Sound = Add<Slider>("Sound");
		menu.Music = Add<Slider>("Music");
		menu.Sound.value = menu.Music.value = 1;
		menu.Loading = New("LoadingPanel", false);
		menu.fillBar = Bar(menu.Loading);
	}

	static void Garage()
	{
		var cam = Cam("Camera", true);
		// The garage script sits on the camera object, so its transform is the camera's.
		var garage = cam.AddComponent<RCCCarChange>();
		garage.mainCamera = cam.GetComponent<Camera>();
		garage.bgmusic = Add<AudioSource>("BGMusic");
		garage.tap = Add<AudioSource>("Tap");
		garage.vehicles = Many("Vehicle", 3, true, 20);
		// Prices follow vehicle order: the first costs 0, and only its price image starts shown.
		garage.TruckPrice = new[] { 0, 2000, 5000 };
		garage.PriceImage = Many("Price", 3);
		garage.PriceImage[0].SetActive(true);
		garage.Lock = New("Lock", false);
		garage.Buy = New("Buy", false);
		garage.Select = New("Select");
		garage.insuffcent = New("insuffcent", false);
		garage.Congrats = New("Congrats", false);
		garage.CoinTxt = Add<Text>("CoinTxt");
		garage.PriceText = Add<Text>("PriceText");
		garage.CameraDis = 10;
		garage.Loading = New("LoadingPanel", false);
		garage.fillBar = Bar(garage.Loading);
	}

	static void LevelSelect()
	{
		var select = New("LevelSelection").AddComponent<LevelSelection>();
		select.Play = New("Play", false);
		select.bgmusic = Add<AudioSource>("BGMusic");
		select.tap = Add<AudioSource>("Tap");
		select.LevelPenal1 = New("LevelPenal1", false);
		// Buttons join TotalLevels1 in order, so index i is button Level i; each one carries a
		// Lock that is shown and a Selected that is hidden.
		for (int i = 0; i < 13; i++)
		{
			var button = New("Level" + i, true, select.LevelPenal1);
			New("Label" + i, true, button);
			New("Lock" + i, true, button);
			New("Selected" + i, false, button);
			select.TotalLevels1.Add(button.AddComponent<Button>());
		}
		select.Loading = New("LoadingPanel", false);
		select.fillBar = Bar(select.Loading);
	}

	static void Gameplay()
	{
		var game = New("GameManager").AddComponent<GameManager>();
		game.bgmusic = Add<AudioSource>("BGMusic");
		game.tap = Add<AudioSource>("Tap");
		game.SironSound = Add<AudioSource>("SironSound");
		game.ConvertSound = Add<AudioSource>("ConvertSound");
		game.ObjectiveText = Add<Text>("ObjectiveText");
		game.LevelObjectives = new string[13];
		game.LevelKill = new int[13];
		for (int i = 0; i < 13; i++)
		{
			// Level i needs i + 2 kills: level 2, for example, needs 4 and reads "Stop 4 robbers".
			game.LevelKill[i] = i + 2;
			game.LevelObjectives[i] = "Stop " + (i + 2) + " robbers";
		}
		game.LevelPausePenal = New("LevelPausePenal", false);
		game.LevelCompletePenal = New("LevelCompletePenal", false);
		game.LevelFailPenal = New("LevelFailPenal", false);
		game.ObjectivePenal = New("ObjectivePenal", false);
		game.OkBtn = New("OkBtn", false);
		game.Car = New("4x4 Police");
		game.Car.AddComponent<Rigidbody>().isKinematic = true;
		game.CarCam = Cam("CarCam", true);
		game.Player = New("Player");
		// Only CarCam starts active, so of the two cameras only its listener is live at first.
		game.PlayerCam = Cam("PlayerCam", false);
		game.GamePlayPenal = New("GamePlayPenal");
		game.Levels = Many("Mission", 13);
		// Start points sit 100 apart along x, with LevelPos0 at 100; the missions stay at the
		// origin.
		game.LevelPos = Many("LevelPos", 13, false, 100);
		game.Policeskin = Many("Policeskin", 3);
		game.RobotSkin = Many("RobotSkin", 3);
		game.BikeSkin = Many("BikeSkin", 3);
		game.BikeSkin2 = Many("BikeSkin2-", 3);
		game.BikeSkin3 = Many("BikeSkin3-", 3);
		game.KillTxt = Add<Text>("KillTxt");
		game.CoinsTxt = Add<Text>("CoinsTxt");
		game.TimeTxt = Add<Text>("TimeTxt");
		game.isCar = game.isChecktime = true;
		game.Bike2 = New("Bike2", false);
		game.Bike3 = New("Bike3", false);
		// The minimap starts out following the car.
		New("MiniMap").AddComponent<bl_MiniMap>().m_Target = game.Car;
	}
}
