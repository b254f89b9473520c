/*
 * Runs a level. Start applies the saved audio and gyro preferences, drops each gas container onto
 * the ground, and starts an intro coroutine that reveals the controls and schedules voice lines.
 * Each frame gas drains by half a unit per second of scaled time. The low-fuel warning plays once
 * at 30 or below and rearms above 30, and zero gas ends the game. Pause and GameOver freeze time
 * with timeScale 0, while Resume, Restart and LoadMenu set it back to 1. GameOver and LoadMenu
 * store the best score under "SCORE".
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour 
{

	public int gasContainersNumber = 10;
	public float gasAmmount = 50f;
	int score;
	
	Ray gasRay;
	RaycastHit hit;
	
	public AudioClip fartAudioClip;
	
	public GameObject popupUI;
	public UILabel scoreUI;
	public GameObject gameoverUI;
	public UILabel scoreUI_GameOver;
	public AudioClip[] voicesAudioClips;
	public AudioClip noFuelAudioClip;
	
	public GameObject player;

	public int x;
	public int y;
	public int range;
	public Transform[] gasContainers;
	
	bool noFuelAudio = false;
	public GameObject GUI_Steer;
	
	
	public UILabel gasolineUI;
	
	public LayerMask groundLayer;
	
	public GameObject loading;
	public GameObject darkBackground;
	public GameObject easytouchUI;
	public UILabel loading_text;
	
	void MuteSounds()
	{
		AudioSource[] audios = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
		
		for(int i=0;i<audios.Length;i++)
		{
			audios[i].mute = true;

		}
		
		// The loop also mutes this object's own source, so the music preference is applied again
		// here. Music stays audible unless it was turned off.
		audio.mute = PlayerPrefs.HasKey("MUSIC_ON")&&PlayerPrefs.GetInt("MUSIC_ON") == 0;
		
	}

	void UnMuteSounds()
	{
		AudioSource[] audios = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
		
		for(int i=0;i<audios.Length;i++)
		{
			// A missing key counts as sound on.
			audios[i].mute = PlayerPrefs.HasKey("AUDIO_ON")&&PlayerPrefs.GetInt("AUDIO_ON") == 0;			
		}
		
		audio.mute = PlayerPrefs.HasKey("MUSIC_ON")&&PlayerPrefs.GetInt("MUSIC_ON") == 0;
	}
	
	void MuteMusic()
	{
		audio.mute = true;
	}
	
	void Start () 
	{
		if(PlayerPrefs.HasKey("AUDIO_ON")&&PlayerPrefs.GetInt("AUDIO_ON") == 0)
		{
			MuteSounds();
		}
		
		if(PlayerPrefs.HasKey("MUSIC_ON")&&PlayerPrefs.GetInt("MUSIC_ON") == 0)
		{
			MuteMusic();
		}
		
		if(PlayerPrefs.HasKey("GYRO_ON")&&PlayerPrefs.GetInt("GYRO_ON") == 0)
		{
			GUI_Steer.SetActive(true);
		}
		
		LoadGasContainers();
		StartCoroutine(StartGame());
	}
	

	IEnumerator StartGame()
	{
		// WaitForSeconds runs on scaled time, so with timeScale at 0 this coroutine would never
		// get past its waits.
		Time.timeScale = 1;
		
		yield return new WaitForSeconds(3);
		
		
		// A missing saved score is treated as a first play, which shows the tap hint.
		if(!PlayerPrefs.HasKey("SCORE"))
		{
			loading_text.text = "Tap the screen \nto fire a weapon.";
		}
		else
		{
			loading_text.text = string.Empty;
		}
		
		darkBackground.SetActive(false);
		easytouchUI.SetActive(true);
		
		yield return new WaitForSeconds(5);
		
		loading.SetActive(false);
		
		// The first voice line plays 10 s later, then one plays every 10 s.
		InvokeRepeating("Speak",10,10);
	}
	
	public void Pause()
	{
		MuteSounds();
		Time.timeScale = 0;
		popupUI.SetActive(true);
		
	}
	
	public void LoadMenu()
	{
		// GetInt gives 0 for a missing key, so any positive score is stored the first time.
		if(score>PlayerPrefs.GetInt("SCORE"))
		{
			PlayerPrefs.SetInt("SCORE",score);
		}
		
		Time.timeScale = 1;
		Application.LoadLevel("Menu");
	}
	
	public void Resume()
	{
		UnMuteSounds();
		Time.timeScale = 1;
		popupUI.SetActive(false);
		gameoverUI.SetActive(false);
	}
	
	public void AddPoints(int points)
	{
		score = score + points;
		UpdateScore();
	}
	
	public void AddGas()
	{
		
		// Gas caps at 80. From 70 it reaches exactly 80, but from 75 nothing is added, because 85
		// is over the cap.
		if(gasAmmount + 10 > 80)
		{
			return;
		}
		
		gasAmmount = gasAmmount + 10;
	}
	
	public void Speak()
	{
		NGUITools.PlaySound(voicesAudioClips[Random.Range(0,voicesAudioClips.Length)]);
	}
	
	public void Restart()
	{
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel);
	}
	
	void Update () 
	{
		if(gasAmmount<=0)
		{
			GameOver();
		}
		
		if(gasAmmount <= 30 && !noFuelAudio)
		{
			NGUITools.PlaySound(noFuelAudioClip);
			noFuelAudio = true;
			
		}
		
		if(gasAmmount > 30 && noFuelAudio)
		{
			noFuelAudio = false;
		}
			
		// Scaled time is used, so no gas drains while the game is paused.
		gasAmmount -= Time.deltaTime/2;
		UpdateGasAmmount();
	}
	
	void UpdateScore()
	{		
		scoreUI.text = score.ToString();		
	}
	
	void UpdateGasAmmount()
	{				
		// The value is truncated for display: 49.7 shows as "49/80".
		gasolineUI.text = ((int)gasAmmount).ToString()+"/80";		
	}
	
	
	public void GameOver()
	{
		if(score>PlayerPrefs.GetInt("SCORE"))
		{
			PlayerPrefs.SetInt("SCORE",score);
		}
		
		scoreUI_GameOver.text = "Score: "+score;
		Time.timeScale = 0;
		gameoverUI.SetActive(true);
	}
	
	void LoadGasContainers()
	{
		foreach(Transform gas in gasContainers)
		{
			if(gas != null)
			{
				RandomPosition(gas);
			}
		}
	}
	
	public Vector3 RandomPosition(Transform gasTransform)
	{
		// The integer Random.Range excludes its upper bound. With x = 0 and range = 500, X falls
		// in -250..249. The height of 100 gives the downward raycast room to find the ground.
		Vector3 randomPosition = new Vector3(Random.Range(x,range)-(range/2),100,Random.Range(y,range)-(range/2));
		gasTransform.position = randomPosition;
		CheckGround(gasTransform, randomPosition);
		return randomPosition;
	}
	
	void CheckGround (Transform gasContainer, Vector3 randomPosition)
	{		
		// A hit on layer 8 lifts the container to 1 unit above the hit point. Any other hit keeps
		// the random spot, and a miss leaves it at height 100.
		if(Physics.Raycast(gasContainer.position,-Vector3.up,out hit,Mathf.Infinity,groundLayer))
		{
			if(hit.transform.gameObject.layer == 8)
			{
				gasContainer.position = hit.point+(Vector3.up*1);
			}
			else
			{
				gasContainer.position = randomPosition;
			}
		}
	}
	
	public void RestartGame()
	{
		LoadMenu();
	}
}
