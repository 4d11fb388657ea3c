/*
 * Acts as a damage area. Trigger callbacks track the "Enemy" transforms currently inside it, and
 * MakeDamage, such as the message FlatLaserScript sends on each shot, sends TakeDamage to each
 * tracked one. Exits leave null slots, which the next enter compacts and MakeDamage skips.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class FixedPosition : MonoBehaviour
{

	private Transform newTarget;

	private List<Transform> targets;

	public virtual void Start()
	{
		targets = new List<Transform>();
	}

	public virtual void Update()
	{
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
				}
			}
		}
	}

	public virtual void MakeDamage( float myDamageAmount )
	{
		int i = targets.Count;
		// Walks the list backward and skips null slots left by exits; an enemy added more than
		// once receives the message once per entry.
		while( i-- > 0 )
		{
			if( targets[i] != null )
			{
				targets[i].gameObject.SendMessage( "TakeDamage", myDamageAmount, SendMessageOptions.DontRequireReceiver );
			}
		}
	}

	public virtual void Main() {}
}
