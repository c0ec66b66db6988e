using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Registers the scene's views at Start and initialises them. Showing a view that is not multipleUI
/// hides the other views, unless it is shown on top of them (toStack).
/// </summary>
public class UIViewManager : StaticMonoBehavoir<UIViewManager>
{
    private List<UIView> views = new List<UIView>();

    void Start()
    {
        views = FindObjectsOfType<UIView>().ToList();
        foreach (var view in views)
        {
            view.Initialize();
        }
    }

    /// <summary>
    /// Null until the manager exists and has registered a view of that type.
    /// </summary>
    public static T GetView<T>() where T : UIView
    {
        if (instance == null)
            return null;
        return instance.views.OfType<T>().FirstOrDefault(view => view != null);
    }

    public static void Show(UIView view)
    {
        Show(view, false);
    }

    public static void Show<T>(bool toStack) where T : UIView
    {
        Show(GetView<T>(), toStack);
    }

    private static void Show(UIView view, bool toStack)
    {
        if (!view.multipleUI && !toStack)
        {
            foreach (var other in instance.views)
            {
                if (other != view && other != null)
                    other.Hide();
            }
        }
        view.Show();
    }
}
