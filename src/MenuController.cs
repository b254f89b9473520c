/*
 * Menu screen that shows the saved record, if one exists and is nonzero. It loads the Settings
 * scene, or shows a loading overlay and then loads level1.
 */
using UnityEngine;

public class MenuController : MonoBehaviour 
{		
	public UILabel scoreUI;
	
	public GameObject darkBackground;
	public GameObject loadingText;
	
	
	void Start () 
	{
		if (PlayerPrefs.HasKey("SCORE"))
		{
			if(PlayerPrefs.GetInt("SCORE") == 0)
			{
				scoreUI.text = string.Empty;
			}
			else
			{
				scoreUI.text = "Record: "+PlayerPrefs.GetInt("SCORE").ToString();
			}
		}
	}
	
	public void LoadSettings()
	{
		Application.LoadLevel("Settings");
	}
	
	public void LoadGame()
	{
		darkBackground.SetActive(true);
		loadingText.SetActive(true);
		Application.LoadLevel("level1");
	}
}
