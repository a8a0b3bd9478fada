// Stand-in for Rewired, the input package, which is not to be had here: one Player an id, whose
// axes and buttons answer from what the host's pad sets.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired {
public static class ReInput {
    public static readonly PlayerHelper players = new PlayerHelper();

    public class PlayerHelper {
        readonly Dictionary<int, Player> players = new Dictionary<int, Player>();

        public Player GetPlayer(int playerId) {
            if(!players.TryGetValue(playerId, out var player)) {
                players[playerId] = player = new Player();
            }
            return player;
        }
    }
}

public class Player {
    readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    readonly Dictionary<string, int> pressed = new Dictionary<string, int>();

    public float GetAxis(string actionName) => axes.TryGetValue(actionName, out var value) ? value : 0f;

    public bool GetButtonDown(string actionName) => pressed.TryGetValue(actionName, out int frame) && frame == Time.frameCount;

    /// <summary>
    /// The host's pad: an axis keeps the value it is set to.
    /// </summary>
    public void SetAxis(string actionName, float value) {
        axes[actionName] = value;
    }

    /// <summary>
    /// The host's pad: the button is down in the next frame only.
    /// </summary>
    public void PressButton(string actionName) {
        pressed[actionName] = Time.frameCount + 1;
    }
}
}
