/*
 * Wraps Unity's legacy Input class as a singleton. Raw key, mouse and touch queries pass straight
 * through, while named axes and buttons are resolved through OldInputManager's axis asset and
 * turned into -1, 0 or 1 values, status values and combined checks. An unknown axis name is logged
 * and replaced by an empty axis whose keys are all KeyCode.None, so queries on it do not throw.
 */
using UnityEngine;

public sealed class OldInputEvent : StaticMonoBehavoir<OldInputEvent>
{
    public Vector3 mousePosition => Input.mousePosition;
    public bool anyKey => Input.anyKey;

    public bool anyKeyDown => Input.anyKeyDown;
    /// <summary>
    /// Checks every KeyCode value for a release this frame, so each read scans the whole enum.
    /// </summary>
    public bool anyKeyUp => System.Array.Exists((KeyCode[])System.Enum.GetValues(typeof(KeyCode)), GetKeyUp);

    protected override void OnEnable()
    {
    }

    public void DisableKeyboard()
    {

    }

    public float GetAxisRaw(string axisName)
    {
        float value = 0;
        var currentAxis = GetInputAxes(axisName);
        // Alternate keys are read only when both are set. Later checks overwrite earlier ones, so
        // negative beats positive and primary keys beat alternates: with the alternate positive
        // and the primary negative both held the result is -1, and with the alternate negative and
        // the primary positive held it is 1.
        if (currentAxis.altPositiveKey != KeyCode.None && currentAxis.altNegativeKey != KeyCode.None)
        {
            if (GetKey(currentAxis.altPositiveKey)) value = 1;
            if (GetKey(currentAxis.altNegativeKey)) value = -1;
        }

        if (GetKey(currentAxis.positiveKey)) value = 1;
        if (GetKey(currentAxis.negativeKey)) value = -1;

        // Invert only swaps 1 and -1; 0 stays 0.
        if (currentAxis.invert)
        {
            if (value == 1) { value = -1; }
            else if (value == -1) { value = 1; }
        }
        return value;
    }
    public float GetAxisRaw(string axisName, bool singleButton)
    {
        float value = 0;
        var currentAxis = GetInputAxes(axisName);
        // With singleButton the same rules apply to keys that went down this frame, so a held key
        // gives a value for one frame only; without it this falls back to the held-key overload.
        if (singleButton)
        {
            if (currentAxis.altPositiveKey != KeyCode.None && currentAxis.altNegativeKey != KeyCode.None)
            {
                if (GetKeyDown(currentAxis.altPositiveKey)) value = 1;
                if (GetKeyDown(currentAxis.altNegativeKey)) value = -1;
            }

            if (GetKeyDown(currentAxis.positiveKey)) value = 1;
            if (GetKeyDown(currentAxis.negativeKey)) value = -1;

            if (currentAxis.invert)
            {
                if (value == 1) { value = -1; }
                else if (value == -1) { value = 1; }
            }
            return value;
        }
        else
        {
            return GetAxisRaw(axisName);
        }
    }
    public OldInputAxisRawStatus GetAxisRawStatus(string axisName)
    {
        float value = GetAxisRaw(axisName);
        OldInputAxisRawStatus status = OldInputAxisRawStatus.None;
        // Only the sign matters: 1 maps to Positive, -1 to Negative and 0 to None.
        if (value > 0) status = OldInputAxisRawStatus.Positive;
        else if (value < 0) status = OldInputAxisRawStatus.Negative;
        return status;
    }
    public OldInputAxisRawStatus GetAxisRawStatus(string axisName, bool singleButton)
    {
        float value = GetAxisRaw(axisName, singleButton);
        OldInputAxisRawStatus status = OldInputAxisRawStatus.None;
        if (value > 0) status = OldInputAxisRawStatus.Positive;
        else if (value < 0) status = OldInputAxisRawStatus.Negative;
        return status;
    }
    public int TouchCount()
    {
        return Input.touchCount;
    }
    public Touch GetTouch(int index)
    {
        return Input.GetTouch(index);
    }

    public float GetMouseWheel()
    {
        // Unlike the mouse X and Y readers below, the wheel uses the smoothed GetAxis rather than
        // GetAxisRaw.
        return Input.GetAxis("Mouse ScrollWheel");
    }
    public float GetMouseX() { return Input.GetAxisRaw("Mouse X"); }
    public float GetMouseY() { return Input.GetAxisRaw("Mouse Y"); }

