// The level scene as the engine would load it from the scene file: the objects, their scripts and
// the fields the scripts read. Art is blank: no mesh, texture or sound beyond what a script reads.
using UnityEngine;
using UnityEngine.UI;
using Pathfinding;

public static class LevelScene
{
	/// <summary>
	/// Layer numbers; Load turns them into masks with 1 &lt;&lt; layer, so GroundLayer 8 gives 256
	/// and PlacementLayer 9 gives 512.
	/// </summary>
	public const int GroundLayer = 8, PlacementLayer = 9;

	/// <summary>The resource names that LevelMaster.Start loads, in enemy ID order.</summary>
	public static readonly string[] EnemyNames = { "Enemy_Banshee", "Enemy_Avertah", "Enemy_Belenor", "Enemy_Taranis", "Enemy_Dorcha_Shield", "Enemy_Kindeyrin", "Enemy_Tryskelis", "Enemy_Gargant" };

	/// <summary>
	/// Listed in the same order as the eight roots that Turrets returns (cannon, laser, cooling,
	/// flat, heavy, cyclotron, radar, Marduk), so allButtons[i] and allStructures[i] name the same
	/// turret.
	/// </summary>
	static readonly string[] buttonNames = { "Btn_Cannon", "Btn_Laser", "Btn_CoolingLaser", "Btn_FlatLaser", "Btn_HeavyLaser", "Btn_Cyclotron", "Btn_Radar", "Btn_Marduk" };

	static readonly Color onColor = new Color(1, 1, 1, 1), offColor = new Color(0.6f, 0.6f, 0.6f, 1), disabledColor = new Color(0.3f, 0.3f, 0.3f, 0.5f);

