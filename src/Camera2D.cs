/*
 * A 2D camera mode run through InitCamera, ResetCamera and UpdateCamera. With useCameraMove on,
 * cam follows CameraManager's shared default target, which UpdateCamera moves each frame from the
 * stored input or, with usePanCameraMove, from the mouse at a screen edge, and then clamps into
 * panLimit. With it off, the shared target is parked at startPosition and cam follows
 * targetTransform. OnMoveCamera only stores the input vector, so it takes effect on the next
 * update.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;

public class Camera2D : CameraCore
{
    public bool useCameraMove = false;
    public bool usePanCameraMove = false;
    public bool useAxisX = false;
    public bool useAxisY = false;

    public float panSpeed = 12f;
    /// <summary>
    /// Edge strip in pixels: on a 1080-pixel-high screen with a value of 5, a cursor at y 1075 or
    /// higher pans up.
    /// </summary>
    public float panBorderTickness = 5f;

    public Transform targetTransform;

    public Vector3 startPosition;

    public bool usePanLimit;
    public PanLimit panLimit;

    private Vector2 input;

    public void OnMoveCamera(InputAction.CallbackContext value)
    {
        input = value.ReadValue<Vector2>();
    }

    public override void InitCamera()
    {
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

    public override bool UpdateCamera()
    {
        transform.rotation = Quaternion.identity;

        if (useCameraMove)
        {
            cam.Follow = CameraManager.instance.defautTargetTransform;

            // Rotation was just forced to identity, so these vectors are world Y and X. Zeroing z
            // keeps panning in the XY plane.
            Vector3 upDirection = transform.up;
            Vector3 rightDirection = transform.right;
            upDirection.z = 0f;
            rightDirection.z = 0f;

            Vector3 v = CameraManager.instance.defautTargetTransform.position;

            if (useAxisY)
            {
                // && binds tighter than ||, so the edge test counts only with usePanCameraMove.
                // The up and down checks can both pass in one frame and cancel out. At panSpeed 12
                // and a 0.016 s frame, one step is 0.192 units.
                if (input.y > 0 || usePanCameraMove && Mouse.current.position.ReadValue().y >= Screen.height - panBorderTickness)
                {
                    v = v + upDirection * (panSpeed * Time.smoothDeltaTime);
                }

                if (input.y < 0 || usePanCameraMove && Mouse.current.position.ReadValue().y <= panBorderTickness)
                {
                    v = v - upDirection * (panSpeed * Time.smoothDeltaTime);
                }
            }

            if (useAxisX)
            {
                if (input.x > 0 || usePanCameraMove && Mouse.current.position.ReadValue().x >= Screen.width - panBorderTickness)
                {
                    v = v + rightDirection * (panSpeed * Time.smoothDeltaTime);
                }

                if (input.x < 0 || usePanCameraMove && Mouse.current.position.ReadValue().x <= panBorderTickness)
                {
                    v = v - rightDirection * (panSpeed * Time.smoothDeltaTime);
                }
            }

            // Clamping comes after all the steps, so combined moves on both axes still end inside
            // the limits.
            if (usePanLimit)
            {
                v.x = Mathf.Clamp(v.x, panLimit.limitMinX, panLimit.limitMaxX);
                v.y = Mathf.Clamp(v.y, panLimit.limitMinY, panLimit.limitMaxY);
            }

            CameraManager.instance.defautTargetTransform.position = v;
        }
        else
        {
            // Repeats ResetCamera's off branch every frame, so switching useCameraMove off applies
            // on the next update.
            CameraManager.instance.defautTargetTransform.position = startPosition;
            cam.Follow = targetTransform;
        }

        return true;
    }

    /// <summary>
    /// Editor view of the limits: a red rectangle with both diagonals, and a yellow sphere of
    /// radius 1 at startPosition clamped into them.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (usePanLimit)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(new Vector2(panLimit.limitMinX, panLimit.limitMaxY), new Vector2(panLimit.limitMaxX, panLimit.limitMaxY));
            Gizmos.DrawLine(new Vector2(panLimit.limitMaxX, panLimit.limitMaxY), new Vector2(panLimit.limitMaxX, panLimit.limitMinY));
            Gizmos.DrawLine(new Vector2(panLimit.limitMaxX, panLimit.limitMinY), new Vector2(panLimit.limitMinX, panLimit.limitMinY));
            Gizmos.DrawLine(new Vector2(panLimit.limitMinX, panLimit.limitMinY), new Vector2(panLimit.limitMinX, panLimit.limitMaxY));

            Gizmos.DrawLine(new Vector2(panLimit.limitMinX, panLimit.limitMaxY), new Vector2(panLimit.limitMaxX, panLimit.limitMinY));
            Gizmos.DrawLine(new Vector2(panLimit.limitMaxX, panLimit.limitMaxY), new Vector2(panLimit.limitMinX, panLimit.limitMinY));
            var v = (Vector2)startPosition;
            v.y = Mathf.Clamp(v.y, panLimit.limitMinY, panLimit.limitMaxY);
            v.x = Mathf.Clamp(v.x, panLimit.limitMinX, panLimit.limitMaxX);
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(v, 1);
        }
    }
}
