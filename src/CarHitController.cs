/*
 * When the car collides with a layer 17 object, a sound plays. A hit at a squared speed above 20
 * (about 4.5 units per second) also plays the car's audio and damages an Animal-tagged object.
 */
using UnityEngine;

public class CarHitController : MonoBehaviour {
	
	public RagdollScript player;
	public AudioClip audioClip;
	public int demage;


	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.layer == 17)
			NGUITools.PlaySound(audioClip);
		if(rigidbody.velocity.sqrMagnitude>20)
		{
			audio.Play();
			if(other.transform.tag == "Animal")
			{
					other.transform.GetComponent<AnimalCollision>().Die(demage);
			}
		}
	}
}
