using UnityEngine;

[RequireComponent(typeof(OldInputEvent))]
public class OldInputManager : StaticMonoBehavoir<OldInputManager>
{
    public OldInputAxes DefaultAxes;

    /// <summary>
    /// The out axis is always a new OldInputAxe with an empty name, never null.
    /// </summary>
    public void GetAxis(string name, out OldInputAxe axis)
    {
        OldInputAxe tmp = new OldInputAxe();
        tmp.name = string.Empty;
        axis = tmp;
    }
}
