/*
 * Drives an AI car along a looping path of evenly spaced points taken from the first road of a
 * road system and converted to world space. Each physics step it picks a speed: faster when the
 * target is farther ahead along the path, slower when the path a set distance ahead points away
 * from the car's heading. It then walks that distance across the waypoints and turns the result
 * into a Rigidbody velocity. GetDistanceToTarget measures the path distance to the target, using
 * both Racer lap counts, and is public so other components can read it.
 */
using Barmetler.Bezier;
using Barmetler.RoadSystem;
using UnityEngine;


[RequireComponent(typeof(Racer))]
public class AICar : MonoBehaviour {
    /// <summary>
    /// Start samples only Roads[0] of this system.
    /// </summary>
    public RoadSystem currentRoadSystem;

    public Rigidbody rb;
    public GameObject target;
    public bool rampCorrection = false;

    public float distance = 0.5f;
    public float minFollowSpeed = 15f;
    public float maxFollowSpeed = 30f;
    public float maxDistance = 10f;
    public float followSmoothTime = .25f;
    public float maxAccel = 20f;

    public float curveLookahead = 10f;
    public float maxCurveSlowdown = .5f;

    Racer targetRacer;
    Racer racer;
    Road road;
    /// <summary>
    /// World-space copies of the sampled points; indices wrap modulo Length.
    /// </summary>
    OrientedPoint[] path;
    /// <summary>
    /// Index of the next waypoint to drive toward; FixedUpdate advances it and wraps it back to 0
    /// after the last point.
    /// </summary>
    int currentNode;

    /// <summary>
    /// Velocity state that Mathf.SmoothDamp carries between calls for followSpeed.
    /// </summary>
    float followSpeedVel = 0;
    float curveSlowdown = 0;
    float followSpeed = 0;
    float distanceToTarget = 0;
    void Start() {
        road = currentRoadSystem.Roads[0];
        path = road.GetEvenlySpacedPoints(distance, 1f);

        for (int i = 0; i < path.Length; i++) {
            // Converting once here lets every later distance and dot product compare directly
            // against transform.position.
            path[i] = path[i].ToWorldSpace(road.transform);
        }
        // Passing true limits the choice to points in front of the car, so it does not start by
        // driving back to a waypoint behind it.
        currentNode = GetClosest(transform, true);

        followSpeed = minFollowSpeed;

        racer = GetComponent<Racer>();
        targetRacer = target.GetComponent<Racer>();

    }

    /// <summary>
    /// Linear scan for the point nearest the given transform; with restrictToAfter, any point whose
    /// offset has a negative dot product with the transform's forward is skipped.
    /// </summary>
    int GetClosest(Transform transform, bool restrictToAfter) {
        OrientedPoint closest = path[0];
        int closestIndex = 0;

        for (int i = 1; i < path.Length; i++) {
            OrientedPoint current = path[i];
            Vector3 delta = current.position - transform.position;

            if (restrictToAfter && Vector3.Dot(delta, transform.forward) < 0)
                continue;

            if (delta.magnitude < Vector3.Magnitude(closest.position - transform.position)) {
                closest = current;
                closestIndex = i;
            }
        }
        return closestIndex;
    }


    /// <summary>
    /// Debug keys that change this racer's lap count and notify OnLappeChanged listeners.
    /// </summary>
    void Update() {
        if (Input.GetKeyDown(KeyCode.Alpha0)) {
            racer.lappe++;
            racer.OnLappeChanged?.Invoke(racer);
            Debug.Log($"enemy up {racer.lappe}");
        } else if(Input.GetKeyDown(KeyCode.Alpha9)) {
            racer.lappe--;
            racer.OnLappeChanged?.Invoke(racer);
            Debug.Log($"enemy down {racer.lappe}");
        }
    }

