using UnityEngine;
using System.Collections;

/////@brief Class responsible for enabling/disabling ragdoll effect of GameObject.
/////
/////Script disables Unity's animation and constructs ragdoll effect of GameObject after hit.
public class RagdollScript : MonoBehaviour {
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
    
    /////@brief Time after ragdoll will be dismised
    public float killAfter;
    
    /////@brief Weight of ragdoll GameObjects
    public float mass = 10.0f;
    
    /// <summary>
    /// Every bone field must be assigned and carry a Collider and a Rigidbody, or Awake throws. The
    /// bones start with colliders off, gravity off and every axis frozen, and stay that way until
    /// makeRagdoll releases them.
    /// </summary>
    void Awake () {
        //при запуске отключаем коллайдеры на каждой кости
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
        
        //отключаем гравитацию
        Root.rigidbody.useGravity = false;
        Head.rigidbody.useGravity = false;
        LeftArm.rigidbody.useGravity = false;
        LeftForeArm.rigidbody.useGravity = false;
        RightArm.rigidbody.useGravity = false;
        RightForeArm.rigidbody.useGravity = false;
        Spine.rigidbody.useGravity = false;
        LeftCalf.rigidbody.useGravity = false;
        LeftHorseLink.rigidbody.useGravity = false;
        RightCalf.rigidbody.useGravity = false;
        RightHorseLink.rigidbody.useGravity = false;

        //устанавливаем для каждой кости ограничения
        Root.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        Head.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        LeftArm.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        LeftForeArm.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        RightArm.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        RightForeArm.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        Spine.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        LeftCalf.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        LeftHorseLink.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        RightCalf.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        RightHorseLink.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
    }
    
    //устанавливаем массу для костей
    void Start() {
        ragdolled = false;
        Root.rigidbody.mass = mass;
        Head.rigidbody.mass = mass / 16;
        LeftArm.rigidbody.mass = mass;
        LeftForeArm.rigidbody.mass = mass;
        RightArm.rigidbody.mass = mass;
        RightForeArm.rigidbody.mass = mass;
        Spine.rigidbody.mass = mass;
        LeftCalf.rigidbody.mass = mass;
        LeftHorseLink.rigidbody.mass = mass;
        RightCalf.rigidbody.mass = mass;
        RightHorseLink.rigidbody.mass = mass;
    }

