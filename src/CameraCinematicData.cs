/*
 * Settings for one cinematic shot, read by CameraCinematic. The object's own transform gives the
 * shot's start pose and smoothing target.
 */
using UnityEngine;

public class CameraCinematicData : AdwancedMonoBehavoir
{
    public LayerMask detectMask;

    public Transform lookAtCineamticTransform;

    public float aroundLookSpeed;
    [Range(0.1f, 10f)]
    public float timeToNextCamera = 1f;
    [Range(2f, 50f)]
    public float minCameraDistance = 6f;
    [Range(30f, 100f)]
    public float maxCameraDistance = 10f;

    public bool nextCameraOnDetect = false;
    [Range(0.001f, 1f)]
    public float detectZone = 0.1f;
    public float cameraSpeed = 1f;

    public bool smoothMoveCamera = false;

    public bool lookAt = false;
    /// <summary>
    /// Orbiting runs only when this axis and aroundLookSpeed are both non-zero.
    /// </summary>
    public Vector3 aroundLookAxis = Vector3.up;
}
