/*
 * Runs a vehicle showroom. Awake copies the vehicles array and reads the saved choice from "Bike".
 * Update moves the camera toward the current vehicle and refreshes the coin and price text. Next
 * and Pervious cycle the index with wraparound and switch between Buy and Select using an
 * ownership flag stored under the index as a string key. BuyMethod deducts coins and sets that
 * flag, and SelectMethod saves the index and loads the next scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class RCCCarChange : MonoBehaviour
{
	public AudioSource bgmusic, tap;
	  /// <summary>
	  /// Set by the first instance to wake; later instances leave it unchanged.
	  /// </summary>
	  public static RCCCarChange instence;
	
	public GameObject[] vehicles;
	public GameObject Lock;
	public GameObject Buy,Select, insuffcent, Congrats;
	public GameObject Loading;
	public GameObject fillBar;
	public GameObject[] PriceImage;
	public int[] TruckPrice;
	public Text CoinTxt,PriceText;
	
 	GameObject[] objects;
	GameObject activeObject;
    public int activeObjectIdx;
	public Camera mainCamera; 
	public Vector3 cameraOffset = new Vector3(10f, -70, 0);
	public int CameraDis;
	bool selectScreen = true;
	
	 void Awake()
	 {
		 if(instence==null)
		 {
			 instence=this;
		 }
		activeObjectIdx = PlayerPrefs.GetInt("Bike");
		objects = new GameObject[vehicles.Length];
		
		for( int i = 0; i < vehicles.Length ; i++)
     	{
          objects[i] = vehicles[i];
     	}
				
		// Keys are vehicle indexes as strings, where 0 means not bought; setting "0" makes vehicle
		// 0 always owned.
		PlayerPrefs.SetInt("0",1);
	 }
	// Use this for initialization
	void Start ()
	{ Time.timeScale=1;
		
		if(PlayerPrefs.GetInt("GStart")==0)
		{
			PlayerPrefs.SetInt("GStart",1);
		}
		
			bgmusic.volume = PlayerPrefs.GetFloat("Music");
		tap.volume = PlayerPrefs.GetFloat("Sound");
	}


	void Update () 
	{
			if (selectScreen)
			{
				// The target sits CameraDis units behind the vehicle along the camera's forward
				// axis; a Lerp factor of deltaTime*5 covers about 8% of the remaining distance per
				// frame at 60 fps, so the camera eases in.
				mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position,objects[activeObjectIdx].transform.position + (-mainCamera.transform.forward * CameraDis) , Time.deltaTime * 5f);
				mainCamera.transform.rotation = Quaternion.Euler(cameraOffset);
 				GetComponent<Camera>().fieldOfView =40;
			}
			CoinTxt.text=PlayerPrefs.GetInt("Coins").ToString();
			// TruckPrice needs an entry for every vehicle index.
			PriceText.text=TruckPrice[activeObjectIdx].ToString()+" Cr";
	
	}
	
	public void  Next () {
		
		tap.Play();
		
	   	activeObjectIdx++;
		
		// Wraps around: with 3 vehicles, index 2 goes to 3 and then resets to 0.
		if(activeObjectIdx >= objects.Length)
		{
			activeObjectIdx = 0;
		}
			 
			  // All price images are hidden, then both branches show only the current one.
			  foreach( var item in PriceImage)
				{
					item.SetActive(false);
				}
		if( PlayerPrefs.GetInt( activeObjectIdx .ToString()) == 0)
			{
				PriceImage[activeObjectIdx].SetActive(true);
				Select.SetActive(false);
				Buy.SetActive(true);
			}
		else
		{
 			PriceImage[activeObjectIdx].SetActive(true);
			Select.SetActive(true);
			Buy.SetActive(false);
		}
		
	   
  	} 
	
    public void  Pervious () {
		
		
		tap.Play();
      
	    activeObjectIdx--;
		
		// Wraps from 0 back to the last vehicle.
		if(activeObjectIdx < 0)
			{
				activeObjectIdx = objects.Length-1;
			}
			foreach( var item in PriceImage)
				{
					item.SetActive(false);
				}
		 if( PlayerPrefs.GetInt( activeObjectIdx .ToString() ) == 0)
			{
				PriceImage[activeObjectIdx].SetActive(true);
				Select.SetActive(false);
				Buy.SetActive(true);
 			}
		else
  			{   
				
				PriceImage[activeObjectIdx].SetActive(true);
				Select.SetActive(true);
				Buy.SetActive(false);
			}
  	} 
	public void BuyMethod()
	{
		
		tap.Play();
		// The comparison is strict, so coins equal to the price still buy: 500 coins at price 500
		// leaves 0.
		if( PlayerPrefs.GetInt( "Coins" ) < TruckPrice[activeObjectIdx])
		{
			insuffcent.SetActive(true);
		}
		else
		{
		   PlayerPrefs.SetInt("Coins",PlayerPrefs.GetInt("Coins") - TruckPrice[activeObjectIdx]);
		   PlayerPrefs.SetInt( activeObjectIdx.ToString() ,1) ;
			Select.SetActive(true);
			Buy.SetActive(false);
			Congrats.SetActive(true);
			
		}
	}
	/// <summary>
	/// Closes whichever panel the button passes in.
	/// </summary>
	public void Ok(GameObject Penal)
	{
		tap.Play();
		Penal.SetActive(false);
	}
	public void AddCoin()
	{
		
		tap.Play();
		// "Ads" is reset to 0 before the rewarded video is requested from AdManager.
		PlayerPrefs.SetInt("Ads",0);
		AdManager.instence.ShowRewardedVideoUnity();
 	}
	public void SelectMethod()
	{
		tap.Play();
	
		PlayerPrefs.SetInt("Bike" , activeObjectIdx);
		if (this.Loading)
		{
			this.Loading.SetActive(true);
		}
		StartCoroutine(LoadAsync());
		
 		
	}
	
	public void BackMethod()
	{
		tap.Play();
		StartCoroutine(LoadPreviousAsync());
	}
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
		/// <summary>
		/// Same loading loop, aimed at the scene one below the current one in build order.
		/// </summary>
		IEnumerator LoadPreviousAsync()
	{
		AsyncOperation operation = SceneManager.LoadSceneAsync(Application.loadedLevel - 1);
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
