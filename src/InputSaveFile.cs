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
        // The default is a JSON key/value fragment stored as a plain string value.
        defautInputMap = "\"defautInputMap\":\"\"";
        return this;
    }
}
