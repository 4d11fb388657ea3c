using UnityEngine;
using System;

[Serializable]
public class Boundary // Boundary is a custom class, not derived from MonoBehaviour
{
	public Vector2 min = Vector2.zero, max = Vector2.zero; // The minimum and maximum at which the player object can go
}
