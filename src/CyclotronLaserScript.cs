/*
 * Runs a twin-beam pulse turret. Trigger callbacks keep a list of "Enemy" transforms, and Update
 * picks the first live one and aims the ball at that target's child named "Center". When the
 * reload timer expires, FireProjectile flashes both line renderers for shotDuration seconds and
 * freezes aiming for firePauseTime. The shot then either tells the target to show its shield or
 * sends TakeDamage, depending on a flag on its Enemy_FloatingUnit. FireProjectile sets all the
 * shot timers, which Update then reads to hide the beams and to gate turning and firing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class CyclotronLaserScript : Turret_Base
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

	public GameObject laserbeam_l;

	public GameObject laserbeam_r;

	public LineRenderer line_l;

	public LineRenderer line_r;

	public bool laserOn;

	public float fireFadeTime = 0.01f;

	public float shotDuration = 0.03f;

	public Vector3 targetHitPoint_l;

	public Vector3 targetHitPoint_r;

	private Transform targetCenter;

	public Transform turretBall;

	public float myDamageAmount = 5;

	public float targetDist;

	private float nextFireTime;

	private float nextMoveTime;

	private Quaternion desiredRotation;

	private Quaternion barrelRotation;

	public virtual void Start()
	{
		targets = new List<Transform>();
		line_l = laserbeam_l.GetComponent<LineRenderer>();
		line_r = laserbeam_r.GetComponent<LineRenderer>();
	}

	public virtual void Update()
	{
		// laserOn is false until the first shot, so the initial fireFadeTime value is never
		// compared; after a shot it holds an absolute hide time.
		if( laserOn && Time.time >= fireFadeTime )
		{
			laserbeam_l.GetComponent<Renderer>().enabled = false;
			laserbeam_r.GetComponent<Renderer>().enabled = false;
			laserOn = false;
		}
		if( myTarget != null )
		{
			// The target must carry a child named "Center"; its position is both the aim point and
			// the beam height.
			targetCenter = myTarget.transform.FindChild( "Center" );
			// Turning pauses until nextMoveTime, which each shot sets, so the turret holds still
			// for firePauseTime after firing.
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
			// This is reset on every idle frame, so the first shot after a lock waits half a
			// reload. With reloadTime 1, a target locked at t=10 is fired on no earlier than
			// t=10.5.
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
			// Null holes are compacted only here. Walking backward keeps the indices of entries
			// not yet visited valid while entries are removed.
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
					// Exit leaves a null hole for the next enter to compact. Clearing myTarget
					// sends Update back to target selection on the next frame.
					targets[i] = null;
					if( other.gameObject.transform == myTarget )
					{
						myTarget = null;
					}
					GetComponent<AudioSource>().Stop();
				}
			}
		}
	}

	public virtual void CalculateAimPosition( Vector3 targetPos )
	{
		desiredRotation = Quaternion.LookRotation( targetPos - turretBall.position );
	}

	public virtual void FireProjectile()
	{
		GetComponent<AudioSource>().Play();
		nextFireTime = ( Time.time + reloadTime );
		nextMoveTime = ( Time.time + firePauseTime );
		fireFadeTime = ( Time.time + shotDuration );
		laserOn = true;
		// Both beams use the left muzzle's distance to the center, extended along each muzzle's
		// own forward axis and then flattened to the center's height. For example, distance 10
		// from (0,2,0) facing +z gives (0,2,10), and then y is replaced by the center's y.
		targetDist = Vector3.Distance( targetCenter.position, MuzzlePositions[0].position );
		targetHitPoint_l = MuzzlePositions[0].position + ( MuzzlePositions[0].forward * targetDist );
		targetHitPoint_l = new Vector3( targetHitPoint_l.x, targetCenter.position.y, targetHitPoint_l.z );
		line_l.SetPosition( 0, MuzzlePositions[0].position );
		line_l.SetPosition( 1, targetHitPoint_l );
		targetHitPoint_r = MuzzlePositions[1].position + ( MuzzlePositions[1].forward * targetDist );
		targetHitPoint_r = new Vector3( targetHitPoint_r.x, targetCenter.position.y, targetHitPoint_r.z );
		line_r.SetPosition( 0, MuzzlePositions[1].position );
		line_r.SetPosition( 1, targetHitPoint_r );
		laserbeam_l.GetComponent<Renderer>().enabled = true;
		laserbeam_r.GetComponent<Renderer>().enabled = true;
		// Every target must have an Enemy_FloatingUnit component, because its shield flag chooses
		// between showing the shield and taking damage.
		if( ( ( Enemy_FloatingUnit )myTarget.gameObject.GetComponent( typeof( Enemy_FloatingUnit ) ) ).hasShieldTiamat )
		{
			myTarget.gameObject.SendMessage( "ShowShield", SendMessageOptions.DontRequireReceiver );
		}
		else
		{
			myTarget.gameObject.SendMessage( "TakeDamage", myDamageAmount, SendMessageOptions.DontRequireReceiver );
		}
	}
}