	/// <summary>Empties the engine and builds the scene of a level (1 to 8, its build index); returns its LevelMaster.</summary>
	public static LevelMaster Load(int level)
	{
		// Reset comes first so that the objects, resources, preferences and clock of an earlier
		// load are gone; LoadScene then names the scene after its build index, e.g. level 3 gives
		// "Level3" with index 3.
		Engine.Reset();
		Engine.LoadScene("Level" + level, level);

		GameObject cameraObject = Make("Main Camera", null, new Vector3(0.5f, 20, -30));
		// Camera.main looks for the enabled camera on an active object tagged MainCamera, so this
		// tag is what lets scripts reach this camera.
		cameraObject.tag = "MainCamera";
		cameraObject.transform.rotation = Quaternion.Euler(60, 0, 0);
		Camera camera = cameraObject.AddComponent<Camera>();
		Level_CameraMove cameraMove = cameraObject.AddComponent<Level_CameraMove>();
		cameraMove.panSpeed = 0.05f;
		// The pivot sits at x 0.5, the same x as the player base and the spawn group, so camera,
		// base and spawns share one centre line.
		cameraMove.rotationCenter = Make("RotationCenter", null, new Vector3(0.5f, 0, 0));
		cameraMove.settingsPanel = Make("SettingsPanel");
		// Hidden at start; the Settings script on SettingsButton is given this same object further
		// down.
		cameraMove.settingsPanel.SetActive(false);
		Make("HazeLine").AddComponent<HazePositionScriptJS>().rotationCenter = cameraMove.rotationCenter;

		Make("StaticVars").AddComponent<StaticVarsScript>();

		// A thin 100 x 0.01 x 100 box on GroundLayer, the layer that groundLayerMask (256)
		// selects.
		GameObject ground = Make("Ground", null, new Vector3(0, 0.1f, 0));
		ground.transform.localScale = new Vector3(100, 0.01f, 100);
		ground.layer = GroundLayer;
		ground.AddComponent<BoxCollider>();

		// A trigger box at z -13, the point the spawn directions aim at. Engine reports trigger
		// overlaps only when one side has a Rigidbody or CharacterController, and every enemy
		// built below carries one of these, so the base itself needs neither.
		GameObject playerBase = Make("PlayerBase", null, new Vector3(0.5f, 0.5f, -13));
		playerBase.tag = "GroundTargetObject";
		playerBase.transform.localScale = new Vector3(6, 3, 8);
		playerBase.AddComponent<BoxCollider>().isTrigger = true;
		playerBase.AddComponent<PlayerBase>();

		GameObject spawns = Make("EnemySpawns", null, new Vector3(0.5f, 0, 13));
		// Two spawns flank the centre at x -0.5 and 1.5, at z 13, and each faces the base: for x
		// -0.5 the forward (1, 0, -26) runs from (-0.5, 0, 13) to (0.5, 0, -13), the base's
		// position.
		foreach (float x in new[] { -0.5f, 1.5f })
			Make("Spawn", spawns.transform, new Vector3(x, 0, 13)).transform.forward = new Vector3(0.5f - x, 0, -26);

		// Only original goes to the hex prefabs, while all four go to LevelMaster, so a new hex
		// starts with the material that LevelMaster knows as originalMat.
		Material original = new Material(), hover = new Material(), unavailable = new Material(), taken = new Material();
		GameObject master = Make("_LevelMaster");
		// Enemy_Base.Awake finds this object through the LevelMaster tag.
		master.tag = "LevelMaster";
		// Created before GridManager, which is handed this reference.
		LevelMaster levelMaster = master.AddComponent<LevelMaster>();

		GameObject gridObject = Make("GridManager");
		GridManager grid = gridObject.AddComponent<GridManager>();
		grid.AstarController = gridObject.AddComponent<AstarPath>();
		grid.LevelMaster = levelMaster;
		grid.enemyPathHex = Hex("EnemyPathHex", original);
		grid.turretHex = Hex("TurretHex", original);
		// Placement hexes go on PlacementLayer, which placementLayerMask (512) selects, and start
		// tagged as open.
		grid.turretHex.layer = PlacementLayer;
		grid.turretHex.tag = "PlacementPlane_Open";
		grid.turretHex.AddComponent<PlacementPlane>();
		// Empty parents; turretHexGrid is also given to LevelMaster as hexGrids, so both scripts
		// work on one object.
		grid.enemyPathGrid = Make("enemyPathGrid");
		grid.turretHexGrid = Make("turretHexGrid");

		levelMaster.mainCamera = camera;
		levelMaster.hexGrids = grid.turretHexGrid;
		levelMaster.enemySpawns = spawns.transform;
		levelMaster.placementLayerMask = 1 << PlacementLayer;
		levelMaster.groundLayerMask = 1 << GroundLayer;
		levelMaster.originalMat = original;
		levelMaster.hoverMat = hover;
		levelMaster.unavailableMat = unavailable;
		levelMaster.takenMat = taken;
		levelMaster.onColor = onColor;
		levelMaster.offColor = offColor;
		levelMaster.disabledColor = disabledColor;
		// The zone is flagged as an asset before its MeshRenderer is added; MakePrefab only marks
		// objects, so the later component still belongs to the template.
		levelMaster.radarZone = Prefab(Make("RadarZone"));
		levelMaster.radarZone.AddComponent<MeshRenderer>();
		// Each counter is a GameObject holding a Text, and the host reads these texts for its HUD
		// line.
		levelMaster.waveCounter = Counter("WaveCounter");
		levelMaster.scoreCounter = Counter("ScoreCounter");
		levelMaster.healthCounter = Counter("HealthCounter");
		levelMaster.cashCounter = Counter("CashCounter");

		levelMaster.upgradePanel = Make("UpgradePanel");
		// upgradeBtn keeps the Yes GameObject and btnConfirmUpgrade its GUITexture; both Yes and
		// No get an UpgradeBtnClick.
		levelMaster.upgradeText = Make("UpgradeText", levelMaster.upgradePanel.transform).AddComponent<GUIText>();
		levelMaster.upgradeBtn = Button("Btn_Yes", levelMaster.upgradePanel.transform, new Rect(400, 300, 100, 50));
		levelMaster.btnConfirmUpgrade = levelMaster.upgradeBtn.GetComponent<GUITexture>();
		levelMaster.btnCancelUpgrade = Button("Btn_No", levelMaster.upgradePanel.transform, new Rect(520, 300, 100, 50)).GetComponent<GUITexture>();
		levelMaster.btnConfirmUpgrade.gameObject.AddComponent<UpgradeBtnClick>();
		levelMaster.btnCancelUpgrade.gameObject.AddComponent<UpgradeBtnClick>();
		// Deactivated last, after the text and both buttons have been built under it.
		levelMaster.upgradePanel.SetActive(false);

		levelMaster.allStructures = Turrets();
		levelMaster.allButtons = new GameObject[buttonNames.Length];
		// Buttons of 120 x 60 pixels, 6 apart along the bottom edge (origin bottom left): button i
		// starts at x 12 + 126i, so button 7 spans 894 to 1014 of the 1024-pixel screen.
		for (int i = 0; i < buttonNames.Length; i++)
			levelMaster.allButtons[i] = Button(buttonNames[i], null, new Rect(12 + 126 * i, 10, 120, 60));

		// One sprite array is shared by the speed and pause scripts.
		Sprite[] sprites = { new Sprite(), new Sprite(), new Sprite() };
		// The three controls sit in the top right corner, y 698 to 758 of 768 and x 820 to 1012;
		// each AddComponent chain puts the Image and the script on the same button object.
		Button("SpeedButton", null, new Rect(820, 698, 60, 60)).AddComponent<Image>().gameObject.AddComponent<GameSpeed>().sprite = sprites;
		Button("PauseButton", null, new Rect(886, 698, 60, 60)).AddComponent<Image>().gameObject.AddComponent<PauseBtnScript>().sprite = sprites;
		Button("SettingsButton", null, new Rect(952, 698, 60, 60)).AddComponent<Image>().gameObject.AddComponent<Settings>().SettingsPanel = cameraMove.settingsPanel;

		// The enemy prefabs are registered before Load returns, and so before the first
		// Engine.Frame, where StartPending runs LevelMaster.Start, which loads them by name.
		Enemies();
		return levelMaster;
	}

