using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start, the level's course, the hex grids, placement and upgrade.</summary>
public class LevelTests
{
	[Fact]
	public void StartPlacesTheDraggedCannonDoublesTheSpeedUpgradesItAndPlaysTheLevelToItsEnd()
	{
		// With this argument set the entry point returns exit code 2 instead of 0, and only that
		// code is checked.
		Assert.Equal(2, Run("1", "Nothing,3").code);
		(int code, string[] lines) = Run("1", "0,408,359", "SpeedButton,1", "upgrade,17", "UpgradePanel/Btn_Yes,18");
		Assert.Equal(0, code);
		// Each status line ends with wave, score, health, cash and speed. The first three lines
		// show the start, the cannon's charge (350 − 180 = 170) and then the doubled speed.
		Assert.EndsWith("wave 1 / 3  score 0  health 10  cash 350  speed 1", lines[0]);
		Assert.EndsWith("cash 170  speed 1", lines[1]);
		Assert.EndsWith("cash 170  speed 2", lines[2]);
		// The panel line is found by its text rather than by position, and the line after it must
		// show exactly 300 less cash.
		int panel = Array.FindIndex(lines, line => line.EndsWith("speed 2  upgrade: Upgrade to Rocket Cannon for 300?"));
		Assert.Equal(Cash(lines[panel]) - 300, Cash(lines[panel + 1]));
		Assert.Contains(lines, line => line.Contains("wave 3 / 3"));
		// The last two lines give the requested scene, which must not be "none", and then the Win
		// and GameOver flags.
		Assert.StartsWith("scene requested: ", lines[^2]);
		Assert.DoesNotContain("none", lines[^2]);
		Assert.StartsWith("Win 1  GameOver 0", lines[^1]);
	}

	/// <summary>
	/// Runs the program's entry point in-process with the given arguments and returns its exit code
	/// and its non-empty printed lines.
	/// </summary>
	static (int code, string[] lines) Run(params string[] args)
	{
		var output = new StringWriter();
		// The previous writer is kept so it can be put back, because Console.Out is process-wide.
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			// The entry point is found by reflection on the assembly that defines LevelScene, and
			// it gets the arguments as its single string-array parameter. The cast to int requires
			// it to return an int.
			int code = (int)typeof(LevelScene).Assembly.EntryPoint.Invoke(null, new object[] { args });
			// Trimming removes any carriage returns and empty entries are dropped, so lines[^1] is
			// the last text line printed.
			return (code, output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
		}
		finally
		{
			// Restoring in finally keeps later output going to the real console even when the
			// entry point throws.
			Console.SetOut(console);
		}
	}

	/// <summary>
	/// Takes the text after "cash " up to the next space, so "... cash 170  speed 1" gives 170. A
	/// line without "cash " throws.
	/// </summary>
	static int Cash(string line) { return int.Parse(line.Split("cash ")[1].Split(' ')[0]); }

	[Fact]
	public void LevelStartSeedsThePlayerCarriesTheScoreOverAndShowsWaveOne()
	{
		LevelMaster levelMaster = LevelScene.Load(1);
		// Score is set after Load but before the first frame, yet the counter shows 500, so the
		// carried-over score is read during that frame.
		PlayerPrefs.SetInt("Score", 500);
		Engine.Frame(0.02f);
		// One frame writes 350 cash, 10 health and level 1, and clears the three outcome flags.
		Assert.Equal(new[] { 350, 10, 1, 0, 0, 0 }, new[] { "Cash", "Health", "CurrentLevel", "GameOver", "Win", "LevelComplete" }.Select(PlayerPrefs.GetInt));
		Assert.True(PlayerPrefs.HasKey("LevelStartTime"));
		Assert.Equal(new[] { "1 / 3", "500", "10", "350" }, new[] { levelMaster.waveCounter, levelMaster.scoreCounter, levelMaster.healthCounter, levelMaster.cashCounter }.Select(Play.Text));
		StaticVarsScript vars = GameObject.Find("StaticVars").GetComponent<StaticVarsScript>();
		Assert.True(vars.IsAllSet());
		Assert.Equal((10, 500, 350), (vars.health, vars.score, vars.cash));
		// With 350 cash only the first turret button is drawn in onColor, and every other button
		// uses disabledColor.
		Assert.Equal(levelMaster.onColor, levelMaster.allButtons[0].GetComponent<GUITexture>().color);
		Assert.All(levelMaster.allButtons.Skip(1), b => Assert.Equal(levelMaster.disabledColor, b.GetComponent<GUITexture>().color));
	}

