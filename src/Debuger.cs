/*
 * Sends printed values to Unity's console and, when enabled, to the in-game log. Every Print
 * overload ends in the four-argument version. That version writes through Debug.Log, LogWarning or
 * LogError unless hidden. It also records the message with Logger when
 * AdwancedMonoBehavoir.useLoggerInScripts is set. Debuger is an empty class implementing the
 * interface, and the static members are called as IDebuger.Print.
 */
using UnityEngine;

public class Debuger : IDebuger
{
}
public interface IDebuger
{
    public static void Print()
    {
        Print(DebugType.Log, "");
    }
    public static void Print(object value)
    {
        Print(DebugType.Log, value);
    }
    public static void Print(DebugType debugType, object value)
    {
        Print(debugType, value, false);
    }
    /// <summary>
    /// The hiden flag only suppresses Unity output, so the Logger copy is still written. A
    /// DebugType outside the three cases prints nothing to Unity.
    /// </summary>
    public static void Print(DebugType debugType, object value, bool hiden)
    {
        if (!hiden)
        {
            switch (debugType)
            {
                case DebugType.Log:
                    Debug.Log(value);
                    break;
                case DebugType.Warring:
                    Debug.LogWarning(value);
                    break;
                case DebugType.Error:
                    Debug.LogError(value);
                    break;
            }
        }
        if (AdwancedMonoBehavoir.useLoggerInScripts)
        {
            Logger.AddLogMessage(debugType, value);
        }
    }

    
}
