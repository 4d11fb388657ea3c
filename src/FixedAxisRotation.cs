/*
 * Each frame copies the compas object's local Euler angles onto body, but forces to zero every
 * axis whose moveBy flag is set. For example, with moveByY true and compas at (10,45,0), body gets
 * (10,0,0).
 */
using System;
using UnityEngine;
[Serializable]
public class FixedAxisRotation : MonoBehaviour
{

	public Transform body;

	public GameObject compas;

	public bool moveByX;

	public bool moveByY;

	public bool moveByZ;

	public float x_angle;

	public float y_angle;

	public float z_angle;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if( moveByX )
		{
			x_angle = 0;
		}
		else
		{
			x_angle = compas.transform.localEulerAngles.x;
		}
		if( moveByY )
		{
			y_angle = 0;
		}
		else
		{
			y_angle = compas.transform.localEulerAngles.y;
		}
		if( moveByZ )
		{
			z_angle = 0;
		}
		else
		{
			z_angle = compas.transform.localEulerAngles.z;
		}
		body.localEulerAngles = new Vector3( x_angle, y_angle, z_angle );
	}

	public virtual void Main() {}
}
