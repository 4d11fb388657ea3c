using UnityEngine;

/// <summary>
/// Attach this script to the enemy attack jets
/// </summary>
public class AttackJet : MonoBehaviour
{
	public int myCashValue = 50;

	public Vector2 speedRange = new Vector2 (7, 10);
	public float forwardSpeed = 10;
	public float health = 300;
	public ParticleEmitter smokeTrail;
	public GameObject explosionEffect;

	/// <summary>
	/// Must start equal to health so the health ratio starts at 1.
	/// </summary>
	private float maxHealth = 300; //same as health in the beginning

	[HideInInspector]
	public LevelMaster levelMaster;

	public virtual void Start() {
		levelMaster = (LevelMaster) GameObject.FindWithTag("LevelMaster").GetComponent(typeof(LevelMaster));
		// Taken before scaling, and both values are scaled by the same multiplier, so the health
		// ratio does not depend on difficulty.
		maxHealth = health; //the same value

		forwardSpeed = Random.Range(speedRange.x, speedRange.y);
		
		forwardSpeed *= levelMaster.difficultyMultiplier; //enemy jets faster on higher difficulties
		health *= levelMaster.difficultyMultiplier;
		maxHealth *= levelMaster.difficultyMultiplier;
	}

	public virtual void Update() {
		transform.Translate (Vector3.forward * forwardSpeed * Time.deltaTime);
	}	

	public virtual void TakeDamage (float damageAmount) {
		// A jet already shot down this frame takes no more hits, so it explodes once.
		if (health <= 0) return;
		health -= damageAmount;
		// With 300 max health, smoke starts once health is at or below 225.
		float healthPercent = health / maxHealth;
		Debug.Log("health = "+health);
		
		if (health <= 0) {
			Explode();
		} else if (healthPercent <= 0.75f) {
			smokeTrail.emit = true;
		}
	}

	//enemy destruction
	public virtual void Explode() {
		// Keeps the enemy count from going negative.
		if(levelMaster.enemyCount > 0) levelMaster.enemyCount--;
		else levelMaster.enemyCount = 0;

		levelMaster.cashCount += myCashValue;
		
		//the higher the health (max), the faster - the higher the score 
			//e.g. 300 (max) + 10 (forwardSpeed) * 2 (difficultyMultiplier)
		levelMaster.scoreCount = (int)(levelMaster.scoreCount + (maxHealth + forwardSpeed*levelMaster.difficultyMultiplier));

		levelMaster.UpdateGUI();
		Instantiate (explosionEffect, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