	[Fact]
	public void WithoutStaticVarsATemporaryHolderIsSeededAndTheLevelStillStarts()
	{
		LevelMaster levelMaster = LevelScene.Load(1);
		// GameObject.Find skips inactive objects, so deactivating StaticVars before the first
		// frame makes the level seed a holder named "tmp" instead.
		GameObject.Find("StaticVars").SetActive(false);
		Engine.Frame(0.02f);
		StaticVarsScript holder = GameObject.Find("tmp").GetComponent<StaticVarsScript>();
		Assert.True(holder.IsAllSet());
		Assert.Equal((10, 0, 350), (holder.health, holder.score, holder.cash));
		// Both grids are still built, with 48 turret hexes and 20 enemy-path hexes.
		Assert.Equal(48, levelMaster.hexGrids.transform.childCount);
		Assert.Equal(20, GameObject.Find("enemyPathGrid").transform.childCount);
		Assert.Equal("1 / 3", Play.Text(levelMaster.waveCounter));
		Assert.Equal(3, levelMaster.enemyCount);
	}

	[Fact]
	public void AWaveSpawnsItsTotalApartAndTheNextStartsAfterTheIntermission()
	{
		// Started has already run one frame, so the first of wave 1's three enemies exists at y
		// 0.5. The others follow one second apart.
		LevelMaster levelMaster = Play.Started();
		Assert.Equal(3, levelMaster.enemyCount);
		Assert.Single(Play.Tagged("Enemy"));
		Assert.Equal(0.5f, Play.Tagged("Enemy")[0].transform.position.y);
		Play.Seconds(1);
		Assert.Equal(2, Play.Tagged("Enemy").Length);
		Play.Seconds(1);
		Assert.All(Play.Tagged("Enemy"), e => Assert.Equal("Enemy_Belenor(Clone)", e.name));
		Assert.Equal(3, Play.Tagged("Enemy").Length);

		foreach (GameObject enemy in Play.Tagged("Enemy"))
			enemy.SendMessage("Explode");
		// Once all three are exploded the wave is over. The next wave starts between 14.9 and 15.1
		// seconds later, and the counter reads 1 / 3 until then.
		Play.Seconds(14.9f);
		Assert.False(levelMaster.waveActive);
		Assert.Equal("1 / 3", Play.Text(levelMaster.waveCounter));
		Play.Seconds(0.2f);
		Assert.Equal("2 / 3", Play.Text(levelMaster.waveCounter));
		// Wave 2 counts four enemies. The multiplier rises by 0.005 to 1.005, and the spawn delay
		// becomes its reciprocal, about 0.995 s.
		Assert.Equal(4, levelMaster.enemyCount);
		Assert.Equal(1.005f, levelMaster.difficultyMultiplier, 5);
		Assert.Equal(1 / 1.005f, levelMaster.respawnDelay, 5);
		// A spent entry leaves the wave, so the four spawns are two of each type.
		Play.Seconds(4);
		Assert.Equal(new[] { "Enemy_Avertah(Clone)", "Enemy_Avertah(Clone)", "Enemy_Taranis(Clone)", "Enemy_Taranis(Clone)" }, Play.Tagged("Enemy").Select(e => e.name).OrderBy(n => n));
	}

