/*
 * A MonoBehaviour base class that logs each instance's ID when it is enabled. If the settings file
 * exists, it logs only in debug mode. If the settings file is null, it logs the ID together with
 * the GameObject name. Exceptions are logged too, and all logging is skipped while
 * useLoggerInScripts is false.
 */
using UnityEngine;

public class AdwancedMonoBehavoir : MonoBehaviour
{
    /// <summary>
    /// Static, so this one switch turns the logging off for every subclass at once.
    /// </summary>
    public static bool useLoggerInScripts = true;

    public int instanceID
    {
        get {
            return GetInstanceID();
        }
    }

    protected virtual void OnEnable() 
    {
        try
        {
            if(SaveControler.ApplicationSettingsFile != null)
            {
                if(SaveControler.ApplicationSettingsFile.isDebugMode)
                {
                    if(useLoggerInScripts)
                    {
                        Logger.AddLog($"New object instance with id: '{instanceID}'");
                    }
                }
            }
            else
            {
                if(useLoggerInScripts)
                {
                    Logger.AddLog($"New object instance with id: '{instanceID}' and GameObject Name: '{gameObject.name}'");
                }
            }
        }
        catch(System.Exception e)
        {
            if(useLoggerInScripts)
            {
                Logger.AddLog(e);
            }
        }
    }
}
