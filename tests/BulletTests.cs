/*
 * Builds small scenes of boxes, animals and weapons, runs the engine for a step or a few seconds,
 * and then checks what the bullet, axe and animal scripts changed: health, rigidbodies, animations
 * and the printed sound log. Each class's constructor lays out the shared scene, and each test
 * adds only the pieces its own case needs.
 */
using UnityEngine;
using Xunit;

public class BulletControllerTests : WeaponTest {
	BulletController bullet;
	weaponController weapon;

	public BulletControllerTests() {
		Ground();
		bullet = Bullet("Bottle").GetComponent<BulletController>();
		// The bottle is this weapon's projectile, with a demage of 20. The first test expects
		// exactly that much to come off the deer's 50 health.
		weapon = Weapon("Molotov", weaponController.Type.ThrowObject, 5, bullet.gameObject);
		weapon.demage = 20;
		// Starting 5 units short of z 20 at 30 units a second, the bottle reaches an animal there
		// after about 0.17 s, within both tests' run times.
		bullet.transform.position = At(0, 2, 15);
		bullet.rigidbody.velocity = At(0, 0, 30);
		bullet.gameObject.active = true;
	}

	[Fact]
	public void ABulletEnteringAnAnimal_DamagesIt_ThenStopsOnTheGround() {
		bullet.bulletType = BulletController.BulletType.Molotov;
		bullet.addForceAfterHit = true;
		bullet.forcePower = 10;
		AnimalCollision deer = Animal("Deer", At(0, 2, 20), 50, hunter.transform);
		Engine.Run(0.3f);
		Assert.Equal(30, deer.health);
		Assert.True(deer.fire.active);
		Assert.True(deer.rigidbody.velocity.z > 5);

		// At ground height and outside the deer's box, the bottle now meets only the ground, which
		// is expected to play both sounds, stop it and hide it.
		bullet.transform.position = At(0, 0, 40);
		Engine.Step();
		Assert.Contains("[sound yeah]", Printed);
		Assert.Contains("[sound explosion]", Printed);
		Assert.Equal(Vector3.zero, bullet.rigidbody.velocity);
		Assert.False(bullet.gameObject.active);
	}

	[Fact]
	public void AnAiAnimalGoesToDead_AndADeadAnimalIgnoresBullets() {
		AnimalCollision bear = Animal("BEAR", At(0, 2, 20), 50, hunter.transform);
		NPC_AI ai = bear.gameObject.AddComponent<NPC_AI>();
		ai.state = NPC_AI.AiState.Idle;
		AnimalCollision deer = Animal("Deer", At(0, 2, 30), 50, hunter.transform);
		deer.isAlive = false;
		// The bear at z 20 is first in the bottle's path. The deer behind it keeps 50 health and
		// an unlit fire because it is flagged as not alive.
		Engine.Run(0.6f);
		Assert.Equal(NPC_AI.AiState.Dead, ai.state);
		Assert.Equal(50, deer.health);
		Assert.False(deer.fire.active);
	}
}

public class AxeControllerTests : GameTest {
	[Fact]
	public void AThrownAxeSpins_AnAnimalStopsTheSpin_TheGroundLetsGravityTakeIt() {
		Ground();
		AxeController axe = Box<AxeController>("Axe", At(0, 3, 0));
		axe.axeCenter = axe.transform;
		Rigidbody body = axe.gameObject.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.angularVelocity = At(1, 0, 0);
		axe.rotate = true;
		Engine.Step();
		Assert.NotEqual(Quaternion.identity, axe.transform.rotation);

		// This trigger box tagged Animal sits right on the axe and must turn the spin off within
		// one step.
		Box("Deer", At(0, 3, 0), true).tag = "Animal";
		Engine.Step();
		Assert.False(axe.rotate);
		Quaternion still = axe.transform.rotation;
		// Thrown down at 30 units a second from height 3, the axe meets the ground well inside 0.2
		// s. The rotation must stay where the animal stopped it.
		body.velocity = At(0, -30, 0);
		Engine.Run(0.2f);
		Assert.Equal(still, axe.transform.rotation);
		Assert.True(body.useGravity);
		Assert.Equal(Vector3.zero, body.angularVelocity);
	}
}

public class AnimalCollisionTests : GameTest {
	AnimalCollision deer;
	Transform player;

	public AnimalCollisionTests() {
		Ground();
		player = new GameObject("Player").transform;
		Add<Camera>("Camera").tag = "MainCamera";
		Camera.main.farClipPlane = 70;
		deer = Animal("Deer", At(0, 0.5f, 20), 50, player);
	}

	[Fact]
	public void Die_HitsThenKills_ScoresAndRespawnsAheadOfThePlayer() {
		Engine.Step();
		// 50 minus 20 leaves 30, so this is a hit and not a death.
		deer.Die(20);
		Assert.True(deer.animalAnimation.IsPlaying("getHit"));
		Assert.Contains("[sound DeerHit]", Printed);
		Engine.Run(1.1f);
		Assert.True(deer.animalAnimation.IsPlaying("idle"));

		// 30 minus 40 gives -10, which kills and scores 10. The second call leaves -10, so a dead
		// deer takes no more damage.
		deer.Die(40);
		Assert.False(deer.isAlive);
		Assert.True(deer.animalAnimation.IsPlaying("death"));
		Assert.Equal("10", deer.gameControllerScript.scoreUI.text);
		deer.Die(40);
		Assert.Equal(-10, deer.health);

		// The respawned deer must be about 80 units from the player at the origin and at least 40
		// ahead along z.
		Engine.Run(5.1f);
		Vector3 at = deer.transform.position;
		Assert.True(deer.isAlive);
		Assert.Equal(50, deer.health);
		Assert.Equal(0.5f, at.y, 3);
		Assert.InRange(at.z, 40, 81);
		Assert.InRange(new Vector3(at.x, 0, at.z).magnitude, 79, 81);
	}

	[Fact]
	public void HealthExactlyZero_OnlyHits() {
		Engine.Step();
		// 50 minus 50 is 0, and that still counts as alive: a death needs health below zero.
		deer.Die(50);
		Assert.True(deer.isAlive);
		Assert.True(deer.animalAnimation.IsPlaying("getHit"));
	}

	[Fact]
	public void ThePlayerDrivingIntoIt_KillsIt_AndFarAwayItRespawns() {
		Engine.Run(1.1f);
		Rigidbody car = Box<Rigidbody>("Car", At(0, 0.5f, 19.5f));
		car.tag = "Player1";
		car.isKinematic = true;
		Engine.Step();
		Assert.False(deer.isAlive);

		deer.isAlive = true;
		// With the player moved to z 200, the respawn must land 50 to 81 units further along z.
		player.position = At(0, 0, 200);
		Engine.Run(3.1f);
		Assert.InRange(deer.transform.position.z, 250, 281);
	}

	[Fact]
	public void AnAiAnimal_GrowsHarderEvery40Seconds_AndDamageDoesNotTouchIt() {
		NPC_AI ai = deer.gameObject.AddComponent<NPC_AI>();
		ai.state = NPC_AI.AiState.Idle;
		Engine.Run(1.1f);
		Assert.Equal(1.01f, deer.transform.localScale.x, 4);
		Assert.Equal(2, deer.leftPaw.mass);
		Assert.Equal(16, ai.runSpeed);
		Assert.Equal(40, ai.sight);
		// The first run checks the growth after about a second; after 40 more seconds a paw weighs
		// 3.
		Engine.Run(40);
		Assert.Equal(3, deer.rightPaw.mass);
		deer.Die(100);
		Assert.Equal(50, deer.health);
	}
}
