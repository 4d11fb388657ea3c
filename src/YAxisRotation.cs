/*
 * Spins the object about its own up axis by rotationSpeed degrees per second, independent of frame
 * rate; the sign sets the direction.
 */
using UnityEngine;
using System;

[Serializable]
public class YAxisRotation : MonoBehaviour
{
	public float rotationSpeed = 5;
	public Quaternion rotation;
	

	public virtual void Start()
	{
	
	}

	public virtual void Update()
	{
		rotation = Quaternion.AngleAxis( -rotationSpeed * Time.deltaTime, Vector3.up);
		transform.rotation = transform.rotation * rotation;
	}

	public virtual void Main()
	{
	}
}
