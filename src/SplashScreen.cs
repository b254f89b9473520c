using UnityEngine;

/// <summary>
/// Splash screen скрипт, определяет устройство и ставит в соответствии с ним качество 
/// он грузит меню только после того как выставит все качество.
/// </summary>
public class SplashScreen : MonoBehaviour {
    private bool oldQualityLow = false;

	// Use this for initialization
	void Start () {
        oldQualityLow = false;
        // The Windows player always gets quality level 3 and NEW_HIGH. It skips device detection
        // and applySettings.
        if (Application.platform == RuntimePlatform.WindowsPlayer) {
            Time.fixedDeltaTime = 0.02f;
            QualitySettings.SetQualityLevel(3, true);
            PlayerPrefs.SetString("QUALITY", "NEW_HIGH");
        } else {
            // Detection runs only when no quality is saved or an older "HIGH"/"LOW" value is
            // found. A saved NEW_ value is kept as the player chose it.
            if (!PlayerPrefs.HasKey("QUALITY")) {
                detectDevice();
            } else {
                if (PlayerPrefs.GetString("QUALITY") == "HIGH") {
                    detectDevice();
                } else if (PlayerPrefs.GetString("QUALITY") == "LOW") {
                    // An older LOW setting caps a detected high device at medium.
                    oldQualityLow = true;
                    detectDevice();
                }
            }
            applySettings();
        }

        print("CURRENT QUALITY: " + PlayerPrefs.GetString("QUALITY"));
		// Menu loads only after the quality key has been written, so the menu reads the final
		// value.
		Application.LoadLevel("Menu");
	}

    private void detectDevice() {
        int device = 1;
        /// если устройство Android с высоким разрешением, то ставит QUALITY на HIGH
        /// (или MEDIUM для планшета), иначе ставит LOW.
        if (Application.platform == RuntimePlatform.Android) {
            // Either side counting works in both orientations: 1080×1920 qualifies, 1280×720 does
            // not.
            if (Screen.currentResolution.height >= 1920 || Screen.currentResolution.width >= 1920) {
                if (IsTablet()) {
                    device = 2;
                } else {
                    device = 3;
                }
            }else{
                device = 1;
            }
        }else{
            device = 1;
        }
        
        if (oldQualityLow && device == 3) {
            device = 2;
        }
        
        if (device == 3) {
            PlayerPrefs.SetString("QUALITY", "NEW_HIGH");
        } else if (device == 2) {
            PlayerPrefs.SetString("QUALITY", "NEW_MEDIUM");
        } else {
            PlayerPrefs.SetString("QUALITY", "NEW_LOW");
        }
    }

    /// <summary>
    /// Применяет в соответствии с определением устройства настройки качества графики и времени кадра.
    /// </summary>
    private void applySettings() {
        int quality = QualitySettings.GetQualityLevel();
        // Low halves the physics rate (0.04 s per step is 25 steps/s, against 50 at 0.02 s) and
        // uses 4 solver iterations. The level is only changed when it differs.
        if (PlayerPrefs.GetString("QUALITY") == "NEW_HIGH") {
            Time.fixedDeltaTime = 0.02f;
            if (quality != 2) {
                QualitySettings.SetQualityLevel(2, true);
            }
        } else if (PlayerPrefs.GetString("QUALITY") == "NEW_MEDIUM") {
            Time.fixedDeltaTime = 0.02f;
            if (quality != 1) {
                QualitySettings.SetQualityLevel(1, true);
            }
        } else if (PlayerPrefs.GetString("QUALITY") == "NEW_LOW") {
            Time.fixedDeltaTime = 0.04f;
            Physics.solverIterationCount = 4;
            if (quality != 0) {
                QualitySettings.SetQualityLevel(0, true);
            }
        }
    }

    /// <summary>
    /// Проверяет, являеется ли устройство планшетом
    /// </summary>
    /// <returns>Если диагональ экрана 6 дюймов и больше <c>true</c> если меньше <c>false</c>.</returns>
    private bool IsTablet(){
        // Screen.dpi is a float, so this divides as floats. For example, 1080×1920 at 400 dpi
        // gives 2.7 × 4.8 in, about 5.5 in, so it is not a tablet. A dpi of 0 gives an infinite
        // size and counts as a tablet.
        float x = Screen.width / Screen.dpi;
        float y = Screen.height / Screen.dpi;
        double screenInches = Mathf.Sqrt(Mathf.Pow(x, 2.0f) + Mathf.Pow(y, 2.0f));
        
        if (screenInches >= 6) {
            return true;
        }

        return false;
    }
}
