/*
 * Handles an animal's health, death, scoring and respawn near the player. Damage arrives through
 * Die, either from a trigger touched by a Player1-tagged object or from other scripts. A hit that
 * leaves health at zero or above plays a hit animation and then returns to idle. A hit that drops
 * it below zero awards points, plays the death animation, stops the body and calls Spawn five
 * seconds later. Animals with an NPC_AI component return early from Die, are not moved by the
 * distance check, and get a repeating difficulty increase instead; Spawn places the animal ahead
 * of the player on layer 8 and restores its starting health.
 */
using UnityEngine;
using System.Collections;

public class AnimalCollision : MonoBehaviour {

	public GameObject gameController;
	public GameController gameControllerScript;
	public int points = 0;
	public Rigidbody car;
	private int startHealth;
	public bool isAlive = true;
	public AudioClip deathAudioClip;
	public Rigidbody leftPaw;
	public Rigidbody rightPaw;
	public int health;
	public bool getHitEnabled = true;
	public AnimationClip idleAnimationClip;
	public Transform test;
	private RaycastHit hit;
	public LayerMask groundLayer;
	public Transform player;
	private Vector3 startPosition;
	private const float DIFFICULTY_INCREASE_RATE = 40;
	public GameObject fire;

	public Animation  animalAnimation;

	private string ATTACK_ANIMATION_NAME="punchFrontal";

	void Start()
	{
		startPosition = transform.position;

		startHealth=health;
		// NPC animals get a difficulty increase every 40 seconds after a one-second delay; other
		// animals remember their default clip so they can return to idle after a hit or respawn.
		if(GetComponent<NPC_AI>())
		{
			InvokeRepeating( "IncreaseDifficlulty", 1, DIFFICULTY_INCREASE_RATE);
		}
		else
		{
			idleAnimationClip=animalAnimation.clip;
		}
		InvokeRepeating( "SpawnRepeating", 1, 3);
	}

	private void MakeSound()
	{
		audio.Play();
	}

	void OnTriggerEnter (Collider col)
	{
		if(col.transform.tag=="Player1")
		{
			Die(100);
		}
	}
	
	
	/// <summary>
	/// Scale grows by 1% per call while x is below 3, so 1.0 becomes 1.01, and it can end slightly
	/// above 3. Paw mass, run speed and sight grow on every call with no limit.
	/// </summary>
	public void IncreaseDifficlulty()
	{
		if(transform.localScale.x <3)
		{
			transform.localScale *= 1.01f;
		}
		leftPaw.mass+=1;
		rightPaw.mass+=1;
		
		GetComponent<NPC_AI>().runSpeed+=10;
		GetComponent<NPC_AI>().ChangeSight(30);
		
	}

	/// <summary>
	/// Only a strict drop below zero kills. With health 100, Die(100) leaves 0 and plays the hit
	/// animation, and a second hit is needed.
	/// </summary>
	public void Die(int demage)
	{
		if(GetComponent<NPC_AI>())
		{
			return;
		}
		if(!isAlive)
		{
			return;
		}
		
		health-=demage;
		if(health<0)
		{
			StartCoroutine( Rip() );
		}
		else
		{
		StartCoroutine( GetHit() );
		}
		audio.Play();
	}


	IEnumerator GetHit()
	{
		if(getHitEnabled)
		{
		animalAnimation.CrossFade("getHit");
		}
		yield return new WaitForSeconds(1f);
		animalAnimation.CrossFade(idleAnimationClip.name);
	}
	
	/// <summary>
	/// isAlive is cleared before the first yield, so later Die calls return early and the points
	/// are added only once per death.
	/// </summary>
	IEnumerator Rip()
	{
		gameControllerScript.AddPoints(points);

		

		animalAnimation.CrossFade("death");
		
		isAlive = false;
		yield return new WaitForSeconds(4f);
		if(rigidbody)
		{
			rigidbody.velocity=Vector3.zero;
			rigidbody.angularVelocity=Vector3.zero;
			
		}
		
		yield return new WaitForSeconds(1f);
		
		Spawn();
		
	}
	
	private void SpawnRepeating()
	{
		
		// Non-NPC animals more than 150 units from the player are respawned, checked every 3
		// seconds.
		if(Mathf.Abs((player.position-transform.position).magnitude)>150 && GetComponent<NPC_AI>()==null)
		{
			Spawn();
		}
	}
	
	public void Spawn ()
	{
		if(!GetComponent<NPC_AI>())
		{
			fire.active = false;
		}
		int maxAttempsToSpawn=5;
		// Makes up to five tries. Each try starts 10 units beyond the main camera's far distance
		// ahead of the player and 1000 units up, then swings around the player by -50 to 49
		// degrees and turns to a random heading.
		do
		{
			transform.position = player.position + player.forward*(Camera.main.far+10) + Vector3.up*1000;
			transform.RotateAround(player.position, Vector3.up, Random.Range(-50, 50));
			transform.Rotate(Vector3.up, Random.Range(0, 360));
			transform.up=Vector3.up;
			
			
				maxAttempsToSpawn--;

		}
		while (!CheckGround(transform.position) && maxAttempsToSpawn>0);
		
		if(GetComponent<NPC_AI>())
		{
			GetComponent<NPC_AI>().changeState(NPC_AI.AiState.FreeRoam);
		}
		else
		{
			animalAnimation.CrossFade(idleAnimationClip.name);
		}
		
		
		isAlive = true;
		active = true;
		health=startHealth;
	}
	
	/// <summary>
	/// Casts a ray straight down. A hit on layer 8 rests the box collider's half height above the
	/// hit point. Any other hit resets the animal to its start position, and no hit leaves it
	/// raised, so after five failures it stays wherever the last try put it.
	/// </summary>
	private bool CheckGround(Vector3 randomPosition)
	{
		if(Physics.Raycast(randomPosition, -Vector3.up, out hit))
		{
			if(hit.transform.gameObject.layer==8)
			{
				transform.position=hit.point + Vector3.up*GetComponent<BoxCollider>().size.y/2;
				return true;
			}
			else
			{
				transform.position=startPosition;
			}
			return false;
		}
		return false;
	}

}