    public bool GetKey(KeyCode key)
    {
        return Input.GetKey(key);
    }

    public bool GetKeyDown(KeyCode key)
    {
        return Input.GetKeyDown(key);
    }

    public bool GetKeyUp(KeyCode key)
    {
        return Input.GetKeyUp(key);
    }

    public bool GetMouseButton(int button)
    {
        return Input.GetMouseButton(button);
    }

    public bool GetMouseButtonDown(int button)
    {
        return Input.GetMouseButtonDown(button);
    }

    public bool GetMouseButtonUp(int button)
    {
        return Input.GetMouseButtonUp(button);
    }
    public bool GetButton(string axisName)
    {
        var currentAxis = GetInputAxes(axisName);
        // When an alternate positive key is set, it alone decides the result and the primary key
        // is ignored; negative keys play no part in buttons.
        if (currentAxis.altPositiveKey != KeyCode.None)
        {
            if (Input.GetKey(currentAxis.altPositiveKey)) return true; else return false;
        }
        else if (Input.GetKey(currentAxis.positiveKey)) return true; else return false;
    }

    public bool GetButtonDown(string axisName)
    {
        var currentAxis = GetInputAxes(axisName);
        if (currentAxis.altPositiveKey != KeyCode.None)
        {
            if (Input.GetKeyDown(currentAxis.altPositiveKey)) return true; else return false;
        }
        else if (Input.GetKeyDown(currentAxis.positiveKey)) return true; else return false;
    }

    public bool GetButtonUp(string axisName)
    {
        var currentAxis = GetInputAxes(axisName);
        if (currentAxis.altPositiveKey != KeyCode.None)
        {
            if (Input.GetKeyUp(currentAxis.altPositiveKey)) return true; else return false;
        }
        else if (Input.GetKeyUp(currentAxis.positiveKey)) return true; else return false;
    }
    /// <summary>
    /// Scans the whole enum and returns the first key, in enum order, that went down this frame, or
    /// KeyCode.None when none did.
    /// </summary>
    public KeyCode GetCurrentKeyPressed()
    {
        KeyCode keyCode = KeyCode.None;
        bool wasFaund = false;

        KeyCode[] values = (KeyCode[])System.Enum.GetValues(typeof(KeyCode));
        int i;
        for (i = 0; i < values.Length; i++)
        {
            if (GetKeyDown(values[i]))
            {
                wasFaund = true;
                keyCode = values[i];
                break;
            }
        }
        if (i > values.Length && wasFaund) keyCode = KeyCode.None;
        return keyCode;
    }
    public bool InputCombination(KeyCode[] keyCodes)
    {
        bool nowPressedIputs = false;
        // True only when every listed key went down in this same frame; one key missing, or an
        // empty array, gives false. Example: Ctrl held since an earlier frame plus S pressed now
        // gives false, since Ctrl is not newly down.
        for (int i = 0; i < keyCodes.Length; i++)
        {
            if (!GetKeyDown(keyCodes[i]))
            {
                nowPressedIputs = false;
                break;
            }
            else
            {
                nowPressedIputs = GetKeyDown(keyCodes[i]);
            }
        }
        return nowPressedIputs;
    }
    public bool InputCombination(string[] axisName)
    {
        bool nowPressedIputs = false;
        // Same rule for named buttons, each resolved through GetButtonDown with its alternate-key
        // preference.
        for (int i = 0; i < axisName.Length; i++)
        {
            if (!GetButtonDown(axisName[i]))
            {
                nowPressedIputs = false;
                break;
            }
            else
            {
                nowPressedIputs = GetButtonDown(axisName[i]);
            }
        }
        return nowPressedIputs;
    }
    public KeyCode StringToKeyCode(string key)
    {
        // Throws for a name that is not a KeyCode member, and the match is case-sensitive.
        return (KeyCode)System.Enum.Parse(typeof(KeyCode), key);
    }
    private OldInputAxe GetInputAxes(string axisName)
    {
        // Starts as a blank axis, so if the lookup throws for an unknown name this object is what
        // gets returned, renamed to empty.
        OldInputAxe axis = new OldInputAxe();
        try
        {
            OldInputManager.instance.GetAxis(axisName, out axis);
        }
        catch (System.Exception)
        {
            Logger.AddLogMessage(DebugType.Error, "Input value, and that's a bad name  Request Name: " + axisName);
            axis.name = "empty";
        }
        return axis;
    }
}
