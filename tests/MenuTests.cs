/*
 * Drives the splash and menu scripts and checks what they leave in PlayerPrefs, quality settings,
 * the record label and the loaded scene. Each test sets its inputs first: platform, screen size,
 * dpi or saved prefs. It then adds the component or steps the engine, so Start sees those inputs.
 * The menu tests share one MenuController, built in the constructor with a record label and two
 * inactive overlay objects before any step.
 */
using UnityEngine;
using Xunit;

public class SplashScreenTests : GameTest {
	/// <summary>
	/// Each row gives the platform, screen width, height and dpi, an optional saved QUALITY, and
	/// then the expected saved quality, quality level and fixed physics step. A saved LOW or HIGH
	/// comes back as a NEW_ name. A saved NEW_LOW is kept even on the 1080 x 1920, 400 dpi phone
	/// that gets NEW_HIGH with nothing saved.
	/// </summary>
	[Theory]
	[InlineData(RuntimePlatform.WindowsPlayer, 1280, 720, 160, null, "NEW_HIGH", 3, 0.02f)]
	[InlineData(RuntimePlatform.Android, 1080, 1920, 400, null, "NEW_HIGH", 2, 0.02f)]
	[InlineData(RuntimePlatform.Android, 1200, 1920, 200, null, "NEW_MEDIUM", 1, 0.02f)]
	[InlineData(RuntimePlatform.Android, 1080, 1920, 400, "LOW", "NEW_MEDIUM", 1, 0.02f)]
	[InlineData(RuntimePlatform.Android, 1280, 720, 160, "HIGH", "NEW_LOW", 0, 0.04f)]
	[InlineData(RuntimePlatform.Android, 1080, 1920, 400, "NEW_LOW", "NEW_LOW", 0, 0.04f)]
	public void Start_PicksQualityForTheDevice_ThenLoadsMenu(RuntimePlatform platform, int width, int height, float dpi,
			string saved, string quality, int level, float physicsStep) {
		Application.platform = platform;
		Screen.width = width;
		Screen.height = height;
		Screen.dpi = dpi;
		// A null saved value leaves QUALITY unset, so the device alone decides.
		if (saved != null) PlayerPrefs.SetString("QUALITY", saved);
		Add<SplashScreen>("Splash");

		Engine.Step();

		Assert.Equal(quality, PlayerPrefs.GetString("QUALITY"));
		Assert.Equal(level, QualitySettings.GetQualityLevel());
		Assert.Equal(physicsStep, Time.fixedDeltaTime);
		// LoadedScene maps the loaded level index through the four registered scenes, so "Menu"
		// means index 1.
		Assert.Equal("Menu", LoadedScene);
	}
}

public class MenuControllerTests : GameTest {
	MenuController menu;

	public MenuControllerTests() {
		menu = Add<MenuController>("Menu");
		menu.scoreUI = Add<UILabel>("Record");
		menu.darkBackground = new GameObject("Dark") { active = false };
		menu.loadingText = new GameObject("Loading") { active = false };
	}

	[Fact]
	public void Start_ShowsTheRecord_AndLoadGameShowsLoadingThenLoadsLevel1() {
		PlayerPrefs.SetInt("SCORE", 42);
		Engine.Step();
		Assert.Equal("Record: 42", menu.scoreUI.text);

		// The overlay objects must turn active as soon as LoadGame is handled, before the step
		// that ends with level1 loaded.
		menu.gameObject.SendMessage("LoadGame");
		Assert.True(menu.darkBackground.active && menu.loadingText.active);
		Engine.Step();
		Assert.Equal("level1", LoadedScene);
	}

	[Fact]
	public void Start_ShowsNothingForAZeroOrMissingScore() {
		Engine.Step();
		// With no SCORE key the label text stays null. With a stored 0, the preset "x" is
		// overwritten with an empty string, so a zero still writes the label.
		Assert.Null(menu.scoreUI.text);

		PlayerPrefs.SetInt("SCORE", 0);
		menu.scoreUI.text = "x";
		menu.gameObject.SendMessage("Start");
		Assert.Equal("", menu.scoreUI.text);
	}

	[Fact]
	public void LoadSettings_LoadsSettings() {
		menu.gameObject.SendMessage("LoadSettings");
		Engine.Step();
		Assert.Equal("Settings", LoadedScene);
	}
}
