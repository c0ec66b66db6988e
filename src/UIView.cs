/*
 * Base for UI panels that show or hide a separate target GameObject. Showing one first hides each
 * view listed in alwaysCloseIfSetActive, and subclasses supply Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
public abstract class UIView : AdwancedMonoBehavoir
{
    public GameObject TargetUIGameObjcet;
    public bool multipleUI;
    public UIView[] alwaysCloseIfSetActive;
    public abstract void Initialize();

    public virtual void Hide()
    {
        // Deactivates TargetUIGameObjcet, not this component's own GameObject.
        SetActive(false);
    }
    public virtual void Show()
    {
        if (alwaysCloseIfSetActive.Length > 0)
        {
            foreach (var item in alwaysCloseIfSetActive)
            {
                item.Hide();
            }
        }
        SetActive(true);
    }
    public void SetActive(bool acitve)
    {
        TargetUIGameObjcet.SetActive(acitve);
    }
}
