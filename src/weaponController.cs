/*
 * Fires a character's weapon from a pooled set of bullets. Start parents the weapon to the hand,
 * holds the fire and crouch animations still, and shows the ammo text through weaponController1.
 * Shooting is a coroutine: on zero ammo it only reloads; otherwise it turns the shooter, plays the
 * fire or throw animation, waits, loads a bullet, then raycasts, pushes or throws it by type, and
 * finally returns the crouch animation to its held pose. LoadTheBullet must run before Shoot or
 * Throw, because those act on the bullet field it sets.
 */
using UnityEngine;
using System.Collections;

public class weaponController : MonoBehaviour {

	/// <summary>
	/// animation and sounds used by code 
	/// </summary>
	private const string CROUCH_ANIMATION_NAME = "crouch",THROW_ANIMATION_NAME = "meleeAttack";
	/// <summary>
	/// Not a const because Start swaps in the pistol animation name.
	/// </summary>
	private string FIRE_ANIMATION_NAME = "fire";
	private Vector3 targetHitPoint;
	public Vector3 shootDirection;
	public AudioClip shotAudioClip, explosionAudioClip, reloadAudioClip;
	public UILabel ammoUI;
	public bool infiniteAmmo;


	#region Public variable to set values
	/// <summary>
	/// Name of the weapon & type of the weapon
	/// If we need explosion set that to true
	/// UseRayCasting will be true if we need to fire without
	/// bullets like with ray-cast
	/// </summary>
	public string name;
	public Type type;
	public bool explosion;
	public bool useRayCasting;
	public bool attached = true;
	
	
	/// <summary>
	/// used to display ammo
	/// </summary>
	public GameController gameController;
	public WeaponsController weaponController1;

	/// <summary>
	/// shotgun bullets, especially used for shotgun
	/// it shots a group of bullets
	/// </summary>
	public GameObject[] shotgunBullets;
	
	
	/// <summary>
	/// ammunation
	/// </summary>
	public int ammo, maxAmmo;

	public int demage,shootPower;
	
	/// <summary>
	/// Used to decide height during fire
	/// </summary>
	public int height;
	
	/// <summary>
	/// check if shooting is going on...
	/// </summary>
	public bool shooting;
	
	/// <summary>
	/// Clip contains the weapon fire animation this clip is used
	/// to play the animation
	/// </summary>
	public AnimationClip clip;
	
	public Transform barrel,hand;
	public GameObject[] bullets;
	public GameObject bullet,shooter;
	#endregion
	
	/// <summary>
	/// Slot in bullets that the next load takes; it wraps back to 0 at bullets.Length.
	/// </summary>
	private int index = 0;

	Ray ray;
	RaycastHit hit;
	public bool noAmmo = false;
	public AudioClip noAmmoAudioClip;

	void Start() {
		
		// For example, ammo 5 and maxAmmo 10 show "5 / 10".
		weaponController1.UpdateUI (ammo + " / " + maxAmmo);

		if (type == Type.Pistol)
			FIRE_ANIMATION_NAME = "standandfirePistol";		
		transform.parent = hand;
		// Speed 0 holds each state still, the fire state at its start and the crouch state at 2
		// seconds.
		shooter.animation [FIRE_ANIMATION_NAME].time = 0;
		shooter.animation [FIRE_ANIMATION_NAME].speed = 0;
		shooter.animation [CROUCH_ANIMATION_NAME].time = 2;
		shooter.animation [CROUCH_ANIMATION_NAME].speed = 0;
	}
	
	public IEnumerator Shooting() {
		// With no ammo this call only reloads, fires nothing and leaves shooting false.
		if (ammo == 0) {
			
			Reload ();
			
		} else {
			shooting = true;
			PrepareTheAnimation ();
			RotateTheShooter ();
			RunFireAnimation ();
			yield return new WaitForSeconds (0.3f);
			// The shotgun skips LoadTheBullet; ShotgunShoot activates shotgunBullets and lowers
			// ammo itself.
			if (name != "Shotgun")
				LoadTheBullet ();

			
			if (type == Type.ThrowObject && !noAmmo) {
				
				Throw ();
				
			} else if (type == Type.Rifle || type == Type.Pistol) {
				if (!noAmmo) {
					if (useRayCasting) {
						RayCastShot ();
					} else {
						Shoot ();
					}
				}
			}
			audio.clip = shotAudioClip;
			audio.Play ();
			// Counting the earlier 0.3 s, shooting stays true for about 1.1 s.
			yield return new WaitForSeconds (0.2f);
			RunCrouchAnimation ();
			yield return new WaitForSeconds (.6f);
			SetAnimationBack ();
			shooting = false;
		}
	}


	private void Reload() {
		// Ammo is refilled only when a reload clip is set; otherwise only the no-ammo sound plays
		// and ammo stays as it was.
		if (reloadAudioClip != null) {
			audio.clip = reloadAudioClip;
			audio.Play ();
			ammo = maxAmmo; 
			weaponController1.UpdateUI (ammo + " / " + maxAmmo);
		} else {
			NGUITools.PlaySound(noAmmoAudioClip);
		}
	}
	
	private void PrepareTheAnimation() {
		shooter.animation [FIRE_ANIMATION_NAME].speed = 0.4f;
		shooter.animation [FIRE_ANIMATION_NAME].speed = 1;
		shooter.animation [THROW_ANIMATION_NAME].speed = 1;
		shooter.animation [CROUCH_ANIMATION_NAME].speed = -1;
	}
	