	[Fact]
	public void AfterTheLastWaveTheLevelIsWonAndTheTransitionRequestedFourSecondsLater()
	{
		LevelMaster levelMaster = LevelScene.Load(1);
		Time.timeScale = 2;
		// Each polled frame explodes every enemy, and the level must finish within 10,000 frames
		// (200 × 50). Finishing puts timeScale back to 1.
		Assert.True(Play.Until(() =>
		{
			foreach (GameObject enemy in Play.Tagged("Enemy"))
				enemy.SendMessage("Explode");
			return !levelMaster.gameNotFinished;
		}, 200));
		Assert.Equal(1, Time.timeScale);
		// No enemy got through, so Health stays 10 and LevelsDone becomes 1.
		Assert.Equal(new[] { 1, 1, 0, 1, 10 }, new[] { "Win", "LevelComplete", "GameOver", "LevelsDone", "Health" }.Select(PlayerPrefs.GetInt));
		Assert.Equal((levelMaster.scoreCount, levelMaster.cashCount), (PlayerPrefs.GetInt("Score"), PlayerPrefs.GetInt("Cash")));
		Assert.Equal(PlayerPrefs.GetFloat("LevelEndTime") - PlayerPrefs.GetFloat("LevelStartTime"), PlayerPrefs.GetFloat("GameTotalTime"));
		Assert.Equal(levelMaster.cashCount, GameObject.Find("StaticVars").GetComponent<StaticVarsScript>().cash);
		// The scene request comes four seconds after the win: it is still null at 3.9 s and set by
		// 4.1 s.
		Play.Seconds(3.9f);
		Assert.Null(Engine.RequestedScene);
		Play.Seconds(0.2f);
		Assert.NotNull(Engine.RequestedScene);
	}

	[Fact]
	public void WinningTheLevelAtBuildIndex8EndsTheGame()
	{
		LevelMaster levelMaster = Play.Started(8);
		// FinishLevel is called directly, without playing. At build index 8 a win also sets
		// GameOver and records 8 levels done.
		levelMaster.FinishLevel(1);
		Assert.Equal((1, 1, 8), (PlayerPrefs.GetInt("Win"), PlayerPrefs.GetInt("GameOver"), PlayerPrefs.GetInt("LevelsDone")));
	}

	[Fact]
	public void AnEnemyReachingTheBaseExplodesAndTheLastHealthLosesTheLevel()
	{
		LevelMaster levelMaster = LevelScene.Load(1);
		// Starting from 2 health, the first enemy to reach the base costs one point and leaves two
		// in the count. The next enemy to arrive brings health to 0 and loses the level.
		levelMaster.healthCount = 2;
		Assert.True(Play.Until(() => Play.Text(levelMaster.healthCounter) == "1"));
		Assert.Equal(2, levelMaster.enemyCount);
		Assert.True(levelMaster.gameNotFinished);
		Assert.True(Play.Until(() => !levelMaster.gameNotFinished));
		Assert.Equal("0", Play.Text(levelMaster.healthCounter));
		Assert.Equal((0, 1), (PlayerPrefs.GetInt("Win"), PlayerPrefs.GetInt("GameOver")));
	}

	[Fact]
	public void BothGridsAreBuiltFromTheLevelLayoutsAndEveryEnemyGetsANewPath()
	{
		LevelMaster levelMaster = Play.Started();
		Transform turretHexes = levelMaster.hexGrids.transform, pathHexes = GameObject.Find("enemyPathGrid").transform;
		// The turret grid stays hidden until a drag begins, so Find by path fails. Transform.Find
		// on the grid's transform still reaches its hexes.
		Assert.False(levelMaster.hexGrids.activeSelf);
		Assert.Null(GameObject.Find("turretHexGrid/3-4"));
		// These are fixed layout positions for turret hexes 3-4 and 3-5 and for path hex 4-0.
		Play.At(new Vector3(-3, 0, 0.5f), turretHexes.Find("3-4").position);
		Play.At(new Vector3(-2, 0, -1), turretHexes.Find("3-5").position);
		Play.At(new Vector3(-1, -0.5f, 6.5f), pathHexes.Find("4-0").position);
		string[] names = pathHexes.Cast<Transform>().Select(h => h.name).ToArray();
		Assert.Equal(("4-0", "5-9"), (names.Min(), names.Max()));

		Play.Seconds(2);
		// After two seconds of spawning, UpdatePath gives every enemy a path whose first point is
		// its current position.
		GameObject.Find("GridManager").GetComponent<GridManager>().UpdatePath();
		Assert.All(Play.Tagged("Enemy"), e => Play.At(e.transform.position, e.GetComponent<Enemy_FloatingUnit>().path.vectorPath[0]));
	}

