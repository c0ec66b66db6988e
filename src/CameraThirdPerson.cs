/*
 * A third-person camera that follows originPlayerTransform with a Cinemachine POV, whose speed is
 * 300 times both sensitivities. With centerOrigin on, it turns the player toward the main camera's
 * yaw outside blends.
 */
using Cinemachine;
using UnityEngine;

public class CameraThirdPerson : CameraCore
{
    public float sensitivity = 1;
    public Transform originPlayerTransform;
    public bool centerOrigin;

    private CinemachinePOV cinemachinePOV;

    public override void InitCamera()
    {
        cinemachinePOV = cam.GetCinemachineComponent<CinemachinePOV>();
    }

    public override void ResetCamera()
    {
        transform.rotation = Quaternion.identity;
    }

    public override bool UpdateCamera()
    {
        float sensevity = 300 * sensitivity * CameraManager.instance.globalSensevity;

        cinemachinePOV.m_HorizontalAxis.m_MaxSpeed = sensevity;
        cinemachinePOV.m_VerticalAxis.m_MaxSpeed = sensevity;

        cam.Follow = originPlayerTransform;

        if (centerOrigin)
        {
            if (!CameraManager.instance.brain.IsBlending)
            {
                var CenteredRotation = originPlayerTransform.eulerAngles;
                CenteredRotation.y = Camera.main.transform.eulerAngles.y;
                // Lerping halfway each update closes about half of the yaw gap per frame: 40
                // degrees becomes about 20, then about 10.
                originPlayerTransform.rotation = Quaternion.Lerp(originPlayerTransform.rotation, Quaternion.Euler(CenteredRotation), 0.5f);
            }
        }
        return true;
    }
}
