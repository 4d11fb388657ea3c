// Stand-in for the path-finding plug-in: it has no navigation graph, so a path is the straight
// line from start to end, handed to the callback at once.
using System.Collections.Generic;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
	/// <summary>Rebuilds the graph; there is none to rebuild here.</summary>
	public void Scan() { }
}

namespace Pathfinding
{
	public delegate void OnPathDelegate(Path path);

	public class Path
	{
		public bool error;
		public List<Vector3> vectorPath = new List<Vector3>();
	}

	public class Seeker : MonoBehaviour
	{
		public void StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
		{
			callback(new Path { vectorPath = { start, end } });
		}
	}
}
