/*
 * A first-person camera that, each update, sits cameraHigh above modelOrigin and drives a
 * Cinemachine POV. Normally the POV yaw spans 0 to 360 and the model turns to match the main
 * camera's yaw. While look-around is held with useFpsLookAround, yaw is fenced to a window around
 * its value before the hold; on release it snaps back to the model's earlier heading. OnLookAround
 * sets the flags, and InitCamera must run first to fetch the POV.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;

public class CameraFirstPerson : CameraCore, ICameraExtendAfterUpdate
{
    public float sensitivity = 1;

    public float axisAroundLimit = 65;

    public float lookAroundValue;

    public string lookAroundButtonName;

    public float cameraHigh = 0.5f;

    public bool useFpsLookAround;

    public Transform modelOrigin;

    public bool lookAround;

    private float lastYRotation;
    private float minAngle;
    private float maxAngle;

    private CinemachinePOV cinemachinePOV;

    public bool afterUpdate => true;

    bool lookAroundCanceled;

    /// <summary>
    /// The cancel is kept as a flag, because a kept context reads the action's live phase; the next
    /// UpdateCamera sees it once.
    /// </summary>
    public void OnLookAround(InputAction.CallbackContext value)
    {
        if (value.performed)
        {
            lookAround = true;
        }
        if (value.canceled)
        {
            lookAround = false;
            lookAroundCanceled = true;
        }
    }

    public void AfterUpdate()
    {
    }

    public override void InitCamera()
    {
        cinemachinePOV = cam.GetCinemachineComponent<CinemachinePOV>();
    }

    public override void ResetCamera()
    {
        lastYRotation = modelOrigin.eulerAngles.y;
    }

    public override bool UpdateCamera()
    {
        // A base of 300 scaled by both sensitivities: values of 1 and 1 give a max speed of 300.
        float sensevity = 300 * sensitivity * CameraManager.instance.globalSensevity;

        cinemachinePOV.m_HorizontalAxis.m_MaxSpeed = sensevity;
        cinemachinePOV.m_VerticalAxis.m_MaxSpeed = sensevity;

        // Wrap is off while looking around, so the fenced yaw window can't wrap past 360.
        cinemachinePOV.m_HorizontalAxis.m_Wrap = !lookAround;

        var v = modelOrigin.position;

        v.y += cameraHigh;

        transform.position = v;

        if (lookAround && useFpsLookAround)
        {
            cinemachinePOV.m_HorizontalAxis.m_MinValue = minAngle;
            cinemachinePOV.m_HorizontalAxis.m_MaxValue = maxAngle;
        }
        else
        {
            // Outside look-around these values update every frame, so a hold keeps the ones from
            // the frame before it began. For example, yaw 100 and a lookAroundValue of 45 give a
            // window of 55 to 145.
            lastYRotation = modelOrigin.eulerAngles.y;

            cinemachinePOV.m_HorizontalAxis.m_MinValue = 0;
            cinemachinePOV.m_HorizontalAxis.m_MaxValue = 360;

            minAngle = cinemachinePOV.m_HorizontalAxis.Value - lookAroundValue;
            maxAngle = cinemachinePOV.m_HorizontalAxis.Value + lookAroundValue;
        }

        cinemachinePOV.m_VerticalAxis.m_MinValue = -axisAroundLimit;
        cinemachinePOV.m_VerticalAxis.m_MaxValue = axisAroundLimit;

        // Returning here leaves lookAroundCanceled set, so a release during a blend is handled
        // once the blend ends.
        if (CameraManager.instance.brain.IsBlending) return true;

        // On release, yaw returns once to the model's heading saved before the hold.
        bool canceled = lookAroundCanceled;
        lookAroundCanceled = false;
        if (canceled && useFpsLookAround && transform.eulerAngles.y != modelOrigin.eulerAngles.y)
        {
            cinemachinePOV.m_HorizontalAxis.Value = lastYRotation;

            var rotation = transform.eulerAngles;

            rotation.y = modelOrigin.eulerAngles.y;

            transform.eulerAngles = rotation;

            return true;
        }

        // Skipped on the release frame and while holding, so the model doesn't turn to follow the
        // free look.
        if (!canceled && !lookAround)
        {
            var modelRotation = modelOrigin.eulerAngles;
            modelRotation.y = Camera.main.transform.eulerAngles.y;
            modelOrigin.rotation = Quaternion.Euler(modelRotation);
        }

        return true;
    }
}
