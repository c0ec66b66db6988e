/*
 * Moves the object vertically at speed each physics step. It reverses after passing below minY or
 * above maxY, and between those bounds it keeps its last direction, starting upward.
 */
using UnityEngine;

public class SimpleElevator : MonoBehaviour
{
    public float minY;
    public float maxY;
    public float speed;
    public bool on;
    private float m_Direction = 1f;
    private void FixedUpdate()
    {
        if (transform.position.y < minY) 
        {
            m_Direction = 1f;
        } 
        if (transform.position.y > maxY)
        {
            m_Direction = -1f;
        }

        // Uses the fixed step, so one second of FixedUpdate calls moves the object speed units.
        var step = new Vector3(0, m_Direction * speed * Time.fixedDeltaTime, 0);
        transform.position += step;
    }
}
