// Stand-in for Cinemachine, which is not to be had here: there is no camera to drive, so the
// virtual camera is an empty component.
using UnityEngine;

namespace Cinemachine {
public class CinemachineVirtualCamera : Component { }
}
