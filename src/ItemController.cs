/*
 * A pickup item that scatters itself over the ground. When a collider tagged "Player1" enters its
 * trigger, it reloads the weapon controller for its known item names, plays a sound and moves to a
 * new random spot.
 */
using UnityEngine;

public class ItemController : MonoBehaviour 
{
	Ray ray;
	RaycastHit hit;
	
	public LayerMask groundLayer;
	
	void Start () 
	{
		RandomPosition(this.transform);		
	}
	
	public bool reload;
	public weaponController wController;
	
	public AudioClip pickWeaponAudioClip;
	
	void OnTriggerEnter(Collider col)
	{
		if(col.transform.tag=="Player1")
		{
			// The item is picked out by this object's name, so a renamed object still plays the
			// sound and moves, but reloads nothing.
			if(this.name=="AT4")
			{
				wController.LoadAmmo();
			}
			
			if(this.name == "Axe")
			{				
				wController.LoadAmmo();
			}
			
			if(this.name == "Shotgun")
			{		
				wController.LoadAmmo();
			}
			
			if(this.name == "Molotov")
			{		
				wController.LoadAmmo();
			}

			NGUITools.PlaySound(pickWeaponAudioClip,1,2);
			RandomPosition(this.transform);
		}
	}
	
	public Vector3 RandomPosition(Transform item)
	{		
		// With integer arguments, X falls in -350..399 and Z in -300..449.
		Vector3 randomPosition = new Vector3(Random.Range(0,750)-350,100,Random.Range(0,750)-300);
		item.position = randomPosition;
		CheckGround(item,randomPosition);
		return randomPosition;
	}

	void CheckGround (Transform item, Vector3 randomPosition)
	{		
		if(Physics.Raycast(item.position,-Vector3.up,out hit,Mathf.Infinity,groundLayer))
		{
			if(hit.transform.gameObject.layer == 8)
			{
				// The item ends up 3 units above the ground. If the ray misses, it stays at height
				// 100.
				this.transform.position = hit.point+(Vector3.up*3);
			}	
		}
	}
}
