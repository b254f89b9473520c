/*
 * Turns the fire object on when a collider named "Molotov" enters this trigger.
 */
using UnityEngine;

public class LightFire : MonoBehaviour 
{
	public GameObject fire;
	public int dieAfter = 10;
	public int randomValue = 4;
	
	void OnTriggerEnter(Collider other) 
	{
		if(other.transform.name=="Molotov")
		{
			fire.active = true;
		}
	}
}