	/// <summary>
	/// A new object, given its parent first and then its position (the origin by default).
	/// </summary>
	static GameObject Make(string name, Transform parent = null, Vector3 position = default)
	{
		var o = new GameObject(name);
		o.transform.parent = parent;
		o.transform.position = position;
		return o;
	}

	/// <summary>
	/// MakePrefab flags the object and all its children as assets, out of the scene, and returns
	/// the same object, so callers keep working on it.
	/// </summary>
	static GameObject Prefab(GameObject o) { return Engine.MakePrefab(o); }

	static GameObject Hex(string name, Material material)
	{
		GameObject hex = Make(name);
		// A flat 2 x 0.1 x 2 slab.
		hex.transform.localScale = new Vector3(2, 0.1f, 2);
		hex.AddComponent<MeshRenderer>().material = material;
		hex.AddComponent<BoxCollider>();
		return Prefab(hex);
	}

	static GameObject Counter(string name) { return Make(name).AddComponent<Text>().gameObject; }

	static GameObject Button(string name, Transform parent, Rect inset)
	{
		GameObject button = Make(name, parent);
		// Engine.Pointer hit-tests a GUITexture against its pixelInset, so this rect is both where
		// the button sits and where it can be clicked.
		button.AddComponent<GUITexture>().pixelInset = inset;
		return button;
	}

	/// <summary>Particles that live for duration seconds, then remove their object.</summary>
	static GameObject Effect(string name, float duration)
	{
		GameObject effect = Make(name);
		// ParticleSystem.IsAlive stays true for duration seconds of game time, e.g. 0.5 s for the
		// explosions.
		effect.AddComponent<ParticleSystem>().duration = duration;
		effect.AddComponent<ElectricitySparkDestroy>();
		return Prefab(effect);
	}

	static GameObject Projectile(string name, GameObject explosion, bool rocket)
	{
		Projectile_Cannon shell = Make(name).AddComponent<Projectile_Cannon>();
		// Rockets fly at 15 and shells at 25.
		shell.mySpeed = rocket ? 15 : 25;
		shell.isRocket = rocket;
		shell.myExplosion = explosion;
		return Prefab(shell.gameObject);
	}

	/// <summary>A prefab whose child "Turret" (tag Turret) holds the script T, a trigger range and a ball to aim.</summary>
	static T Turret<T>(string name, float range, out Transform ball) where T : Turret_Base, new()
	{
		// The root only holds the name; the script, the range sphere of radius range and an
		// AudioSource sit on the child at height 1, and the aiming ball at height 1.5.
		GameObject turret = Make("Turret", Make(name).transform, new Vector3(0, 1, 0));
		turret.tag = "Turret";
		SphereCollider sphere = turret.AddComponent<SphereCollider>();
		sphere.radius = range;
		sphere.isTrigger = true;
		turret.AddComponent<AudioSource>();
		ball = Make("Ball", turret.transform, new Vector3(0, 1.5f, 0)).transform;
		return turret.AddComponent<T>();
	}

