/*
 * Each frame, copies ScenesManager's scene-load progress into the slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadBarUI : UIView
{
    public Slider loadProgresBar;

    public override void Initialize()
    {
    }

    void Update()
    {
        loadProgresBar.value = ScenesManager.loadSceneProgres;
    }
}
