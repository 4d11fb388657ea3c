/*
 * Overrides the Turret_Base hooks with empty bodies, so this turret tracks no targets and never
 * aims or fires.
 */
using UnityEngine;
using System;

[Serializable]
public class Turret_Empty : Turret_Base
{
	
	public float myDamageAmount = 5;

	public override void Start()
	{
	
	}

	public override void Update()
	{
	
	}

	public override void OnTriggerEnter(Collider other)
	{
	
	}

	public override void OnTriggerExit(Collider other)
	{
	
	}

	public override void CalculateAimPosition(Vector3 targetPos){
	
	}

	public override void FireProjectile(){
	
	}
		
}
