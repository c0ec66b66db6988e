/*
 * Serializable axis definitions for key-based input: each OldInputAxe names an axis and its
 * primary and alternate positive and negative keys, and OldInputAxes is a ScriptableObject asset
 * listing them for lookup by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public sealed class OldInputAxe
{
    [Space]
    public bool invert;

    public string name = string.Empty;
    public string descript = string.Empty;

    [Space]
    public AxeType axeType = AxeType.Axis;

    [Space]
    public KeyCode positiveKey = KeyCode.None;

    public KeyCode negativeKey = KeyCode.None;

    [Space]
    public KeyCode altPositiveKey = KeyCode.None;

    public KeyCode altNegativeKey = KeyCode.None;
}
[CreateAssetMenu(fileName = "OldInputAxes", menuName = "Input/Create Input Axes", order = 1)]
public sealed class OldInputAxes : ScriptableObject
{
    public List<OldInputAxe> axes = new List<OldInputAxe>();
}