	[Fact]
	public void DraggingAnAffordableButtonOntoAnOpenHexPlacesTheTurretAndChargesIt()
	{
		LevelMaster levelMaster = Play.Started();
		// The pixel from Over puts the preview over hex 3-4, and holding keeps the drag open so
		// the preview can be inspected.
		Vector3 pixel = Play.Over(levelMaster, "3-4");
		Play.Drag(levelMaster, 0, pixel, hold: true);
		Transform hex = levelMaster.hexGrids.transform.Find("3-4");
		Assert.True(levelMaster.hexGrids.activeSelf);
		// While the button is held, only 3-4 is selected and it uses hoverMat. The preview sits
		// 0.105 up, its Turret has no SphereCollider, and a RadarZone of scale 6 is shown.
		Assert.Equal(new[] { "3-4" }, Play.Selected());
		Assert.Same(levelMaster.hoverMat, hex.GetComponent<Renderer>().material);
		Play.At(new Vector3(hex.position.x, 0.105f, hex.position.z), levelMaster.cursorTurret.transform.position);
		Assert.Null(levelMaster.cursorTurret.transform.Find("Turret").GetComponent<SphereCollider>());
		Assert.Equal(6, GameObject.Find("RadarZone(Clone)").transform.localScale.x);

		// Releasing over the hex places the cannon 1.3 above it, marks the plane taken and charges
		// 180. It also hides the grid and removes the preview and its RadarZone.
		Engine.SetMouse(pixel, false);
		Engine.Frame(0.02f);
		GameObject turret = GameObject.Find("Turret_Cannon(Clone)");
		Play.At(hex.position + new Vector3(0, 1.3f, 0), turret.transform.position);
		PlacementPlane plane = hex.GetComponent<PlacementPlane>();
		Assert.False(plane.isOpen);
		Assert.Same(turret, plane.myStructure);
		Assert.Equal("PlacementPlane_Taken", hex.tag);
		Assert.Same(levelMaster.takenMat, hex.GetComponent<Renderer>().material);
		Assert.Equal("170", Play.Text(levelMaster.cashCounter));
		Assert.False(levelMaster.hexGrids.activeSelf);
		// The check uses == null because a destroyed Unity object compares equal to null.
		Assert.True(levelMaster.cursorTurret == null);
		Assert.Null(GameObject.Find("RadarZone(Clone)"));
	}

	[Fact]
	public void AGreyedButtonOrAReleaseOffTheGridPlacesNothing()
	{
		LevelMaster levelMaster = Play.Started();
		// At 350 cash button 4 is greyed, so pressing it never shows the grid.
		Play.Drag(levelMaster, 4, Play.Over(levelMaster, "2-4"), hold: true);
		Assert.False(levelMaster.hexGrids.activeSelf);
		Engine.SetMouse(Play.Over(levelMaster, "2-4"), false);
		Engine.Frame(0.02f);
		// Button 0 is released at pixel (1000, 700), where no hex lies, so nothing is placed and
		// cash and every hex tag stay as they were.
		Play.Drag(levelMaster, 0, new Vector3(1000, 700, 0));
		Assert.Null(GameObject.Find("Turret_HeavyLaser(Clone)"));
		Assert.Null(GameObject.Find("Turret_Cannon(Clone)"));
		Assert.Equal("350", Play.Text(levelMaster.cashCounter));
		Assert.All(levelMaster.hexGrids.transform.Cast<Transform>(), h => Assert.Equal("PlacementPlane_Open", h.tag));
	}

	[Fact]
	public void AThreeHexTurretTakesTheHoveredHexAndTheFirstOpenAdjacentPair()
	{
		// Button 1 takes the hovered hex and the first adjacent pair that is open. Over 2-4 that
		// is 2-3 and 3-4, and over 2-5 it is 3-4 and 3-5.
		LevelMaster levelMaster = Play.Started(cash: 5000);
		Play.Drag(levelMaster, 1, Play.Over(levelMaster, "2-4"), hold: true);
		Assert.Equal(new[] { "2-3", "2-4", "3-4" }, Play.Selected());
		Engine.SetMouse(Play.Over(levelMaster, "2-5"), true);
		Engine.Frame(0.02f);
		Assert.Equal(new[] { "2-5", "3-4", "3-5" }, Play.Selected());
		// With 2-3 taken the pair (3-4, 2-3) fails, and the search goes on round the hex.
		levelMaster.hexGrids.transform.Find("2-3").GetComponent<PlacementPlane>().isOpen = false;
		Engine.SetMouse(Play.Over(levelMaster, "2-4"), true);
		Engine.Frame(0.02f);
		Assert.Equal(new[] { "1-3", "1-4", "2-4" }, Play.Selected());

		Engine.SetMouse(Play.Over(levelMaster, "2-4"), false);
		Engine.Frame(0.02f);
		// The laser stands at the centroid of its three hexes at y 0, facing 2-4, and costs 365.
		Transform[] hexes = new[] { "1-3", "1-4", "2-4" }.Select(levelMaster.hexGrids.transform.Find).ToArray();
		Transform laser = GameObject.Find("Turret_Laser(Clone)").transform;
		Play.At(new Vector3(hexes.Average(h => h.position.x), 0, hexes.Average(h => h.position.z)), laser.position);
		Play.At((hexes[2].position - laser.position).normalized, laser.forward);
		Assert.All(hexes, h => Assert.Equal("PlacementPlane_Taken", h.tag));
		Assert.Equal(5000 - 365, levelMaster.cashCount);
	}

