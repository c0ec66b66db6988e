/// <summary>
/// any helper class
/// </summary>
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static helpers that convert between direction enums and unit vectors, halve those vectors, turn
/// raycast hits into booleans, map mixer groups to numbers, collect components from GameObject
/// arrays and pick a random array element.
/// </summary>
public static class Utility
{
    /// <summary>
    /// Each if checks one value; an enum value that matches none returns Vector2.zero.
    /// </summary>
    public static Vector2 DirectionToVector(Direction2D direction2D)
    {
        Vector2 directionTo = Vector2.zero;
        if (direction2D == Direction2D.up)
        {
            directionTo = Vector2.up;
        }
        if (direction2D == Direction2D.down)
        {
            directionTo = Vector2.down;
        }
        if (direction2D == Direction2D.left)
        {
            directionTo = Vector2.left;
        }
        if (direction2D == Direction2D.right)
        {
            directionTo = Vector2.right;
        }
        return directionTo;
    }

    public static Vector3 DirectionToVector(Direction3D direction3D)
    {
        // Same mapping in 3D; foward maps to Vector3.forward and backward to Vector3.back, and
        // unmatched values give zero.
        Vector3 directionTo = Vector3.zero;
        if (direction3D == Direction3D.up)
        {
            directionTo = Vector3.up;
        }
        if (direction3D == Direction3D.down)
        {
            directionTo = Vector3.down;
        }
        if (direction3D == Direction3D.left)
        {
            directionTo = Vector3.left;
        }
        if (direction3D == Direction3D.right)
        {
            directionTo = Vector3.right;
        }
        if (direction3D == Direction3D.foward)
        {
            directionTo = Vector3.forward;
        }
        if (direction3D == Direction3D.backward)
        {
            directionTo = Vector3.back;
        }
        return directionTo;
    }

    /// <summary>
    /// Only the four unit vectors are recognised, using Unity's tolerant vector ==. Any other
    /// input, such as zero or (1,1), returns up.
    /// </summary>
    public static Direction2D VectorToDirection(Vector2 input)
    {
        Direction2D direction2D = Direction2D.up;
        if (input == Vector2.up)
        {
            direction2D = Direction2D.up;
        }
        if (input == Vector2.down)
        {
            direction2D = Direction2D.down;
        }
        if (input == Vector2.left)
        {
            direction2D = Direction2D.left;
        }
        if (input == Vector2.right)
        {
            direction2D = Direction2D.right;
        }
        return direction2D;
    }

    /// <summary>
    /// Any vector other than the six unit axes, including zero, maps to up.
    /// </summary>
    public static Direction3D VectorToDirection(Vector3 input)
    {
        Direction3D direction3D = Direction3D.up;
        if (input == Vector3.up)
        {
            direction3D = Direction3D.up;
        }
        if (input == Vector3.down)
        {
            direction3D = Direction3D.down;
        }
        if (input == Vector3.left)
        {
            direction3D = Direction3D.left;
        }
        if (input == Vector3.right)
        {
            direction3D = Direction3D.right;
        }
        if (input == Vector3.forward)
        {
            direction3D = Direction3D.foward;
        }
        if (input == Vector3.back)
        {
            direction3D = Direction3D.backward;
        }
        return direction3D;
    }



    /// <summary>
    /// Halves the unit vector; for example, right gives (0.5, 0).
    /// </summary>
    public static Vector2 HalfCalculateDirection(Direction2D direction2D)
    {
        return DirectionToVector(direction2D) / 2;
    }
    public static Vector3 HalfCalculateDirection(Direction3D direction3D)
    {
        return DirectionToVector(direction3D) / 2;
    }

    /// <summary>
    /// A miss leaves the collider null, so this returns true only for an actual hit.
    /// </summary>
    public static bool RaycastHit2DToBool(RaycastHit2D raycastHit)
    {
        return (raycastHit.collider != null);
    }
    public static bool RaycastHitToBool(RaycastHit raycastHit)
    {
        return (raycastHit.collider != null);
    }

    /// <summary>
    /// SFXGroup maps to 2, and every other group maps to 1.
    /// </summary>
    public static int MixingGroupToInt(MixingGroup mixingGroup)
    {
        if(mixingGroup == MixingGroup.SFXGroup)
        {
            return 2;
        }
        return 1;
    }

    /// <summary>
    /// Extension method that adds GetComponent's result for every object. The array is as long as
    /// the input, and objects without T give null entries.
    /// </summary>
    public static T[] GetFromGameObjects<T>(this GameObject[] from) where T : Component
    {
        List<T> components = new List<T>();
        foreach (var item in from)
        {
            components.Add(item.GetComponent<T>());
        }
        return components.ToArray();
    }
    /// <summary>
    /// Only objects that have T are kept, so the result can be shorter than the input.
    /// </summary>
    public static T[] TryGetFromGameObjects<T>(GameObject[] from) where T : Component
    {
        List<T> components = new List<T>();
        foreach (var item in from)
        {
            if (item.GetComponent<T>())
            {
                components.Add(item.GetComponent<T>());
            }
        }
        return components.ToArray();
    }
    /// <summary>
    /// The integer Random.Range excludes its upper bound, so the index is 0 to Length-1. An empty
    /// array makes the lookup throw.
    /// </summary>
    public static T RandomObject<T>(T[] obj) where T : Object
    {
        int index = Random.Range(0, obj.Length);
        return obj[index];
    }
}
/// <summary>
/// Holds a transform's three axis directions.
/// </summary>
public struct TransformDirection
{
    public Vector3 forward;
    public Vector3 up;
    public Vector3 right;
    /// <summary>
    /// Ignores this struct's own fields and returns a new value, so the caller must assign the
    /// result.
    /// </summary>
    public TransformDirection CalculateDirection(Transform transform)
    {
        return new TransformDirection() { forward = transform.forward, up = transform.up, right = transform.right };
    }
    /// <summary>
    /// Flattens the axes onto the XZ plane without renormalizing, so forward (0, 0.6, 0.8) becomes
    /// (0, 0, 0.8). Calling it on a struct copy changes only that copy.
    /// </summary>
    public void ZeroY()
    {
        forward.y = 0;
        up.y = 0;
        right.y = 0;
    }
    /// <summary>
    /// Same as ZeroY, but for z, which flattens the axes onto the XY plane.
    /// </summary>
    public void ZeroZ()
    {
        forward.z = 0;
        up.z = 0;
        right.z = 0;
    }
}
