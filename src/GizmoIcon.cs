/*
 * Draws the named editor icon at this object's position in the Scene view.
 */
using UnityEngine;

public class GizmoIcon : MonoBehaviour
{
    public string icon;

    private void OnDrawGizmos() {
        Gizmos.DrawIcon(transform.position, icon);
    }
}
