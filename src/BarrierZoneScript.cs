using System.Collections.Generic;
using UnityEngine;

public class BarrierZoneScript : MonoBehaviour {
	public Transform newTarget;
	public float enemySpeed;
	private Dictionary<Transform, float> entrySpeeds = new Dictionary<Transform, float>();

	public virtual void Start () {

	}

	public virtual void Update () {
	}

	public virtual void OnTriggerEnter (Collider other) {
		// The speed at entry is stored for each unit so that its exit can restore it. Inside the
		// zone a unit moves at 40%, so speed 10 becomes 4.
		if (other.GetComponent(typeof(Enemy_FloatingUnit)) == null) return;
		newTarget = other.gameObject.transform;
		enemySpeed = ((Enemy_FloatingUnit)newTarget.GetComponent(typeof(Enemy_FloatingUnit))).speed;
		entrySpeeds[newTarget] = enemySpeed;

		((Enemy_FloatingUnit)newTarget.GetComponent(typeof(Enemy_FloatingUnit))).speed = enemySpeed *0.4f;
	}

	public virtual void OnTriggerExit(Collider other) {
		if (!entrySpeeds.TryGetValue(other.transform, out enemySpeed)) return;
		entrySpeeds.Remove(other.transform);
		Debug.Log("Target left, enemy speed = "+enemySpeed);
		((Enemy_FloatingUnit)other.GetComponent(typeof(Enemy_FloatingUnit))).speed = enemySpeed;
	}
}