	/// <summary>
	/// Placed one unit further along z than its parent and x to the side, e.g. MuzzleL with x -0.3
	/// on a ball at (0, 1.5, 0) lands at (-0.3, 1.5, 1).
	/// </summary>
	static Transform Part(string name, Transform parent, float x = 0) { return Make(name, parent, parent.position + new Vector3(x, 0, 1)).transform; }

	static GameObject Beam<R>(Transform parent, string name = "Beam") where R : Renderer, new()
	{
		GameObject beam = Part(name, parent).gameObject;
		// Beams start hidden.
		beam.AddComponent<R>().enabled = false;
		return beam;
	}

	/// <summary>
	/// Marks from the root named after the turret, the parent of the script's object, so the child
	/// and all its parts become assets too.
	/// </summary>
	static GameObject Root(Turret_Base turret) { return Prefab(turret.transform.parent.gameObject); }

	static GameObject[] Turrets()
	{
		// One 0.5 s explosion is shared by shells, rockets and the muzzle flash.
		GameObject explosion = Effect("Explosion", 0.5f);
		GameObject shell = Projectile("Shell", explosion, false);
		GameObject flash = Make("MuzzleFlash");
		flash.AddComponent<ParticleSystem>().duration = 0.2f;
		// The flash carries a static Projectile_Cannon with the same explosion; it is flagged in
		// place and is not in the returned array.
		Projectile_Cannon flashShot = flash.AddComponent<Projectile_Cannon>();
		flashShot.isStatic = true;
		flashShot.myExplosion = explosion;
		Prefab(flash);

		// The rocket cannon is built first because cannon.myUpgrade points to its root; it has no
		// button of its own and is reached only as the cannon's upgrade at cost 300.
		Turret_Cannon rocket = Turret<Turret_Cannon>("Turret_RocketCannon", 6, out Transform rocketBall);
		rocket.turretBall = rocketBall;
		rocket.MuzzlePositions = new[] { Part("MuzzleL", rocketBall, -0.3f), Part("MuzzleR", rocketBall, 0.3f) };
		rocket.myProjectile = Projectile("Rocket", explosion, true);
		rocket.muzzleEffect = flash;
		rocket.myDamageAmount = 40;

		Turret_Cannon cannon = Turret<Turret_Cannon>("Turret_Cannon", 6, out Transform cannonBall);
		cannon.turretBall = cannonBall;
		cannon.MuzzlePositions = new[] { Part("Muzzle", cannonBall) };
		cannon.myProjectile = shell;
		cannon.muzzleEffect = flash;
		cannon.myDamageAmount = 25;
		cannon.myUpgrade = Root(rocket);
		cannon.myUpgradeCost = 300;
		cannon.myUpgradeName = "Rocket Cannon";

		LaserScript laser = Turret<LaserScript>("Turret_Laser", 7, out Transform laserBall);
		laser.turretBall = laserBall;
		laser.laserbeam = Beam<LineRenderer>(laserBall);
		laser.reloadTime = 5;
		laser.myDamageAmount = 10;

		CoolingLaserScript cooling = Turret<CoolingLaserScript>("Turret_CoolingLaser", 7, out Transform coolingBall);
		cooling.turretBall = coolingBall;
		cooling.laserbeam = Beam<LineRenderer>(coolingBall);
		cooling.reloadTime = 5;

		FlatLaserScript flat = Turret<FlatLaserScript>("Turret_FlatLaser", 7, out Transform flatBall);
		flat.turretBall = flatBall;
		flat.rotationMarker = Part("RotationMarker", flatBall).gameObject;
		flat.laserbeam = Beam<MeshRenderer>(flatBall);
		// The flat beam is a 3 x 3 x 12 trigger box one unit ahead of its ball.
		flat.laserbeam.transform.localScale = new Vector3(3, 3, 12);
		flat.laserbeam.AddComponent<BoxCollider>().isTrigger = true;
		flat.laserbeam.AddComponent<FixedPosition>();
		flat.myDamageAmount = 15;

		HeavyLaserScript heavy = Turret<HeavyLaserScript>("Turret_HeavyLaser", 8, out Transform heavyBall);
		heavy.turretBall = heavyBall;
		heavy.MuzzlePosition = Part("Muzzle", heavyBall);
		heavy.rotationMarker = Part("RotationMarker", heavyBall).gameObject;
		heavy.rotationCorrector = heavyBall.gameObject;
		heavy.laserbeam = Beam<LineRenderer>(heavyBall);
		heavy.myDamageAmount = 60;

		CyclotronLaserScript cyclotron = Turret<CyclotronLaserScript>("Turret_Cyclotron", 8, out Transform cyclotronBall);
		cyclotron.turretBall = cyclotronBall;
		cyclotron.MuzzlePositions = new[] { Part("MuzzleL", cyclotronBall, -0.4f), Part("MuzzleR", cyclotronBall, 0.4f) };
		cyclotron.laserbeam_l = Beam<LineRenderer>(cyclotronBall, "BeamL");
		cyclotron.laserbeam_r = Beam<LineRenderer>(cyclotronBall, "BeamR");
		cyclotron.myDamageAmount = 40;

		// The radar uses no ball.
		RadarScript radar = Turret<RadarScript>("Turret_Radar", 6, out Transform _);
		// With a Rigidbody its collider counts as moving in Engine.PhysicsStep, so its range
		// trigger is also paired with colliders that have neither a Rigidbody nor a
		// CharacterController.
		radar.gameObject.AddComponent<Rigidbody>();

		MardukLaserScript marduk = Turret<MardukLaserScript>("Turret_Marduk", 8, out Transform mardukBall);
		marduk.turretBall = mardukBall;
		marduk.MuzzlePositions = new[] { Part("Muzzle", mardukBall) };
		marduk.rotationCorrector = mardukBall.gameObject;
		marduk.laserbeam = Beam<LineRenderer>(mardukBall);

		return new[] { Root(cannon), Root(laser), Root(cooling), Root(flat), Root(heavy), Root(cyclotron), Root(radar), Root(marduk) };
	}

