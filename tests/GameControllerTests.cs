/*
 * Builds a level the way the game scene wires it, then drives the game controller, gas cans and
 * weapon pickups through time, PlayerPrefs settings and sent button messages. The asserts read UI
 * text, active flags, mute states, Time.timeScale, saved scores and the printed sound and scene
 * log. The gas can starts in the air, and the tests step once first so the controller can place it
 * before a car drives onto it.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The level's game object as level1 has it: labels, screens, sounds and one gas can.
/// </summary>
public abstract class LevelTest : GameTest {
	protected GameController game;
	protected AudioSource music, engine;

	protected LevelTest() {
		Ground();
		game = Add<GameController>("Game");
		music = game.gameObject.AddComponent<AudioSource>();
		engine = Add<AudioSource>("Engine");
		game.scoreUI = Add<UILabel>("Score");
		game.gasolineUI = Add<UILabel>("Fuel");
		game.scoreUI_GameOver = Add<UILabel>("GameOverScore");
		game.loading_text = Add<UILabel>("LoadingText");
		game.popupUI = new GameObject("Popup") { active = false };
		game.gameoverUI = new GameObject("GameOver") { active = false };
		game.GUI_Steer = new GameObject("Steer") { active = false };
		game.easytouchUI = new GameObject("TouchUI") { active = false };
		game.loading = new GameObject("Loading");
		game.darkBackground = new GameObject("Dark");
		game.noFuelAudioClip = Clip("noFuel");
		game.voicesAudioClips = new[] { Clip("voice") };
		// A mask with only bit 8 set, so only objects on layer 8 count as ground.
		game.groundLayer = 1 << 8;
		game.range = 100;
		// The can starts at height 50, as a trigger, and is the only gas container.
		CollectGas can = Box<CollectGas>("GasCan", At(0, 50, 0), true);
		can.gameControllerScript = game;
		can.collectGasAudioClip = Clip("gas");
		game.gasContainers = new[] { can.transform };
	}

	protected static Rigidbody Car(Vector3 position) {
		// A kinematic body tagged Player1 can set off triggers and contacts without being moved by
		// physics.
		Rigidbody car = Box<Rigidbody>("Player", position);
		car.isKinematic = true;
		car.tag = "Player1";
		return car;
	}
}

public class GameControllerTests : LevelTest {
	[Fact]
	public void Start_PutsGasOnTheGround_ThenShowsTheTipTouchUiAndVoices() {
		// A slab at height 60 covers the whole area. The can must still end at height 1, within x
		// -50 to 49 for a range of 100, so the placement does not stop on the slab.
		Box("Tree", At(0, 60, 0)).GetComponent<BoxCollider>().size = At(2000, 1, 2000);
		Engine.Step();
		Vector3 can = game.gasContainers[0].position;
		Assert.Equal(1, can.y, 3);
		Assert.InRange(can.x, -50, 49);

		// The expected timeline: the tip at 3.1 s, loading hidden by 8.2 s with no voice yet, and
		// a voice by 18.3 s.
		Engine.Run(3.1f);
		Assert.Equal("Tap the screen \nto fire a weapon.", game.loading_text.text);
		Assert.False(game.darkBackground.active);
		Assert.True(game.easytouchUI.active && game.loading.active);
		Engine.Run(5.1f);
		Assert.False(game.loading.active);
		Assert.DoesNotContain("[sound voice]", Printed);
		Engine.Run(10.1f);
		Assert.Contains("[sound voice]", Printed);
	}

	[Fact]
	public void Fuel_Burns_WarnsOnceAt30_AndRunningOutEndsTheGame() {
		PlayerPrefs.SetInt("SCORE", 3);
		// Just above the warning mark at 30, so the first second of burning crosses it.
		game.gasAmmount = 31;
		Engine.Run(1);
		Assert.Equal("30/80", game.gasolineUI.text);
		Engine.Run(3);
		Assert.Equal("29/80", game.gasolineUI.text);
		// Splitting on the sound gives 2 pieces, so the warning was printed exactly once.
		Assert.Equal(2, Printed.Split("[sound noFuel]").Length);

		game.AddPoints(7);
		Assert.Equal("7", game.scoreUI.text);
		// 0.2 fuel runs out within a second. The final 7 beats the saved 3, so it is stored.
		game.gasAmmount = 0.2f;
		Engine.Run(1);
		Assert.Equal("Score: 7", game.scoreUI_GameOver.text);
		Assert.Equal(0, Time.timeScale);
		Assert.True(game.gameoverUI.active);
		Assert.Equal(7, PlayerPrefs.GetInt("SCORE"));
	}

	[Fact]
	public void Start_MutesSoundsAndMusic_AndShowsSteeringFromTheSettings() {
		PlayerPrefs.SetInt("AUDIO_ON", 0);
		PlayerPrefs.SetInt("GYRO_ON", 0);
		// With AUDIO_ON 0 only the engine sound is muted, and GYRO_ON 0 shows the steering
		// buttons.
		Engine.Step();
		Assert.True(engine.mute);
		Assert.False(music.mute);
		Assert.True(game.GUI_Steer.active);

		PlayerPrefs.SetInt("MUSIC_ON", 0);
		PlayerPrefs.SetInt("SCORE", 5);
		// Start is sent again so the controller rereads the new MUSIC_ON value. With a saved
		// score, the tip text stays empty, unlike the first test, which saves none.
		game.gameObject.SendMessage("Start");
		Engine.Run(3.1f);
		Assert.True(music.mute);
		Assert.Equal("", game.loading_text.text);
	}

	[Fact]
	public void PauseResumeRestartAndMenu_FollowTheButtons() {
		PlayerPrefs.SetInt("MUSIC_ON", 0);
		Engine.Step();
		game.gameObject.SendMessage("Pause");
		Assert.Equal(0, Time.timeScale);
		Assert.True(game.popupUI.active && engine.mute);
		float fuel = game.gasAmmount;
		// With timeScale 0, a full second of engine time must burn no fuel.
		Engine.Run(1);
		Assert.Equal(fuel, game.gasAmmount);

		game.gameObject.SendMessage("Resume");
		Assert.Equal(1, Time.timeScale);
		Assert.False(game.popupUI.active || game.gameoverUI.active || engine.mute);
		// Resume unmutes the engine, but the music stays off because MUSIC_ON is 0.
		Assert.True(music.mute);

		game.gameObject.SendMessage("Restart");
		Engine.Step();
		Assert.Contains("[scene Splash]", Printed);
	}

	[Fact]
	public void RestartGame_SavesOnlyABetterScore_AndLoadsMenu() {
		PlayerPrefs.SetInt("SCORE", 10);
		game.AddPoints(4);
		game.gameObject.SendMessage("Pause");
		game.gameObject.SendMessage("RestartGame");
		// 4 is below the saved 10, so the score is kept, and Time.timeScale is back to 1 after the
		// pause.
		Assert.Equal(10, PlayerPrefs.GetInt("SCORE"));
		Assert.Equal(1, Time.timeScale);

		// Points add up to 12, which beats 10 and is saved when the menu loads.
		game.AddPoints(8);
		game.gameObject.SendMessage("LoadMenu");
		Engine.Step();
		Assert.Equal(12, PlayerPrefs.GetInt("SCORE"));
		Assert.Equal("Menu", LoadedScene);
	}
}

public class CollectGasTests : LevelTest {
	[Fact]
	public void DrivingOntoACan_AddsTenFuel_MovesTheCanAndPlaysASound() {
		Engine.Step();
		Vector3 can = game.gasContainers[0].position;
		// The car is placed right on the can after Start has put it on the ground.
		Car(can);
		Engine.Step();
		// Ten added to the starting fuel, with a little slack below 60 for one step's burn.
		Assert.InRange(game.gasAmmount, 59.9f, 60);
		Assert.NotEqual(can, game.gasContainers[0].position);
		Assert.Contains("[sound gas]", Printed);
	}

	[Fact]
	public void ACanThatWouldPass80_AddsNothing() {
		game.gasAmmount = 75;
		Engine.Step();
		Car(game.gasContainers[0].position);
		Engine.Step();
		// 75 plus 10 would pass the cap of 80, so nothing is added; 74.9 allows one step's burn.
		Assert.InRange(game.gasAmmount, 74.9f, 75);
	}
}

public class ItemControllerTests : GameTest {
	weaponController shotgun;
	ItemController item;

	public ItemControllerTests() {
		Ground();
		shotgun = Add<weaponController>("ShotgunWeapon");
		shotgun.gameObject.active = false;
		shotgun.maxAmmo = 10;
		item = Box<ItemController>("Shotgun", At(0, 0, 0), true);
		item.wController = shotgun;
		item.pickWeaponAudioClip = Clip("pickup");
		item.groundLayer = 1 << 8;
	}

	[Fact]
	public void ThePlayerTouchingAnItem_RefillsThatWeapon_AndMovesTheItem() {
		Box("Tree", At(0, 60, 0)).GetComponent<BoxCollider>().size = At(2000, 1, 2000);
		Engine.Step();
		Vector3 onGround = item.transform.position;
		// After one step the item must rest at height 3, below the slab at 60.
		Assert.Equal(3, onGround.y, 3);

		Rigidbody car = Box<Rigidbody>("Player", onGround);
		car.isKinematic = true;
		car.tag = "Player1";
		Engine.Step();
		// The pickup fills the weapon to its maxAmmo of 10.
		Assert.Equal(10, shotgun.ammo);
		Assert.Contains("[sound pickup]", Printed);
		Assert.NotEqual(onGround, item.transform.position);
	}

	[Fact]
	public void SomethingElseTouchingIt_DoesNothing() {
		Engine.Step();
		// This box is kinematic but not tagged as the player, so the ammo stays 0 and no sound
		// plays.
		Box<Rigidbody>("Animal", item.transform.position).isKinematic = true;
		Engine.Step();
		Assert.Equal(0, shotgun.ammo);
		Assert.DoesNotContain("[sound pickup]", Printed);
	}
}
