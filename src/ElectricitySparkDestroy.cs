/*
 * Destroys its game object once the attached particle system is no longer alive; with no
 * ParticleSystem it never destroys anything.
 */
using System;
using UnityEngine;
[Serializable]
public class ElectricitySparkDestroy : MonoBehaviour
{

	private ParticleSystem ps;

	public virtual void Start()
	{
	ps = ( ParticleSystem )GetComponent( typeof( ParticleSystem ) );
	}

	public virtual void Update()
	{
		if( ps && !ps.IsAlive() )
		{
			UnityEngine.Object.Destroy( gameObject );
		}
	}

	public virtual void Main() {}
}
