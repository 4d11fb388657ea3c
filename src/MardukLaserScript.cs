/*
 * Runs a single-shot freeze beam that ignores targets whose Enemy_FloatingUnit has freezeShieldUp.
 * It keeps and selects targets like the pulse turrets, except that both the current lock and any
 * candidate must lack that flag, so each tracked enemy needs the component. Each shot draws the
 * beam from the first muzzle to the height of the target's "Center" child and sends EnlilShot
 * instead of damage. It then drops the lock, and the next frame picks again from the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class MardukLaserScript : Turret_Base
{

	public GameObject myProjectile;

	public float reloadTime = 1;

	public float turnSpeed = 5;

	public float firePauseTime = 0.25f;

	public GameObject muzzleEffect;

	public Transform myTarget;

	private Transform newTarget;

	private List<Transform> targets;

	public Transform[] MuzzlePositions;

	public GameObject laserbeam;

	public LineRenderer line;

	public bool laserOn;

	public float fireFadeTime = 0.01f;

	public float shotDuration = 0.03f;

	public Vector3 targetHitPoint;

	private Transform targetCenter;

	public Transform turretBall;

	public GameObject rotationCorrector;

	public float myDamageAmount = 5;

	public float targetDist;

	private float nextFireTime;

	private float nextMoveTime;

	private Quaternion desiredRotation;

	private Quaternion barrelRotation;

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
		// If the locked target's shield is up, control falls to the else branch, which looks for
		// an unshielded target and otherwise keeps the shielded lock to retest next frame.
		if( ( myTarget != null ) && !( ( ( Enemy_FloatingUnit )myTarget.gameObject.GetComponent( typeof( Enemy_FloatingUnit ) ) ).freezeShieldUp ) )
		{
			targetCenter = myTarget.transform.FindChild( "Center" );
			if( !( Time.time < nextMoveTime ) )
			{
				CalculateAimPosition( targetCenter.position );
				turretBall.rotation = Quaternion.Slerp( turretBall.rotation, desiredRotation, Time.deltaTime * turnSpeed );
			}
			if( !( Time.time < nextFireTime ) )
			{
				FireProjectile();
			}
		}
		else
		{
			// This also runs on the frame after every shot, because the shot clears myTarget. With
			// reloadTime 1, a shot at t=5 is followed by a reset to about t=5.5, overriding the
			// full reload set in FireProjectile.
			nextFireTime = ( Time.time + ( reloadTime * 0.5f ) );
			for( int i = 0; i < targets.Count; i++ )
			{
				if( ( targets[i] != null ) && !( ( ( Enemy_FloatingUnit )targets[i].gameObject.GetComponent( typeof( Enemy_FloatingUnit ) ) ).freezeShieldUp ) )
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
					// The audio stops whenever any tracked enemy leaves.
					GetComponent<AudioSource>().Stop();
				}
			}
		}
	}

	public virtual void CalculateAimPosition( Vector3 targetPos )
	{
		desiredRotation = Quaternion.LookRotation( targetPos - rotationCorrector.transform.position );
	}

	public virtual void FireProjectile()
	{
		GetComponent<AudioSource>().Play();
		nextFireTime = ( Time.time + reloadTime );
		nextMoveTime = ( Time.time + firePauseTime );
		fireFadeTime = ( Time.time + shotDuration );
		laserOn = true;
		targetDist = Vector3.Distance( targetCenter.position, MuzzlePositions[0].position );
		// The end point runs along the muzzle's forward axis for the muzzle-to-center distance and
		// is then set to the center's y.
		targetHitPoint = MuzzlePositions[0].position + ( MuzzlePositions[0].forward * targetDist );
		targetHitPoint = new Vector3( targetHitPoint.x, targetCenter.position.y, targetHitPoint.z );
		line.SetPosition( 0, MuzzlePositions[0].position );
		line.SetPosition( 1, targetHitPoint );
		laserbeam.GetComponent<Renderer>().enabled = true;
		myTarget.gameObject.SendMessage( "EnlilShot", SendMessageOptions.DontRequireReceiver );
		// Clearing the lock after every shot makes Update re-select, which may pick the same enemy
		// again if its shield is still down.
		myTarget = null;
	}
}
