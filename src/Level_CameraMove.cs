/*
 * Drives a touch-controlled perspective camera over a level, and ignores all input while
 * turretMenuActive is set or the settings panel is showing. Each frame, Update sorts the touches
 * into one of three gestures. A two-finger vertical drag tilts the camera around rotationCenter,
 * any other two-finger move zooms the field of view, and a one-finger drag pans within a bounded
 * offset. After a tilt or pan, the camera is held at height 1 or above with no roll and its
 * previous yaw, and hazeLine follows to the ground point beneath it.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class Level_CameraMove : MonoBehaviour
{
    /// <summary>
    /// Degrees of field of view added for each pixel the distance between the two fingers shrinks.
    /// </summary>
    public float perspectiveZoomSpeed = 0.5f;
    public float panSpeed;

    private Vector3 pos;
    private Vector3 move;
    private float angle;
    /// <summary>
    /// Maximum length of targetOffset, which limits how far panning can travel.
    /// </summary>
    public float maxOffsetDistance = 30f;
    /// <summary>
    /// Running sum of pan movement in world space; only pans update it.
    /// </summary>
    private Vector3 targetOffset = Vector3.zero;

    public GameObject rotationCenter;

    public bool turretMenuActive;

    public GameObject hazeLine;
    public GameObject settingsPanel;

    /// <summary>
    /// Yaw recorded before each tilt or pan and written back afterward, so neither gesture can turn
    /// the camera sideways.
    /// </summary>
    public float oldYAngle;

    void Start()
    {
    }

    void Update()
    {
        if (!hazeLine)
        {
            hazeLine = GameObject.Find("HazeLine");
        }

        if (turretMenuActive == false && settingsPanel.activeSelf == false)
        {
            if (Input.touchCount == 2)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved)
                {
                    var touchZero = Input.GetTouch(0);
                    var touchOne = Input.GetTouch(1);

                    var touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                    var touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                    var prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                    var currentMagnitude = (touchZero.position - touchOne.position).magnitude;

                    var touchZeroDeltaY = (touchZeroPrevPos - touchZero.position).y;
                    var touchOneDeltaY = (touchOnePrevPos - touchOne.position).y;

                    var touchZeroDeltaX = (touchZeroPrevPos - touchZero.position).x;
                    var touchOneDeltaX = (touchOnePrevPos - touchOne.position).x;

                    var absDeltaY = Mathf.Abs(touchZeroDeltaY) + Mathf.Abs(touchOneDeltaY);

                    // The equality holds only when both vertical deltas share a sign or one is
                    // zero. When vertical motion also outweighs horizontal motion, the gesture is
                    // a tilt; otherwise it falls through to the pinch branch.
                    if (Mathf.Abs(touchZeroDeltaY + touchOneDeltaY) == absDeltaY && absDeltaY > Mathf.Abs(touchZeroDeltaX) + Mathf.Abs(touchOneDeltaX))
                    {
                        var angleBetweenForwards = Vector3.Angle(Vector3.forward, transform.forward);

                        var diff = -2 * touchZero.deltaPosition.y;
                        // The requested tilt is clamped so the angle to world forward stays
                        // between 25 and 90 degrees, and diff becomes the allowed step. Example:
                        // at 30 degrees with a deltaPosition.y of 5, diff is -10, the goal of 20
                        // clamps to 25, and the camera turns by -5.
                        var goalAngle = Mathf.Clamp(angleBetweenForwards + diff, 25.0f, 90.0f);
                        diff = goalAngle - angleBetweenForwards;
                        
                        oldYAngle = transform.eulerAngles.y;

                        // Rotating about the world X axis through the pivot also moves the camera,
                        // which is why the height and angle corrections follow.
                        transform.RotateAround(rotationCenter.transform.position, Vector3.right, diff);

                        if (transform.position.y < 1)
                        {
                            var position = transform.position;
                            position.y = 1;
                            transform.position = position;
                        }
                        
                        if (transform.eulerAngles.z != 0)
                        {
                            var angles = transform.eulerAngles;
                            angles.z = 0;
                            transform.eulerAngles = angles;
                        }

                        if (transform.eulerAngles.y != oldYAngle)
                        {
                            var angles = transform.eulerAngles;
                            angles.y = oldYAngle;
                            transform.eulerAngles = angles;
                        }

                        hazeLine.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
                        var hazeAngles = hazeLine.transform.eulerAngles;
                        hazeAngles.y = transform.eulerAngles.y;
                        hazeLine.transform.eulerAngles = hazeAngles;
                    }

                    else
                    {
                        // This is positive when the fingers close, which widens the view.
                        // Spreading the fingers 20 pixels at speed 0.5 narrows it by 10 degrees.
                        var deltaMagnitudeDiff = prevMagnitude - currentMagnitude;

                        GetComponent<Camera>().fieldOfView = GetComponent<Camera>().fieldOfView + deltaMagnitudeDiff * perspectiveZoomSpeed;

                        // This scene allows zooming in as far as 2 degrees; other scenes stop at
                        // 15.
                        if (String.Equals(SceneManager.GetActiveScene().name, "VietrixEnemySpecs"))
                        {
                            GetComponent<Camera>().fieldOfView = Mathf.Clamp(GetComponent<Camera>().fieldOfView, 2f, 60f);
                        }
                        else
                        {
                            GetComponent<Camera>().fieldOfView = Mathf.Clamp(GetComponent<Camera>().fieldOfView, 15f, 60f);
                        }
                    }
                }
            }
            else if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    var touch = Input.GetTouch(0);

                    pos = touch.deltaPosition;
                    move = new Vector3(-pos.x * panSpeed, -pos.y * panSpeed, 0);

                    // Moving against the finger along the camera's own right and up axes makes the
                    // scene follow the drag.
                    var newOffsetVector = transform.right * -pos.x * panSpeed + transform.up * -pos.y * panSpeed;
                    // The accumulated offset is clamped, and the camera moves only by how much the
                    // clamped offset changed. Example: with targetOffset at length 28 and a drag
                    // adding 5 in the same direction, the clamp gives 30, so the camera moves 2.
                    var newTargetOffset = Vector3.ClampMagnitude(targetOffset + newOffsetVector, maxOffsetDistance);

                    oldYAngle = transform.eulerAngles.y;

                    transform.position = transform.position + (newTargetOffset - targetOffset);
                    targetOffset = newTargetOffset;

                    // These are the same floor, roll and yaw corrections applied after a tilt.
                    if (transform.position.y < 1)
                    {
                        var position = transform.position;
                        position.y = 1;
                        transform.position = position;
                    }

                    if (transform.eulerAngles.z != 0)
                    {
                        var angles = transform.eulerAngles;
                        angles.z = 0;
                        transform.eulerAngles = angles;
                    }

                    if (transform.eulerAngles.y != oldYAngle)
                    {
                        var angles = transform.eulerAngles;
                        angles.y = oldYAngle;
                        transform.eulerAngles = angles;
                    }

                    hazeLine.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
                    var hazeAngles = hazeLine.transform.eulerAngles;
                    hazeAngles.y = transform.eulerAngles.y;
                    hazeLine.transform.eulerAngles = hazeAngles;

                }
            }
        }
    }
}
