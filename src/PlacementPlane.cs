/*
 * Holds a placement spot's open flag and the structure placed on it.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine;

[Serializable]
public class PlacementPlane : MonoBehaviour
{
    public bool isOpen = true;
    public GameObject myStructure = null;
}