    void FixedUpdate() {
        distanceToTarget = GetDistanceToTarget();

        int curveLookaheadPoint = GetCurveLookaheadPoint();

        OrientedPoint curveLookaheadOP = path[curveLookaheadPoint];
        float dot = Vector3.Dot(transform.forward, curveLookaheadOP.forward);

        // Maps the heading match onto 0..1: pointing the same way as the lookahead point gives 1,
        // perpendicular gives 0.5, opposite gives 0.
        curveSlowdown = Mathf.Clamp((dot + 1) / 2, 0, 1);

        // Lerp clamps its t, so the -1 returned when the target is behind gives minFollowSpeed.
        // For example, 5 ahead with maxDistance 10 gives 15 + 0.5 * 15 = 22.5.
        var desiredFollowSpeed = Mathf.Lerp(minFollowSpeed, maxFollowSpeed, distanceToTarget / maxDistance);

        // With curveSlowdown 0.5 and maxCurveSlowdown 0.5 the factor is 0.75, turning 22.5 into
        // 16.875.
        desiredFollowSpeed *= Mathf.Lerp(maxCurveSlowdown, 1, curveSlowdown);

        // The max-speed argument caps how fast followSpeed may change, tied to maxAccel and the
        // frame time.
        followSpeed = Mathf.SmoothDamp(followSpeed, desiredFollowSpeed, ref followSpeedVel, followSmoothTime, maxAccel * Time.deltaTime);

        float moveDistance = followSpeed * Time.deltaTime;

        Failsafer failsafer = new Failsafer();

        var pos = transform.position;
        var newMove = Vector3.zero;
        // Uses up moveDistance segment by segment, so one step can pass several waypoints; each
        // pass starts from the waypoint just reached. The Failsafer bounds the number of
        // iterations.
        do {
            var waypoint = path[currentNode];

            var d = waypoint.position - pos;

            pos = waypoint.position;

            if (rampCorrection) {
                d.y = 0f;
            }

            // Moves at most to the waypoint, so no waypoint is overshot within one iteration.
            var fwd = Mathf.Min(moveDistance, d.magnitude);

            newMove += d.normalized * fwd;

            // Stick to ground
            if (rampCorrection) {
                rb.velocity += Vector3.down;
            }

            // Reached next waypoint
            if (fwd >= d.magnitude) {
                // Advances only when this step reached the waypoint; the modulo makes the path
                // loop.
                currentNode = (currentNode + 1) % path.Length;
            }

            moveDistance -= fwd;

            // Rotation follows each waypoint touched in this step, so the last one wins.
            rb.MoveRotation(Quaternion.LookRotation(waypoint.forward));

        } while (moveDistance > 0 && failsafer.Check());

        // Converts the summed displacement for this step into a velocity that covers it in one
        // physics tick, keeping the downward velocity built up to stick to the ground.
        rb.velocity = newMove / Time.fixedDeltaTime + (rampCorrection ? new Vector3(0, rb.velocity.y, 0) : Vector3.zero);
    }

    /// <summary>
    /// Walks forward from currentNode, adding segment lengths until they reach curveLookahead, and
    /// returns the index where it stops. With 0.5 spacing and a lookahead of 10, that is about 20
    /// points ahead.
    /// </summary>
    int GetCurveLookaheadPoint() {
        Failsafer failsafer = new Failsafer();
        float distance = 0f;
        int index = currentNode;

        while (distance < curveLookahead && failsafer.Check()) {
            int nextIndex = (index + 1) % path.Length;

            var current = path[index];
            var next = path[nextIndex];

            distance += Vector3.Magnitude(next.position - current.position);

            index = nextIndex;
        }

        return index;
    }


    /// <summary>
    /// Path distance from the AI forward to the target, counting laps through lappe, or -1 when the
    /// target is behind on the same lap or on an earlier lap.
    /// </summary>
    public float GetDistanceToTarget() {
        Failsafer failsafer = new Failsafer();

        // Both lookups are unrestricted, so each takes its nearest point in any direction.
        int aiClosestPoint = GetClosest(transform, false);

        int playerClosestPoint = GetClosest(target.transform, false);

        float distanceToTarget = 0;

        int checkedPoint = aiClosestPoint;

        // A local copy, so counting wraps in the loop does not change the racer's lap count.
        int lappeCopy = racer.lappe;

        // player is behind + player lap count is not greater, or player lap count is lower
        if ((playerClosestPoint < aiClosestPoint && targetRacer.lappe <= racer.lappe) || targetRacer.lappe < racer.lappe) {
			return -1f;
		}

        // player is ahead or (player is behind and player lap count is greater)
        while ((checkedPoint < playerClosestPoint || lappeCopy < targetRacer.lappe) && failsafer.Check()) {
            int nextPoint = (checkedPoint + 1) % path.Length;

            var current = path[checkedPoint];
            var next = path[nextPoint];

            distanceToTarget += Vector3.Magnitude(next.position - current.position);

            // We have wrapped around the end of the path
            if (nextPoint < checkedPoint) {
                lappeCopy++;
            }
            checkedPoint = nextPoint;

        }

        return distanceToTarget;
    }

    /// <summary>
    /// In the editor, draws each path point with a short forward line and marks currentNode in
    /// green.
    /// </summary>
    private void OnDrawGizmosSelected() {
        if(path == null) {
            return;
        }
        for(int i = 0;i < path.Length;i++) {
            if(i == currentNode) {
                Gizmos.color = Color.green;
            } else {
                Gizmos.color = Color.white;
            }
            var p = path[i];
            Gizmos.DrawCube(p.position, Vector3.one * 0.25f);
            Gizmos.DrawLine(p.position, p.position + p.forward);

        }
    }
}
