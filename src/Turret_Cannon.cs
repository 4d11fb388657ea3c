using UnityEngine;
using System;

[Serializable]
public class Turret_Cannon : Turret_Base
{
	public GameObject myProjectile;
	
	public float reloadTime = 1.0f;
	public float turnSpeed = 5.0f;
	public float firePauseTime = 0.25f;
	public GameObject muzzleEffect;
	
	public Transform myTarget;
	private Transform newTarget;
	/// <summary>
	/// Entries that leave range are set to null here rather than removed; OnTriggerEnter clears the
	/// nulls out later.
	/// </summary>
	private System.Collections.Generic.List<Transform> targets;
	
	public Transform[] MuzzlePositions;
	public Transform turretBall;
	
	public float myDamageAmount = 5;
	public float targetDist = 0.0f;
	
	private float nextFireTime;
	private float nextMoveTime;
	
	private Quaternion desiredRotation;
	private Quaternion barrelRotation;

	public override void Start(){
		
		targets = new System.Collections.Generic.List<Transform>();
	
	}
	
	public override void Update()
	{
		if(myTarget != null){
		//======================== Aim At myTarget =========================================
			if (Time.time >= nextMoveTime)
			{
				//calculate the desired rotation perimiters
				CalculateAimPosition(myTarget.position);
				//rotate towards the desired rotation pernimiters.
				turretBall.rotation = Quaternion.Slerp(turretBall.rotation, desiredRotation, Time.deltaTime * turnSpeed);
			}
			
		//========================Fire At myTarget =========================================
			//fire if ready and nextMoveTime has passed. 
			if (Time.time >= nextFireTime)
			{
				//calculate distance to tartget
                targetDist = Vector3.Distance(myTarget.position, transform.position);
				
				//fire at target
				FireProjectile();
				
			}
			
		//========================No Target found =========================================			
		}else{
			
				// While idle, the fire time is pushed half a reload ahead, so the first shot at a
				// new target comes about 0.5 s later when reloadTime is 1.
				nextFireTime = Time.time + reloadTime * 0.5f;
				
				for(int i = 0; i < targets.Count; i++){
					
					if(targets[i] != null){
					
						myTarget = targets[i];
						break;
						
					}
					
				}
			
			}
		
	}

	public override void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Enemy")){
			
			newTarget = other.gameObject.transform;
			int x = targets.Count;
			
			//clean up existing targets list; in case master list is not accurate
			for (int i =  x -1; i >= 0; i--){
				if(targets[i] == null){
					//remove any null targets in master list
					targets.RemoveAt(i);
				}
			}
			
			//add new target to master list
			targets.Add(newTarget);
		}
		
	}

	public override void OnTriggerExit(Collider other)
	{
	
		if (other.CompareTag("Enemy")){
			
			//Find and Null out old targets
			int x = targets.Count;
				for (int i =  x -1; i >= 0; i--){
					
					if(targets[i] == other.gameObject.transform){
					
						//set target to null in the list
						targets[i] = null;
						
						//and clear existing target if it is current target;
						if(other.gameObject.transform == myTarget){
							myTarget = null;
						}
					
						//stop audio
						GetComponent<AudioSource>().Stop();
						
					}
				}
		}
	}

	public override void CalculateAimPosition(Vector3 targetPos){
		
		desiredRotation = Quaternion.LookRotation(targetPos - turretBall.position);	
			
	}

	public override void FireProjectile(){
		
		GetComponent<AudioSource>().Play();				//emit noise on fire
	
		nextFireTime = Time.time + reloadTime;				//set up next fire time
		nextMoveTime = Time.time + firePauseTime;			//delay next movement
		
		//fire off all muzzle positions
		foreach(Transform position in MuzzlePositions){
			GameObject  clone;
			//Fire off projectiles
			clone = Instantiate(myProjectile, position.position, position.rotation);
			clone.GetComponent<Projectile_Cannon>().target = myTarget;
			// The cast drops the fraction, so 5.9 damage becomes 5.
			clone.GetComponent<Projectile_Cannon>().myDamageAmount = (int) myDamageAmount;
			// The distance measured just before firing; projectiles without UpdateRange ignore it.
			clone.SendMessage("UpdateRange", targetDist, SendMessageOptions.DontRequireReceiver);
			
			//Add a muzzle effect if needed
			if(muzzleEffect){
				Instantiate(muzzleEffect, position.position, position.rotation);
			}
		}
		
	}
}
