/*
 * When a Player-layer object hits this plane, moves its Rigidbody to the closest point found by
 * the road system's GetMinDistance, raised 1 unit.
 */
using Barmetler.RoadSystem;
using UnityEngine;

public class KillPlane : MonoBehaviour
{
    public RoadSystem roadSystem;

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.gameObject.layer == LayerMask.NameToLayer("Player")) {
            var rb = collision.rigidbody;

            roadSystem.GetMinDistance(rb.position, 10f, 1f, out _, out var closestPosition, out _);

            rb.position = closestPosition + Vector3.up * 1f;
        }
    }
}
