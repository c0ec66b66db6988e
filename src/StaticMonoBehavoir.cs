using UnityEngine;

public class StaticMonoBehavoir<T> : AdwancedMonoBehavoir where T : AdwancedMonoBehavoir
{
    public static T instance;

    /// <summary>
    /// The first instance to wake becomes the shared instance, and later ones destroy their
    /// GameObject.
    /// </summary>
    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = GetComponent<T>();

            IDebuger.Print(DebugType.Log, instance + " : " + name);
        }
        else
        {
            IDebuger.Print(DebugType.Log, instance + " : " + name + "Currently Exists ");

            Destroy(gameObject);
        }

        //OnAwake

        var onAwake = this as IOnAwake;
        // This also runs on duplicates, because Destroy only takes effect at the end of the frame.
        if (onAwake != null)
        {
            onAwake.OnAwake();
        }
    }

    public static T GetSingleton() { return instance; }
}
