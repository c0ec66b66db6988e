/*
 * Wraps a PlayerInput component: it loads and saves binding overrides through SaveControler,
 * switches between the Player and UI action maps, turns input on or off for pause, and forwards
 * console and pause presses to their singletons. Device loss, regain and scheme changes refresh
 * the optional UIDeviceVisualsBehaviour only when useUIDeviceVisualsBehaviour is set. SetupPlayer
 * must run before the other methods, since it fills playerInput and applies the saved overrides.
 * Interactive rebinding disables the focused player's actions, records the new overrides into a
 * fresh save and writes all saves when it completes or is cancelled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;
using UnityEngine.UI;

[RequireComponent(typeof(PlayerInput))]
public class InputManager : AdwancedMonoBehavoir
{
    public bool useUIDeviceVisualsBehaviour = false;
    public UIDeviceVisualsBehaviour playerVisualsBehaviour;
    public PlayerInput playerInput;
    private string actionMapPlayerControls = "Player";
    private string actionMapMenuControls = "UI";
    private string currentControlScheme = "";
    internal protected void UpdateInput()
    {
        try
        {
            // Applies the saved override JSON to this player's actions; any failure is printed and
            // then rethrown to the caller.
            playerInput.actions.LoadBindingOverridesFromJson(SaveControler.InputSave.defautInputMap);
        }
        catch (System.Exception e)
        {
            print(e);
            throw;
        }
    }
    internal protected void SetOverridesBindings()
    {
        // A new save object replaces the old one, so it holds only the overrides as they stand
        // now.
        SaveControler.InputSave = new InputSaveFile();
        SaveControler.InputSave.defautInputMap = playerInput.actions.SaveBindingOverridesAsJson();
    }
    public void SetupPlayer()
    {
        playerInput = GetComponent<PlayerInput>();
        // The scheme is recorded here so that OnControlsChanged can tell a real scheme switch from
        // a repeated notification.
        currentControlScheme = playerInput.currentControlScheme;
        UpdateInput();

        if (useUIDeviceVisualsBehaviour)
        {
            playerVisualsBehaviour.SetupBehaviour(playerInput);
        }
    }
    public virtual void OnDeviceLostEvent()
    {
        if (useUIDeviceVisualsBehaviour)
        {
            playerVisualsBehaviour.SetDisconnectedDeviceVisuals();
        }
    }
    public virtual void OnDeviceRegained()
    {
        StartCoroutine(WaitForDeviceToBeRegained());
    }
    public virtual void OnControlsChanged()
    {
        // The visuals refresh only when the scheme name differs from the last recorded one.
        if (playerInput.currentControlScheme != currentControlScheme)
        {
            currentControlScheme = playerInput.currentControlScheme;
            if (useUIDeviceVisualsBehaviour)
            {
                playerVisualsBehaviour.UpdatePlayerVisuals();
            }
        }
    }
    private IEnumerator WaitForDeviceToBeRegained()
    {
        yield return new WaitForSeconds(0.1f);
        if (useUIDeviceVisualsBehaviour)
        {
            playerVisualsBehaviour.UpdatePlayerVisuals();
        }
    }
    public void OnToogleConsole(InputAction.CallbackContext value)
    {
        // Only the started phase acts, so one press calls the console once rather than again on
        // the performed and canceled phases.
        if (value.started)
        {
            Console.instance.OnToggleConsole();
        }
    }
    public void OnReturnConsole(InputAction.CallbackContext value)
    {
        if (value.started)
        {
            Console.instance.OnReturn();
        }
    }
    public void OnLastCommand(InputAction.CallbackContext value)
    {
        if (value.started)
        {
            Console.instance.OnlastCommand();
        }
    }
    public void OnTogglePause(InputAction.CallbackContext value)
    {
        if (value.started)
        {
            ApplicationSettings.instance.TogglePauseState(this);
        }
    }
    private void RemoveAllBindingOverrides()
    {
        playerInput.currentActionMap.RemoveAllBindingOverrides();
    }
    public void ChangeMap(string mapName)
    {
        playerInput.currentActionMap = playerInput.actions.FindActionMap(mapName);
    }
    public void SetInputActiveState(bool gameIsPaused)
    {
        if (gameIsPaused) playerInput.DeactivateInput();
        else playerInput.ActivateInput();
    }

    internal protected void EnableGameplayControls()
    {
        // The map names come from the fixed private fields: Player for gameplay and UI for the
        // pause menu.
        playerInput.SwitchCurrentActionMap(actionMapPlayerControls);
    }
    internal protected void EnablePauseMenuControls()
    {
        playerInput.SwitchCurrentActionMap(actionMapMenuControls);
    }


    public void StartRebindProcess(string inputName)
    {
        // The action is found in this player's asset, but the actions disabled are those of the
        // player ApplicationSettings marks as focused; RebindCompleted re-enables only that
        // player's current map.
        focusedInputAction = playerInput.actions.FindAction(inputName);
        ApplicationSettings.instance.focusedPlayerController.playerInput.actions.Disable();
        // Mouse position and delta are excluded so that pointer movement is not captured. Start, P
        // and Escape cannot be bound, and Escape cancels, which ends the rebind as a match does. After
        // a match, 0.5 s is allowed for a better one.
        rebindOperation = focusedInputAction.PerformInteractiveRebinding()
            .WithControlsExcluding("<Mouse>/position")
            .WithControlsExcluding("<Mouse>/delta")
            .WithControlsExcluding("<Gamepad>/Start")
            .WithControlsExcluding("<Keyboard>/p")
            .WithControlsExcluding("<Keyboard>/escape")
            .WithCancelingThrough("<Keyboard>/escape")
            .OnMatchWaitForAnother(0.5f)
            .OnComplete(operation => RebindCompleted())
            .OnCancel(operation => RebindCompleted());
        // Nothing else holds the operation, so RebindCompleted must run, through completion or
        // cancel, to dispose it.
        rebindOperation.Start();
    }
    private InputAction focusedInputAction;
    private InputActionRebindingExtensions.RebindingOperation rebindOperation;
    private void RebindCompleted()
    {
        // The operation is disposed before the current map's actions are re-enabled; enabling every
        // map would fire keys bound in two maps, such as Pause, twice. The overrides are then
        // copied into the save and everything is written.
        rebindOperation.Dispose();
        rebindOperation = null;
        ApplicationSettings.instance.focusedPlayerController.playerInput.currentActionMap.Enable();
        ApplicationSettings.instance.focusedPlayerController.SetOverridesBindings();
        SaveControler.SaveAll();
    }
}
