using System.Linq;
using UnityEngine;
using Xunit;

public class CarHitControllerTests : GameTest {
	[Fact]
	public void AFastCar_CrashesAndDamagesAnAnimal_ASlowOneOnlySoundsOnLayer17() {
		CarHitController car = Box<CarHitController>("Car", At(0, 1, 0));
		Rigidbody body = car.gameObject.AddComponent<Rigidbody>();
		body.useGravity = false;
		car.gameObject.AddComponent<AudioSource>().clip = Clip("crash");
		car.audioClip = Clip("bump");
		car.demage = 30;
		// The rock overlaps the car from the start on layer 17. With the car at rest, the first
		// step is expected to play only the bump sound.
		Box("Rock", At(0, 1, 0.5f)).layer = 17;
		AnimalCollision deer = Animal("Deer", At(0, 1, 2), 50, car.transform);
		deer.collider.isTrigger = false;
		Engine.Step();
		Assert.Contains("[sound bump]", Printed);
		Assert.DoesNotContain("[sound crash]", Printed);

		// The deer is moved 5 units ahead and the car sent at 10 units a second. In 0.4 s the car
		// covers 4 units, enough to reach the deer's box, and the 30 damage leaves 20 of 50.
		deer.transform.position = At(0, 1, 5);
		body.velocity = At(0, 0, 10);
		Engine.Run(0.4f);
		Assert.Contains("[sound crash]", Printed);
		Assert.Equal(20, deer.health);
	}
}

public class PlayerControllerTests : GameTest {
	[Fact]
	public void AHitOnTheHunter_PlaysDeath_DetachesHim_AndEndsTheGameASecondLater() {
		Animation hunter = Add<Animation>("Hunter");
		// The hunter is parented to a car so the test can check that the hit detaches him, leaving
		// his parent null.
		hunter.transform.parent = new GameObject("Car").transform;
		PlayerController body = Box<PlayerController>("Body", At(0, 2, 0));
		body.transform.parent = hunter.transform;
		body.gameController = Add<GameController>("Game");
		// The game object is switched off, so only the calls made by the player's script act on
		// it.
		body.gameController.gameObject.active = false;
		body.gameController.scoreUI_GameOver = Add<UILabel>("GameOverScore");
		body.gameController.gameoverUI = new GameObject("GameOver") { active = false };
		// This gravity-free body overlaps the player's box, so the first step delivers the hit.
		Box<Rigidbody>("Bear", At(0, 2, 0.5f)).useGravity = false;
		Engine.Step();
		Assert.True(hunter.IsPlaying("death02"));
		Assert.Null(hunter.transform.parent);
		Assert.False(body.gameController.gameoverUI.active);
		// The game-over screen must stay hidden right after the hit and appear after 1.1 s, with
		// the score still 0.
		Engine.Run(1.1f);
		Assert.Equal("Score: 0", body.gameController.scoreUI_GameOver.text);
		Assert.True(body.gameController.gameoverUI.active);
	}
}

public class RagdollTests : GameTest {
	/// <summary>
	/// Gives the ragdoll an Animation and a gravity-free Rigidbody. It then uses reflection to
	/// create one box per public GameObject field, named after the field, and stores each box back
	/// into that field. The boxes sit at height 10, away from the objects the tests place at height
	/// 1, so they are not the ones doing the hitting.
	/// </summary>
	static GameObject[] Bones<T>(T ragdoll, bool bodies) where T : MonoBehaviour {
		ragdoll.gameObject.AddComponent<Animation>();
		ragdoll.gameObject.AddComponent<Rigidbody>().useGravity = false;
		return typeof(T).GetFields().Where(f => f.FieldType == typeof(GameObject)).Select(f => {
			GameObject bone = Box(f.Name, At(0, 10, 0));
			if (bodies) bone.AddComponent<Rigidbody>();
			f.SetValue(ragdoll, bone);
			return bone;
		}).ToArray();
	}