	private void RotateTheShooter() {
		// Zeroing y turns the shooter only around the vertical axis.
		shooter.transform.forward = new Vector3 (shootDirection.x, 0, shootDirection.z);
	}
	
	
	private void RayCastShot() {
		ray = new Ray (barrel.position, shootDirection);
		if (Physics.Raycast (ray, out hit)) {
			// Only hits tagged Animal take effect: objects with NPC_AI switch to Dead, and the
			// rest take demage through AnimalCollision.Die.
			if (hit.transform.tag == "Animal") {
				if (!hit.transform.GetComponent<NPC_AI>()) { 
					hit.transform.GetComponent<AnimalCollision>().Die(demage);
				} else {
					hit.transform.GetComponent<NPC_AI>().changeState(NPC_AI.AiState.Dead);
				}
			}
		}
	}


	
	public void LoadAmmo() {
		ammo = maxAmmo;
	}
	
	private void RunFireAnimation() {
		shooter.animation [CROUCH_ANIMATION_NAME].speed = 1;
		if (type == Type.ThrowObject) {
			shooter.animation.CrossFade (THROW_ANIMATION_NAME);
		
		} else if (type == Type.Rifle || type == Type.Pistol) {
			shooter.animation.CrossFade (FIRE_ANIMATION_NAME);
		}
	}
	
	/// <summary>
	/// Reload the bullet AKA take bullet from bullet array
	/// if we reached limit reload directly
	/// fire from that when user required
	/// </summary>
	private void LoadTheBullet() {
		// With no ammo, bullet keeps the object from the previous shot.
		if (ammo <= 0)
				return;
		if (index == bullets.Length) {
			index = 0;
		}
		
		ammo--;
		// Refilling right after the decrement keeps the display at full.
		if (infiniteAmmo)
			ammo = maxAmmo;
		weaponController1.UpdateUI (ammo + " / " + maxAmmo);
		// Raycast weapons use up ammo but place no bullet object.
		if (useRayCasting)
			return;
		// Post-increment cycles the pool: with 3 bullets, index runs 0, 1, 2, then resets to 0.
		bullet = bullets [index++];
		bullet.SetActive (true);
		
		if (explosion) {
			bullet.GetComponent<ParticleExplode>().fire_second.SetActive(true);
		}
		bullet.transform.position = barrel.position;
		// Thrown objects keep their rotation; Throw's force sets their path.
		if (type != Type.ThrowObject)
			bullet.transform.forward = shootDirection;
	}
	
	private void Shoot() {
		if (name == "Shotgun") {
			ShotgunShoot();
		} else {
			// Unparenting lets the bullet fly free of the barrel.
			bullet.transform.parent = null;
			bullet.rigidbody.AddForce (shootDirection.normalized * shootPower);
		}
	}

	private void ShotgunShoot() {
		if (ammo == 0)
			return;

		for (int i=0; i<shotgunBullets.Length; i++) {
			shotgunBullets[i].SetActive(true);
			// The random offsets add up in the shootDirection field, so each later pellet builds
			// on the spread of the ones before it, and the field keeps the change after the loop.
			shootDirection += Vector3.up * Random.RandomRange(-2f,2f);
			shootDirection += Vector3.left * Random.RandomRange(-2f,2f);
			shotgunBullets[i].transform.forward = shootDirection;
			shotgunBullets[i].transform.position = barrel.position;
			shotgunBullets[i].transform.parent = null;
			shotgunBullets[i].rigidbody.AddForce (shootDirection.normalized * shootPower/1);
			 
		}
		ammo--;
		weaponController1.UpdateUI (ammo + " / " + maxAmmo);
		// After one second every pellet is asked to hide through BulletController.HideAfterHit.
		Invoke ("HideBullets",1f);
	}
	
	private void HideBullets() {
		for (int i=0; i<shotgunBullets.Length; i++) {
			shotgunBullets [i].GetComponent<BulletController>().HideAfterHit();
		}
	}

	private void Throw() {
		bullet.transform.parent = null;
		
		// Turning kinematic off and clearing velocities lets the impulse start from rest.
		bullet.transform.rigidbody.isKinematic = false;
		bullet.rigidbody.velocity = Vector3.zero;
		bullet.rigidbody.angularVelocity = Vector3.zero;
		if (bullet.GetComponent<BulletController> () != null)
		{
			if (bullet.GetComponent<BulletController> ().bulletType == BulletController.BulletType.Molotov)
			bullet.rigidbody.AddTorque (100,100,1);
		}
		if (bullet.GetComponent<AxeController> () != null) {
			bullet.GetComponent<AxeController> ().rotate = true;
		}
		// For example, direction (1,0,0), shootPower 20 and height 5 give an impulse of (10,5,0).
		bullet.rigidbody.AddForce ((shootDirection * shootPower*0.5f + height * Vector3.up)*1, ForceMode.Impulse);
	}
	
	private void RunCrouchAnimation() {
		shooter.animation.CrossFade (CROUCH_ANIMATION_NAME);
	}

	private void SetAnimationBack() {
		// This restores the same held crouch pose that Start sets.
		shooter.animation [CROUCH_ANIMATION_NAME].time = 2;
		shooter.animation [CROUCH_ANIMATION_NAME].speed = 0;
	}
	
	public enum Type {
		Pistol,
		Rifle,
		ThrowObject
	}

	public void Show() {
		gameObject.SetActive (true);
	}
	
	public void Hide() {
		gameObject.SetActive (false);
	}
}
