/*
 * Turns the attached camera's near clipping plane into an oblique plane through the plane object,
 * so geometry on one side is clipped. OnPreCull rebuilds this plane in camera space each frame and
 * passes it to CalculateObliqueMatrix before culling.
 */
using UnityEngine;
using System;

[Serializable]
public class ObliqueNear : MonoBehaviour
{
	public Transform plane;
	
	public virtual Matrix4x4 CalculateObliqueMatrix(Matrix4x4 projection, Vector4 clipPlane)
	{
		Vector4 q = projection.inverse * new Vector4(
			Mathf.Sign(clipPlane.x),
			Mathf.Sign(clipPlane.y),
			1.0f,
			1.0f
		);
		Vector4 c = clipPlane * (2.0f / (Vector4.Dot (clipPlane, q)));
		// third row = clip plane - fourth row
		projection[2] = c.x - projection[3];
		projection[6] = c.y - projection[7];
		projection[10] = c.z - projection[11];
		projection[14] = c.w - projection[15];

		return projection;
	}

	public virtual void OnPreCull()
	{
		Matrix4x4 projection = GetComponent<Camera>().projectionMatrix;
		Matrix4x4 worldToCamera = GetComponent<Camera>().worldToCameraMatrix;
		Vector3 pointOnPlane = worldToCamera.MultiplyPoint(plane.position);
		// The normal points along world down, so the visible side of the clip plane is below the
		// plane object's height.
		Vector3 normal = worldToCamera.MultiplyVector(-Vector3.up);
		normal.Normalize();
		Vector4 clipPlane = (Vector4)(normal);
		// The w value makes dot(normal, point) + w equal zero at the plane object's position.
		clipPlane.w = -Vector3.Dot(normal, pointOnPlane)  ;
		GetComponent<Camera>().projectionMatrix = CalculateObliqueMatrix(projection, clipPlane);
	}

	public virtual void Main()
	{
	}
}