    /////@brief Sets all bones's initial velocity as 'velocity'
    /////
    /////@param velocity 3d vector representation for initial velocity
    public void SetVelocity(Vector3 velocity) {
        // Root is not set here; only the ten bones below it receive the velocity. makeRagdoll
        // zeroes these velocities, so a value set before it is discarded.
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
    
    /////@brief Starts ragdoll effect
    /////
    /////Turns off animation component of GameObject, enables gravity, releases constraints and enables colliders.
    public void makeRagdoll() {
        // Animation is switched off first so it no longer drives the bone transforms while physics
        // takes over.
        animation.enabled = false;
        
        // обнуляем скорость костей перед запуском
        Head.rigidbody.velocity = Vector3.zero;
        LeftArm.rigidbody.velocity = Vector3.zero;
        LeftForeArm.rigidbody.velocity = Vector3.zero;
        RightArm.rigidbody.velocity = Vector3.zero;
        RightForeArm.rigidbody.velocity = Vector3.zero;
        Spine.rigidbody.velocity = Vector3.zero;
        LeftCalf.rigidbody.velocity = Vector3.zero;
        LeftHorseLink.rigidbody.velocity = Vector3.zero;
        RightCalf.rigidbody.velocity = Vector3.zero;
        RightHorseLink.rigidbody.velocity = Vector3.zero;

        // включаем гравитацию для рагдолла
        Root.rigidbody.useGravity = true;
        Head.rigidbody.useGravity = true;
        LeftArm.rigidbody.useGravity = true;
        LeftForeArm.rigidbody.useGravity = true;
        RightArm.rigidbody.useGravity = true;
        RightForeArm.rigidbody.useGravity = true;
        Spine.rigidbody.useGravity = true;
        LeftCalf.rigidbody.useGravity = true;
        LeftHorseLink.rigidbody.useGravity = true;
        RightCalf.rigidbody.useGravity = true;
        RightHorseLink.rigidbody.useGravity = true;

        // Spin is cleared as well, so no bone starts the fall already rotating.
        Head.rigidbody.angularVelocity = Vector3.zero;
        LeftArm.rigidbody.angularVelocity = Vector3.zero;
        LeftForeArm.rigidbody.angularVelocity = Vector3.zero;
        RightArm.rigidbody.angularVelocity = Vector3.zero;
        RightForeArm.rigidbody.angularVelocity = Vector3.zero;
        Spine.rigidbody.angularVelocity = Vector3.zero;
        LeftCalf.rigidbody.angularVelocity = Vector3.zero;
        LeftHorseLink.rigidbody.angularVelocity = Vector3.zero;
        RightCalf.rigidbody.angularVelocity = Vector3.zero;
        RightHorseLink.rigidbody.angularVelocity = Vector3.zero;

        // Constraints are released only after the velocities are reset, so the first physics step
        // moves the bones from rest.
        Root.rigidbody.constraints = RigidbodyConstraints.None;
        Head.rigidbody.constraints = RigidbodyConstraints.None;
        LeftArm.rigidbody.constraints = RigidbodyConstraints.None;
        LeftForeArm.rigidbody.constraints = RigidbodyConstraints.None;
        RightArm.rigidbody.constraints = RigidbodyConstraints.None;
        RightForeArm.rigidbody.constraints = RigidbodyConstraints.None;
        Spine.rigidbody.constraints = RigidbodyConstraints.None;
        LeftCalf.rigidbody.constraints = RigidbodyConstraints.None;
        LeftHorseLink.rigidbody.constraints = RigidbodyConstraints.None;
        RightCalf.rigidbody.constraints = RigidbodyConstraints.None;
        RightHorseLink.rigidbody.constraints = RigidbodyConstraints.None;

        // Colliders come on last, once the bones are free to move.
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

        // The flag makes OnCollisionEnter ignore later hits. The outer collider is turned off and
        // its rigidbody made kinematic, so only the bones collide and fall from here on.
        ragdolled = true;
        collider.enabled = false;
        rigidbody.isKinematic = true;

        // A killAfter of zero or less keeps the ragdoll until enableDeath(true) is called or
        // something else destroys it.
        if (killAfter > 0)
            StartCoroutine("deleteRagdoll", killAfter);
    }

    /////@brief Starts death timer and destroyes GameObject after timer's expiration
    /////
    /////@param killAfter Time after wich we need to destroy ragdoll GameObject
    /////
    /////@see killAfter
    IEnumerator deleteRagdoll(float killAfter) {
        // WaitForSeconds counts scaled game time. Destroying gameObject also removes every bone
        // under it.
        yield return new WaitForSeconds(killAfter);
        Destroy(gameObject);
    }
    
    /////@brief Switches on/off timer for ragdoll's death
    /////
    /////@param enable Enables\disables timer
    /////
    /////@see makeRagdoll()
    public void enableDeath(bool enable) {
        // Each call with true starts another timer, even if one is already running.
        if(enable)
            StartCoroutine("deleteRagdoll", killAfter);
        else
            StopCoroutine("deleteRagdoll");
    }

    // при соприкосновении с игроком или пулей включаем рагдолл
    void OnCollisionEnter(Collision col) {
        // Once ragdolled, further contacts are ignored, so makeRagdoll runs at most once from
        // collisions.
        if (ragdolled)
            return;
        // The player is matched by tag and the bullet by its exact object name.
        if (col.transform.tag == "Player" || col.transform.name == "Bullet") {
            makeRagdoll();
        }
    }
}
