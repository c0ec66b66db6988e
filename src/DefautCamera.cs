/*
 * An inert camera mode: init and reset do nothing, and update just returns true.
 */
using UnityEngine;

public class DefautCamera : CameraCore
{
    public override void InitCamera()
    {
    }

    public override void ResetCamera()
    {
    }

    public override bool UpdateCamera()
    {
        return true;
    }
}
