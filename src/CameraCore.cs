/*
 * A base for Cinemachine virtual cameras that CameraManager switches between by CameraID. Each
 * camera disables itself in Awake. Subclasses supply the init, per-frame update and reset steps,
 * plus the brain settings copied onto the brain when the camera is activated.
 */
using Cinemachine;
using UnityEngine;

[RequireComponent(typeof(CinemachineVirtualCamera))]
public abstract class CameraCore : AdwancedMonoBehavoir
{
    public int CameraID;
    public CameraBrainSettings cameraBrainSettings;

    public CinemachineVirtualCamera cam
    {
        get {
            // Looks the component up on every access; RequireComponent guarantees it exists.
            return GetComponent<CinemachineVirtualCamera>();
        }
    }

    public void SetActive(bool activeState)
    {
        cam.enabled = activeState;
    }

    protected void Awake() {
        SetActive(false);
    }

    public abstract void InitCamera();
    public abstract bool UpdateCamera();
    public abstract void ResetCamera();

    public CameraBrainSettings GetCameraBrainSettings()
    {
        return cameraBrainSettings;
    }
}
