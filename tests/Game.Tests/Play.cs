using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one shared scene, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the engine stand-in the way the engine would: frames, the mouse and touches.</summary>
static class Play
{
	/// <summary>Loads a level and runs its first frame; a cash amount, when given, replaces the starting cash.</summary>
	public static LevelMaster Started(int level = 1, int cash = 0)
	{
		LevelMaster levelMaster = LevelScene.Load(level);
		Engine.Frame(0.02f);
		if (cash > 0)
		{
			levelMaster.cashCount = cash;
			levelMaster.UpdateGUI();
		}
		return levelMaster;
	}

	public static void Seconds(float seconds)
	{
		for (int i = 0; i < (int)System.Math.Round(seconds * 50); i++)
			Engine.Frame(0.02f);
	}

	/// <summary>Runs frames until the condition holds, for at most maxSeconds of game time.</summary>
	public static bool Until(System.Func<bool> condition, float maxSeconds = 60)
	{
		for (int i = 0; i < maxSeconds * 50 && !condition(); i++)
			Engine.Frame(0.02f);
		return condition();
	}

	public static void At(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
	{
		Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected ({expected.x}, {expected.y}, {expected.z}), got ({actual.x}, {actual.y}, {actual.z})");
	}

	public static Touch Finger(float x, float y, float dx, float dy)
	{
		return new Touch { position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), phase = TouchPhase.Moved };
	}

	public static string Text(GameObject counter) { return counter.GetComponent<Text>().text; }

	public static GameObject[] Tagged(string tag) { return GameObject.FindGameObjectsWithTag(tag); }

	/// <summary>The screen pixel of a world point, through the camera's own matrices.</summary>
	public static Vector3 Pixel(Camera camera, Vector3 world)
	{
		Vector3 v = camera.worldToCameraMatrix.MultiplyPoint(world);
		Vector4 clip = camera.projectionMatrix * new Vector4(v.x, v.y, v.z, 1);
		return new Vector3((clip.x / clip.w + 1) / 2 * 1024, (clip.y / clip.w + 1) / 2 * 768, 0);
	}

	/// <summary>The pixel to drag to so that the turret preview (pushed 20 in z) stands over the hex.</summary>
	public static Vector3 Over(LevelMaster levelMaster, string hex)
	{
		Transform h = levelMaster.hexGrids.transform.Find(hex);
		return Pixel(levelMaster.mainCamera, new Vector3(h.position.x, 0.105f, h.position.z - 20));
	}

	/// <summary>The pixel at the centre of the object's GUITexture.</summary>
	public static Vector3 Centre(GameObject button)
	{
		Rect inset = button.GetComponent<GUITexture>().pixelInset;
		return new Vector3(inset.x + inset.width / 2, inset.y + inset.height / 2, 0);
	}

	/// <summary>Presses and releases the pointer at the centre of the object's GUITexture, a frame each.</summary>
	public static void Click(GameObject button)
	{
		Engine.SetMouse(Centre(button), true);
		Engine.Frame(0.02f);
		Engine.SetMouse(Centre(button), false);
		Engine.Frame(0.02f);
	}

	/// <summary>Presses turret button b, moves to the pixel over a few frames; releases unless hold.</summary>
	public static void Drag(LevelMaster levelMaster, int button, Vector3 to, bool hold = false)
	{
		Vector3 from = Centre(levelMaster.allButtons[button]);
		for (int i = 0; i <= 5; i++)
		{
			Engine.SetMouse(Vector3.Lerp(from, to, i / 5f), true);
			Engine.Frame(0.02f);
		}
		if (hold) return;
		Engine.SetMouse(to, false);
		Engine.Frame(0.02f);
	}

	public static string[] Selected() { return Tagged("Grid_Selected").Select(h => h.name).OrderBy(n => n).ToArray(); }

	/// <summary>A copy of a prefab in the scene, as PlaceTurret or SpawnNewEnemy make it.</summary>
	public static GameObject Spawn(GameObject prefab, Vector3 position)
	{
		return Object.Instantiate(prefab, position, Quaternion.identity);
	}
}
