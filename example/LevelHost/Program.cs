// Start: loads one level (LevelScene) and plays it, doing the engine's part: 50 frames a second, the
// pointer actions given on the command line, and one line whenever the HUD changes.
// Usage: LevelHost [LEVEL] [ACTION ...]   LEVEL 1-8 (default 1). Each action starts once the one
// before it is done and the host's second T (default 0, 50 frames whatever the game speed) is reached:
//   B,X,Y[,T]    drag turret button B 0-7 to the screen pixel X,Y (1024 x 768, origin bottom left);
//   NAME[,T]     press and release at the centre of the GUITexture of the object NAME (a name or path);
//   upgrade[,T]  send ShowUpgradeGUI to _LevelMaster, as the level's upgrade control does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

int level = 1;
var actions = new Queue<(string name, float[] values)>();
foreach (string arg in args)
{
	string[] parts = arg.Split(',');
	bool drag = float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out _);
	float[] values = parts.Skip(drag ? 0 : 1).Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
	if (drag && values.Length == 1 && actions.Count == 0)
		level = (int)values[0];
	else if (drag ? values.Length == 3 || values.Length == 4 : values.Length <= 1)
		actions.Enqueue((drag ? null : parts[0], values));
	else
		level = 0;
}
if (level < 1 || level > 8)
	return Usage();

LevelMaster levelMaster = LevelScene.Load(level);
// Find sees only active objects, and the upgrade panel starts hidden: its buttons are looked up while it shows.
levelMaster.upgradePanel.SetActive(true);
Dictionary<string, GUITexture> targets = actions.Select(a => a.name).Where(n => n != null && n != "upgrade").Distinct().ToDictionary(n => n, n => GameObject.Find(n)?.GetComponent<GUITexture>());
levelMaster.upgradePanel.SetActive(false);
if (targets.ContainsValue(null))
	return Usage();

const int framesPerSecond = 50, moveFrames = 5;
int frame = 0, actionFrame = 0;
string shown = null;
while (Engine.RequestedScene == null && frame < 600 * framesPerSecond)
{
	float second = (float)frame / framesPerSecond;
	if (actions.Count > 0 && second >= actions.Peek().values.ElementAtOrDefault(actions.Peek().name == null ? 3 : 0))
	{
		(string name, float[] values) = actions.Peek();
		int moves = name == null ? moveFrames : 0;
		if (name == "upgrade")
			levelMaster.gameObject.SendMessage("ShowUpgradeGUI");
		else
		{
			Rect inset = (name == null ? levelMaster.allButtons[(int)values[0]].GetComponent<GUITexture>() : targets[name]).pixelInset;
			var from = new Vector3(inset.x + inset.width / 2, inset.y + inset.height / 2, 0);
			Vector3 to = name == null ? new Vector3(values[1], values[2], 0) : from;
			Engine.SetMouse(Vector3.Lerp(from, to, (float)actionFrame / moveFrames), actionFrame <= moves);
		}
		if (name == "upgrade" || ++actionFrame > moves + 1)
		{
			actions.Dequeue();
			actionFrame = 0;
		}
	}
	Engine.Frame(1f / framesPerSecond);
	frame++;
	string hud = string.Join("  ", new[] { "wave", "score", "health", "cash" }.Select(name => name + " " + Counter(name))) + "  speed " + Time.timeScale;
	if (levelMaster.upgradePanel.activeSelf)
		hud += "  upgrade: " + levelMaster.upgradeText.text;
	if (hud != shown)
		Console.WriteLine($"{(float)frame / framesPerSecond,7:F2}s  {hud}");
	shown = hud;
}
Console.WriteLine("scene requested: " + (Engine.RequestedScene ?? "none"));
Console.WriteLine(string.Join("  ", new[] { "Win", "GameOver", "Score", "LevelsDone" }.Select(key => key + " " + PlayerPrefs.GetInt(key))));
return 0;

int Usage()
{
	Console.Error.WriteLine("usage: LevelHost [LEVEL 1-8] [BUTTON,X,Y[,SECOND] | NAME[,SECOND] | upgrade[,SECOND] ...]");
	return 2;
}

string Counter(string name)
{
	GameObject counter = name == "wave" ? levelMaster.waveCounter : name == "score" ? levelMaster.scoreCounter : name == "health" ? levelMaster.healthCounter : levelMaster.cashCounter;
	return counter.GetComponent<Text>().text;
}
