/*
 * An opt-in flag: cameras that implement it are reset after each LateUpdate while the flag returns
 * true.
 */
using UnityEngine;

public interface ICameraExtendEndUpdateReset
{
    public bool endUpdateReset
    {
        get
        {
            return true;
        }
    }
}