	[Fact]
	public void FrozenBones_GoFreeWhenABulletHits_AndTheRagdollGoesAfterKillAfter() {
		RagdollScript ragdoll = Box<RagdollScript>("Hunter", At(0, 1, 0));
		GameObject[] bones = Bones(ragdoll, true);
		ragdoll.killAfter = 2;
		Engine.Step();
		Assert.All(bones, b => Assert.True(!b.collider.enabled && !b.rigidbody.useGravity && b.rigidbody.constraints == RigidbodyConstraints.FreezeAll));
		// The asserts expect the frozen bones to be disabled and without gravity, with a head mass
		// of 10/16, which is 0.625.
		Assert.Equal(10f / 16, ragdoll.Head.rigidbody.mass);

		// The name Bullet and the overlap alone must free the bones. Root and spine get gravity,
		// while the ragdoll's own body becomes kinematic and its collider turns off.
		Box<Rigidbody>("Bullet", At(0, 1, 0.5f)).useGravity = false;
		Engine.Step();
		Assert.False(ragdoll.animation.enabled);
		Assert.All(bones, b => Assert.True(b.collider.enabled && b.rigidbody.constraints == RigidbodyConstraints.None));
		Assert.True(ragdoll.Root.rigidbody.useGravity && ragdoll.Spine.rigidbody.useGravity && ragdoll.rigidbody.isKinematic && !ragdoll.collider.enabled);
		ragdoll.SetVelocity(At(0, 5, 0));
		Assert.Equal(At(0, 5, 0), ragdoll.LeftCalf.rigidbody.velocity);
		// A run of 2.1 s passes killAfter = 2, so the object must be destroyed. A destroyed object
		// compares equal to null.
		Engine.Run(2.1f);
		Assert.True(ragdoll == null);
	}

	[Fact]
	public void ThePlayerTagAlsoHits_AndEnableDeathStopsOrStartsTheTimer() {
		RagdollScript ragdoll = Box<RagdollScript>("Hunter", At(0, 1, 0));
		Bones(ragdoll, true);
		ragdoll.killAfter = 1;
		// An untagged stone with a body overlaps the ragdoll, and the animation is expected to
		// keep running.
		Box("Stone", At(0, 1, 0.5f)).AddComponent<Rigidbody>().useGravity = false;
		Engine.Step();
		Assert.True(ragdoll.animation.enabled);

		Box<Rigidbody>("Car", At(0, 1, -0.5f)).tag = "Player";
		Engine.Step();
		// With death disabled, 1.5 s passes the 1 s killAfter and the ragdoll must survive.
		// Enabling death again must destroy it within 1.1 s.
		ragdoll.enableDeath(false);
		Engine.Run(1.5f);
		Assert.False(ragdoll == null || ragdoll.animation.enabled);
		ragdoll.enableDeath(true);
		Engine.Run(1.1f);
		Assert.True(ragdoll == null);
	}

	[Fact]
	public void ADynamicRagdoll_GetsBodiesAndJointsAtRunTime() {
		RagdollScriptDynamic ragdoll = Box<RagdollScriptDynamic>("Deer", At(0, 1, 0));
		// These bones get no rigidbodies, so makeRagdoll must add the bodies and the joints.
		GameObject[] bones = Bones(ragdoll, false);
		Engine.Step();
		Assert.All(bones, b => Assert.False(b.collider.enabled));
		ragdoll.makeRagdoll();
		Assert.All(bones, b => Assert.True(b.collider.enabled && b.rigidbody != null));
		// The expected joints link Head to Spine and LeftHorseLink to LeftCalf, and Root has none.
		Assert.Same(ragdoll.Spine.rigidbody, ragdoll.Head.GetComponent<CharacterJoint>().connectedBody);
		Assert.Same(ragdoll.LeftCalf.rigidbody, ragdoll.LeftHorseLink.GetComponent<CharacterJoint>().connectedBody);
		Assert.Null(ragdoll.Root.GetComponent<CharacterJoint>());
		Assert.False(ragdoll.animation.enabled || ragdoll.collider.enabled);
		ragdoll.AddVelocityAll(At(1, 2, 3));
		// The bones start at rest, so the added velocity equals the set one.
		Assert.Equal(At(1, 2, 3), ragdoll.RightForeArm.rigidbody.velocity);
	}
}

