/*
 * Static lookups of T: any one in the scene, or the one on the object with a given tag.
 */
using UnityEngine;

public interface IDynamicSingleton<T> where T : AdwancedMonoBehavoir
{
    public static T Instance { get { return Object.FindObjectOfType<T>(); } }
    public static T FindInstanceByTag(string tag) { return GameObject.FindGameObjectWithTag(tag).GetComponent<T>(); }
}
