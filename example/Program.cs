/*
 * Runs the game as a console program: it registers four scenes, each built in code by a function
 * that creates objects and wires the game's components to each other, then loads the splash scene
 * and turns each typed line into a tap, a message, a move or a wait. The level builder links the
 * game controller, weapons controller, weapons, bullets, animals and pickups by reference before
 * their first frame runs. Tap and move then run one engine frame, send runs none, and wait runs as
 * many frames as its seconds cover.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part: the four scenes built in code as the editor would have them, the loop, and
/// typed commands for what the player's finger, the NGUI buttons and the car's driving would do.
/// </summary>
public static class Program {
	/// <summary>
	/// Layer numbers; masks below are built from them, so Ground as a mask is 1 &lt;&lt; 8 = 256.
	/// </summary>
	const int Ground = 8, Vehicle = 9, Projectile = 10;

	public static void Main() {
		Engine.AddScene("Splash", () => new GameObject("Splash").AddComponent<SplashScreen>());
		Engine.AddScene("Menu", BuildMenu);
		Engine.AddScene("Settings", BuildSettings);
		Engine.AddScene("level1", BuildLevel);
		// Engine.Step ends by loading any pending scene after LateUpdate, and a scene's scripts
		// get Awake and Start only on a step after the scene is built.
		Application.LoadLevel("Splash");
		Engine.Step();

		string line;
		while ((line = Console.ReadLine()) != null) {
			// Runs of spaces give no empty words; a blank line gives no words at all, matches no
			// command and prints the usage.
			if (!Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
				Console.WriteLine("commands: tap X Y | tap OBJECT, send OBJECT METHOD, move OBJECT X Y Z | move OBJECT OTHER, wait SECONDS");
		}
	}

	static bool Command(string[] word) {
		float x, y, z, seconds;
		// GameObject.Find sees only active objects, so hidden ones such as the popup or an unfired
		// bullet cannot be tapped, moved or sent to.
		GameObject target = word.Length > 1 ? GameObject.Find(word[1]) : null;
		if (word.Length == 3 && word[0] == "tap" && float.TryParse(word[1], out x) && float.TryParse(word[2], out y)) {
			EasyTouch.Tap(new Vector2(x, y));
		} else if (word.Length == 2 && word[0] == "tap" && target != null) {
			// Projects the object through the main camera; a point straight along the camera's
			// forward axis lands at the screen's centre.
			Vector3 point = Camera.main.WorldToScreenPoint(target.transform.position);
			EasyTouch.Tap(new Vector2(point.x, point.y));
		} else if (word.Length == 3 && word[0] == "send" && target != null) {
			// No frame runs after a message, so effects that need Update or coroutines show only
			// at the next tap, move or wait; a method no behaviour has prints a no-receiver line.
			target.SendMessage(word[2]);
			return true;
		} else if (word.Length == 5 && word[0] == "move" && target != null && float.TryParse(word[2], out x)
				&& float.TryParse(word[3], out y) && float.TryParse(word[4], out z)) {
			target.transform.position = new Vector3(x, y, z);
		} else if (word.Length == 3 && word[0] == "move" && target != null && GameObject.Find(word[2]) != null) {
			target.transform.position = GameObject.Find(word[2]).transform.position;
		} else if (word.Length == 2 && word[0] == "wait" && float.TryParse(word[1], out seconds)) {
			// Engine.Run steps round(seconds × 30) frames: wait 1 runs 30, wait 0.5 runs 15, wait
			// 0.01 runs none; Run already steps, so this skips the step below.
			Engine.Run(seconds);
			return true;
		} else {
			return false;
		}
		// Tap and move share this single frame, so scripts react once before the next line is
		// read.
		Engine.Step();
		return true;
	}

	static void BuildMenu() {
		MenuController menu = new GameObject("Menu").AddComponent<MenuController>();
		menu.scoreUI = Label("Record");
		menu.darkBackground = Hidden("DarkBackground");
		menu.loadingText = Hidden("LoadingText");
	}

	static void BuildSettings() {
		SettingContoller settings = new GameObject("Settings").AddComponent<SettingContoller>();
		settings.QualityColors = new[] { Color.red, Color.yellow, Color.green };
		settings.SoundButtonSprite = new GameObject("SoundButton").AddComponent<UISprite>();
		settings.AudioButtonSprite = new GameObject("MusicButton").AddComponent<UISprite>();
		settings.QualityValue = Label("Quality");
		settings.ControllsValue = Label("Controls");
	}

	static void BuildLevel() {
		// The box's center sits half its height below the origin, so the 1-unit-thick ground spans
		// y from -1 to 0 and its top face is at height 0.
		Box(new GameObject("Ground") { tag = "Ground", layer = Ground }, new Vector3(2000, 1, 2000)).center = new Vector3(0, -0.5f, 0);

		GameObject cameraObject = new GameObject("Camera") { tag = "MainCamera" };
		cameraObject.transform.position = new Vector3(0, 8, -12);
		// Tilted down so the camera's axis meets the ground about 23 units ahead, near z = 11 (8 /
		// 0.35 ≈ 22.9, and -12 + 22.9 ≈ 10.9).
		cameraObject.transform.forward = new Vector3(0, -0.35f, 1);
		cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<CameraCullingMask>();
		new GameObject("FPS").AddComponent<GUIText>().gameObject.AddComponent<HUDFPS>();

		// The car's 1.5-high box centred at y = 1 spans 0.25 to 1.75, just above the ground's top
		// face.
		GameObject car = Place(new GameObject("Player") { tag = "Player1", layer = Vehicle }, 0, 1, 0);
		car.AddComponent<Rigidbody>().isKinematic = true;
		Box(car, new Vector3(2, 1.5f, 4));
		Sound(car, "engine");
		CarHitController carHit = car.AddComponent<CarHitController>();
		carHit.audioClip = Clip("hit");
		carHit.demage = 100;
		GameObject hunter = Place(new GameObject("Hunter") { layer = Vehicle }, 0, 2.6f, 0);
		// These parent links let destroying or hiding the car also destroy or hide the hunter and,
		// through it, the body.
		hunter.transform.parent = car.transform;
		hunter.AddComponent<Animation>();
		GameObject body = Place(new GameObject("Body") { layer = Vehicle }, 0, 2.6f, 0);
		body.transform.parent = hunter.transform;
		Box(body, new Vector3(0.6f, 1.6f, 0.6f));

		GameController game = new GameObject("Game").AddComponent<GameController>();
		body.AddComponent<PlayerController>().gameController = game;
		Sound(game.gameObject, "music");
		game.player = car;
		game.scoreUI = Label("Score");
		game.gasolineUI = Label("Fuel");
		game.scoreUI_GameOver = Label("GameOverScore");
		game.loading_text = Label("LoadingText");
		game.popupUI = Hidden("Popup");
		game.gameoverUI = Hidden("GameOver");
		game.GUI_Steer = Hidden("Steer");
		game.easytouchUI = Hidden("TouchUI");
		game.loading = new GameObject("Loading");
		game.darkBackground = new GameObject("DarkBackground");
		game.fartAudioClip = Clip("fart");
		game.noFuelAudioClip = Clip("noFuel");
		game.voicesAudioClips = new[] { Clip("voice1"), Clip("voice2") };
		game.groundLayer = 1 << Ground;
		game.range = 100;
		game.gasContainers = new[] { GasCan("GasCan1", game), GasCan("GasCan2", game) };

		WeaponsController weapons = new GameObject("Weapons").AddComponent<WeaponsController>();
		Sound(weapons.gameObject, "switch");
		weapons.gameController = game;
		weapons.WeaponIcon = new GameObject("WeaponIcon").AddComponent<UITexture>();
		weapons.ammoUI = Label("Ammo");
		weapons.currentWeaponGUIText = new GameObject("WeaponName").AddComponent<GUIText>();
		// Unlike the game's mask of 256 this is 257: it adds layer 0, which every object here not
		// given a layer keeps, such as animals, pickups and the barrel.
		weapons.groundLayer = (1 << Ground) | 1;
		Transform barrel = Place(new GameObject("Barrel"), 0, 2.6f, 2.5f).transform;
		// Order matters: the lines below reach AT4, Shotgun, Rifle and Axe by index 0 to 3.
		weapons.weapons = new[] {
			Weapon(weapons, "AT4", weaponController.Type.Rifle, 3, 100, 400, barrel, hunter,
				Bullets("Rocket", 3, false, BulletController.BulletType.Normal, true)),
			Weapon(weapons, "Shotgun", weaponController.Type.Rifle, 10, 40, 2000, barrel, hunter),
			Weapon(weapons, "Rifle", weaponController.Type.Rifle, 30, 60, 0, barrel, hunter),
			Weapon(weapons, "Axe", weaponController.Type.ThrowObject, 5, 80, 2, barrel, hunter,
				Bullets("AxeBlade", 1, true, BulletController.BulletType.Axe, false)),
			Weapon(weapons, "Molotov", weaponController.Type.ThrowObject, 5, 80, 2, barrel, hunter,
				Bullets("Bottle", 1, true, BulletController.BulletType.Molotov, false)),
		};
		weapons.weapons[0].explosion = true;
		// Set before the linking loop below, which would otherwise miss these five pellets.
		weapons.weapons[1].shotgunBullets = Bullets("Pellet", 5, false, BulletController.BulletType.Normal, false);
		weapons.weapons[2].useRayCasting = true;
		weapons.weapons[2].reloadAudioClip = Clip("reload");
		foreach (weaponController weapon in weapons.weapons) {
			// Weapon gives each weapon an empty pellet array, and params gives an empty bullet
			// array when none are passed, so neither side of Concat is null.
			foreach (GameObject bullet in weapon.bullets.Concat(weapon.shotgunBullets)) {
				bullet.GetComponent<BulletController>().weaponController = weapon;
				bullet.transform.parent = weapon.transform;
			}
		}
		AxeController axe = weapons.weapons[3].bullets[0].AddComponent<AxeController>();
		axe.axeCenter = axe.transform;

		Animal("Deer", 0, 25, 10, 50, car.transform, game);
		AnimalCollision bear = Animal("BEAR", 30, 60, 20, 100, car.transform, game);
		NPC_AI ai = bear.gameObject.AddComponent<NPC_AI>();
		ai.state = NPC_AI.AiState.FreeRoam;
		ai.chasingEnabled = ai.chasingCheckEnabled = ai.stopCheckEnabled = true;
		ai.sight = 20;
		ai.chasingAudioClip = Clip("bearRoar");
		ai.attackingAudioClip = Clip("bearAttack");

		// Every weapon but the rifle gets a trigger pickup at the origin named like its weapon,
		// since Weapon renamed the weapon's object; GameObject.Find then returns the weapon
		// object, created first.
		foreach (weaponController weapon in weapons.weapons.Where(w => w.name != "Rifle")) {
			GameObject pickup = new GameObject(weapon.name);
			Box(pickup, new Vector3(1, 1, 1)).isTrigger = true;
			ItemController item = pickup.AddComponent<ItemController>();
			item.wController = weapon;
			item.pickWeaponAudioClip = Clip("pickup");
			item.groundLayer = 1 << Ground;
		}
	}

	static weaponController Weapon(WeaponsController weapons, string name, weaponController.Type type, int ammo, int damage,
			int power, Transform barrel, GameObject hunter, params GameObject[] bullets) {
		weaponController weapon = new GameObject(name + "Weapon").AddComponent<weaponController>();
		Sound(weapon.gameObject, null);
		// Component.name forwards to the object, so this renames it from the AT4Weapon form to the
		// bare name.
		weapon.name = name;
		weapon.type = type;
		weapon.ammo = weapon.maxAmmo = ammo;
		weapon.demage = damage;
		weapon.shootPower = power;
		weapon.height = 5;
		weapon.barrel = barrel;
		weapon.hand = hunter.transform;
		weapon.shooter = hunter;
		weapon.weaponController1 = weapons;
		weapon.bullets = bullets;
		weapon.shotgunBullets = new GameObject[0];
		weapon.shotAudioClip = Clip(name + "Shot");
		weapon.explosionAudioClip = Clip("explosion");
		weapon.noAmmoAudioClip = Clip("empty");
		return weapon;
	}

	/// <summary>
	/// A pool of hidden bullets: thrown ones wait kinematic in the hand, pellets are triggers.
	/// </summary>
	static GameObject[] Bullets(string name, int count, bool thrown, BulletController.BulletType kind, bool explodes) {
		return Enumerable.Range(0, count).Select(i => {
			GameObject bullet = new GameObject(name) { layer = Projectile, active = false };
			// Only a pool named Pellet gets trigger boxes; rockets, blades and bottles are solid.
			Box(bullet, new Vector3(0.3f, 0.3f, 0.3f)).isTrigger = name == "Pellet";
			Rigidbody body = bullet.AddComponent<Rigidbody>();
			// Fired kinds are dynamic with gravity off; thrown kinds get the opposite.
			body.isKinematic = thrown;
			body.useGravity = thrown;
			BulletController controller = bullet.AddComponent<BulletController>();
			controller.bulletType = kind;
			controller.disactiveAfterHit = kind != BulletController.BulletType.Axe;
			controller.voiceAudioClips = new[] { Clip("yeah"), Clip("gotcha"), Clip("wow") };
			if (explodes) {
				ParticleExplode explode = bullet.AddComponent<ParticleExplode>();
				explode.fire = bullet.AddComponent<ParticleSystem>();
				explode.light = bullet.AddComponent<Light>();
				// Each exploding bullet gets its own unparented hidden trail, so three rockets
				// make three trails.
				explode.fire_second = Hidden("RocketTrail");
			}
			return bullet;
		}).ToArray();
	}

	static AnimalCollision Animal(string name, float x, float z, int points, int health, Transform player, GameController game) {
		// Animals stand at y = 0.75, half their 1.5 height, so each box rests on the ground's top
		// face.
		GameObject animal = Place(new GameObject(name) { tag = "Animal" }, x, 0.75f, z);
		Box(animal, new Vector3(1.5f, 1.5f, 2.5f)).isTrigger = true;
		animal.AddComponent<Rigidbody>().useGravity = false;
		Sound(animal, name + "Hit");
		AnimalCollision life = animal.AddComponent<AnimalCollision>();
		life.animalAnimation = animal.AddComponent<Animation>();
		life.animalAnimation.clip = new AnimationClip { name = "idle" };
		life.leftPaw = new GameObject("LeftPaw").AddComponent<Rigidbody>();
		life.rightPaw = new GameObject("RightPaw").AddComponent<Rigidbody>();
		life.leftPaw.isKinematic = life.rightPaw.isKinematic = true;
		life.fire = Hidden(name + "Fire");
		life.points = points;
		life.health = health;
		life.player = player;
		life.gameControllerScript = game;
		return life;
	}

	static Transform GasCan(string name, GameController game) {
		GameObject can = new GameObject(name);
		Box(can, new Vector3(1, 1, 1)).isTrigger = true;
		CollectGas gas = can.AddComponent<CollectGas>();
		gas.gameControllerScript = game;
		gas.collectGasAudioClip = Clip("gas");
		return can.transform;
	}

	static GameObject Place(GameObject o, float x, float y, float z) {
		o.transform.position = new Vector3(x, y, z);
		return o;
	}

	static BoxCollider Box(GameObject o, Vector3 size) {
		BoxCollider box = o.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	static void Sound(GameObject o, string clip) {
		o.AddComponent<AudioSource>().clip = clip == null ? null : Clip(clip);
	}

	/// <summary>
	/// No assets exist: each call makes a new clip known only by its name, so two calls with one
	/// name give distinct objects.
	/// </summary>
	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	static UILabel Label(string name) { return new GameObject(name).AddComponent<UILabel>(); }

	/// <summary>
	/// Starts inactive, so Find skips it and it gets no frame messages.
	/// </summary>
	static GameObject Hidden(string name) { return new GameObject(name) { active = false }; }
}
