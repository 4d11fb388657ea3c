/*
 * Drives a continuous beam turret. Enemies tagged "Enemy" that enter the trigger are queued in a
 * target list, and Update locks onto the first non-null entry. While locked, it turns the ball
 * toward that entry and stretches a line renderer from the ball to a point below it. The beam and
 * its audio are switched on once per lock and switched off on every frame that has no target.
 * nextFireTime is pushed ahead every tenth of reloadTime, and this class does nothing else with
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class CoolingLaserScript : Turret_Base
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
			// The beam end sits 3 units below the target's pivot on world Y. For example, a target
			// at (4,5,6) gives (4,2,6).
			targetCenter = new Vector3( myTarget.position.x, ( myTarget.position.y - 3 ), myTarget.position.z );
			// Using Time.deltaTime as the slerp factor covers only a fraction of the remaining
			// angle each frame, so the turn eases in rather than snapping.
			turretBall.rotation = Quaternion.Slerp( turretBall.rotation, Quaternion.LookRotation( myTarget.position - turretBall.position ), Time.deltaTime );
			line.SetPosition( 0, turretBall.position );
			line.SetPosition( 1, targetCenter );
			
			if( Time.time >= nextFireTime )
			{
				nextFireTime = ( Time.time + ( ( reloadTime ) * 0.1f ) );
			}
			// ShowLaser runs only on the frame the beam goes from off to on, so the audio restarts
			// once per lock rather than every frame.
			if( !laserOn )
			{
				ShowLaser();
			}
		}
		else
		{
			HideLaser();
			// Slots left null by exits are skipped, and the first live entry becomes the new lock.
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

	public virtual void ShowLaser()
	{
		GetComponent<AudioSource>().Play();
		laserbeam.GetComponent<Renderer>().enabled = true;
		line.SetPosition( 0, turretBall.position );
		line.SetPosition( 1, targetCenter );
		laserOn = true;
	}

	public virtual void HideLaser()
	{
		GetComponent<AudioSource>().Stop();
		laserbeam.GetComponent<Renderer>().enabled = false;
		laserOn = false;
	}
}
