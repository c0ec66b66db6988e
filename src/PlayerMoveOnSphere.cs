/*
 * Moves the object by the horizontal and vertical input axes, turned by the main camera's
 * rotation. When a sphere is set, it also pins the object to that sphere's surface every frame.
 * Movement and facing are applied first; the sphere step then snaps the position back onto the
 * surface and rebuilds the rotation around the outward direction.
 */
using UnityEngine;
using Cinemachine.Utility;

public class PlayerMoveOnSphere : MonoBehaviour
{
    public float speed = 5f;
    public bool rotatePlayer = true;
    public float rotationDamping = .5f;

    public SphereCollider Sphere;

    void Update()
    {
        Vector3 input = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        if (input.magnitude > 0)
        {
            input = Camera.main.transform.rotation * input;
            if (input.magnitude > 0.001f)
            {
                transform.position += input * (speed * Time.deltaTime);

                if (rotatePlayer)
                {
                    // The blend is the fraction of the remaining turn covered this frame.
                    float blend = Damper.Damp(1, rotationDamping, Time.deltaTime);
                    Quaternion upRot = Quaternion.LookRotation(input.normalized, transform.up);
                    transform.rotation = Quaternion.Slerp(transform.rotation, upRot, blend);
                }
            }
        }

        if (Sphere != null)
        {
            Vector3 up = transform.position - Sphere.transform.position;
            up = up.normalized;

            // Projecting forward onto the plane normal to up gives LookRotation a forward that
            // lies along the surface.
            var newFwd = transform.forward.ProjectOntoPlane(up);

            // Radius plus half the local Y scale keeps the object's centre above the surface;
            // radius 10 and scale 2 place it 11 units from the centre.
            transform.position = Sphere.transform.position + up * (Sphere.radius + transform.localScale.y / 2);
            transform.rotation = Quaternion.LookRotation(newFwd, up);
        }
    }
}
