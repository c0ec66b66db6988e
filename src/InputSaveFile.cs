using System;
using UnityEngine;

[Serializable]
public class InputSaveFile : IiOFile
{
    public string defautInputMap;
    public string filePath => Application.dataPath + "/Settings/Input";
    public SerializationType serializationType => SerializationType.Json;

    public string PathWithExtension()
    {
        return filePath + IO.SerializatonTypeToString(serializationType);
    }

    public IiOFile GetDefaut()
    {
        // The default is the overrides text the Input System writes when no binding is overridden.
        defautInputMap = "{\"bindings\":[]}";
        return this;
    }
}
