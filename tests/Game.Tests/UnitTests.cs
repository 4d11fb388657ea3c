/*
 * Checks enemies and turrets in a loaded level 1: movement, damage, rewards and each turret kind's
 * effect. FirstEnemy loads the level, waits and returns the first tagged enemy, a Belenor with 80
 * health at difficulty 1. TurretAt instantiates an allStructures entry anywhere and returns the
 * component on its child named Turret, so a turret acts without being placed on a hex.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The enemies and what the turrets do to them, in a loaded level.</summary>
public class UnitTests
{
	static Enemy_FloatingUnit FirstEnemy(out LevelMaster levelMaster, float seconds = 1)
	{
		levelMaster = LevelScene.Load(1);
		Play.Seconds(seconds);
		return Play.Tagged("Enemy")[0].GetComponent<Enemy_FloatingUnit>();
	}

	/// <summary>
	/// The indices used below are 0 cannon, 2 cooling laser, 5 cyclotron, 6 radar and 7 Marduk.
	/// </summary>
	static T TurretAt<T>(LevelMaster levelMaster, int structure, Vector3 position) where T : Turret_Base
	{
		return Play.Spawn(levelMaster.allStructures[structure], position).transform.Find("Turret").GetComponent<T>();
	}

	[Fact]
	public void AGroundUnitFollowsItsPathToTheBaseAndPaysItsRewardWhenShotDown()
	{
		Enemy_FloatingUnit unit = FirstEnemy(out LevelMaster levelMaster);
		// The unit's path ends at the GroundTargetObject. While moving it heads toward lower z
		// with its body kept level.
		Play.At(GameObject.FindWithTag("GroundTargetObject").transform.position, unit.path.vectorPath[^1]);
		Vector3 before = unit.transform.position;
		Play.Seconds(1);
		Assert.Equal(unit.speed * 0.02f, Vector3.Distance(before, unit.transform.position), 2);
		Assert.True(unit.transform.position.z < before.z);
		Assert.Equal((0f, 0f), (unit.tankBody.localEulerAngles.x, unit.tankBody.localEulerAngles.z));

		// TakeDamage accepts an int or a float. 30 takes 80 to 50, and 60 more kills the unit,
		// paying 40 cash (350 → 390) and lowering the count to 2.
		unit.gameObject.SendMessage("TakeDamage", 30);
		Assert.Equal(50, unit.health);
		unit.gameObject.SendMessage("TakeDamage", 50f);
		unit.gameObject.SendMessage("TakeDamage", 10f);
		Assert.Equal(2, levelMaster.enemyCount);
		Assert.Equal(("390", "190"), (Play.Text(levelMaster.cashCounter), Play.Text(levelMaster.scoreCounter)));
		// The unit is only destroyed, and its explosion spawned, on the next frame.
		Engine.Frame(0.02f);
		Assert.True(unit == null);
		Assert.NotNull(GameObject.Find("EnemyExplosion(Clone)"));
	}

	[Fact]
	public void DifficultyScalesHealthAndScoreEnlilShotFreezesAndTheEnemyCountStaysAtZero()
	{
		Enemy_FloatingUnit unit = FirstEnemy(out LevelMaster levelMaster);
		// EnlilShot holds the unit in place for a full second and raises its freeze shield.
		unit.gameObject.SendMessage("EnlilShot");
		Vector3 frozen = unit.transform.position;
		Play.Seconds(1);
		Play.At(frozen, unit.transform.position);
		Assert.True(unit.freezeShieldUp);

		// At difficulty 2 a new Belenor has 160 health. Its explosion adds 160 + 110 × 2 = 380
		// score, and a count already at 0 stays at 0.
		levelMaster.difficultyMultiplier = 2;
		Enemy_FloatingUnit tough = Play.Spawn((GameObject)Resources.Load("Enemy_Belenor"), new Vector3(20, 0.5f, 0)).GetComponent<Enemy_FloatingUnit>();
		Assert.Equal(160, tough.health);
		levelMaster.enemyCount = 0;
		int score = levelMaster.scoreCount;
		tough.gameObject.SendMessage("Explode");
		Assert.Equal(0, levelMaster.enemyCount);
		Assert.Equal(score + 160 + 110 * 2, levelMaster.scoreCount);
	}

	[Fact]
	public void AnAttackJetFliesForwardSmokesFrom75PercentAndExplodesWithItsReward()
	{
		LevelMaster levelMaster = Play.Started();
		// At difficulty 2 the Banshee has 600 health. It flies toward +z at forwardSpeed, which
		// lies between 14 and 20.
		levelMaster.difficultyMultiplier = 2;
		AttackJet jet = Play.Spawn((GameObject)Resources.Load("Enemy_Banshee"), new Vector3(0, 0.5f, 20)).GetComponent<AttackJet>();
		Engine.Frame(0.02f);
		Assert.InRange(jet.forwardSpeed, 14, 20);
		Assert.Equal(600, jet.health);
		float z = jet.transform.position.z;
		Play.Seconds(1);
		Assert.Equal(jet.forwardSpeed, jet.transform.position.z - z, 2);

		// Smoke starts at 75 percent health. 140 damage leaves 460 with no smoke, and 10 more
		// leaves 450, exactly 75 percent of 600, so it smokes.
		jet.TakeDamage(140);
		Assert.False(jet.smokeTrail.emit);
		jet.TakeDamage(10);
		Assert.True(jet.smokeTrail.emit);
		int cash = levelMaster.cashCount;
		// 450 more kills the jet for 50 cash. The extra 10 afterwards pays nothing more.
		jet.TakeDamage(450);
		jet.TakeDamage(10);
		Assert.Equal(cash + 50, levelMaster.cashCount);
		Engine.Frame(0.02f);
		Assert.True(jet == null);
	}

	[Fact]
	public void ACannonTakesTheFirstEnemyInRangeAndItsShellsDamageIt()
	{
		LevelMaster levelMaster = Play.Started();
		// A cannon at (0.5, 0, 4) locks onto the first spawned enemy, and a shell takes 25 of its
		// 80 health.
		Turret_Cannon cannon = TurretAt<Turret_Cannon>(levelMaster, 0, new Vector3(0.5f, 0, 4));
		Enemy_FloatingUnit first = Play.Tagged("Enemy")[0].GetComponent<Enemy_FloatingUnit>();
		Assert.True(Play.Until(() => cannon.myTarget != null, 5));
		Assert.Same(first.transform, cannon.myTarget);
		Assert.True(Play.Until(() => GameObject.Find("Shell(Clone)") != null, 2));
		Assert.True(Play.Until(() => first.health < 80, 2));
		Assert.Equal(80 - 25, first.health);

		// Moving the enemy to (40, 0.5, 40) puts it out of range, and within 0.1 s the cannon's
		// target changes.
		first.transform.position = new Vector3(40, 0.5f, 40);
		Play.Seconds(0.1f);
		Assert.NotSame(first.transform, cannon.myTarget);
	}

	[Fact]
	public void AStaticShotDamagesAtOnceUnlessShieldedAndARocketWithoutTargetExplodes()
	{
		Enemy_FloatingUnit unit = FirstEnemy(out LevelMaster levelMaster, 0.1f);
		Enemy_FloatingUnit shielded = Play.Spawn((GameObject)Resources.Load("Enemy_Dorcha_Shield"), new Vector3(20, 0.5f, 0)).GetComponent<Enemy_FloatingUnit>();
		Turret_Cannon cannon = levelMaster.allStructures[0].transform.Find("Turret").GetComponent<Turret_Cannon>();
		foreach (Enemy_FloatingUnit target in new[] { unit, shielded })
		{
			// With target and damage set before its first frame, the muzzle effect hits at once:
			// 80 → 70, while the shielded unit loses nothing.
			Projectile_Cannon flash = Play.Spawn(cannon.muzzleEffect, Vector3.zero).GetComponent<Projectile_Cannon>();
			flash.target = target.transform;
			flash.myDamageAmount = 10;
		}
		float shieldedHealth = shielded.health;
		Engine.Frame(0.02f);
		Assert.Equal(80 - 10, unit.health);
		Assert.Equal(shieldedHealth, shielded.health);
		Play.Seconds(0.3f);
		Assert.Null(GameObject.Find("MuzzleFlash(Clone)"));

		// The upgrade's rocket, spawned with no target, is gone within 0.1 s and leaves an
		// Explosion.
		GameObject rocket = cannon.myUpgrade.transform.Find("Turret").GetComponent<Turret_Cannon>().myProjectile;
		GameObject shot = Play.Spawn(rocket, Vector3.zero);
		Play.Seconds(0.1f);
		Assert.True(shot == null);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
	}

	/// <summary>
	/// Structure 1 reloads every 0.5 s, and structures 3, 4 and 5 every second. The time between
	/// the first and second damage must match to one decimal.
	/// </summary>
	[Theory]
	[InlineData(1, 0.5f)]
	[InlineData(3, 1)]
	[InlineData(4, 1)]
	[InlineData(5, 1)]
	public void EachDamagingLaserHurtsTheEnemyInItsRangeOncePerReload(int structure, float reload)
	{
		Enemy_FloatingUnit unit = FirstEnemy(out LevelMaster levelMaster, 0.1f);
		TurretAt<Turret_Base>(levelMaster, structure, unit.transform.position + new Vector3(4, -0.5f, -4));
		Assert.True(Play.Until(() => unit.health < 80, 2));
		float first = Time.time, health = unit.health;
		Assert.True(Play.Until(() => unit.health < health, 2));
		Assert.Equal(reload, Time.time - first, 1);
	}

	[Fact]
	public void ATiamatShieldTurnsTheCyclotronAwayAndTheCoolingLaserOnlyShowsItsBeam()
	{
		LevelMaster levelMaster = Play.Started();
		Enemy_FloatingUnit shielded = Play.Spawn((GameObject)Resources.Load("Enemy_Dorcha_Shield"), new Vector3(20, 0.5f, 0)).GetComponent<Enemy_FloatingUnit>();
		float health = shielded.health;
		// The cyclotron turns its laser on near the shielded unit, yet that unit's health stays
		// unchanged.
		CyclotronLaserScript cyclotron = TurretAt<CyclotronLaserScript>(levelMaster, 5, new Vector3(20, 0, -2));
		Assert.True(Play.Until(() => cyclotron.laserOn, 2));
		Assert.Equal(health, shielded.health);

		// The cooling laser targets the shielded unit and shows its beam, but after a second its
		// health is unchanged.
		CoolingLaserScript cooling = TurretAt<CoolingLaserScript>(levelMaster, 2, new Vector3(20, 0, 2));
		Play.Seconds(0.1f);
		Assert.Same(shielded.transform, cooling.myTarget);
		Assert.True(cooling.laserbeam.GetComponent<Renderer>().enabled);
		Play.Seconds(1);
		Assert.Equal(health, shielded.health);
	}

	[Fact]
	public void MardukFreezesItsTargetThenTakesOneThatIsNotFrozen()
	{
		Enemy_FloatingUnit first = FirstEnemy(out LevelMaster levelMaster, 1.1f);
		Enemy_FloatingUnit second = Play.Tagged("Enemy")[1].GetComponent<Enemy_FloatingUnit>();
		// At 1.1 s two enemies exist. Marduk freezes one to speed 0, then goes on to the other.
		MardukLaserScript marduk = TurretAt<MardukLaserScript>(levelMaster, 7, new Vector3(0.5f, 0, 8));
		Assert.True(Play.Until(() => first.freezeShieldUp || second.freezeShieldUp, 2));
		Enemy_FloatingUnit frozen = first.freezeShieldUp ? first : second, other = frozen == first ? second : first;
		Assert.Equal(0, frozen.speed);
		Assert.True(Play.Until(() => other.freezeShieldUp, 2));
	}

	[Fact]
	public void ARadarDoublesTheRangeOfATurretInItsRangeOnlyOnce()
	{
		LevelMaster levelMaster = Play.Started();
		// A cannon within a radar's reach has its range doubled to 12. A second radar leaves it at
		// 12.
		Turret_Cannon cannon = TurretAt<Turret_Cannon>(levelMaster, 0, new Vector3(-3, 0, 0));
		SphereCollider range = cannon.GetComponent<SphereCollider>();
		TurretAt<RadarScript>(levelMaster, 6, new Vector3(-3, 0, 4));
		Play.Seconds(0.1f);
		Assert.Equal(12, range.radius);
		Assert.True(cannon.radarExists);
		RadarScript radar = TurretAt<RadarScript>(levelMaster, 6, new Vector3(-3, 0, -4));
		Play.Seconds(0.1f);
		Assert.Equal(12, range.radius);
		SphereCollider radarRange = radar.GetComponent<SphereCollider>();
		float radarRadius = radarRange.radius;
		// UpdateRadius(2) doubles the radar's own radius but leaves the cannon's at 12.
		radar.UpdateRadius(2);
		Assert.Equal((radarRadius * 2, 12f), (radarRange.radius, range.radius));
	}

	[Fact]
	public void ABarrierZoneSlowsAnEnemyTo40PercentInsideAndRestoresItOnExit()
	{
		LevelMaster levelMaster = LevelScene.Load(1);
		// A 100-second delay keeps a second wave enemy from spawning, so only one unit meets the
		// zone.
		levelMaster.respawnDelay = 100;
		GameObject zone = new GameObject("BarrierZone");
		zone.transform.position = new Vector3(0.5f, 0.5f, 6);
		// The box trigger spans z 5 to 7 and x −4.5 to 5.5 across the path.
		zone.transform.localScale = new Vector3(10, 3, 2);
		zone.AddComponent<BoxCollider>().isTrigger = true;
		zone.AddComponent<BarrierZoneScript>();
		Engine.Frame(0.02f);
		Enemy_FloatingUnit unit = Play.Tagged("Enemy").Single().GetComponent<Enemy_FloatingUnit>();
		float speed = unit.speed;
		Assert.True(Play.Until(() => unit.speed != speed, 5));
		// Inside the zone the unit moves at 40 percent of its entry speed.
		Assert.Equal(speed * 0.4f, unit.speed, 3);
		// A slower unit comes in behind it: each keeps its own entry speed, and the first to leave gets its own back.
		Enemy_FloatingUnit second = Play.Spawn((GameObject)Resources.Load("Enemy_Avertah"), unit.transform.position + new Vector3(0, 0, 0.5f)).GetComponent<Enemy_FloatingUnit>();
		// The first unit regains its full speed only after leaving past z 5, while the Avertah
		// behind it stays at 38, which is 40 percent of 95.
		Assert.True(Play.Until(() => unit.speed == speed, 5));
		Assert.True(unit.transform.position.z < 5);
		Assert.Equal(95 * 0.4f, second.speed, 3);
	}
}
