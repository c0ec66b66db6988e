/*
 * Drives a list of CameraCore objects through the CinemachineBrain on the same GameObject. Start
 * activates the first camera and initializes all of them. LateUpdate then updates only the active
 * camera, calling the optional before and after hooks and an optional reset through the extension
 * interfaces. ActivateCamera enables the camera whose ID matches, copies its brain settings, and
 * resets and disables every other camera.
 */
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using System.Linq;

[RequireComponent( typeof(CinemachineBrain))]
public class CameraManager : StaticMonoBehavoir<CameraManager>
{
    public Transform defautTargetTransform;

    public float globalSensevity = 1;
    public List<CameraCore> cameraCores = new List<CameraCore>();
    [HideInInspector]
    public CinemachineBrain brain;

    private CameraCore updatedCameraCore;
    private bool hasInitedCameras = false;

    protected void Start() 
    {
        // The brain must be fetched before ActivateCamera, which writes the camera's settings into
        // it.
        brain = GetComponent<CinemachineBrain>();

        // An empty list leaves hasInitedCameras false, so LateUpdate calls InitCameras every frame
        // until cameras are added.
        if(cameraCores.Count == 0)
        {
            hasInitedCameras = false;
            IDebuger.Print(DebugType.Warring,"Camera List Has Empty");
        }
        else
        {
            ActivateCamera(cameraCores.First().CameraID);
            InitCameras();
        }
    }

    private void InitCameras()
    {
        foreach (var cam in cameraCores)
        {
            cam.InitCamera();
            cam.ResetCamera();

            // Cameras that implement this interface get one UpdateCamera during init. The
            // interface's default property returns true.
            var initExtende = cam as ICameraExtendInitSingleUpdate;
            if(initExtende != null)
            {
                if(initExtende.initSingleUpdate)
                {
                    cam.UpdateCamera();
                }
            }
        }

        // if we have more than 0 camera core then camera class has init
        if(cameraCores.Count > 0)
            hasInitedCameras = true;
    }

    public void ActivateCamera(int id)
    {
        foreach (var cam in cameraCores)
        {
            if(cam.CameraID == id)
            {
                cam.SetActive(true);
                updatedCameraCore = cam;
                var settings = updatedCameraCore.GetCameraBrainSettings();
                brain.m_IgnoreTimeScale = settings.ignoreTimeScale;
                brain.m_BlendUpdateMethod = settings.updateCameraMethod;
                brain.m_UpdateMethod = settings.updateMethod;
                brain.m_DefaultBlend = settings.blendDefiniton;
            }
            else
            {
                cam.ResetCamera();
                cam.SetActive(false);
            }
        }

        // A miss is reached here only if no camera was ever active. It recurses once with the
        // first camera's ID, which always matches; an empty list throws.
        if(updatedCameraCore == null)
        {
            ActivateCamera(cameraCores.First().CameraID);
        }
    }

    private void LateUpdate()
    {
        if(!hasInitedCameras)
        {
            InitCameras();
        }
        else if(updatedCameraCore != null)
        {
            // Each hook is optional and runs only if the active camera implements its interface,
            // in the order before, update, after, then reset.
            var extendeBefore = updatedCameraCore as ICameraExtendBeforeUpdate;
            if(extendeBefore != null)
            {
                extendeBefore.BeforeUpdate();
            }

            updatedCameraCore.UpdateCamera();

            var extendeAfter = updatedCameraCore as ICameraExtendAfterUpdate;
            if(extendeAfter != null)
            {
                extendeAfter.AfterUpdate();
            }

            var reset = updatedCameraCore as ICameraExtendEndUpdateReset;
            if(reset != null)
            {
                if(reset.endUpdateReset)
                    updatedCameraCore.ResetCamera();
            }
        }
    }
}
