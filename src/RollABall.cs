/*
 * Rolls a ball by device tilt. Update pushes the Rigidbody along the accelerometer's horizontal
 * axes, and LateUpdate spins the object to match the distance it moved since the last frame.
 */
using UnityEngine;
using System;

[Serializable]
[RequireComponent(typeof(Rigidbody))]
public class RollABall : MonoBehaviour
{
	public Vector3 tilt = Vector3.zero;

    public float speed;
    private float circ;
    private Vector3 previousPosition;


	public virtual void Start()
	{
		circ = 2.0f * Mathf.PI * GetComponent<Collider>().bounds.extents.x;
		previousPosition = transform.position;
	}
	
	public virtual void Update()
	{
		tilt.x = -Input.acceleration.y; 
		tilt.z = Input.acceleration.x;
		
		GetComponent<Rigidbody>().AddForce(tilt * speed * Time.deltaTime);
	}
	
	public virtual void LateUpdate()
	{
		Vector3 deltaX = transform.position - previousPosition;
		deltaX = new Vector3(deltaX.z, 0.0f, -deltaX.x);
		
		// A move of one circumference turns the ball 360 degrees about the horizontal axis
		// perpendicular to its motion.
		transform.Rotate(deltaX / circ * 360, Space.World);
		previousPosition = transform.position;
	}

	public virtual void Main()
	{
	}
}
