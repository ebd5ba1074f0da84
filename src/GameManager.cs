/*
 * Runs one level of the game. Awake reads the saved "Bike" and "CLevel" indices to turn on the
 * chosen skins and level and to place Player, and Start types out that level's objective before
 * okBtn sets isStart. While isStart is set, Update checks TempKill against the level's kill target
 * and, when isChecktime is on, counts timeValue down, ending in LevelComplete or LevelFail. Both
 * share isGameOver, so coins are saved once. Convert swaps control between Car and Player after a
 * three-second effect, and CurrentCam follows so pausing mutes the right listener.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	bool isGameOver;

	public static GameManager instence;
	public AudioSource bgmusic, tap, SironSound, ConvertSound;

	public Text ObjectiveText;
	public string[] LevelObjectives;
	public GameObject LevelPausePenal, LevelCompletePenal, LevelFailPenal, ObjectivePenal, OkBtn;
	public GameObject Car, CarCam, Player, PlayerCam;
	public GameObject GamePlayPenal;

	public GameObject[] Levels, LevelPos, Policeskin, RobotSkin, BikeSkin,BikeSkin2,BikeSkin3;
	[HideInInspector]
	public bool isFill,isStart;
	[HideInInspector]
	float time;

	private List<string> characters = new List<string>();

	public bool isCar;

	public int[] LevelKill;

	[HideInInspector]
	public GameObject Pos,turnonObj;

	[HideInInspector]
	public GameObject CurrentCam;

	public Slider HealthSlider;

	public int Objcounter, TempKill, Coins;
	public Text KillTxt, CoinsTxt, TimeTxt;

	public GameObject TimeBar;
	public bool isChecktime;

	public float timeValue=200;

	public GameObject Bike2, Bike3;



	void Awake(){
		if (instence == null) {
			instence = this;
		}
		// The same "Bike" index picks a slot in all five skin arrays, so each array needs an entry
		// at that index.
		Policeskin[PlayerPrefs.GetInt("Bike")].SetActive (true);
		RobotSkin[PlayerPrefs.GetInt("Bike")].SetActive (true);
		BikeSkin[PlayerPrefs.GetInt("Bike")].SetActive (true);
		BikeSkin2[PlayerPrefs.GetInt("Bike")].SetActive (true);
		BikeSkin3[PlayerPrefs.GetInt("Bike")].SetActive (true);
		// "CLevel" indexes Levels, LevelPos, LevelObjectives and LevelKill in parallel, so their
		// orders must match.
		Levels [PlayerPrefs.GetInt ("CLevel")].SetActive (true);
		Player.transform.position= LevelPos [PlayerPrefs.GetInt ("CLevel")].transform.position;
	}

	// Use this for initialization
	void Start () {
		Time.timeScale = 1;
		ObjectivePenal.SetActive (true);
		CarCam.SetActive (false);
		CurrentCam = CarCam;
		CarCam.SetActive (true);
		Player.SetActive (false);
		StartGame ();
	}

	public void StartGame(){
		bgmusic.volume = PlayerPrefs.GetFloat ("Music");
		tap.volume = PlayerPrefs.GetFloat ("Sound");
		GetText (LevelObjectives[PlayerPrefs.GetInt("CLevel")]);
		turnonObj = Levels [PlayerPrefs.GetInt ("CLevel")];
	}



	#region "Functions"
	public void GetText(string Objective)
	{
		ObjectivePenal.SetActive (true);
		characters.Clear ();
		Objcounter = 0;
		ObjectiveText.text = string.Empty;
		// Splits the objective into one-character strings so that each AdText call can append one.
		for (int i = 0; i < Objective.Length; i++) {
			characters.Add (System.Convert.ToString(Objective [i]));
		}
		// AdText reads characters[0] first, so the objective must be non-empty.
		Invoke ("AdText", 0.2f);
	}
	/// <summary>
	/// Chains itself by Invoke: the first character appears after 0.2s and each later one after
	/// 0.05s, so 20 characters finish at about 1.15s. Only then does the OK button show.
	/// </summary>
	void AdText()
	{
		ObjectiveText.text = ObjectiveText.text + characters [Objcounter];
		Objcounter++;
		if (Objcounter < characters.Count) {
			Invoke ("AdText", 0.05f);
		} else {
			OkBtn.SetActive (true);
		}
	}

	public void okBtn(GameObject Penals)
	{
		Penals.SetActive (false);
		OkBtn.SetActive (false);
		if (turnonObj) {
			turnonObj.SetActive(true);
		}
		// The police car's Rigidbody stays kinematic until the objective is dismissed, and it is
		// found by object name.
		if (instence.isCar) {
			GameObject.Find ("4x4 Police").GetComponent<Rigidbody> ().isKinematic = false;
		}
		isStart = true;
	}

	#endregion

	#region "Update Method"
	void Update(){
		// This stays true on every later frame, but isGameOver makes LevelComplete act only once.
		if (TempKill >= LevelKill[PlayerPrefs.GetInt("CLevel")] && isStart) {
			LevelComplete ();
		}
		if (isChecktime) {
			timeValue -= Time.deltaTime;
			if (timeValue > 0.20f) {
				// For timeValue 125.6 this gives Floor(2.09)=2 and Round(5.6)=6, which shows "02 :
				// 06".
				TimeTxt.text = Mathf.Floor (timeValue / 60).ToString ("00") + " : " + Mathf.RoundToInt (timeValue % 60).ToString ("00");
			} else {
				LevelFail ();
			}
		}
		KillTxt.text = TempKill.ToString () + "/" + LevelKill [PlayerPrefs.GetInt ("CLevel")].ToString ();
		CoinsTxt.text = Coins.ToString ();
	}
	#endregion

	#region "LateUpdate Method"
	void LateUpdate(){
	}
	#endregion

	public void LevelFail(){
		if (!isGameOver) {
			isGameOver = true;
			isStart = false;
			bgmusic.Play ();
			LevelFailPenal.SetActive (true);
			// A failed level keeps only the coins collected, while a completed level adds a 400
			// bonus.
			PlayerPrefs.SetInt("Coins",PlayerPrefs.GetInt("Coins")+ Coins);
			AdManager.instence.CallAds();
			}
	}
	public void LevelComplete(){
		if (!isGameOver) {
			isGameOver = true;
			isStart = false;
			bgmusic.Play ();
			AdManager.instence.CallAds();
			LevelCompletePenal.SetActive (true);
			PlayerPrefs.SetInt("Coins",PlayerPrefs.GetInt("Coins")+ Coins + 400);
			// The next level unlocks only when the highest unlocked level is cleared, and "Level"
			// stops at 12.
			if (PlayerPrefs.GetInt ("CLevel") == PlayerPrefs.GetInt ("Level") && PlayerPrefs.GetInt ("Level") < 12) {
				PlayerPrefs.SetInt ("Level", PlayerPrefs.GetInt ("Level") + 1);
			}
		}
	}

	public void LevelPause(){
		AdManager.instence.CallAds();
		LevelPausePenal.SetActive (true);
		// With timeScale 0, Update's deltaTime countdown and the Invoke timers stop until Resume
		// sets it back to 1.
		CurrentCam.GetComponent<AudioListener> ().enabled = false;
		StartCoroutine (CallAds (0));
		Time.timeScale = 0;
	}

	public void Resume(){
		LevelPausePenal.SetActive (false);
		CurrentCam.GetComponent<AudioListener> ().enabled = true;
		Time.timeScale = 1;
	}

	IEnumerator CallAds(int AdNumber)
	{
		yield return new WaitForSeconds (AdNumber);
		if (AdNumber == 3) {
		}
		if (AdNumber == 4) {
		}
		if (AdNumber == 0) {
		}
	}

	public void Restart(){
		AdManager.instence.CallAds();
		Application.LoadLevel(Application.loadedLevel);
	}
	public void Home(){
		AdManager.instence.CallAds();
		Application.LoadLevel(1);
	}
	public void Next(){
		AdManager.instence.CallAds();
		Application.LoadLevel(2);
	}

	/// <summary>
	/// Shows Bike2 when leaving the car or Bike3 when leaving Player, then convert2 swaps after 3
	/// seconds.
	/// </summary>
	public void Convert()
	{
		ConvertSound.Play ();
		if (isCar) {
			Bike2.SetActive (true);
			Invoke ("convert2", 3f);
		} else {
			Bike3.SetActive (true);
			Invoke ("convert2", 3f);
		}
	}

	void convert2()
	{
		ConvertSound.Stop ();
		if (isCar) {
			Bike2.SetActive (false);
			isCar = false;
			// isCar flips before the swap, so the argument order decides which object and camera
			// are disabled.
			Convert (Car, CarCam, Player, PlayerCam);
		} else {
			Bike3.SetActive (false);
			isCar = true;
			Convert (Player, PlayerCam, Car, CarCam);
		}
	}

	public void Convert(GameObject From, GameObject FromCam, GameObject To, GameObject ToCam)
	{
		Bike2.SetActive (false);
		Bike3.SetActive (false);
		// Pause and Resume use CurrentCam's AudioListener, and the minimap now tracks the newly
		// active object.
		CurrentCam = ToCam;
		bl_MiniMap.instence.m_Target = To;
		// Copy the pose before From is disabled.
		To.transform.position = From.transform.position;
		To.transform.rotation = From.transform.rotation;
		From.SetActive (false);
		FromCam.SetActive (false);
		To.SetActive (true);
		ToCam.SetActive (true);
	}
}
