/*
 * Drives a projectile's effects. Any collision plays a random voice clip and the weapon's
 * explosion sound, then stops the projectile and can deactivate it. Entering a living
 * Animal-tagged trigger applies the hit: a Molotov turns on the animal's fire object, optional
 * knockback sets its velocity, an NPC_AI is switched to Dead, and Die receives the weapon
 * controller's damage.
 */
using UnityEngine;

public class BulletController : MonoBehaviour {
	
	public bool disactiveAfterHit=false;
	public bool addForceAfterHit=false;
	public int demage;

	
	public weaponController weaponController;
	public int forcePower;
	
	public Transform[] sideBullets;

	public AudioClip[] voiceAudioClips;

	public BulletType bulletType;

	public enum BulletType
	{
		Molotov=0,
		Axe=1,
		Normal=2
	}
	
	void OnCollisionEnter(Collision col)
	{
		// The integer Random.Range excludes its upper bound, so it picks from index 0 up to
		// Length-3; with four clips only 0 or 1 can play.
		NGUITools.PlaySound(voiceAudioClips[Random.Range(0, voiceAudioClips.Length-2)]);
		weaponController.gameObject.audio.clip=weaponController.explosionAudioClip;
		weaponController.gameObject.audio.Play();
		HideAfterHit();
	}
	
	void OnTriggerEnter(Collider other)
	{
	
		if(other.tag=="Animal" && other.GetComponent<AnimalCollision>().isAlive)
		{
			KillAnimal(other);
		}
	}
	
	
	
	void KillAnimal(Collider other)
	{
		if(bulletType == BulletType.Molotov)
		{
			AnimalCollision comp = other.GetComponent<AnimalCollision>();
			if(comp.fire != null)
				comp.fire.active = true;
		}
		if(addForceAfterHit && other.rigidbody)
		{
			// Pushes the animal along the direction from the bullet to it, shifted upward by a
			// third of a unit, then scales by forcePower.
			other.rigidbody.velocity = ((Vector3.up/3) - (transform.position - other.transform.position).normalized) * forcePower;
		}
	
		if(other.GetComponent<NPC_AI>())
				{
					other.GetComponent<NPC_AI>().changeState(NPC_AI.AiState.Dead);
				}
		
		other.GetComponent<AnimalCollision>().Die(weaponController.demage);
	}
	
	public void HideAfterHit()
	{
		// Kinematic bodies skip the reset and keep their motion.
		if(!rigidbody.isKinematic)
		{
			rigidbody.velocity=Vector3.zero;
		}
		if(!rigidbody.isKinematic)
		{
			rigidbody.angularVelocity=Vector3.zero;
		}
		
		
		
		if(disactiveAfterHit)
		{
			active=false;
		}
	}
	
}
