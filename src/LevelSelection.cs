/*
 * Runs a level-select screen from saved preferences. Start applies the saved volumes, locks every
 * level button, then unlocks the buttons up to the saved "Level" value. LevelBtn marks one button,
 * stores its index under "CLevel" and shows the Play object. PlayBtn and BackBtn call the ad
 * manager and load the next or previous scene in build order while a fill bar tracks progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
public class LevelSelection : MonoBehaviour
{

    public GameObject Play;
    public AudioSource bgmusic, tap;
    public GameObject LevelPenal1;
    public GameObject Loading;
    public GameObject fillBar;
    /// <summary>
    /// Buttons in level order, so the index passed to LevelBtn picks its button here; child 1 is
    /// hidden on unlocked buttons and child 2 is shown only on the selected one.
    /// </summary>
    public List<Button> TotalLevels1 = new List<Button>();
    // Use this for initialization
    void Start () 
    {
        bgmusic.volume = PlayerPrefs.GetFloat("Music");
        tap.volume = PlayerPrefs.GetFloat("Sound");
        Time.timeScale=1;
        // The screen stays on while the menu is open.
        Screen.sleepTimeout=SleepTimeout.NeverSleep;

        // A missing "Level" key reads as 0, so the first run stores 1; the loop below then unlocks
        // buttons 0 and 1.
        if(PlayerPrefs.GetInt("Level")==0)
        {
            PlayerPrefs.SetInt("Level",1);
        }

        // The level panel is built only when "Mode" is 0, which includes a key that was never set.
        if(PlayerPrefs.GetInt("Mode")==0)
        {
           if(TotalLevels1.Count>0)
           {
                LevelPenal1.SetActive(true);
                
                foreach (var item in TotalLevels1)
                {
                    item.interactable=false;
                }

                foreach (var item in TotalLevels1)
                {
                    item.transform.GetChild(2).gameObject.SetActive(false);
                }
                 
                // The bound is inclusive: with Level = 3, buttons 0 through 3 (four buttons)
                // become interactable.
                for(int i=0;i<=PlayerPrefs.GetInt("Level");i++)
                {
                    TotalLevels1[i].interactable=true;
                   TotalLevels1[i].transform.GetChild(1).gameObject.SetActive(false);
                    
                }

           }
        }
		
	}
    public void LevelBtn(int LevelNumber)
    {
        tap.Play();
        // Every marker is cleared first so only the tapped button ends up marked.
        foreach (var item in TotalLevels1)
        {
            item.transform.GetChild(2).gameObject.SetActive(false);
        }
        TotalLevels1[LevelNumber].transform.GetChild(2).gameObject.SetActive(true);
        PlayerPrefs.SetInt("CLevel",LevelNumber);
        Play.SetActive(true);

    }
    public void PlayBtn()
    {
        tap.Play();
        AdManager.instence.CallAds();
        if (this.Loading)
        {
            this.Loading.SetActive(true);
        }
        StartCoroutine(LoadAsync());
    }
    public void BackBtn()
    {
        tap.Play();
        AdManager.instence.CallAds();
        StartCoroutine(LoadPreviousAsync());

    }
    /// <summary>
    /// While allowSceneActivation is false, Unity holds load progress at 0.9, so dividing by 0.9
    /// maps it onto 0 to 1 (0.45 fills half the bar); once the bar is full, activation is allowed
    /// and the loop ends when the scene switches.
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
    /// <summary>
    /// Same loading loop as LoadAsync, but it targets the scene one below the current one in build
    /// order.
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
