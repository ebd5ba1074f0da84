/*
 * Drives the main menu. Each frame, Update copies the Sound and Music slider values into the tap
 * and background volumes and saves them under "Sound" and "Music", where the other menus read them
 * in Start. The buttons open the configured URLs, while Play calls the ad manager and loads the
 * next scene with a bar-driven async load. Escape quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class MainMenu : MonoBehaviour {

	
	public AudioSource Tap, BG;
	
	public string moregame,rateus,SocialMediaLink;

	// Use this for initialization
	void Start ()
	{
		Time.timeScale=1;
		Screen.sleepTimeout=SleepTimeout.NeverSleep;
	}
	
	
	public GameObject Loading;
	public GameObject fillBar;
	
	void Update ()
	{
		if(Input.GetKey(KeyCode.Escape)) 
		{       
			Application.Quit(); 
		}
		Tap.volume = Sound.value;
		BG.volume = Music.value;
		
		// Saved every frame, so the stored values always match the current slider positions.
		PlayerPrefs.SetFloat("Sound",Sound.value);
		PlayerPrefs.SetFloat("Music",Music.value);
	}
	
	public void MoreGame()
	{
		Tap.Play();

		 Application.OpenURL(moregame);
	 
		}
public void RateUs()
{
Tap.Play();

 Application.OpenURL(rateus);
 
}
	public void FB()
	{
Tap.Play();

 Application.OpenURL(SocialMediaLink);
 
	}
		public UnityEngine.UI.Slider Sound, Music;
	public void Play()
	{ 
		Tap.Play();
		 AdManager.instence.CallAds();
		if (this.Loading)
		{
			this.Loading.SetActive(true);
		}
		StartCoroutine(LoadAsync());
	}
	/// <summary>
	/// Activation waits until the 0.9-capped progress fills the bar.
	/// </summary>
	IEnumerator LoadAsync()
	{
		AsyncOperation operation = SceneManager.LoadSceneAsync(Application.loadedLevel + 1);
		operation.allowSceneActivation = false;
		this.Loading.SetActive(true);
		while (!operation.isDone)
		{
			float progress = Mathf.Clamp01(operation.progress / .9f);
			fillBar.GetComponent<Image>().fillAmount = progress;
			if (progress > 0.99)
			{
				operation.allowSceneActivation = true;
			}
			yield return null;
		}
	}
	

}
