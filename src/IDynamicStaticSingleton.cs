/*
 * Exposes the instance that StaticMonoBehavoir<T> registers in Awake as Instance.
 */
using UnityEngine;

public interface IDynamicStaticSingleton<T> where T : StaticMonoBehavoir<T>
{
    public static T Instance { get { return StaticMonoBehavoir<T>.instance; } }
}
