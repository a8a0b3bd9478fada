/*
 * Reads Rewired axes and the jump button for one player each frame and passes them to the
 * CarController on the same object. Also has debug keys that change the Racer lap count. While
 * enabled, the cursor is locked.
 */
using UnityEngine;
using Rewired;

public class PlayerInput : MonoBehaviour
{
    public int playerId;

    private Player player;

    private CarController controller;

    void Start()
    {
        player = ReInput.players.GetPlayer(playerId);
        controller = GetComponent<CarController>();

        // Locked while driving; OnDisable releases it for the pause menu and OnEnable locks it again.
        Cursor.lockState = CursorLockMode.Locked;
    }

    void OnEnable()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }

    void Update()
    {
        float moveHoriz = player.GetAxis("MoveHorizontal");
        float moveVert = player.GetAxis("MoveVertical");
        bool jump = player.GetButtonDown("Jump");

        // Vertical input is the throttle and horizontal input the steering, matching SetInput's
        // order.
        controller.SetInput(moveVert, moveHoriz);

        if(jump) {
            controller.Jump();
        }


        // Debug keys: Equals and Minus change the lap count and notify OnLappeChanged listeners.
        var racer = GetComponent<Racer>();
        if (Input.GetKeyDown(KeyCode.Equals)) {
            racer.lappe++;
            racer.OnLappeChanged?.Invoke(racer);
        } else if(Input.GetKeyDown(KeyCode.Minus)) {
            racer.lappe--;
            racer.OnLappeChanged?.Invoke(racer);
        }


    }

    private void OnDisable() {
        // Guarded because OnDisable can run before Start has looked up the controller.
        if(controller != null)
            controller.SetInput(0,0);

        Cursor.lockState = CursorLockMode.None;
    }
}
