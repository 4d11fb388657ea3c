using UnityEngine;

public class BarrierZoneScript : MonoBehaviour {
	public Transform newTarget;
	public float enemySpeed;

	public virtual void Start () {

	}

	public virtual void Update () {
	}

	public virtual void OnTriggerEnter (Collider other) {
		// The speed at entry is stored so that exit can restore it. Inside the zone a unit moves
		// at 40%, so speed 10 becomes 4.
		newTarget = other.gameObject.transform;
		enemySpeed = ((Enemy_FloatingUnit)newTarget.GetComponent(typeof(Enemy_FloatingUnit))).speed;

		((Enemy_FloatingUnit)newTarget.GetComponent(typeof(Enemy_FloatingUnit))).speed = enemySpeed *0.4f;
	}

	public virtual void OnTriggerExit(Collider other) {
		Debug.Log("Target left, enemy speed = "+enemySpeed);
		((Enemy_FloatingUnit)newTarget.GetComponent(typeof(Enemy_FloatingUnit))).speed = enemySpeed;
	}
}
