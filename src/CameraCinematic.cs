/*
 * Plays a looping sequence of cinematic shots from cinematicCamerasData. UpdateCamera starts the
 * first shot and then, each frame, moves this transform toward the shot's look-at target,
 * optionally orbits and smooths it, and switches shots through NextCinematicCam. A switch happens
 * when the shot's time runs out, something enters the detect zone, the line of sight is blocked,
 * or the distance leaves its range. NextCinematicCam wraps the index, and CreateCinemachineCamera
 * places cam at the new shot's transform. InitCamera must run before ResetCamera, which restores
 * the pose InitCamera saved.
 */
using Cinemachine;
using System.Collections.Generic;
using UnityEngine;

public class CameraCinematic : CameraCore
{
    public List<CameraCinematicData> cinematicCamerasData = new List<CameraCinematicData>();
    /// <summary>
    /// -1 means no shot has started since the last reset. The first update with a non-empty list
    /// advances it to index 0.
    /// </summary>
    private int cinematicCameraIndex = -1;

    CameraCinematicData currentCinematicData;

    /// <summary>
    /// SmoothDamp state; it is kept across frames and is not cleared on a shot change or a reset.
    /// </summary>
    Vector3 velocity = Vector3.zero;

    float distance;
    float time;

    Vector3 defautPosition;
    Quaternion defautRotation;

    public override void InitCamera()
    {
        defautPosition = transform.position;
        defautRotation = transform.rotation;
    }

    public override void ResetCamera()
    {
        currentCinematicData = null;
        cinematicCameraIndex = -1;
        time = 0;

        transform.position = defautPosition;
        transform.rotation = defautRotation;
    }

    public override bool UpdateCamera()
    {
        // With an empty list the index stays -1 and currentCinematicData stays null, so the update
        // does nothing.
        if (cinematicCameraIndex == -1 && cinematicCamerasData.Count > 0)
        {
            NextCinematicCam();
        }

        if (currentCinematicData != null)
        {
            time += Time.deltaTime;

            if (time >= currentCinematicData.timeToNextCamera)
            {
                NextCinematicCam();

                // NextCinematicCam doesn't reset the timer itself, so it is cleared here and at the
                // other switches below.
                time = 0;
            }

            // Direction and distance are taken before this frame's moves, so the range check at
            // the end uses the distance from the start of the frame.
            Vector3 direction = (currentCinematicData.lookAtCineamticTransform.position - transform.position).normalized;
            distance = Vector3.Distance(currentCinematicData.lookAtCineamticTransform.position, transform.position);

            cam.Follow = currentCinematicData.lookAtCineamticTransform;

            // Closes in at twice cameraSpeed per second: a cameraSpeed of 1 moves 2 units each
            // second.
            transform.position += direction * (currentCinematicData.cameraSpeed * 2) * Time.deltaTime;
            
            if(currentCinematicData.lookAt)
            {
                cam.LookAt = currentCinematicData.lookAtCineamticTransform;
            }
            else
            {
                cam.LookAt = null;
            }

            if (currentCinematicData.aroundLookAxis != Vector3.zero && currentCinematicData.aroundLookSpeed != 0)
            {
                transform.RotateAround(currentCinematicData.lookAtCineamticTransform.position, currentCinematicData.aroundLookAxis, currentCinematicData.aroundLookSpeed * Time.deltaTime);
            }

            if (currentCinematicData.smoothMoveCamera)
            {
                Vector3 camPosition = transform.position;
                Vector3 targetPosition = currentCinematicData.transform.position;
                // Aims at the shot's own x and z but keeps the current height, easing in with a
                // 1.5 s smooth time.
                Vector3 smoothTargetPosition = new Vector3(targetPosition.x, camPosition.y, targetPosition.z);

                if (camPosition != smoothTargetPosition)
                {
                    transform.position = Vector3.SmoothDamp(camPosition, smoothTargetPosition, ref velocity, 1.5f);

                    if (currentCinematicData.lookAt)
                    {
                        transform.position += direction * (currentCinematicData.cameraSpeed * 2) * Time.deltaTime;
                    }
                }
            }

            // A hit on detectMask anywhere between the target and the camera counts as blocked.
            bool sightBlocked = Physics.Linecast(currentCinematicData.lookAtCineamticTransform.position, transform.position, currentCinematicData.detectMask);

            if (currentCinematicData.nextCameraOnDetect)
            {
                // The sphere radius is twice detectZone, so the default of 0.1 tests 0.2 units
                // around the camera.
                if (Physics.CheckSphere(transform.position, currentCinematicData.detectZone * 2, currentCinematicData.detectMask))
                {
                    NextCinematicCam();
                    time = 0;
                }
            }

            // The non-short-circuit | evaluates all three tests, and any one of them advances.
            // Several switches can happen in one frame, each moving the index on by one.
            if (distance > currentCinematicData.maxCameraDistance | sightBlocked | distance < currentCinematicData.minCameraDistance)
            {
                NextCinematicCam();
                time = 0;
            }
        }
        return true;
    }

    void CreateCinemachineCamera(CameraCinematicData cameraCinematicData)
    {
        currentCinematicData = cameraCinematicData;

        cam.transform.position = cameraCinematicData.transform.position;
        cam.transform.rotation = cameraCinematicData.transform.rotation;
        cam.transform.LookAt(cameraCinematicData.lookAtCineamticTransform);

        if (cameraCinematicData.lookAt)
        {
            cam.LookAt = cameraCinematicData.lookAtCineamticTransform;
        }
    }

    void ResetCinematicCamera()
    {
        if (currentCinematicData != null)
        {
            currentCinematicData = null;
        }
    }

    void NextCinematicCam()
    {
        ResetCinematicCamera();

        cinematicCameraIndex++;

        // Wraps past the end: with three shots, index 2 becomes 3 and then goes back to 0.
        if (cinematicCameraIndex > cinematicCamerasData.Count - 1)
        {
            cinematicCameraIndex = 0;
        }

        CreateCinemachineCamera(cinematicCamerasData[cinematicCameraIndex]);
    }
}
