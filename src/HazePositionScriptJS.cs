/*
 * Keeps this object on the ground plane directly below the object named "Main Camera" and turned
 * to the camera's heading, once at start and again in any frame where the camera transform reports
 * a change.
 */
using UnityEngine;

[System.Serializable]
public class HazePositionScriptJS : MonoBehaviour {
    //Designers will drag this into the haze prefab,
    //to define where the haze would rotate around
    public GameObject rotationCenter;

    public virtual void Start () {
        transform.position = new Vector3(
            GameObject.Find("Main Camera").transform.position.x, 0,
            GameObject.Find("Main Camera").transform.position.z);

        float newYAngle = GameObject.Find("Main Camera").transform.eulerAngles.y;
        Vector3 newEulerAngles = transform.eulerAngles;
        // Only the yaw is copied, so the haze keeps its own pitch and roll and stays level while
        // turning with the camera.
        newEulerAngles.y = newYAngle;

        transform.eulerAngles = newEulerAngles;
    }

    public virtual void Update () {

        // Unity sets hasChanged when the camera transform moves and clears it only when some
        // script sets it false, which nothing here does.
        if (GameObject.Find("Main Camera").transform.hasChanged) {
            transform.position = new Vector3(
            GameObject.Find("Main Camera").transform.position.x, 0,
            GameObject.Find("Main Camera").transform.position.z);

            float newYAngle = GameObject.Find("Main Camera").transform.eulerAngles.y;
            Vector3 newEulerAngles = transform.eulerAngles;
            newEulerAngles.y = newYAngle;

            transform.eulerAngles = newEulerAngles;
        }
    }
}
