/*
 * A top-down camera mode that pans over the XZ ground plane. UpdateCamera tilts this transform to
 * cameraRotation and copies that rotation onto CameraManager's shared default target. When
 * useCameraMove is on, it moves the target from the stored input or the mouse at screen edges,
 * then clamps x and z into panLimit. When it is off, the target is parked at startPosition and
 * targetTransform is followed. CameraMove only stores the input vector, and InitCamera needs
 * CameraManager.instance to place the target at startPosition.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;

public class CameraTopDown : CameraCore
{
    public Vector2 cameraRotation = Vector3.zero;

    public bool useCameraMove = false;
    public bool usePanCameraMove = false;
    public bool useAxisX = false;
    public bool useAxisY = false;

    public float panSpeed = 12f;
    public float panBorderTickness = 5f;

    public Transform targetTransform;

    public bool usePanLimit;
    public PanLimit panLimit;

    public Vector3 startPosition;

    private CinemachineFramingTransposer transposer;

    private Vector2 input;

    public override void InitCamera()
    {
        transposer = cam.GetCinemachineComponent<CinemachineFramingTransposer>();

        CameraManager.instance.defautTargetTransform.position = startPosition;
    }

    public override void ResetCamera()
    {
        if (!useCameraMove)
        {
            CameraManager.instance.defautTargetTransform.position = startPosition;
            cam.Follow = targetTransform;
        }
        else
        {
            cam.Follow = CameraManager.instance.defautTargetTransform;
        }
    }

    public void CameraMove(InputAction.CallbackContext value)
    {
        input = value.ReadValue<Vector2>();
    }

    public override bool UpdateCamera()
    {
        transform.rotation = Quaternion.Euler(cameraRotation);

        if (useCameraMove)
        {
            cam.Follow = CameraManager.instance.defautTargetTransform;

            // The target takes the camera's rotation so that its forward and up vectors give the
            // pan directions below.
            CameraManager.instance.defautTargetTransform.rotation = Quaternion.Euler(transform.eulerAngles);

            Vector3 horizontalDirectionForward = CameraManager.instance.defautTargetTransform.forward.normalized;
            Vector3 horizontalDirectionUp = CameraManager.instance.defautTargetTransform.up.normalized;
            Vector3 horizontalDirectionRight = transform.right.normalized;

            Vector3 directionByAngleY;

            // Below 90 degrees of pitch, forward is flattened by zeroing y without renormalising.
            // At pitch 60, forward (0, -0.866, 0.5) becomes (0, 0, 0.5), so forward panning runs
            // at half speed. At 90 or more, the target's up is used instead; at pitch 90 with no
            // yaw, that is world +Z.
            if (cameraRotation.x < 90)
            {
                horizontalDirectionForward.y = 0f;
                directionByAngleY = horizontalDirectionForward;
            }
            else
            {
                horizontalDirectionForward.z = 0f;
                directionByAngleY = horizontalDirectionUp;
            }
            var directionByAngleX = horizontalDirectionRight;
            Vector3 v = CameraManager.instance.defautTargetTransform.position;

            // Raises panSpeed to at least 1: 0.5 gives 1, while 12 stays 12.
            var clapedPanSpeed = Mathf.Clamp(panSpeed, 1, panSpeed);

            if (useAxisY)
            {
                // The edge test counts only with usePanCameraMove, since && binds tighter than ||.
                // Opposite checks that both pass in one frame cancel out.
                if (input.y > 0 || usePanCameraMove && Mouse.current.position.ReadValue().y >= Screen.height - panBorderTickness)
                {
                    v += directionByAngleY * (clapedPanSpeed * Time.smoothDeltaTime);
                }

                if (input.y < 0 || usePanCameraMove && Mouse.current.position.ReadValue().y <= panBorderTickness)
                {
                    v -= directionByAngleY * (clapedPanSpeed * Time.smoothDeltaTime);
                }
            }

            if (useAxisX)
            {
                if (input.x > 0 || usePanCameraMove && Mouse.current.position.ReadValue().x >= Screen.width - panBorderTickness)
                {
                    v += directionByAngleX * (clapedPanSpeed * Time.smoothDeltaTime);
                }

                if (input.x < 0 || usePanCameraMove && Mouse.current.position.ReadValue().x <= panBorderTickness)
                {
                    v -= directionByAngleX * (clapedPanSpeed * Time.smoothDeltaTime);
                }
            }

            // limitMinY and limitMaxY bound z here, because y is the height in this mode.
            if (usePanLimit)
            {
                v.x = Mathf.Clamp(v.x, panLimit.limitMinX, panLimit.limitMaxX);
                v.z = Mathf.Clamp(v.z, panLimit.limitMinY, panLimit.limitMaxY);
            }

            CameraManager.instance.defautTargetTransform.position = v;
        }
        else
        {
            CameraManager.instance.defautTargetTransform.position = startPosition;
            cam.Follow = targetTransform;
        }

        return true;
    }

    /// <summary>
    /// Draws the limits as a red rectangle with both diagonals at height 1, and a yellow sphere of
    /// radius 1 on the ground at y 0, placed at startPosition clamped into the limits.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (usePanLimit)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(new Vector3(panLimit.limitMinX, 1, panLimit.limitMaxY), new Vector3(panLimit.limitMaxX, 1, panLimit.limitMaxY));
            Gizmos.DrawLine(new Vector3(panLimit.limitMaxX, 1, panLimit.limitMaxY), new Vector3(panLimit.limitMaxX, 1, panLimit.limitMinY));
            Gizmos.DrawLine(new Vector3(panLimit.limitMaxX, 1, panLimit.limitMinY), new Vector3(panLimit.limitMinX, 1, panLimit.limitMinY));
            Gizmos.DrawLine(new Vector3(panLimit.limitMinX, 1, panLimit.limitMinY), new Vector3(panLimit.limitMinX, 1, panLimit.limitMaxY));

            Gizmos.DrawLine(new Vector3(panLimit.limitMinX, 1, panLimit.limitMaxY), new Vector3(panLimit.limitMaxX, 1, panLimit.limitMinY));
            Gizmos.DrawLine(new Vector3(panLimit.limitMaxX, 1, panLimit.limitMaxY), new Vector3(panLimit.limitMinX, 1, panLimit.limitMinY));
            var v = startPosition;
            v.y = 0;
            v.x = Mathf.Clamp(v.x, panLimit.limitMinX, panLimit.limitMaxX);
            v.z = Mathf.Clamp(v.z, panLimit.limitMinY, panLimit.limitMaxY);
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(v, 1);
        }
    }
}
