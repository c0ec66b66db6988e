/*
 * Holds level data saved in binary at the data folder's LevelFile path. Its default is the object
 * unchanged, so test1 stays false.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelFile : IiOFile
{
    public bool test1 = false;
    public string filePath => Application.dataPath + "/LevelFile";
    public SerializationType serializationType => SerializationType.Binary;

    public string PathWithExtension()
    {
        return filePath + IO.SerializatonTypeToString(serializationType);
    }

    public IiOFile GetDefaut()
    {
        return this;
    }
}
