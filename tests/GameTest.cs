using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine with the game's four scenes registered, as the host has
/// them, and builds its objects as a scene would.
/// </summary>
public abstract class GameTest {
	static readonly string[] Scenes = { "Splash", "Menu", "Settings", "level1" };

	readonly StringWriter output = new StringWriter();

	protected GameTest() {
		Console.SetOut(output);
		Engine.Reset();
		foreach (string scene in Scenes)
			Engine.AddScene(scene, () => { });
	}

	/// <summary>
	/// What the stand-in printed so far: scenes, labels, sounds and print().
	/// </summary>
	protected string Printed { get { return output.ToString(); } }

	protected static string LoadedScene { get { return Scenes[Application.loadedLevel]; } }

	protected static T Add<T>(string name) where T : Component, new() {
		return new GameObject(name).AddComponent<T>();
	}

	protected static Vector3 At(float x, float y, float z) { return new Vector3(x, y, z); }

	protected static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	protected static GameObject Box(string name, Vector3 position, bool trigger = false) {
		GameObject o = new GameObject(name);
		o.transform.position = position;
		o.AddComponent<BoxCollider>().isTrigger = trigger;
		return o;
	}

	protected static T Box<T>(string name, Vector3 position, bool trigger = false) where T : Component, new() {
		return Box(name, position, trigger).AddComponent<T>();
	}

	/// <summary>
	/// Flat ground on layer 8 with its top at y 0.
	/// </summary>
	protected static GameObject Ground() {
		GameObject ground = new GameObject("Ground") { tag = "Ground", layer = 8 };
		BoxCollider box = ground.AddComponent<BoxCollider>();
		box.size = At(2000, 1, 2000);
		box.center = At(0, -0.5f, 0);
		return ground;
	}

	/// <summary>
	/// A live animal standing on the ground, as level1's deer: no NPC_AI of its own.
	/// </summary>
	protected static AnimalCollision Animal(string name, Vector3 position, int health, Transform player) {
		AnimalCollision animal = Box<AnimalCollision>(name, position, true);
		animal.tag = "Animal";
		animal.gameObject.AddComponent<Rigidbody>().useGravity = false;
		animal.gameObject.AddComponent<AudioSource>().clip = Clip(name + "Hit");
		animal.animalAnimation = animal.gameObject.AddComponent<Animation>();
		animal.animalAnimation.clip = new AnimationClip { name = "idle" };
		animal.leftPaw = Add<Rigidbody>("LeftPaw");
		animal.rightPaw = Add<Rigidbody>("RightPaw");
		animal.fire = new GameObject("Fire") { active = false };
		animal.health = health;
		animal.points = 10;
		animal.player = player;
		GameController game = Add<GameController>("Game");
		game.gameObject.active = false;
		game.scoreUI = Add<UILabel>("Score");
		animal.gameControllerScript = game;
		return animal;
	}

	/// <summary>
	/// A finger on the screen where the main camera sees that point.
	/// </summary>
	protected static void Tap(Vector3 world) {
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		EasyTouch.Tap(new Vector2(screen.x, screen.y));
		Engine.Step();
	}
}
