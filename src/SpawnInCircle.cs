/*
 * When DoIt is set and a prefab is assigned, spawns Amount copies in one frame. The copies are
 * scattered uniformly over a flat disc of the given radius around this object and parented to this
 * object's parent.
 */
using UnityEngine;

public class SpawnInCircle : MonoBehaviour
{
    public GameObject Prefab;
    public float Radius = 1000;
    public float Amount = 10000;

    public bool DoIt = false;

    void Update()
    {
        if(DoIt && Prefab != null)
        {
            var currPos = transform.position;
            var rot = transform.rotation;
            for(var i = 0; i < Amount; i++)
            {
                float rad = Random.Range(0f, 360f) * Mathf.Deg2Rad;
                Vector3 pos = new Vector3(Mathf.Cos(rad), 0, Mathf.Sin(rad));
                // The square root spreads points evenly over the disc's area; a draw of 0.25 lands
                // at half the radius. Without it, points would bunch near the centre.
                pos = currPos + pos * Mathf.Sqrt(Random.Range(0f, 1f)) * Radius;
                GameObject.Instantiate(Prefab, pos, rot, transform.parent);
            }
        }

        // Resetting the flag every frame makes each set of DoIt spawn one batch.
        DoIt = false;
    }
}
