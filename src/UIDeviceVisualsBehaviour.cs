using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Shows which device the player uses: the icon whose string matches the current control scheme,
/// tinted with the disconnected colour while the device is lost.
/// </summary>
public class UIDeviceVisualsBehaviour : AdwancedMonoBehavoir
{
    public Image deviceDisplayIcon;
    public CustomInputContextIcon[] customInputContextIcons = new CustomInputContextIcon[0];
    public Color disconnectedDeviceColor = Color.gray;

    private PlayerInput playerInput;

    public void SetupBehaviour(PlayerInput newPlayerInput)
    {
        playerInput = newPlayerInput;
        UpdatePlayerVisuals();
    }

    public void UpdatePlayerVisuals()
    {
        deviceDisplayIcon.color = Color.white;
        foreach (var icon in customInputContextIcons)
        {
            if (icon.customInputContextString == playerInput.currentControlScheme)
            {
                deviceDisplayIcon.sprite = icon.customInputContextIcon;
            }
        }
    }

    public void SetDisconnectedDeviceVisuals()
    {
        deviceDisplayIcon.color = disconnectedDeviceColor;
    }
}