public class ParticleExplodeTests : GameTest {
	[Fact]
	public void ACollision_BlowsFireAndLightUp_ThenTheyFadeAndTheObjectHides() {
		ParticleExplode rocket = Box<ParticleExplode>("Rocket", At(0, 1, 0));
		rocket.gameObject.AddComponent<Rigidbody>().useGravity = false;
		rocket.fire = rocket.gameObject.AddComponent<ParticleSystem>();
		rocket.light = rocket.gameObject.AddComponent<Light>();
		rocket.fire_second = new GameObject("Trail");
		Engine.Step();
		// The wall overlaps the rocket, so this step sends the enter message that makes it
		// explode.
		GameObject wall = Box("Wall", At(0, 1, 0.5f));
		Engine.Step();
		Assert.True(rocket.exploded);
		Assert.False(rocket.fire_second.active);
		Assert.Equal(100, rocket.fire.startSize);
		Assert.Equal(109, rocket.light.range);
		Assert.Equal(5, rocket.fire.playbackSpeed);

		// Moving the wall to z 9 ends the contact. One step later the fire size must be back near
		// 0, and after 5 s the speed must be 1 and the object hidden.
		wall.transform.position = At(0, 1, 9);
		Engine.Step();
		Assert.InRange(rocket.fire.startSize, -1, 1);
		Engine.Run(5);
		Assert.Equal(1, rocket.fire.playbackSpeed);
		Assert.False(rocket.gameObject.active);
	}
}

public class SmallScriptTests : GameTest {
	[Fact]
	public void LightFire_LightsOnlyForAMolotov() {
		LightFire grass = Box<LightFire>("Grass", At(0, 0, 0), true);
		grass.fire = new GameObject("Fire") { active = false };
		// The stone and the Molotov differ only in name, so the test shows that lighting depends
		// on the other object's name.
		Box<Rigidbody>("Stone", At(0, 0, 0)).isKinematic = true;
		Engine.Step();
		Assert.False(grass.fire.active);
		Box<Rigidbody>("Molotov", At(0, 0, 0)).isKinematic = true;
		Engine.Step();
		Assert.True(grass.fire.active);
	}

	[Fact]
	public void HUDFPS_ShowsTheRateEveryHalfSecond_AndIsOffWithoutAGuiText() {
		HUDFPS fps = Add<GUIText>("FPS").gameObject.AddComponent<HUDFPS>();
		HUDFPS off = Add<HUDFPS>("NoText");
		// At 0.4 s nothing is shown yet. After 0.55 s in total, the half-second update must have
		// run once.
		Engine.Run(0.4f);
		Assert.Null(fps.guiText.text);
		Engine.Run(0.15f);
		Assert.Equal("30.00 FPS", fps.guiText.text);
		// Frames of 1/30 s in floats make 29.999998 FPS: just under the green mark.
		Assert.Equal(Color.yellow, fps.guiText.material.color);
		// The second HUDFPS has no GUIText, so it is expected to switch itself off.
		Assert.False(off.enabled);
	}

	[Fact]
	public void UIViewport_FitsTheCameraBetweenTwoCorners() {
		Add<Camera>("Main").tag = "MainCamera";
		UIViewport viewport = Add<Camera>("Map").gameObject.AddComponent<UIViewport>();
		// The corners lie at equal distances on either side of the axis at depth 10. The expected
		// rect is centred: 0.4026 + 0.1949/2 and 0.4134 + 0.1732/2 both come to about 0.5.
		viewport.topLeft = new GameObject("TopLeft").transform;
		viewport.topLeft.position = At(-2, 1, 10);
		viewport.bottomRight = new GameObject("BottomRight").transform;
		viewport.bottomRight.position = At(2, -1, 10);
		viewport.fullSize = 2;
		Engine.Step();
		Rect rect = viewport.camera.rect;
		Assert.Equal((0.4026f, 0.4134f, 0.1949f, 0.1732f), (Round(rect.x), Round(rect.y), Round(rect.width), Round(rect.height)));
		// The expected size is the rect height times fullSize: 0.1732 × 2 = 0.3464.
		Assert.Equal(0.3464f, Round(viewport.camera.orthographicSize));
	}

	/// <summary>
	/// Rounds to 4 places so that float noise does not break exact comparisons.
	/// </summary>
	static float Round(float f) { return (float)System.Math.Round(f, 4); }

	[Fact]
	public void Notifuer_PrintsPress() {
		Add<Notifuer>("Button").gameObject.SendMessage("press");
		Assert.Contains("press", Printed);
	}
}
