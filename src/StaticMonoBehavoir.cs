/*
 * Keeps the first instance of T to wake in the static field; later ones log and destroy their
 * GameObject. Only the kept instance then gets OnAwake, if it implements IOnAwake. Subclasses that
 * override Awake must call the base method to register.
 */
using UnityEngine;

public class StaticMonoBehavoir<T> : AdwancedMonoBehavoir where T : AdwancedMonoBehavoir
{
    public static T instance;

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
            // A duplicate is on its way out, so it skips OnAwake.
            return;
        }

        //OnAwake

        var onAwake = this as IOnAwake;
        if (onAwake != null)
        {
            onAwake.OnAwake();
        }
    }

    public static T GetSingleton() { return instance; }
}
