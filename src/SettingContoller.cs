/*
 * Loads the saved quality, sound, music and gyro settings from PlayerPrefs in Start and shows the
 * quality as a coloured label. The public switch methods toggle or cycle these values in memory
 * and update the matching sprite or label at once. LoadMenu writes all four values back under the
 * keys Start reads, then loads the Menu scene; nothing else in this class saves them.
 */
using UnityEngine;

public class SettingContoller : MonoBehaviour {
    /// <summary>
    /// Indexed 0, 1 and 2 for low, medium and high, so it needs at least three entries.
    /// </summary>
    public Color[] QualityColors;

    public UISprite SoundButtonSprite;
    public UISprite AudioButtonSprite;

    public UILabel QualityValue;
    public UILabel ControllsValue;

    /// <summary>
    /// Default when no QUALITY key is saved; it uses the same NEW_ strings the splash screen
    /// writes.
    /// </summary>
    private string quality = "NEW_LOW";
    /// <summary>
    /// Stored as ints, 1 for on and 0 for off; a saved value other than 1 counts as off, and the
    /// next toggle sets it to 1.
    /// </summary>
    private int audioEnabled = 1;
    private int musicEnabled = 1;
    private int gyroEnabled = 1;

    static string SoundButtonEnabled = "audio_button";
    static string SoundButtonDisabled = "audio_button_cross";
    static string AudioButtonEnabled = "music_button";
    static string AudioButtonDisabled = "music_button_cross";

    // Use this for initialization
    void Start () {
        if (PlayerPrefs.HasKey("QUALITY"))
            quality = PlayerPrefs.GetString("QUALITY");

        if (PlayerPrefs.HasKey("AUDIO_ON"))
            audioEnabled = PlayerPrefs.GetInt("AUDIO_ON");

        if (PlayerPrefs.HasKey("MUSIC_ON"))
            musicEnabled = PlayerPrefs.GetInt("MUSIC_ON");

        if (PlayerPrefs.HasKey("GYRO_ON"))
            gyroEnabled = PlayerPrefs.GetInt("GYRO_ON");

        print("MUSIC:  " + musicEnabled);

        // A saved string outside these three cases, such as LOW, leaves the label as it was in the
        // scene.
        switch(quality) {
            case "NEW_LOW":
                QualityValue.text = "low";
                QualityValue.color = QualityColors[0];
                break;
            case "NEW_MEDIUM":
                QualityValue.text = "medium";
                QualityValue.color = QualityColors[1];
                break;
            case "NEW_HIGH":
                QualityValue.text = "high";
                QualityValue.color = QualityColors[2];
                break;
        }
	}
	
	private void LoadMenu(){
        print("MUSIC:  " + musicEnabled);

        // These are the keys Start reads, so the values come back on the next visit.
        PlayerPrefs.SetString("QUALITY", quality);
        PlayerPrefs.SetInt("AUDIO_ON", audioEnabled);
        PlayerPrefs.SetInt("MUSIC_ON", musicEnabled);
        PlayerPrefs.SetInt("GYRO_ON", gyroEnabled);
        Application.LoadLevel("Menu");
	}	

    public void switchSound(){
        if (audioEnabled == 1) {
            SoundButtonSprite.spriteName = SoundButtonDisabled;
            audioEnabled = 0;
        }else{
            SoundButtonSprite.spriteName = SoundButtonEnabled;
            audioEnabled = 1;
        }
    }

    public void switchMusic() {
        if (musicEnabled == 1) {
            AudioButtonSprite.spriteName = AudioButtonDisabled;
            musicEnabled = 0;
        } else {
            AudioButtonSprite.spriteName = AudioButtonEnabled;
            musicEnabled = 1;
        }
    }

    public void switchQuality() {
        // Cycles low, medium, high, then back to low; any unknown value restarts at NEW_LOW.
        if (quality == "NEW_LOW") {
            quality = "NEW_MEDIUM";
        } else if (quality == "NEW_MEDIUM") {
            quality = "NEW_HIGH";
        } else {
            quality = "NEW_LOW";
        }

        switch (quality) {
            case "NEW_LOW":
                QualityValue.text = "low";
                QualityValue.color = QualityColors[0];
                break;
            case "NEW_MEDIUM":
                QualityValue.text = "medium";
                QualityValue.color = QualityColors[1];
                break;
            case "NEW_HIGH":
                QualityValue.text = "high";
                QualityValue.color = QualityColors[2];
                break;
        }
    }

    public void switchControlls() {
        // A value of 1 means gyroscope, and the label shows the mode being switched to.
        if(gyroEnabled == 1) {
            ControllsValue.text = "buttons";
            gyroEnabled = 0;
        } else {
            ControllsValue.text = "gyroscope";
            gyroEnabled = 1;
        }
    }
}