	/// <summary>The 8 enemies, registered as resources: an attack jet, then the ground units.</summary>
	static void Enemies()
	{
		// One explosion prefab serves all eight enemies.
		GameObject explosion = Effect("EnemyExplosion", 0.5f);
		for (int id = 0; id < EnemyNames.Length; id++)
		{
			GameObject enemy = Make(EnemyNames[id]);
			enemy.tag = "Enemy";
			// Every enemy gets a child Center half a unit up.
			Make("Center", enemy.transform, new Vector3(0, 0.5f, 0));
			// ID 0, Enemy_Banshee, is the attack jet, moved by a Rigidbody; the others are
			// floating units with a CharacterController and a Seeker.
			if (id == 0)
			{
				AttackJet jet = enemy.AddComponent<AttackJet>();
				jet.explosionEffect = explosion;
				jet.smokeTrail = Make("Smoke", enemy.transform).AddComponent<ParticleEmitter>();
				enemy.AddComponent<Rigidbody>();
				enemy.AddComponent<BoxCollider>();
			}
			else
			{
				Enemy_FloatingUnit unit = enemy.AddComponent<Enemy_FloatingUnit>();
				// Stats grow with the ID: ID 1 gets speed 95, health 60 and cash 30, and ID 7 gets
				// 185, 180 and 90.
				unit.speed = 80 + 15 * id;
				unit.health = 40 + 20 * id;
				unit.myCashValue = 20 + 10 * id;
				unit.explosionEffect = explosion;
				// Only Enemy_Dorcha_Shield, ID 4, gets both shield flags.
				unit.hasShield = unit.hasShieldTiamat = EnemyNames[id] == "Enemy_Dorcha_Shield";
				unit.seeker = enemy.AddComponent<Seeker>();
				unit.controller = enemy.AddComponent<CharacterController>();
				unit.tankBody = Make("Body", enemy.transform).transform;
				unit.tankCompas = Make("Compass", enemy.transform).transform;
			}
			// Registered under its name, so a resource lookup by EnemyNames[id] finds this prefab.
			Engine.RegisterResource(EnemyNames[id], Prefab(enemy));
		}
	}
}
