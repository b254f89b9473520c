using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine with the game's four scenes registered, as the host has
/// them, and builds its objects as a scene would.
/// </summary>
public abstract class GameTest {
	static readonly string[] Scenes = { "Splash", "Menu", "Settings", "level1" };

	protected GameTest() {
		Engine.Reset();
		foreach (string scene in Scenes)
			Engine.AddScene(scene, () => { });
	}

	protected static string LoadedScene { get { return Scenes[Application.loadedLevel]; } }

	protected static T Add<T>(string name) where T : Component, new() {
		return new GameObject(name).AddComponent<T>();
	}

	protected static Vector3 At(float x, float y, float z) { return new Vector3(x, y, z); }
}
