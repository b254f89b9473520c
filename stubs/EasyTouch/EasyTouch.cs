// Stand-in for the EasyTouch plug-in: a tap puts one touch in Input and sends On_SimpleTap to
// every active script, as the plug-in does.
using System.Linq;
using UnityEngine;

public class Gesture { }

public class EasyButton { }

public static class EasyTouch {
	/// <summary>
	/// Host-side: one tap at that screen point.
	/// </summary>
	public static void Tap(Vector2 screenPosition) {
		Input.touches.Add(new Touch { position = screenPosition });
		foreach (GameObject o in Engine.objects.ToList())
			Engine.Send(o, "On_SimpleTap", new Gesture());
		Input.touches.Clear();
	}
}
