using UnityEngine;
using System.Collections;

/////@brief Class which changes bones ragdoll at run-time
public class RagdollScriptDynamic : MonoBehaviour {

    /////@brief Used for controling ragdoll activity
	private bool ragdolled;
	
    /////@brief Ragdoll's root GameObject
	public GameObject Root;
	
    /////@brief Ragdoll's head GameObject
	public GameObject Head;
	
    /////@brief Ragdoll's left arm GameObject
	public GameObject LeftArm;
	
    /////@brief Ragdoll's left hand GameObject
	public GameObject LeftForeArm;
	
    /////@brief Ragdoll's right arm GameObject
	public GameObject RightArm;
	
    /////@brief Ragdoll's right hand GameObject
	public GameObject RightForeArm;
    
    /////@brief Ragdoll's spine GameObject
	public GameObject Spine;
	
    /////@brief Ragdoll's left leg GameObject
	public GameObject LeftCalf;
	
    /////@brief Ragdoll's link between left leg and left foot GameObject
	public GameObject LeftHorseLink;
	
    /////@brief Ragdoll's right leg GameObject
	public GameObject RightCalf;
	
    /////@brief Ragdoll's link between right leg and right foot GameObject
	public GameObject RightHorseLink;

	/// <summary>
	/// Zero or less keeps the ragdoll in the scene after makeRagdoll.
	/// </summary>
	public float killAfter;
	
	/// <summary>
	/// Bone colliders stay off until makeRagdoll turns them on together with the joints.
	/// </summary>
	void Awake () {
	    Root.collider.enabled = false;
		Head.collider.enabled = false;
		LeftArm.collider.enabled = false;
		LeftForeArm.collider.enabled = false;
		RightArm.collider.enabled = false;
		RightForeArm.collider.enabled = false;
		Spine.collider.enabled = false;
		LeftCalf.collider.enabled = false;
		LeftHorseLink.collider.enabled = false;
		RightCalf.collider.enabled = false;
		RightHorseLink.collider.enabled = false;
	}
	
	
	
	void Start() {
		ragdolled = false;
	}
	
    /////@brief Starts ragdoll effect by adding rigidbodies and joints to bones.
    /////
    /////Turns off animation component of GameObject, adds rigidbodies and character joints to bones.
	public void makeRagdoll() {
		animation.enabled = false;
		
		// All rigidbodies, Root included, are added before any joint, because each joint below
		// reads another bone's rigidbody as its connectedBody.
		Head.AddComponent<Rigidbody>();
		LeftArm.AddComponent<Rigidbody>();
		LeftForeArm.AddComponent<Rigidbody>();
		RightArm.AddComponent<Rigidbody>();
		RightForeArm.AddComponent<Rigidbody>();
		Spine.AddComponent<Rigidbody>();
		LeftCalf.AddComponent<Rigidbody>();
		LeftHorseLink.AddComponent<Rigidbody>();
		RightCalf.AddComponent<Rigidbody>();
		RightHorseLink.AddComponent<Rigidbody>();
		Root.AddComponent<Rigidbody>();

		// Head and upper arms attach to Spine and forearms to their upper arms. Spine and both
		// calves attach to Root, and each horse link attaches to its calf. Root gets no joint.
		Head.AddComponent<CharacterJoint>().connectedBody = Spine.rigidbody;
		LeftArm.AddComponent<CharacterJoint>().connectedBody = Spine.rigidbody;
		LeftForeArm.AddComponent<CharacterJoint>().connectedBody = LeftArm.rigidbody;
		RightArm.AddComponent<CharacterJoint>().connectedBody = Spine.rigidbody;
		RightForeArm.AddComponent<CharacterJoint>().connectedBody = RightArm.rigidbody;
		Spine.AddComponent<CharacterJoint>().connectedBody = Root.rigidbody;
		LeftCalf.AddComponent<CharacterJoint>().connectedBody = Root.rigidbody;
		LeftHorseLink.AddComponent<CharacterJoint>().connectedBody = LeftCalf.rigidbody;
		RightCalf.AddComponent<CharacterJoint>().connectedBody = Root.rigidbody;
		RightHorseLink.AddComponent<CharacterJoint>().connectedBody = RightCalf.rigidbody;

		Root.collider.enabled = true;
		Head.collider.enabled = true;
		LeftArm.collider.enabled = true;
		LeftForeArm.collider.enabled = true;
		RightArm.collider.enabled = true;
		RightForeArm.collider.enabled = true;
		Spine.collider.enabled = true;
		LeftCalf.collider.enabled = true;
		LeftHorseLink.collider.enabled = true;
		RightCalf.collider.enabled = true;
		RightHorseLink.collider.enabled = true;

		// The outer collider is turned off and its rigidbody made kinematic, so the new bone
		// bodies carry the motion.
		ragdolled = true;
		collider.enabled = false;
		rigidbody.isKinematic = true;

		// A killAfter of zero or less keeps the ragdoll in the scene indefinitely.
		if(killAfter > 0)
			StartCoroutine(deleteRagdoll(killAfter));
	}
	
    /////@brief Starts death timer and destroyes GameObject after timer's expiration
    /////
    /////@param killAfter Time after wich we need to destroy ragdoll GameObject
    /////
    /////@see killAfter
	IEnumerator deleteRagdoll(float killAfter) {
		yield return new WaitForSeconds(killAfter);
		Destroy(gameObject);
	}
	
	void OnTriggerEnter(Collider collider) {
		if (ragdolled)
			return;
    }
	
	void OnCollisionEnter(Collision col) {
	}

	/// <summary>
	/// This overwrites the velocity instead of adding to it, and Root is left out. Call it after
	/// makeRagdoll, which adds the rigidbodies it writes to.
	/// </summary>
	public void AddVelocityAll(Vector3 velocity) {
		Head.rigidbody.velocity = velocity;
		LeftArm.rigidbody.velocity = velocity;
		LeftForeArm.rigidbody.velocity = velocity;
		RightArm.rigidbody.velocity = velocity;
		RightForeArm.rigidbody.velocity = velocity;
		Spine.rigidbody.velocity = velocity;
		LeftCalf.rigidbody.velocity = velocity;
		LeftHorseLink.rigidbody.velocity = velocity;
		RightCalf.rigidbody.velocity = velocity;
		RightHorseLink.rigidbody.velocity = velocity;
	}
}
