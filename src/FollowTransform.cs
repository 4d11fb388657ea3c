/*
 * Each frame snaps this object to the target's position, and also copies its facing direction when
 * faceForward is set.
 */
using UnityEngine;
using System;

[Serializable]
public class FollowTransform : MonoBehaviour
{
	public Transform targetTransform;
	public bool faceForward;
	private Transform thisTransform;

	public virtual void Start()
	{
		thisTransform = transform;
	}

	public virtual void Update()
	{
		thisTransform.position = targetTransform.position;
		
		if (faceForward)
			thisTransform.forward = targetTransform.forward;
	}

	public virtual void Main()
	{
	}
}
