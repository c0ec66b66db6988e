/*
 * A test unit for interactive rebinding. StartRebindProcess disables the focused player's actions
 * and waits for a new control for focusedInputAction. On completion, the operation is disposed,
 * actions are re-enabled, binding overrides are applied and everything is saved. UpdateTest sets
 * focusedInputAction by looking up the action "TEST" in focusedPlayerInput, and that lookup
 * returns null when the action is missing.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class RebindTest : TestUnit
{
    public PlayerInput focusedPlayerInput;
    public InputAction focusedInputAction;

    public InputActionRebindingExtensions.RebindingOperation rebindOperation;
    public void StartRebindProcess()
    {
        print("START REBIND TEST");

        // Disabling the player's actions stops pressed keys from firing gameplay actions while a
        // binding is being chosen.
        StaticMonoBehavoir<ApplicationSettings>.instance.focusedPlayerController.playerInput.actions.Disable();

        // Mouse position and delta, gamepad Start, and keyboard p and escape cannot become the new
        // binding. After a match, the operation waits half a second for a better candidate.
        rebindOperation = focusedInputAction
            .PerformInteractiveRebinding()
            .WithControlsExcluding("<Mouse>/position")
            .WithControlsExcluding("<Mouse>/delta")
            .WithControlsExcluding("<Gamepad>/Start")
            .WithControlsExcluding("<Keyboard>/p")
            .WithControlsExcluding("<Keyboard>/escape")
            .OnMatchWaitForAnother(0.5f)
            .OnComplete(operation => RebindCompleted())
            ;
        rebindOperation.Start();
    }
    private void RebindCompleted()
    {
        // The operation is disposed and cleared before the actions are re-enabled, so a later
        // StartRebindProcess creates a fresh one.
        rebindOperation.Dispose();
        rebindOperation = null;
        StaticMonoBehavoir<ApplicationSettings>.instance.focusedPlayerController.playerInput.actions.Enable();
        print("END REBIND TEST");
        // Overrides are applied before SaveAll, so the save includes the new binding.
        StaticMonoBehavoir<ApplicationSettings>.instance.focusedPlayerController.SetOverridesBindings();
        
        SaveControler.SaveAll();
    }
    public void TestPing(InputAction.CallbackContext value)
    {
        print("TEST WORKs");
    }
    protected internal override void UpdateTest()
    {
        focusedInputAction = focusedPlayerInput.actions.FindAction("TEST", false);
    }
}
