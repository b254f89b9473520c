// Stand-in for the NGUI plug-in: the widgets the game's scripts set, and NGUITools.PlaySound.
// A label prints its text when it changes; a sound prints its clip's name.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour {
	string mText;

	public Color color;

	public string text {
		get { return mText; }
		set {
			if (value == mText) return;
			mText = value;
			Console.WriteLine("[label " + name + "] " + value);
		}
	}
}

public class UISprite : MonoBehaviour {
	public string spriteName;
}

public class UITexture : MonoBehaviour {
	public Texture mainTexture;
}

public class UIButton : MonoBehaviour { }

public class UICamera : MonoBehaviour {
	/// <summary>
	/// The widget under the finger; settable by a host or a test.
	/// </summary>
	public static GameObject hoveredObject;
}

public static class NGUITools {
	public static void PlaySound(AudioClip clip, float volume = 1f, float pitch = 1f) {
		if (clip != null) Console.WriteLine("[sound " + clip.name + "]");
	}
}
