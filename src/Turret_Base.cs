/*
 * Serves as the common base for the turrets. It holds upgrade data, the radarExists flag that
 * RadarScript sets, and empty virtual Unity callbacks for subclasses to override. UpdateRadius
 * multiplies the collider radius by ext, so ext 1.5 turns a radius of 4 into 6.
 */
using System;
using UnityEngine;
[Serializable]
public class Turret_Base : MonoBehaviour
{

	public GameObject myUpgrade;

	public int myUpgradeCost;

	public string myUpgradeName = string.Empty;

	public bool radarExists;

	public SphereCollider sphere;

	public virtual void Start() {}

	public virtual void Update() {}

	public virtual void OnTriggerEnter( Collider other ) {}

	public virtual void OnTriggerExit( Collider other ) {}

	public virtual void CalculateAimPosition( Vector3 targetPos ) {}

	public virtual void FireProjectile() {}

	public virtual void UpdateRadius( float ext )
	{
		// Scales this turret's own range collider.
		sphere = GetComponent<SphereCollider>();
		sphere.radius = sphere.radius * ext;
	}

	public virtual void Main() {}
}
