/*
 * Spins a thrown axe around its center until it enters an Animal-tagged trigger or collides with
 * Ground. Hitting the ground also clears its angular velocity and turns gravity on, so it falls
 * and comes to rest.
 */
using UnityEngine;

public class AxeController : MonoBehaviour {

	
	public Transform hand;
	public RootScript rootScript;
	
	public Transform axeCenter;
	
	/// <summary>
	/// Degrees per second, scaled by frame time, so a frame at 60 fps turns the axe 20 degrees.
	/// </summary>
	private const int axeRotationSpeed = 1200;
	
	public bool rotate;
	public bool attached = true;
	
	void Update () {
		if (rotate)
		{
			transform.RotateAround(axeCenter.position, axeCenter.right, axeRotationSpeed*Time.deltaTime);
		}
	}
	
	
	void OnTriggerEnter(Collider other)
	{
		if(other.transform.tag=="Animal")
		{
			rotate=false;
		}
	}
	
	
	
	void OnCollisionEnter(Collision other)
	{
		if(other.transform.tag=="Ground")
		{
			StopAfterHittingGround();
		}
	}
	
	
	void StopAfterHittingGround()
	{
		rotate=false;
		rigidbody.angularVelocity=Vector3.zero;
		rigidbody.useGravity=true;
	}
	
	/// <summary>
	/// Parents the axe to the hit object, freezes it as kinematic and disables its collider. It
	/// then moves the axe halfway toward a point two units below the target's origin along the
	/// target's up axis.
	/// </summary>
	void AttachAfterHit(Collider other)
	{
		transform.parent=other.transform;
		rigidbody.velocity=Vector3.zero;
		rigidbody.angularVelocity=Vector3.zero;
		rigidbody.isKinematic=true;
		collider.enabled=false;
		transform.position -= ( transform.position - other.transform.position + other.transform.up*2 )*0.5f;
	}
	

	
}
