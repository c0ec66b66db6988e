/*
 * Moves the player between three lanes. Arrow key presses step state between -1 and 1, state
 * selects Left, Mid or Right, and each frame the object is placed at that lane's offset from its
 * parent.
 */
using UnityEngine;

public enum Position { Left, Mid, Right }
public class PlayerControler : AdwancedMonoBehavoir
{
    public int state = 0;
    public Position positionState = Position.Mid;

    public void Update()
    {
        if (StaticMonoBehavoir<OldInputEvent>.instance.GetKeyDown(KeyCode.LeftArrow)) state--;
        if (StaticMonoBehavoir<OldInputEvent>.instance.GetKeyDown(KeyCode.RightArrow)) state++;

        // The clamp stops presses from piling up. Pressing left twice from 0 gives -2, which is
        // clamped to -1, so one right press returns to Mid.
        if (state < -1) state = -1;
        if (state > 1) state = 1;
        if (state == 0)
        {
            positionState = Position.Mid;
        }
        else if (state < 0)
        {
            positionState = Position.Left;
        }
        else if (state > 0)
        {
            positionState = Position.Right;
        }
        // Needs a parent transform, because the lane offset is added to the parent's position.
        transform.position = LaneOffset() + transform.parent.position;
    }
    Vector3 LaneOffset()
    {
        Vector3 value;
        switch (positionState)
        {
            case Position.Left:
                // The lanes differ only in z, by 3 units each: -3.5, -0.5 and 2.5.
                value = new Vector3() { x = -3.5f, y = 1.75f, z = -3.5f };
                break;
            case Position.Mid:
                value = new Vector3() { x = -3.5f, y = 1.75f, z = -0.5f };
                break;
            case Position.Right:
                value = new Vector3() { x = -3.5f, y = 1.75f, z = 2.5f };
                break;
            default:
                value = new Vector3() { x = -2.5f, y = 1.5f, z = -3.5f };
                break;
        }
        return value;
    }
}
