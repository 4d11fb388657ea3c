/*
 * Runs a sweeping-beam turret that damages through its beam object rather than its target. Trigger
 * callbacks keep an "Enemy" list, and Update aims at the first live entry at a fixed height and
 * fires whenever nextFireTime has passed. Each shot enables the beam mesh for shotDuration and
 * sends MakeDamage to the beam object, whose receiver decides who is hit. SearchTarget and
 * StopSearchingTarget toggle needTarget, which Update does not read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class FlatLaserScript : Turret_Base
{

	public float reloadTime = 1;

	public float turnSpeed = 5;

	public float firePauseTime = 0.25f;

	public float fireFadeTime = 0.01f;

	public float shotDuration = 0.03f;

	public Transform myTarget;

	private Transform newTarget;

	private List<Transform> targets;

	public Transform turretBall;

	public float myDamageAmount = 5;

	public GameObject rotationMarker;

	public GameObject laserbeam;

	private MeshRenderer beam;

	public Vector3 targetCenter;

	public bool laserOn;

	private float nextFireTime;

	public float nextMoveTime;

	private Quaternion desiredRotation;

	private Quaternion barrelRotation;

	public bool needTarget = true;

	public virtual void Start()
	{
		targets = new List<Transform>();
		beam = laserbeam.GetComponent<MeshRenderer>();
	}

	public virtual void Update()
	{
		// Hides the beam once shotDuration has elapsed since the shot that set fireFadeTime.
		if( laserOn && Time.time >= fireFadeTime )
		{
			beam.enabled = false;
			laserOn = false;
		}
		if( myTarget != null )
		{
			if( !( Time.time < nextMoveTime ) )
			{
				CalculateAimPosition( myTarget.position );
				turretBall.rotation = Quaternion.Slerp( turretBall.rotation, desiredRotation, Time.deltaTime * turnSpeed );
			}
			if( !( Time.time < nextFireTime ) )
			{
				FireProjectile();
			}
		}
		else
		{
			// Reset on every idle frame, so a newly locked target is first fired on half a reload
			// later.
			nextFireTime = ( Time.time + ( reloadTime * 0.5f ) );
			for( int i = 0; i < targets.Count; i++ )
			{
				if( targets[i] != null )
				{
					myTarget = targets[i];
					break;
				}
			}
		}
	}

	public virtual void OnTriggerEnter( Collider other )
	{
		if( other.CompareTag( "Enemy" ) )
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
	}

	public virtual void OnTriggerExit( Collider other )
	{
		if( other.CompareTag( "Enemy" ) )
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
	}

	public virtual void CalculateAimPosition( Vector3 targetPos )
	{
		// Forcing y to 1 makes the aim depend only on the target's horizontal position; a target
		// at (5,3,5) is aimed at as (5,1,5).
		Vector3 targetHeight = new Vector3( targetPos.x, 1f, targetPos.z );
		desiredRotation = Quaternion.LookRotation( targetHeight - turretBall.position );
	}

	public virtual void SearchTarget()
	{
		needTarget = true;
		Debug.Log( "Was asked to search for target" );
	}

	public virtual void StopSearchingTarget()
	{
		needTarget = false;
	}

	public virtual void FireProjectile()
	{
		GetComponent<AudioSource>().Play();
		beam.enabled = true;
		nextFireTime = ( Time.time + reloadTime );
		nextMoveTime = ( Time.time + firePauseTime );
		fireFadeTime = ( Time.time + shotDuration );
		laserOn = true;
		// Damage goes to whatever the beam object's receiver tracks, not directly to myTarget.
		laserbeam.SendMessage( "MakeDamage", myDamageAmount, SendMessageOptions.DontRequireReceiver );
	}
}
