/*
 * Fires the level1 weapons in a scene seen from a main camera 8 up and 12 back, tilted down
 * towards the ground. The scene also holds a WeaponsController with icon, ammo label and name
 * text, and a hunter whose Animation shows the attack clips. Weapon appends each new
 * weaponController to weapons.weapons, so the call order is the switching order, and it points any
 * pooled bullets back at that weapon. Tests run 0.2 s first, then Tap through the main camera and
 * run on to check ammo text, sounds in Printed, animations and bullet motion.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The weapons as level1 has them: ground, main camera, the hunter and the weapons controller.
/// </summary>
public abstract class WeaponTest : GameTest {
	protected WeaponsController weapons;
	protected GameObject hunter;
	protected Vector3 target = new Vector3(0, 0, 20);

	protected WeaponTest() {
		Ground();
		Camera camera = Add<Camera>("Camera");
		camera.tag = "MainCamera";
		camera.transform.position = At(0, 8, -12);
		camera.transform.forward = At(0, -0.35f, 1);
		weapons = Add<WeaponsController>("Weapons");
		weapons.gameObject.AddComponent<AudioSource>().clip = Clip("switch");
		weapons.WeaponIcon = Add<UITexture>("Icon");
		weapons.ammoUI = Add<UILabel>("Ammo");
		weapons.currentWeaponGUIText = Add<GUIText>("WeaponName");
		// The mask has bits for layers 0, 8 and 16. 1 + 256 + 65536 gives 65793, and the ground
		// sits on layer 8.
		weapons.groundLayer = (1 << 8) | 1 | (1 << 16);
		hunter = Add<Animation>("Hunter").gameObject;
	}

	/// <summary>
	/// Every weapon gets demage 60, shootPower 100 and height 5, with its barrel at (0, 2.6, 2.5).
	/// ammo and maxAmmo start equal.
	/// </summary>
	protected weaponController Weapon(string name, weaponController.Type type, int ammo, params GameObject[] bullets) {
		weaponController weapon = Add<weaponController>(name + "Weapon");
		weapon.gameObject.AddComponent<AudioSource>();
		weapon.name = name;
		weapon.type = type;
		weapon.ammo = weapon.maxAmmo = ammo;
		weapon.demage = 60;
		weapon.shootPower = 100;
		weapon.height = 5;
		weapon.barrel = new GameObject("Barrel").transform;
		weapon.barrel.position = At(0, 2.6f, 2.5f);
		weapon.shooter = hunter;
		weapon.weaponController1 = weapons;
		weapon.bullets = bullets;
		weapon.shotAudioClip = Clip(name + "Shot");
		weapon.explosionAudioClip = Clip("explosion");
		weapon.noAmmoAudioClip = Clip("empty");
		foreach (GameObject bullet in bullets) bullet.GetComponent<BulletController>().weaponController = weapon;
		// Appending keeps earlier weapons, and a null array starts as empty. Three calls give a
		// three-element array in call order.
		weapons.weapons = (weapons.weapons ?? new weaponController[0]).Concat(new[] { weapon }).ToArray();
		return weapon;
	}

	/// <summary>
	/// Pooled bullets wait inactive 50 units below the ground without gravity. Each has
	/// disactiveAfterHit on and three voice clips.
	/// </summary>
	protected static GameObject Bullet(string name, bool kinematic = false) {
		BulletController bullet = Box<BulletController>(name, At(0, -50, 0));
		bullet.gameObject.active = false;
		Rigidbody body = bullet.gameObject.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.isKinematic = kinematic;
		bullet.voiceAudioClips = new[] { Clip("yeah"), Clip("wow"), Clip("oops") };
		bullet.disactiveAfterHit = true;
		return bullet.gameObject;
	}
}

public class WeaponsControllerTests : WeaponTest {
	[Fact]
	public void Start_HidesAllButTheCurrent_AndNextAndPrevSwitchWithIconAndLabel() {
		weaponController rifle = Weapon("Rifle", weaponController.Type.Rifle, 30);
		weaponController at4 = Weapon("AT4", weaponController.Type.Rifle, 3);
		weaponController shotgun = Weapon("Shotgun", weaponController.Type.Rifle, 10);
		Engine.Run(0.2f);
		// After starting, the last registered weapon is current and the only one active. The icon
		// path is "Weapons/" plus the name, and the label is ammo over maxAmmo.
		Assert.Same(shotgun, weapons.currentWeapon);
		Assert.Equal(new[] { false, false, true }, weapons.weapons.Select(w => w.gameObject.active));
		Assert.Equal("Weapons/Shotgun", weapons.WeaponIcon.mainTexture.name);
		Assert.Equal("10 / 10", weapons.ammoUI.text);
		Assert.Equal("Shotgun", weapons.currentWeaponGUIText.text);

		// NextWeapon wraps from the last weapon to the first, and PrevWeapon goes back. Switching
		// plays the controller's switch clip.
		weapons.gameObject.SendMessage("NextWeapon");
		Assert.Same(rifle, weapons.currentWeapon);
		Assert.Equal("30 / 30", weapons.ammoUI.text);
		Assert.Contains("[sound switch]", Printed);
		weapons.gameObject.SendMessage("PrevWeapon");
		Assert.Same(shotgun, weapons.currentWeapon);
		Assert.True(shotgun.gameObject.active && !rifle.gameObject.active);
		Assert.False(at4.gameObject.active);
	}

	[Fact]
	public void NextWeapon_SkipsWeaponsWithAmmoMinusOneOrZero_UntilAllAreEmpty() {
		weaponController first = Weapon("Rifle", weaponController.Type.Rifle, 30);
		Weapon("AT4", weaponController.Type.Rifle, 3).ammo = -1;
		Weapon("Axe", weaponController.Type.ThrowObject, 5).ammo = 0;
		weaponController last = Weapon("Shotgun", weaponController.Type.Rifle, 10);
		Engine.Run(0.2f);
		// Here the rifle is current after starting.
		Assert.Same(first, weapons.currentWeapon);
		weapons.gameObject.SendMessage("NextWeapon");
		// The AT4 at -1 and the Axe at 0 are both skipped, so the next weapon after Rifle is
		// Shotgun.
		Assert.Same(last, weapons.currentWeapon);
		first.ammo = last.ammo = 0;
		weapons.gameObject.SendMessage("NextWeapon");
		// Once every weapon is at 0, NextWeapon still settles on one, and that one has 0 ammo.
		Assert.Equal(0, weapons.currentWeapon.ammo);
	}
}

public class ShootingTests : WeaponTest {
	[Fact]
	public void ATapOnAnAnimal_FiresTheRayCastGun_KillingIt() {
		weaponController rifle = Weapon("Rifle", weaponController.Type.Rifle, 30);
		rifle.useRayCasting = true;
		AnimalCollision deer = Animal("Deer", At(0, 0.75f, 20), 50, hunter.transform);
		Engine.Run(0.2f);

		// There are two taps in a row, but the label must read 29 / 30, so only one round is
		// spent. demage 60 is more than the deer's 50 health, and the score label shows its 10
		// points.
		Tap(deer.transform.position);
		Tap(deer.transform.position);
		Engine.Run(0.4f);
		Assert.False(deer.isAlive);
		Assert.True(deer.animalAnimation.IsPlaying("death"));
		Assert.Equal("10", deer.gameControllerScript.scoreUI.text);
		Assert.Equal("29 / 30", weapons.ammoUI.text);
		Assert.Contains("[sound RifleShot]", Printed);
		Assert.True(hunter.animation.IsPlaying("fire"));
		Engine.Run(1);
		// A second later the weapon is no longer shooting.
		Assert.False(rifle.shooting);
	}

	[Fact]
	public void TapsOverTheUiOrOnLayer16_AreIgnored() {
		weaponController rifle = Weapon("Rifle", weaponController.Type.Rifle, 30);
		rifle.useRayCasting = true;
		// The first tap lands on a layer-16 box. The second is made while UICamera reports a
		// hovered UI object. Neither spends ammo nor starts a shot.
		Box("FireButton", At(0, 0.5f, 20)).layer = 16;
		Engine.Run(0.2f);
		Tap(At(0, 0.5f, 20));
		UICamera.hoveredObject = weapons.ammoUI.gameObject;
		Tap(At(0, 0, 30));
		Engine.Run(1);
		Assert.Equal(30, rifle.ammo);
		Assert.False(rifle.shooting);
	}

	[Fact]
	public void TheRayCastGun_SendsAnAiAnimalToDead() {
		Weapon("Rifle", weaponController.Type.Rifle, 30).useRayCasting = true;
		AnimalCollision bear = Animal("BEAR", At(0, 0.75f, 20), 50, hunter.transform);
		NPC_AI ai = bear.gameObject.AddComponent<NPC_AI>();
		ai.state = NPC_AI.AiState.Idle;
		Engine.Run(0.2f);
		Tap(bear.transform.position);
		Engine.Run(0.4f);
		// With an NPC_AI on it, the hit sends the bear to Dead while health stays at 50.
		Assert.Equal(NPC_AI.AiState.Dead, ai.state);
		Assert.Equal(50, bear.health);
	}

	[Fact]
	public void ABulletWeapon_FiresPooledBulletsFromTheBarrelWithForce() {
		weaponController at4 = Weapon("AT4", weaponController.Type.Rifle, 3, Bullet("Rocket"), Bullet("Rocket"));
		at4.shootPower = 3000;
		Engine.Run(0.2f);
		Tap(target);
		Engine.Run(0.3f);
		Rigidbody rocket = at4.bullets[0].rigidbody;
		Assert.True(rocket.gameObject.active);
		// The expected velocity is 60 times the unit vector from the barrel to (0, 0, 20). The
		// offset (0, -2.6, 17.5) has length about 17.69, so z is about 59.35 and y about -8.82.
		Vector3 expected = (target - at4.barrel.position).normalized * 60;
		Assert.Equal(expected.z, rocket.velocity.z, 2);
		Assert.Equal(expected.y, rocket.velocity.y, 2);
		Assert.Equal("2 / 3", weapons.ammoUI.text);

		// Three shots with two pooled rockets use up all 3 ammo, and the pool comes back round to
		// the first rocket.
		Engine.Run(1);
		Tap(target);
		Engine.Run(1.2f);
		Tap(target);
		Engine.Run(0.4f);
		Assert.Same(at4.bullets[0], at4.bullet);
		Assert.Equal(0, at4.ammo);
	}

	[Fact]
	public void TheShotgun_FiresASpreadOfPellets_HiddenAfterASecond() {
		weaponController shotgun = Weapon("Shotgun", weaponController.Type.Rifle, 10);
		shotgun.shotgunBullets = new[] { Bullet("Pellet"), Bullet("Pellet"), Bullet("Pellet") };
		// Pellets are wired by hand, because Weapon only wires the bullets passed to it.
		foreach (GameObject pellet in shotgun.shotgunBullets) {
			pellet.collider.isTrigger = true;
			pellet.GetComponent<BulletController>().weaponController = shotgun;
		}
		Engine.Run(0.2f);
		Tap(target);
		Engine.Run(0.35f);
		Assert.All(shotgun.shotgunBullets, p => Assert.True(p.active && p.rigidbody.velocity.magnitude > 1));
		// Three distinct forward directions show the pellets spread rather than fly together.
		Assert.Equal(3, shotgun.shotgunBullets.Select(p => p.transform.forward).Distinct().Count());
		Assert.Equal("9 / 10", weapons.ammoUI.text);
		Engine.Run(1);
		// A second later every pellet is inactive again.
		Assert.All(shotgun.shotgunBullets, p => Assert.False(p.active));
	}

	[Fact]
	public void AThrownWeapon_IsThrownWithAnImpulse_TheAxeSpinning() {
		// The axe body starts kinematic. The throw must turn that off and set rotate on the
		// AxeController.
		GameObject blade = Bullet("Axe", true);
		AxeController axe = blade.AddComponent<AxeController>();
		axe.axeCenter = blade.transform;
		weaponController thrower = Weapon("Axe", weaponController.Type.ThrowObject, 5, blade);
		thrower.shootPower = 2;
		Engine.Run(0.2f);
		Tap(target);
		Engine.Run(0.3f);
		Vector3 direction = thrower.shootDirection;
		Assert.False(blade.rigidbody.isKinematic);
		Assert.True(axe.rotate);
		// The velocity must match shootDirection on z, with y 5 above it.
		Assert.Equal(direction.z, blade.rigidbody.velocity.z, 2);
		Assert.Equal(direction.y + 5, blade.rigidbody.velocity.y, 1);
		Assert.True(hunter.animation.IsPlaying("meleeAttack"));
		Assert.Equal("4 / 5", weapons.ammoUI.text);
	}

	[Fact]
	public void AnEmptyWeapon_ReloadsWithAReloadSound_ElsePlaysTheEmptySound() {
		weaponController rifle = Weapon("Rifle", weaponController.Type.Rifle, 30);
		rifle.useRayCasting = true;
		Engine.Run(0.2f);
		rifle.ammo = 0;
		// With no reloadAudioClip, an empty rifle only plays the empty clip and keeps 0 ammo.
		Tap(target);
		Assert.Contains("[sound empty]", Printed);
		Assert.Equal(0, rifle.ammo);

		rifle.reloadAudioClip = Clip("reload");
		// Once a reload clip is set, the next tap refills to 30 / 30 instead of firing, so no shot
		// sound appears.
		Tap(target);
		Assert.Contains("[sound reload]", Printed);
		Assert.Equal("30 / 30", weapons.ammoUI.text);
		Assert.DoesNotContain("[sound RifleShot]", Printed);
	}
}
