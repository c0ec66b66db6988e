/*
 * Cycles cameras from input callbacks in the same way, stepping with wraparound on the started
 * phase and activating the index every frame. Here currentcam is private, so only these methods
 * change it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerTest1 : InputManager
{
    int currentcam = 0;

    private void Update()
    {
        StaticMonoBehavoir<CameraManager>.instance.ActivateCamera(currentcam);
    }
    public void OnNextCamera(InputAction.CallbackContext value)
    {

        if (value.started)
        {
            currentcam++;
            // Next steps past the last index back to 0, so with three cameras, 2 goes to 0.
            if (currentcam > StaticMonoBehavoir<CameraManager>.instance.cameraCores.Count - 1)
            {
                currentcam = 0;
            }
        }
    }
    public void OnBeforeCamera(InputAction.CallbackContext value)
    {

        if (value.started)
        {
            currentcam--;
            // Before steps below 0 to the last index, so with three cameras, 0 goes to 2.
            if (currentcam < 0)
            {
                currentcam = StaticMonoBehavoir<CameraManager>.instance.cameraCores.Count - 1;
            }
        }
    }

}
