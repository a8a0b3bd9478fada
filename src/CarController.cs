/*
 * Arcade car physics on a Rigidbody. External input arrives through SetInput and Jump and is
 * stored in fields. Each FixedUpdate checks for ground, then either pushes the car along its
 * forward axis or adds extra downward force in the air. It then damps sideways sliding, builds up
 * or decays a yaw rate, clamps speed and rotates the body.
 */
using Cinemachine;
using UnityEngine;
using Rewired;

public class CarController : MonoBehaviour
{

    public float forwardAccel = 8f, reverseAccel = 4f, maxSpeed = 50f, turnStrength = 180f, gravityForce = 10f, jumpAmount = 8f;

    public string carOwner;
    public bool offlineTest;

    public float maxZedRot = 180f, zedRotDrag = 180f;

    public Rigidbody theRB;

    public float sideDrag = 10f;

    public float turnZStrength = 100f;

    public Vector3 carOffset;

    /// <summary>
    /// zedRot is a yaw rate in degrees per second, built up by steering and carried across steps.
    /// </summary>
    private float zedRot, speedInput, turnInput;

    private float dragOnGround;

    public float groundRayLength = .5f;
    private bool grounded;
    public LayerMask whatIsGround;
    public Transform groundRayPoint;

    private bool goInAir = false;

    public CinemachineVirtualCamera playerCamera;

    public Player player;

    private void Start()
    {
        // Detaches the Rigidbody's transform from its parent in the hierarchy.
        theRB.transform.parent = null;

        // Keeps the inspector drag so it can be restored each step on the ground after the low air
        // drag.
        dragOnGround = theRB.drag;

        player = ReInput.players.GetPlayer(0);
    }

    public void SetInput(float speedInput, float turnInput) {
        this.speedInput = speedInput;
        this.turnInput = turnInput;
    }

    /// <summary>
    /// Only sets a flag; the impulse fires in the first FixedUpdate that finds the car grounded, so
    /// a press in the air stays pending until landing.
    /// </summary>
    public void Jump() {
        goInAir = true;
    }

    private void FixedUpdate()
    {

        grounded = false;

        RaycastHit hit;

        if(Physics.Raycast(groundRayPoint.position, -transform.up, out hit, groundRayLength)) {
            grounded = true;
        } else if(theRB.velocity.magnitude == 0) {
            grounded = true;
        } else {
            grounded = false;
        }

        if (goInAir && grounded) {
            goInAir = false;
            Debug.Log("Sending Jump!");
            theRB.AddForce(Vector3.up * jumpAmount, ForceMode.Impulse);
        }

        if (grounded)
        {
            theRB.drag = dragOnGround;

            if (Mathf.Abs(speedInput) > 0)
            {
                float cur_accel = forwardAccel;

                // Moving forward while pressing backward means braking, which uses reverseAccel
                // instead of forwardAccel.
                if(Vector3.Dot(theRB.velocity, transform.forward) > 0 && speedInput < 0) {
                    cur_accel = reverseAccel;
                }

                theRB.AddForce(transform.forward * speedInput * cur_accel);
            }
        }
        else
        {
            theRB.drag = 0.1f;

            // Extra downward force while airborne, scaled by 100.
            theRB.AddForce(Vector3.up * -gravityForce * 100f);
        }

        
        // so current side velocity of car
        float side =  Vector3.Dot(transform.right, theRB.velocity);

        // direction of that side
        float sideI = Mathf.Sign(side);
        // the magnitude of that side
        float sideM = Mathf.Min(Mathf.Abs(side), 1f);

        // make sure we are actually sliding sideways
        if(sideM > Mathf.Epsilon) {
            // the positive or negative direction with the strength of the magnitude up to 1 * delta time * right * dragStrength
            theRB.AddForce(-sideI * sideM * Time.deltaTime * transform.right * sideDrag);
        }

        // if the car is going backwards...
		if (Vector3.Dot(theRB.velocity, transform.forward) < 0) {
            // ... then flip it around
            turnInput = -turnInput;
        }

        // Steering adds to the yaw rate. With no input it decays toward zero by zedRotDrag per
        // second, and Min stops it from overshooting: at 2 with drag 180 and dt 0.02, the step of
        // 3.6 is capped to 2, giving 0.
        if(Mathf.Abs(turnInput) > Mathf.Epsilon) {
            zedRot += turnInput * turnStrength * Time.deltaTime;
        } else if(Mathf.Abs(zedRot) > Mathf.Epsilon) {
            zedRot -= Mathf.Sign(zedRot) * Mathf.Min((zedRotDrag * Time.deltaTime), Mathf.Abs(zedRot));
        }

        zedRot = Mathf.Clamp(zedRot, -maxZedRot, maxZedRot);

        theRB.velocity = Vector3.ClampMagnitude(theRB.velocity, maxSpeed);

        // Applies zedRot * deltaTime degrees of yaw about the world up axis on top of the current
        // rotation.
        theRB.rotation = theRB.rotation * Quaternion.AngleAxis(zedRot * Time.deltaTime, Vector3.up);
    }

    /// <summary>
    /// Euler z, reported in Unity's 0..360 range.
    /// </summary>
    public float GetZTilt() {
        return transform.eulerAngles.z;
    }

    public bool GetIsGrounded() {
        return grounded;
    }

    public float GetRBMag() {
        return theRB.velocity.magnitude;
    }

}
