/*
 * Boosts range. A "Turret"-tagged object entering its trigger has its SphereCollider radius
 * doubled, for example from 10 to 20. radarExists on Turret_Base marks it so that no later radar
 * doubles it again.
 */
using System;
using UnityEngine;
[Serializable]
public class RadarScript : Turret_Base
{

	public virtual void OnTriggerEnter( Collider other )
	{
		if( other.CompareTag( "Turret" ) )
		{
			SphereCollider sphere = ( SphereCollider )other.gameObject.GetComponent( typeof( SphereCollider ) );
			Turret_Base turret = ( Turret_Base )other.gameObject.GetComponent( typeof( Turret_Base ) );
			if( ( sphere != null ) && !turret.radarExists )
			{
				sphere.radius = sphere.radius * 2;
				turret.radarExists = true;
			}
		}
	}
}
