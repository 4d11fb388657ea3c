/*
 * Runs a continuous damage beam. It keeps a target list, eases the ball toward the first live
 * target and draws the line to 1 unit above the target's pivot. It sends TakeDamage once every
 * tenth of reloadTime. Its trigger callbacks accept every collider, not only ones tagged "Enemy".
 * Each frame a raycast result is stored in hit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class LaserScript : Turret_Base
{

	public GameObject muzzleEffect;

	public Transform myTarget;

	private Transform newTarget;

	private List<Transform> targets;

	public Transform[] MuzzlePositions;

	public Transform turretBall;

	public float myDamageAmount = 1;

	public GameObject laserbeam;

	public bool laserOn;

	public float nextFireTime;

	public float reloadTime;

	public LineRenderer line;

	public GameObject laserDot;

	public RaycastHit hit;

	public Ray ray;

	public Vector3 targetCenter;

	public virtual void Start()
	{
		targets = new List<Transform>();
		line = laserbeam.GetComponent<LineRenderer>();
	}

	public virtual void Update()
	{
		int i;
		if( myTarget )
		{
			// The beam end sits 1 unit above the target's pivot.
			targetCenter = new Vector3( myTarget.position.x, ( myTarget.position.y + 1 ), myTarget.position.z );
			turretBall.rotation = Quaternion.Slerp( turretBall.rotation, Quaternion.LookRotation( myTarget.position - turretBall.position ), Time.deltaTime );
			line.SetPosition( 0, turretBall.position );
			line.SetPosition( 1, targetCenter );
			Physics.Raycast( turretBall.position, targetCenter, out hit );
			// With reloadTime 2, damage lands every 0.2 seconds; because the check runs once per
			// frame, at most one hit lands per frame.
			if( Time.time >= nextFireTime )
			{
				myTarget.gameObject.SendMessage( "TakeDamage", myDamageAmount, SendMessageOptions.DontRequireReceiver );
				nextFireTime = ( Time.time + ( ( reloadTime ) * 0.1f ) );
			}
			if( !laserOn )
			{
				ShowLaser();
			}
		}
		else
		{
			HideLaser();
			for( i = 0; i <= targets.Count - 1; i++ )
			{
				if( targets[i] != null )
				{
					myTarget = targets[i];
					break;
				}
			}
		}
	}

	/// <summary>
	/// There is no tag filter, so any collider that enters is queued as a possible target.
	/// </summary>
	public virtual void OnTriggerEnter( Collider other )
	{
		newTarget = other.gameObject.transform;
		int i = targets.Count;
		while( i-- > 0 )
		{
			if( targets[i] == null )
			{
				targets.RemoveAt( i );
			}
		}
		targets.Add( newTarget );
	}

	public virtual void OnTriggerExit( Collider other )
	{
		int i = targets.Count;
		while( i-- > 0 )
		{
			if( targets[i] == other.gameObject.transform )
			{
				targets[i] = null;
				if( other.gameObject.transform == myTarget )
				{
					myTarget = null;
				}
			}
		}
	}

	/// <summary>
	/// Line positions are not set here because Update sets them every locked frame.
	/// </summary>
	public virtual void ShowLaser()
	{
		GetComponent<AudioSource>().Play();
		laserbeam.GetComponent<Renderer>().enabled = true;
		laserOn = true;
	}

	public virtual void HideLaser()
	{
		GetComponent<AudioSource>().Stop();
		laserbeam.GetComponent<Renderer>().enabled = false;
		laserOn = false;
	}
}
