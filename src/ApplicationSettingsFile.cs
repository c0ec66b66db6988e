/*
 * Holds the application settings that are saved as XML under the data folder's Settings folder.
 * Its fields mirror the values that ApplicationSettings copies out and applies. GetDefaut fills
 * this same object in place and returns it.
 */
using System;
using UnityEngine;

[Serializable]
public class ApplicationSettingsFile : IiOFile
{
    public bool isDebugMode;
    public Resolution currentResolution;
    public bool fullScreen;
    public float generalVolume;
    public float musicVolume;
    public float sfxVolume;
    public float ambienceVolume;
    public float uiVolume;
    public float globalSensitivity;
    public string filePath => Application.dataPath + "/Settings/Settings";
    public SerializationType serializationType => SerializationType.Xml;

    public string PathWithExtension()
    {
        return filePath + IO.SerializatonTypeToString(serializationType);
    }

    public IiOFile GetDefaut()
    {
        isDebugMode = false;
        var resolutions = ApplicationSettings.instance.resolutions;
        // Takes the last entry of the filtered resolution list, so that list must hold at least
        // one mode when defaults are built.
        currentResolution = resolutions[resolutions.Length-1];
        // Uses the screen's current fullscreen state rather than a fixed value.
        fullScreen = ApplicationSettings.fullScreen;

        generalVolume = 1;
        musicVolume = 1;
        sfxVolume = 1;
        ambienceVolume = 1;
        uiVolume = 1;

        globalSensitivity = 1;

        Logger.AddLog("Were Taken Default Settings");

        return this;
    }
}
