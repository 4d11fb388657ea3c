/*
 * Runs a single-barrel pulse turret whose aim is measured from a separate rotationCorrector point.
 * Trigger callbacks maintain the enemy list, and Update locks onto the first live entry. While
 * aiming is allowed, it turns the ball toward the target's pivot and points rotationMarker at the
 * target's "Center" child. When reloaded, it measures the muzzle-to-center distance and draws the
 * beam that far along the muzzle's forward axis. The beam shows for shotDuration, and the target
 * is sent TakeDamage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class HeavyLaserScript : Turret_Base
{

	public float reloadTime = 1;

	public float turnSpeed = 5;

	public float firePauseTime = 0.25f;

	public float fireFadeTime = 0.01f;

	public float shotDuration = 0.03f;

	public Transform myTarget;

	private Transform newTarget;

	private List<Transform> targets;

	public Transform MuzzlePosition;

	public Transform turretBall;

	public Transform turretBarrel;

	public float myDamageAmount = 5;

	public float targetDist;

	public GameObject rotationMarker;

	public GameObject rotationCorrector;

	public GameObject laserbeam;

	public LineRenderer line;

	public Vector3 targetHitPoint;

	public bool laserOn;

	private float nextFireTime;

	private float nextMoveTime;

	private Quaternion desiredRotation;

	private Quaternion barrelRotation;

	private Transform targetCenter;

	public virtual void Start()
	{
		targets = new List<Transform>();
		line = laserbeam.GetComponent<LineRenderer>();
	}

	public virtual void Update()
	{
		if( laserOn && Time.time >= fireFadeTime )
		{
			laserbeam.GetComponent<Renderer>().enabled = false;
			laserOn = false;
		}
		if( myTarget != null )
		{
			if( !( Time.time < nextMoveTime ) )
			{
				// targetCenter is refreshed only outside the post-shot pause, so a shot uses the
				// center found on the latest aiming frame.
				targetCenter = myTarget.transform.FindChild( "Center" );
				CalculateAimPosition( myTarget.position );
				turretBall.rotation = Quaternion.Slerp( turretBall.rotation, desiredRotation, Time.deltaTime * turnSpeed );
				rotationMarker.transform.LookAt( targetCenter.position );
			}
			if( !( Time.time < nextFireTime ) )
			{
				// The distance is taken now so FireProjectile can size the beam to reach the
				// center's range.
				targetDist = Vector3.Distance( targetCenter.position, MuzzlePosition.position );
				FireProjectile();
			}
		}
		else
		{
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
					// The audio stops whenever any tracked enemy leaves, whether or not it was the
					// current lock.
					GetComponent<AudioSource>().Stop();
				}
			}
		}
	}

	public virtual void CalculateAimPosition( Vector3 targetPos )
	{
		// Measuring from rotationCorrector instead of the ball makes the ball turn as if it
		// pivoted at that point.
		desiredRotation = Quaternion.LookRotation( targetPos - rotationCorrector.transform.position );
	}

	public virtual void FireProjectile()
	{
		GetComponent<AudioSource>().Play();
		// The beam ends where the muzzle points, not necessarily at the target. For example, a
		// muzzle at the origin facing +x with distance 8 ends at (8,0,0).
		targetHitPoint = MuzzlePosition.position + ( MuzzlePosition.forward * targetDist );
		line.SetPosition( 0, MuzzlePosition.position );
		line.SetPosition( 1, targetHitPoint );
		laserbeam.GetComponent<Renderer>().enabled = true;
		nextFireTime = ( Time.time + reloadTime );
		nextMoveTime = ( Time.time + firePauseTime );
		fireFadeTime = ( Time.time + shotDuration );
		laserOn = true;
		myTarget.gameObject.SendMessage( "TakeDamage", myDamageAmount, SendMessageOptions.DontRequireReceiver );
	}
}
