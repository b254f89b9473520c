/*
 * Tests the settings screen and the camera's quality-based view limits. SettingContoller is given
 * three quality colours, two button sprites and two labels. Saved prefs are set before the first
 * step. The switches are flipped by message, and their sprites and labels change right away.
 * LoadMenu writes the switch values back to PlayerPrefs and loads Menu. CameraCullingMask is
 * checked row by row for far plane, fog and per-layer cull distances after one step.
 */
using UnityEngine;
using Xunit;

public class SettingContollerTests : GameTest {
	SettingContoller settings;

	public SettingContollerTests() {
		settings = Add<SettingContoller>("Settings");
		// The colours line up with low, medium and high: red, yellow and green.
		settings.QualityColors = new[] { Color.red, Color.yellow, Color.green };
		settings.SoundButtonSprite = Add<UISprite>("SoundButton");
		settings.AudioButtonSprite = Add<UISprite>("MusicButton");
		settings.QualityValue = Add<UILabel>("Quality");
		settings.ControllsValue = Add<UILabel>("Controls");
	}

	[Fact]
	public void Switches_ChangeTheButtons_AndLoadMenuSavesThem() {
		PlayerPrefs.SetString("QUALITY", "NEW_HIGH");
		Engine.Step();
		// NEW_HIGH shows "high" in green.
		Assert.Equal("high", settings.QualityValue.text);
		Assert.Equal(Color.green, settings.QualityValue.color);

		// Quality cycles from high to low to medium.
		settings.gameObject.SendMessage("switchQuality");
		Assert.Equal("low", settings.QualityValue.text);
		Assert.Equal(Color.red, settings.QualityValue.color);
		settings.gameObject.SendMessage("switchQuality");
		Assert.Equal("medium", settings.QualityValue.text);
		settings.gameObject.SendMessage("switchSound");
		settings.gameObject.SendMessage("switchMusic");
		settings.gameObject.SendMessage("switchControlls");
		// Starting from unset prefs, one flip shows the crossed sprites and "buttons", so unset
		// switches read as on with gyroscope controls.
		Assert.Equal("audio_button_cross", settings.SoundButtonSprite.spriteName);
		Assert.Equal("music_button_cross", settings.AudioButtonSprite.spriteName);
		Assert.Equal("buttons", settings.ControllsValue.text);

		// After LoadMenu and a step, medium is saved as NEW_MEDIUM, and each switch turned off is
		// saved as 0.
		settings.gameObject.SendMessage("LoadMenu");
		Engine.Step();
		Assert.Equal("NEW_MEDIUM", PlayerPrefs.GetString("QUALITY"));
		Assert.Equal(0, PlayerPrefs.GetInt("AUDIO_ON"));
		Assert.Equal(0, PlayerPrefs.GetInt("MUSIC_ON"));
		Assert.Equal(0, PlayerPrefs.GetInt("GYRO_ON"));
		Assert.Equal("Menu", LoadedScene);
	}

	[Fact]
	public void Start_ReadsTheSavedSwitches_AndASecondFlipTurnsThemBack() {
		PlayerPrefs.SetInt("AUDIO_ON", 0);
		PlayerPrefs.SetInt("MUSIC_ON", 0);
		PlayerPrefs.SetInt("GYRO_ON", 0);
		Engine.Step();
		// Without a saved QUALITY the label shows "low".
		Assert.Equal("low", settings.QualityValue.text);

		foreach (string method in new[] { "switchSound", "switchMusic", "switchControlls" })
			settings.gameObject.SendMessage(method);
		Assert.Equal("audio_button", settings.SoundButtonSprite.spriteName);
		Assert.Equal("music_button", settings.AudioButtonSprite.spriteName);
		Assert.Equal("gyroscope", settings.ControllsValue.text);
		settings.gameObject.SendMessage("LoadMenu");
		// No step follows LoadMenu here, so the prefs must already be written when the message is
		// handled.
		Assert.Equal(1, PlayerPrefs.GetInt("AUDIO_ON"));
		Assert.Equal(1, PlayerPrefs.GetInt("GYRO_ON"));
	}
}

public class CameraCullingMaskTests : GameTest {
	/// <summary>
	/// Each row gives the saved quality (null for none), the far plane, fog on, fog start and end,
	/// fog density, the cull distance shared by layers 8 and 17, and the one for layer 12.
	/// </summary>
	[Theory]
	[InlineData(null, 70, true, 25, 45, 0.02f, 40, 70)]
	[InlineData("NEW_MEDIUM", 85, true, 45, 84, 0.01f, 67, 40)]
	[InlineData("NEW_HIGH", 150, true, 75, 149, 0.01f, 150, 75)]
	public void Start_SetsCullDistancesFogAndFarPlaneForTheQuality(string quality, float far, bool fog, float fogStart, float fogEnd, float density, float cull8, float cull12) {
		if (quality != null) PlayerPrefs.SetString("QUALITY", quality);
		Camera camera = Add<Camera>("Camera");
		camera.gameObject.AddComponent<CameraCullingMask>();

		Engine.Step();

		Assert.Equal(far, camera.farClipPlane);
		Assert.Equal((fog, fogStart, fogEnd, density), (RenderSettings.fog, RenderSettings.fogStartDistance, RenderSettings.fogEndDistance, RenderSettings.fogDensity));
		Assert.Equal(new[] { cull8, cull12, cull8 }, new[] { camera.layerCullDistances[8], camera.layerCullDistances[12], camera.layerCullDistances[17] });
		// The cull array must cover all 32 layers.
		Assert.Equal(32, camera.layerCullDistances.Length);
	}
}
