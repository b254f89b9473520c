/*
 * Tests the animal AI state machine on a STAG standing 8 units in front of a kinematic player on
 * flat ground, with NEW_HIGH quality saved and a main camera present. Each test switches on only
 * the behaviours it needs through their enabled and check flags. It then sets the starting state
 * or calls changeState, most often after one step. Last, it runs the engine for a few seconds and
 * checks the state, the playing animation, the position, or the sounds captured in Printed.
 * FakeTweenPath is also tested on its own for how its point indexes advance.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NPC_AITests : GameTest {
	NPC_AI ai;
	Transform player;

	public NPC_AITests() {
		PlayerPrefs.SetString("QUALITY", "NEW_HIGH");
		Ground();
		player = Box<Rigidbody>("Player", At(0, 0.5f, 0)).transform;
		player.tag = "Player1";
		player.rigidbody.isKinematic = true;
		Add<Camera>("Camera").tag = "MainCamera";
		// The STAG gets 50 health, a trigger box, a gravity-free Rigidbody, an idle clip and an
		// inactive game controller. NPC_AI is added afterwards and starts in FreeRoam.
		AnimalCollision animal = Animal("STAG", At(0, 0.5f, 8), 50, player);
		ai = animal.gameObject.AddComponent<NPC_AI>();
		ai.state = NPC_AI.AiState.FreeRoam;
	}

	/// <summary>
	/// This is the straight-line gap to the player, used to show that a runner actually gains
	/// ground.
	/// </summary>
	float Distance { get { return (ai.transform.position - player.position).magnitude; } }

	[Fact]
	public void AnAnimalSetToRunAway_RunsFromThePlayerWithinSight() {
		ai.runningAwayEnabled = ai.runningAwayCheckEnabled = true;
		// After just over a second with the player 8 units away, the state must be Run and the run
		// clip playing.
		Engine.Run(1.1f);
		Assert.Equal(NPC_AI.AiState.Run, ai.state);
		Assert.True(ai.animation.IsPlaying("run"));
		float start = Distance;
		Engine.Run(1);
		// In one more second the gap must grow by over 3 units, so the animal really moves away
		// rather than only switching state.
		Assert.True(Distance > start + 3);
	}

	[Fact]
	public void OutOfSight_ItKeepsRoamingRoundItsStart() {
		ai.runningAwayEnabled = ai.runningAwayCheckEnabled = true;
		// At 60 units behind, the animal must stay in FreeRoam, walking, and end between 0.5 and 8
		// units from its start at z 8.
		player.position = At(0, 0.5f, -60);
		Engine.Run(3);
		Assert.Equal(NPC_AI.AiState.FreeRoam, ai.state);
		Assert.True(ai.animation.IsPlaying("walk"));
		Assert.InRange((ai.transform.position - At(0, 0.5f, 8)).magnitude, 0.5f, 8);
	}

	[Fact]
	public void Chase_ThenAttackWithinReach_SendingTheCatchMessage() {
		ai.chasingEnabled = ai.chasingCheckEnabled = true;
		// The receiver gets the message named by catchFunctionName, and the test looks for "press"
		// in Printed. The attack clip must also have sounded by then.
		ai.catchReceiver = Add<Notifuer>("Receiver").gameObject;
		ai.catchFunctionName = "press";
		ai.chasingAudioClip = Clip("roar");
		ai.attackingAudioClip = Clip("attack");
		Engine.Run(1.1f);
		Assert.Equal(NPC_AI.AiState.Chase, ai.state);
		Engine.Run(3);
		Assert.Equal(NPC_AI.AiState.Attack, ai.state);
		Assert.True(ai.animation.IsPlaying("hornAttack1"));
		Assert.Contains("press", Printed);
		Assert.Contains("[sound attack]", Printed);
	}

	[Fact]
	public void StartingInChase_ItChasesAtOnce() {
		ai.chasingEnabled = true;
		ai.chasingAudioClip = Clip("roar");
		ai.state = NPC_AI.AiState.Chase;
		// The animal's AudioSource is destroyed before the first step, yet the roar must still
		// reach Printed.
		Object.Destroy(ai.audio);
		Engine.Step();
		Assert.Contains("[sound roar]", Printed);
	}

	[Fact]
	public void OutOfReach_AnAttackerChasesAgainOnceAfterASecond_ButNotWhenDead() {
		ai.chasingEnabled = true;
		ai.screamAudio = new[] { Clip("scream") };
		Engine.Step();
		ai.changeState(NPC_AI.AiState.Attack);
		Engine.Run(1.5f);
		// Splitting on the marker gives one piece more than the number of matches, so 2 means
		// exactly one scream in 1.5 s.
		Assert.Equal(2, Printed.Split("[sound scream]").Length);

		ai.changeState(NPC_AI.AiState.Attack);
		Engine.Step();
		// After die the attacker must not chase again, and the state stays Dead.
		ai.die();
		Engine.Run(1.5f);
		Assert.Equal(NPC_AI.AiState.Dead, ai.state);
	}

	[Fact]
	public void HighUp_ItRoamsOutToItsSphere() {
		// At y 20 the animal is far above the ground top at y 0. With a sphere-limited roam it
		// must still move more than 2 units in a second.
		ai.transform.position = At(0, 20, 8);
		ai.isFreeRoamSphereLimited = true;
		Engine.Run(1);
		Assert.True((ai.transform.position - At(0, 20, 8)).magnitude > 2);
	}

	[Fact]
	public void ARunnerFarAway_RunsRandomly_ThenRoamsPastMaxDistance() {
		// Run is entered by hand. Within about 3 s the AI must switch to RandomRun.
		ai.runningAwayEnabled = ai.stopCheckEnabled = true;
		ai.randomRunDistance = 12;
		ai.maxDistance = 100;
		Engine.Step();
		ai.changeState(NPC_AI.AiState.Run);
		Engine.Run(3.1f);
		Assert.Equal(NPC_AI.AiState.RandomRun, ai.state);
		// The player is moved about 208 units away, past maxDistance 100, and the AI must fall
		// back to FreeRoam.
		player.position = At(0, 0.5f, -200);
		Engine.Run(3.1f);
		Assert.Equal(NPC_AI.AiState.FreeRoam, ai.state);
	}

	[Fact]
	public void Follow_GoesToTheObject() {
		ai.followObject = new GameObject("Leader").transform;
		// The leader is 10 units along x, so passing x 5 in 2 s means the animal covered over half
		// the way.
		ai.followObject.position = At(10, 0.5f, 8);
		Engine.Step();
		ai.changeState(NPC_AI.AiState.Follow);
		Engine.Run(2);
		Assert.True(ai.transform.position.x > 5);
	}

	[Fact]
	public void FakeTween_WalksThePathPointByPoint() {
		FakeTweenPath path = Add<FakeTweenPath>("Path");
		// The path runs from the animal's own spot at z 8 to z 18. Passing z 12 in 3 s shows it
		// moved along the path.
		path.tweenPoints = new List<Transform> { new GameObject("Start").transform, new GameObject("End").transform };
		path.tweenPoints[0].position = At(0, 0.5f, 8);
		path.tweenPoints[1].position = At(0, 0.5f, 18);
		ai.fakePath = path;
		ai.state = NPC_AI.AiState.FakeTween;
		Engine.Run(3);
		Assert.True(ai.transform.position.z > 12);
	}

	[Fact]
	public void IdleNormalAndAFakeTweenWithoutAPath_StandStill() {
		ai.state = NPC_AI.AiState.Normal;
		Engine.Step();
		Assert.True(ai.animation.IsPlaying("idle1"));
		// Without fakePath set, asking for FakeTween ends in Idle, and the position then stays
		// exactly the same for a second.
		ai.changeState(NPC_AI.AiState.FakeTween);
		Assert.Equal(NPC_AI.AiState.Idle, ai.state);
		Vector3 at = ai.transform.position;
		Engine.Run(1);
		Assert.Equal(at, ai.transform.position);
	}

	[Fact]
	public void Dead_PlaysDeath_DropsTheCargo_AndRespawns16sLater() {
		// The cargo starts as a disabled collider child of the animal. On death it must be
		// enabled, given a Rigidbody and unparented.
		BoxCollider cargo = Box("Cargo", At(0, 3, 8)).GetComponent<BoxCollider>();
		cargo.enabled = false;
		cargo.transform.parent = ai.transform;
		ai.cargo = cargo;
		Engine.Step();
		ai.changeState(NPC_AI.AiState.Dead);
		Assert.True(ai.animation.IsPlaying("death"));
		Assert.True(cargo.enabled && cargo.rigidbody != null && cargo.transform.parent == null);
		Assert.False(ai.GetComponent<AnimalCollision>().isAlive);
		// Two seconds after death the collider is off.
		Engine.Run(2);
		Assert.False(ai.collider.enabled);
		// 2 s plus 14.1 s is just over 16 s after death. By then the animal must be back in
		// FreeRoam with its collider and isAlive restored.
		Engine.Run(14.1f);
		Assert.Equal(NPC_AI.AiState.FreeRoam, ai.state);
		Assert.True(ai.collider.enabled && ai.GetComponent<AnimalCollision>().isAlive);
	}
}

public class FakeTweenPathTests : GameTest {
	FakeTweenPath path;

	public FakeTweenPathTests() {
		path = Add<FakeTweenPath>("Path");
		path.tweenPoints = new List<Transform>();
		// The loop makes three points at z 0, 10 and 20.
		for (int i = 0; i < 3; i++) {
			path.tweenPoints.Add(new GameObject("Point").transform);
			path.tweenPoints[i].position = At(0, 0, i * 10);
		}
	}

	[Fact]
	public void APath_LoopsOrTurnsBackAtItsEnds() {
		Engine.Step();
		// (1, 0, 19) is nearest to the point at z 20, index 2. Without loop, indexes walk back
		// from 2 to 0 and then up again, turning at both ends.
		Assert.Equal(2, path.getNearestPoint(At(1, 0, 19)));
		Assert.Equal(1, path.getNextPoint(2));
		Assert.Equal(0, path.getNextPoint(1));
		Assert.Equal(1, path.getNextPoint(0));
		Assert.Equal(2, path.getNextPoint(1));

		// With loop on, index 2 wraps to 0.
		path.loop = true;
		Assert.Equal(0, path.getNextPoint(2));
		path.moveDown = true;
		// Start is sent again after setting moveDown, and then the next index after 0 is 2.
		path.gameObject.SendMessage("Start");
		Assert.Equal(2, path.getNextPoint(0));
	}
}
