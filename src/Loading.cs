using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Loading : MonoBehaviour
{
	AsyncOperation LoadOperation;
	Image FillImage;
	float Fillamount;
	// Use this for initialization
	void Start ()
	{
		// The Image must sit on the first child of this object's first child.
		FillImage=transform.GetChild(0).GetChild(0).GetComponent<Image>();
		LoadOperation=Application.LoadLevelAsync(Application.loadedLevel + 1);
		Debug.Log("Loading complete");
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		FillImage.fillAmount=LoadOperation.progress;
		
		
	}
}
