using UnityEngine;
using UnityEngine.InputSystem;

public class InputRebindUI : UIView
{
    public InputActionReference InputAction;

    public InputActionRebindingExtensions.RebindingOperation rebindingOperation;

    public override void Initialize()
    {
        // Starts an interactive rebind as soon as the view initialises. Mouse controls are
        // excluded so that a click can't become the new binding. The operation is disposed once it
        // completes or is canceled.
        Rebind(InputAction.action.PerformInteractiveRebinding().WithControlsExcluding("Mouse")
            .OnComplete(operation => operation.Dispose()).OnCancel(operation => operation.Dispose()));
    }

    public void Rebind(InputActionRebindingExtensions.RebindingOperation operation)
    {
        rebindingOperation = operation.Start();
    }
}