	[Fact]
	public void ASevenHexTurretNeedsAllSixNeighboursOpen()
	{
		// 5000 cash makes button 4 affordable, so only the neighbour rule can block it.
		LevelMaster levelMaster = Play.Started(cash: 5000);
		// Column 0 holds no turret hex, so 1-4 lacks three neighbours.
		Play.Drag(levelMaster, 4, Play.Over(levelMaster, "1-4"), hold: true);
		Assert.Equal(new[] { "1-3", "1-4", "1-5", "2-4" }, Play.Selected());
		Assert.All(Play.Tagged("Grid_Selected"), h => Assert.Same(levelMaster.unavailableMat, h.GetComponent<Renderer>().material));
		Engine.SetMouse(Play.Over(levelMaster, "1-4"), false);
		Engine.Frame(0.02f);
		Assert.Null(GameObject.Find("Turret_HeavyLaser(Clone)"));

		// Around 2-4 all six neighbours are open, so the heavy laser is placed and seven hexes are
		// taken.
		Play.Drag(levelMaster, 4, Play.Over(levelMaster, "2-4"));
		Assert.NotNull(GameObject.Find("Turret_HeavyLaser(Clone)"));
		Assert.Equal(7, levelMaster.hexGrids.transform.Cast<Transform>().Count(h => h.tag == "PlacementPlane_Taken"));
	}

	[Fact]
	public void TheUpgradePanelReplacesThePlacedTurretByItsUpgradeOnConfirm()
	{
		LevelMaster levelMaster = Play.Started();
		Play.Drag(levelMaster, 0, Play.Over(levelMaster, "3-4"));
		Transform cannon = GameObject.Find("Turret_Cannon(Clone)").transform;
		Vector3 pose = cannon.position;
		// After the cannon's charge 170 cash is left, which is short of the 300 upgrade, so the
		// panel opens with its button disabled.
		levelMaster.ShowUpgradeGUI();
		Assert.True(levelMaster.upgradePanel.activeSelf);
		Assert.Equal("Upgrade to Rocket Cannon for 300?", levelMaster.upgradeText.text);
		Assert.Equal(levelMaster.disabledColor, levelMaster.upgradeBtn.GetComponent<GUITexture>().color);
		Play.Click(GameObject.Find("UpgradePanel/Btn_No"));
		Assert.False(levelMaster.upgradePanel.activeSelf);

		// At 400 cash the button turns on. Btn_Yes swaps the cannon for a rocket cannon at the
		// same position and leaves 100.
		levelMaster.cashCount = 400;
		levelMaster.ShowUpgradeGUI();
		Assert.Equal(levelMaster.onColor, levelMaster.upgradeBtn.GetComponent<GUITexture>().color);
		Play.Click(GameObject.Find("UpgradePanel/Btn_Yes"));
		Assert.True(cannon == null);
		Play.At(pose, GameObject.Find("Turret_RocketCannon(Clone)").transform.position);
		Assert.Equal("100", Play.Text(levelMaster.cashCounter));
		Assert.False(levelMaster.upgradePanel.activeSelf);
		// The rocket cannon has no upgrade: no panel.
		levelMaster.ShowUpgradeGUI();
		Assert.False(levelMaster.upgradePanel.activeSelf);
	}
}
