// Start: loads one level (LevelScene) and plays it, doing the engine's part: 50 frames a game second,
// the mouse drags given on the command line, and one line whenever the HUD changes.
// Usage: LevelHost [LEVEL] [B,X,Y[,T] ...]   LEVEL 1-8 (default 1); B turret button 0-7, X,Y the
// screen pixel (1024 x 768, origin bottom left) to drag it to, T the game second to start (default 0).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

int level = 1;
var drags = new Queue<float[]>();
foreach (string arg in args)
{
	float[] values = arg.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
	if (values.Length == 1 && drags.Count == 0)
		level = (int)values[0];
	else if (values.Length == 3 || values.Length == 4)
		drags.Enqueue(values);
	else
		level = 0;
}
if (level < 1 || level > 8)
{
	Console.Error.WriteLine("usage: LevelHost [LEVEL 1-8] [BUTTON,X,Y[,SECOND] ...]");
	return 2;
}

LevelMaster levelMaster = LevelScene.Load(level);
const int moveFrames = 5;
int dragFrame = 0;
string shown = null;
while (Engine.RequestedScene == null && Time.time < 600)
{
	if (drags.Count > 0 && Time.time >= (drags.Peek().Length > 3 ? drags.Peek()[3] : 0))
	{
		float[] drag = drags.Peek();
		Rect inset = levelMaster.allButtons[(int)drag[0]].GetComponent<GUITexture>().pixelInset;
		var from = new Vector3(inset.x + inset.width / 2, inset.y + inset.height / 2, 0);
		var to = new Vector3(drag[1], drag[2], 0);
		Engine.SetMouse(Vector3.Lerp(from, to, (float)dragFrame / moveFrames), dragFrame <= moveFrames);
		if (++dragFrame > moveFrames + 1)
		{
			drags.Dequeue();
			dragFrame = 0;
		}
	}
	Engine.Frame(1f / 50);
	string hud = string.Join("  ", new[] { "wave", "score", "health", "cash" }.Select(name => name + " " + Counter(name)));
	if (hud != shown)
		Console.WriteLine($"{Time.time,7:F2}s  {hud}");
	shown = hud;
}
Console.WriteLine("scene requested: " + (Engine.RequestedScene ?? "none"));
Console.WriteLine(string.Join("  ", new[] { "Win", "GameOver", "Score", "LevelsDone" }.Select(key => key + " " + PlayerPrefs.GetInt(key))));
return 0;

string Counter(string name)
{
	GameObject counter = name == "wave" ? levelMaster.waveCounter : name == "score" ? levelMaster.scoreCounter : name == "health" ? levelMaster.healthCounter : levelMaster.cashCounter;
	return counter.GetComponent<Text>().text;
}
