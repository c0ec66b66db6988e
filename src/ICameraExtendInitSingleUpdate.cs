/*
 * An opt-in flag: cameras that implement it get one UpdateCamera during CameraManager
 * initialization while the flag returns true.
 */
using UnityEngine;

public interface ICameraExtendInitSingleUpdate
{
    public bool initSingleUpdate
    {
        get
        {
            return true;
        }
    }
}
