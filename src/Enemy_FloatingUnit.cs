using UnityEngine;
using Pathfinding;
	
public class Enemy_FloatingUnit : Enemy_Base {
	public Transform tankBody;
	public Transform tankCompas;
	public float turnSpeed = 10;
	public Vector3 targetPosition;

	public Seeker seeker;

	public CharacterController controller;

	public Path path;
	public float nextWaypointDistance = 3;
	int currentWaypoint = 0;
	
	public override void Start () {
		//find target
		targetPosition = GameObject.FindWithTag("GroundTargetObject").transform.position;

		GetNewPath ();
	}
	
	public override void GetNewPath () {
		// Path search is asynchronous, and the result arrives in OnPathComplete.
		seeker.StartPath (transform.position, targetPosition, OnPathComplete);
	}
	
	public override void OnPathComplete (Path newPath) {
		// A failed search keeps the previous path and waypoint, so the unit keeps moving on its
		// old route.
		if (!newPath.error) {
			path = newPath;
			//Reset the waypoint counter
			currentWaypoint = 0;
		}
	}

	public override void FixedUpdate () {
		if (path == null) {
			//We have no path to move after yet
			return;
		}
		
		// Past the last waypoint the unit stops until a new path is assigned.
		if (currentWaypoint >= path.vectorPath.Count) {

			return;
		}

		//Direction to the next waypoint
		Vector3 dir = (path.vectorPath[currentWaypoint] - thisTransform.position).normalized;
		dir *= speed * Time.fixedDeltaTime;
		controller.SimpleMove (dir);
		
		// The compass points straight at the waypoint, and the body copies only its yaw so the
		// body stays level.
		tankCompas.LookAt(path.vectorPath[currentWaypoint]);
		tankBody.rotation = Quaternion.Lerp (tankBody.rotation, tankCompas.rotation, Time.deltaTime*turnSpeed);
		tankBody.localEulerAngles = new Vector3 (0,tankCompas.localEulerAngles.y, 0);
		
		//Check if we are close enough to the next waypoint
		//If we are, proceed to follow the next waypoint
		if (Vector3.SqrMagnitude (thisTransform.position-path.vectorPath[currentWaypoint]) <= nextWaypointDistance*nextWaypointDistance) {
			currentWaypoint++;
			return;
		}
	}
}
