using System;
using UnityEngine;
using Pathfinding;

/// <summary>
/// Health, reward and the messages shared by the ground units; the rules follow AttackJet.
/// </summary>
[Serializable]
public class Enemy_Base : MonoBehaviour
{
	public float speed = 100;
	public float health = 100;
	public int myCashValue = 50;
	public GameObject explosionEffect;

	public bool hasShield;
	public bool hasShieldTiamat;
	public bool freezeShieldUp;

	protected Transform thisTransform;
	protected LevelMaster levelMaster;
	private float maxHealth;

	// Runs at spawn, because Enemy_FloatingUnit overrides Start without calling it.
	public virtual void Awake() {
		thisTransform = transform;
		levelMaster = (LevelMaster) GameObject.FindWithTag("LevelMaster").GetComponent(typeof(LevelMaster));

		// Enemies are tougher on higher difficulties.
		health *= levelMaster.difficultyMultiplier;
		maxHealth = health;
	}

	public virtual void Start() {}

	public virtual void GetNewPath() {}

	public virtual void OnPathComplete(Path newPath) {}

	public virtual void FixedUpdate() {}

	public virtual void TakeDamage(float damageAmount) {
		// A unit already shot down this frame takes no more hits, so it explodes once.
		if (health <= 0) return;
		health -= damageAmount;

		if (health <= 0) {
			Explode();
		}
	}

	// Hit by MardukLaserScript: the unit stops where it is.
	public virtual void EnlilShot() {
		freezeShieldUp = true;
		speed = 0;
	}

	//enemy destruction
	public virtual void Explode() {
		// Keeps the enemy count from going negative.
		if(levelMaster.enemyCount > 0) levelMaster.enemyCount--;
		else levelMaster.enemyCount = 0;

		levelMaster.cashCount += myCashValue;

		//the higher the health (max), the faster - the higher the score
		levelMaster.scoreCount = (int)(levelMaster.scoreCount + (maxHealth + speed*levelMaster.difficultyMultiplier));

		levelMaster.UpdateGUI();
		Instantiate (explosionEffect, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
