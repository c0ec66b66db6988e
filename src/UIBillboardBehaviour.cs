/*
 * Each LateUpdate, in edit mode too, turns this object to share CameraManager's forward and up. It
 * keeps the last camera transform found if the manager goes missing.
 */
using UnityEngine;

[ExecuteAlways]
public class UIBillboardBehaviour : AdwancedMonoBehavoir
{
    private Transform gameplayCameraTransform;

    void LateUpdate()
    {
        if (CameraManager.instance != null)
        {
            gameplayCameraTransform = CameraManager.instance.transform;
        }

        if (gameplayCameraTransform)
        {
            transform.LookAt(transform.position + gameplayCameraTransform.rotation * Vector3.forward, gameplayCameraTransform.rotation * Vector3.up);
        }
    }
}
