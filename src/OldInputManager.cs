using System.Linq;
using UnityEngine;

[RequireComponent(typeof(OldInputEvent))]
public class OldInputManager : StaticMonoBehavoir<OldInputManager>
{
    public OldInputAxes DefaultAxes;

    /// <summary>
    /// Looks the axis up by name in DefaultAxes; an unknown name throws.
    /// </summary>
    public void GetAxis(string name, out OldInputAxe axis)
    {
        axis = DefaultAxes.axes.First(item => item.name == name);
    }
}
