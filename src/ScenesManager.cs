/*
 * Loads scenes by name or build index, either at once or asynchronously. The asynchronous path
 * first shows the stacked load bar view, then runs a coroutine that publishes progress in
 * loadSceneProgres each frame until the load completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScenesManager : StaticMonoBehavoir<ScenesManager>
{
    /// <summary>
    /// Reads the active scene on each access; nothing is cached.
    /// </summary>
    public static Scene LoadedScene
    {
        get { return SceneManager.GetActiveScene(); }
    }

    /// <summary>
    /// Shared by both coroutines; it keeps its last value after a load ends.
    /// </summary>
    public static float loadSceneProgres { get; private set; }

    public void LoadLevel(string name)
    {
        UIViewManager.Show<LoadBarUI>(toStack: true);
        StartCoroutine(LoadAsycchronously(name));
    }
    
    public void LoadLevel(int index)
    {
        UIViewManager.Show<LoadBarUI>(toStack: true);
        StartCoroutine(LoadAsycchronously(index));
    }
    
    public void LoadLevelNotAsycchronously(string name)
    {
        SceneManager.LoadScene(name);
    }
    
    public void LoadLevelNotAsycchronously(int index)
    {
        SceneManager.LoadScene(index);
    }

    IEnumerator LoadAsycchronously(string name)
    {
        var loadOperation =  SceneManager.LoadSceneAsync(name);

        while (loadOperation.isDone == false)
        {
            // Unity's async progress stops at 0.9 until the scene activates, so dividing by 0.9
            // maps loading to 0–1. For example, 0.45 becomes 0.5, and the clamp holds 1.
            loadSceneProgres = Mathf.Clamp01(loadOperation.progress/0.9f);
            yield return null;
        }
    }
    
    IEnumerator LoadAsycchronously(int index)
    {
        var loadOperation =  SceneManager.LoadSceneAsync(index);
        
        while (loadOperation.isDone == false)
        {
            loadSceneProgres = Mathf.Clamp01(loadOperation.progress/0.9f);
            yield return null;
        }
    }
}
