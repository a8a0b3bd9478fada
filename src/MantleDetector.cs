/*
 * Each physics step, tests whether a ledge can be climbed. A capsule shaped like the collider is
 * cast forward along the flattened look direction to find a wall. A second cast then drops down
 * from maxMantleHeight just past the wall to find a top surface. The result is rejected if the
 * surface slopes 30 degrees or more, or if horizontal velocity points away from the wall. On
 * success it stores endPoint and ledgePoint and sets isMantleAvailable. getLookDirection and
 * getVelocity must be assigned before FixedUpdate runs.
 */
using UnityEngine;

public class MantleDetector : MonoBehaviour
{
    public float minMantleHeight = .25f;
    public float maxMantleHeight = 3f;

    public LayerMask layerMask;

    public Vector3 ledgePoint = Vector3.zero;
    public Vector3 endPoint = Vector3.zero;

    public CapsuleCollider capsuleCollider;

    public Transform debugMesh;

    public System.Func<Vector3> getLookDirection;
    public System.Func<Vector3> getVelocity;

    private const float mantleDistanceFudge = 1f;

    public bool isMantleAvailable { get; private set; }

    void Start()
    {
    }

    private void FixedUpdate() {
        isMantleAvailable = UpdateMantlePoints();
    }

    bool UpdateMantlePoints() {
        
        var forward = Vector3.ProjectOnPlane(getLookDirection(), Vector3.up);

        // Centres of the capsule's end spheres, relative to the transform.
        var down = capsuleCollider.center + Vector3.down * (capsuleCollider.height * .5f - capsuleCollider.radius);
        var up = capsuleCollider.center + Vector3.up * (capsuleCollider.height * .5f - capsuleCollider.radius);

        RaycastHit rayHit;
        // Starts 0.1 behind the body so a wall already touching the capsule is still hit.
        if(!Physics.CapsuleCast(transform.position + down - forward.normalized * .1f, transform.position + up - forward.normalized * .1f, capsuleCollider.radius, forward, out rayHit, GetAcceptableWallDistance(), layerMask)) {
            return false;
        }

        var flatNormal = Vector3.ProjectOnPlane(rayHit.normal.normalized, Vector3.up);
        // Places the second cast two radii past the wall surface, against the flattened normal,
        // and maxMantleHeight up.
        var endCapsuleStart = transform.position + forward.normalized * rayHit.distance - flatNormal * capsuleCollider.radius * 2f + Vector3.up * maxMantleHeight;

        RaycastHit rayHit2;
        // The cast length of maxMantleHeight minus minMantleHeight means a hit lies between the
        // two heights.
        if(!Physics.CapsuleCast(endCapsuleStart + down, endCapsuleStart + up, capsuleCollider.radius, Vector3.down, out rayHit2, maxMantleHeight - minMantleHeight, layerMask)) {
            return false;
        }

        var normalAngle = Vector3.Angle(rayHit2.normal, Vector3.up);
        if(normalAngle >= 30f) {
            return false;
        }

        var velInput = Vector3.ProjectOnPlane(getVelocity(), Vector3.up);
        // A positive dot product with the wall normal means moving away from the wall.
        if(Vector3.Dot(velInput, rayHit.normal) > 0f) {
            return false;
        }

        endPoint = rayHit2.point;

        var ledgePoint = rayHit.point;
        // The ledge is the wall hit raised to the height of the top surface.
        ledgePoint.y = rayHit2.point.y;

        this.ledgePoint = ledgePoint;

        if(debugMesh != null) {
            debugMesh.transform.position = endPoint;
        }

        return true;
    }

    float GetAcceptableWallDistance() {
        Vector3 ogVel = getVelocity();
        ogVel.y = 0;

        // Reach grows with horizontal speed: at 10 units/s with fixedDeltaTime 0.02, 10 * 0.02 * 5
        // + 1 = 2.
        return (ogVel.magnitude * Time.fixedDeltaTime * 5) + mantleDistanceFudge;
    }
}
