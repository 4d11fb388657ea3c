/*
 * Handles a fired shot. A static muzzle flash applies its hit, or shows the target's shield, at
 * spawn and removes itself when its particles end. A moving shot flies forward and damages its
 * target once it has covered myRange. A rocket also steers toward its target and explodes if the
 * target is gone.
 */
using UnityEngine;

public class Projectile_Cannon : MonoBehaviour {
	public bool isStatic;
	public bool isRocket;

	public float mySpeed = 10;
	public float myRange = 15;
	public float BallisticKoef = 10;

	public GameObject myExplosion;
	public Transform target;
	public int myDamageAmount;

	float myDist = 0;
	ParticleSystem ps;
	Transform thisTransform;

	public virtual void Start() {
		thisTransform = transform;
		ps = (ParticleSystem)GetComponent(typeof(ParticleSystem));

		if (isStatic == true && target!= null) { //on muzzleFlash
			// The target is expected to carry Enemy_FloatingUnit, and hasShield decides between
			// showing the shield and dealing damage.
			if (((Enemy_FloatingUnit)target.gameObject.GetComponent(typeof(Enemy_FloatingUnit))).hasShield) {
				target.gameObject.SendMessage("ShowShield", SendMessageOptions.DontRequireReceiver);
			} else {
				target.gameObject.SendMessage("TakeDamage", myDamageAmount, SendMessageOptions.DontRequireReceiver);
			}
		}

	}

	public virtual void Update () {
		if (isStatic == false) {
			thisTransform.Translate(Vector3.forward * Time.deltaTime * mySpeed);
			
			// Distance is summed from speed rather than measured, so mySpeed 10 and myRange 15 end
			// the flight after 1.5 seconds of game time.
			myDist += Time.deltaTime * mySpeed;
			if (myDist >= myRange) {
				Destroy (gameObject); //reference to current object
				if (target != null) {
					target.gameObject.SendMessage("TakeDamage", myDamageAmount, SendMessageOptions.DontRequireReceiver);
				}
				
				if (isRocket == true) {
					Explode();
				}
				return;
			}
			
			if(isRocket == true) {
				if (target != null) {
					float newDist = Vector3.Distance(target.position, transform.position);
					// Turning gets sharper as the rocket closes in: BallisticKoef 10 at a distance
					// of 5 gives a factor of 2 per second, times deltaTime.
					transform.forward = Vector3.Lerp(transform.forward,
					                                 target.position - transform.position, 
					                                 Time.deltaTime*(BallisticKoef/newDist));
				} else {
					//when there's no target to chase - explode
					Explode();
				}
			}
		} else { //only applies to cannon
			
			if (!ps.IsAlive()) {
				Destroy (gameObject); //destroys static projectile on the end on his animation
			}
		}
	}

	public virtual void UpdateRange(float targetDistance) {
		myRange = targetDistance; //shorten the distance - rocket works like cannon
	}

	public virtual void Explode() {
		Instantiate(myExplosion, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
