// Stand-in for the Unity engine's player loop and scene loading; host-side, not Unity's API.
// A host registers its scenes with AddScene and runs frames with Step or Run; tests call Reset
// first.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal class Routine {
			public MonoBehaviour owner;
			public string method;
			public IEnumerator body;
			public float due;
			public int frame;
		}

		internal class Invoked {
			public MonoBehaviour owner;
			public string method;
			public float due, repeat;
		}

		const float FrameTime = 1f / 30;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<Invoked> invokes = new List<Invoked>();
		internal static float clock;
		internal static int pendingScene = -1;
		static List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static int frame;
		static float fixedTime;

		public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.name == name); }

		/// <summary>
		/// The components of that type on active objects; without disabledToo, enabled ones only.
		/// </summary>
		internal static List<T> Components<T>(bool disabledToo) where T : Component {
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>())
				.Where(c => disabledToo || !(c is Behaviour) || ((Behaviour)(object)c).enabled).ToList();
		}

		internal static void Call(MonoBehaviour target, MethodInfo method, object[] args) {
			method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		/// <summary>
		/// An engine message: to the enabled behaviours of an active object.
		/// </summary>
		internal static void Send(GameObject target, string message, object value) {
			foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
				if (b.enabled && target.activeInHierarchy && !b.destroyed) b.Receive(message, value);
		}

		static void Broadcast(string message, Func<MonoBehaviour, bool> which, bool disabledToo = false) {
			foreach (MonoBehaviour b in Components<MonoBehaviour>(disabledToo)) {
				if (b.destroyed || !b.gameObject.activeInHierarchy || !which(b) || (!disabledToo && !b.enabled)) continue;
				b.Receive(message, null);
			}
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body, string method) {
			Routine r = new Routine { owner = owner, body = body, method = method };
			if (Advance(r)) routines.Add(r);
		}

		static bool Advance(Routine r) {
			if (!r.body.MoveNext()) return false;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.due = wait != null ? clock + wait.seconds : clock;
			r.frame = frame + 1;
			return true;
		}

		/// <summary>
		/// One frame of 1/30 s: Awake, Start, fixed steps with physics, Update, due invokes and
		/// coroutines, LateUpdate, then a pending scene load.
		/// </summary>
		public static void Step() {
			Time.deltaTime = FrameTime * Time.timeScale;
			Broadcast("Awake", b => !b.awoken && (b.awoken = true), true);
			Broadcast("Start", b => !b.started && (b.started = true));
			fixedTime += Time.deltaTime;
			while (fixedTime >= Time.fixedDeltaTime) {
				fixedTime -= Time.fixedDeltaTime;
				Broadcast("FixedUpdate", b => true);
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Broadcast("Update", b => true);
			clock += Time.deltaTime;
			Invoked call;
			while ((call = invokes.Where(c => c.due <= clock).OrderBy(c => c.due).FirstOrDefault()) != null) {
				if (call.repeat > 0) call.due += call.repeat; else invokes.Remove(call);
				if (!call.owner.destroyed) call.owner.Receive(call.method, null);
				else invokes.Remove(call);
			}
			foreach (Routine r in routines.Where(r => r.frame <= frame && r.due <= clock).ToList()) {
				if (!routines.Contains(r)) continue;
				if (r.owner.destroyed || !Advance(r)) routines.Remove(r);
			}
			Broadcast("LateUpdate", b => true);
			frame++;
			if (pendingScene >= 0) LoadScene();
		}

		public static void Run(float seconds) {
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Step();
		}

		static void LoadScene() {
			int index = pendingScene;
			pendingScene = -1;
			foreach (GameObject o in objects.ToList()) Object.Destroy(o);
			routines.Clear();
			invokes.Clear();
			Application.loadedLevel = index;
			Console.WriteLine("[scene " + scenes[index].name + "]");
			scenes[index].build();
		}

		/// <summary>
		/// Drops every object, scene, invoke, coroutine, pref and touch, and puts the time, the
		/// device and the settings back to their defaults.
		/// </summary>
		public static void Reset() {
			objects.Clear();
			scenes.Clear();
			routines.Clear();
			invokes.Clear();
			PlayerPrefs.values.Clear();
			Input.touches.Clear();
			Physics.contacts.Clear();
			clock = fixedTime = 0;
			frame = 0;
			pendingScene = -1;
			Time.timeScale = 1;
			Time.fixedDeltaTime = 0.02f;
			Time.deltaTime = 0;
			Screen.width = 1280;
			Screen.height = 720;
			Screen.dpi = 160;
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.loadedLevel = 0;
			QualitySettings.level = 0;
			Physics.solverIterationCount = 6;
			RenderSettings.fog = false;
			RenderSettings.fogStartDistance = RenderSettings.fogEndDistance = RenderSettings.fogDensity = 0;
			Random.rng = new System.Random(0);
			UICamera.hoveredObject = null;
		}
	}
}
