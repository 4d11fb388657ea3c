using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class MainMenuScript : MonoBehaviour
{
    public float turnSpeed = 0.0005f;
    public Vector3 mouseOrigin;
    public bool isRotating;
    public bool isZooming;

    public Transform mCamera;
    public GameObject rotationCenter;

    public GameObject selectedLevel;
    public GameObject blockPrefab;

    public int levelsNumber;

    public Material[] mapPics;

    public bool drag;
    public Vector3 pos;

    void Start()
    {
    }

    void Update()
    {
        if (Input.touchCount == 2)
        {
            // A gesture mode is picked once per gesture: isZooming and isRotating are cleared when
            // the fingers lift, so the next gesture picks again.
            if (Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved && isRotating == false && isZooming == false)
            {
                var dotProduct = Vector2.Dot(Input.touches[0].deltaPosition.normalized, Input.touches[1].deltaPosition.normalized);
                // Fingers moving in opposite directions mean a pinch; the same direction means
                // rotation. Fingers at right angles leave the mode unset.
                if (dotProduct < 0)
                {
                    isZooming = true;
                }
                else if (dotProduct > 0)
                {
                    isRotating = true;
                }
            }
            var touchDeltaPosition = Input.GetTouch(0).position - Input.GetTouch(1).position;
            var prevTouchDeltaPosition = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);

            // Positive when the fingers spread apart, which narrows the field of view and zooms
            // in, twice as fast as the finger distance change.
            var magnitude = touchDeltaPosition.magnitude - prevTouchDeltaPosition.magnitude;
            if (isZooming)
            {
                Camera.main.fieldOfView = Camera.main.fieldOfView - magnitude * 2;

                Camera.main.fieldOfView = Mathf.Clamp(Camera.main.fieldOfView, 5f, 75f);
            }
            else if (isRotating)
            {
                var touch = Input.GetTouch(0);
                // Rotates about world X around the center by the first finger's vertical motion
                // only, two degrees per pixel.
                transform.RotateAround(rotationCenter.transform.position, Vector3.right, -2 * touch.deltaPosition.y);
            }
        }
        else
        {
            isRotating = false;
            isZooming = false;
        }
    }
}
