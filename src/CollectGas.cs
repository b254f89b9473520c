/*
 * Works as a gas pickup: any trigger entry adds gas, asks the game controller to move this pickup,
 * and plays a quiet collect sound.
 */
using UnityEngine;

public class CollectGas : MonoBehaviour {
	
	
	public AudioClip collectGasAudioClip;
	

	public GameController gameControllerScript;
	
	void OnTriggerEnter()
	{
		gameControllerScript.AddGas();
		gameControllerScript.RandomPosition(transform);
	
		NGUITools.PlaySound(collectGasAudioClip,0.2f);
	}


}
