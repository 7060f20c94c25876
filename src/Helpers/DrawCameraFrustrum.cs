/*
 * Draws editor gizmos for the attached camera using a matrix placed at the camera with its y axis
 * scaled by a fixed 960 by 640 aspect. A frustum with that fixed aspect is always drawn. Then, for
 * an orthographic camera, a wire box spans the clip range; otherwise a second frustum uses the
 * camera's own aspect. The previous gizmo matrix is restored at the end.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    [RequireComponent(typeof(Camera))]
    public class DrawCameraFrustrum : MonoBehaviour
    {
        public virtual void OnDrawGizmos()
        {
            // Save defaults
            Matrix4x4 defaultMatrix = Gizmos.matrix;

            // Set matrix
            Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);

            var width = 960;
            var height = 640;

            // 960 / 640 gives 1.5, used both as the y scale and as the first frustum's aspect.
            var aspect = (float)width / height;

            // Set matrix
            Gizmos.matrix = Matrix4x4.TRS(GetComponent<Camera>().transform.position, GetComponent<Camera>().transform.rotation, new Vector3(1, aspect, 1));

            Gizmos.DrawFrustum(Vector3.zero, GetComponent<Camera>().fieldOfView, GetComponent<Camera>().farClipPlane, GetComponent<Camera>().nearClipPlane, aspect);

            // Draw an orthographic camera
            if (GetComponent<Camera>().orthographic)
            {
                // With near 0.3 and far 1000, spread is 999.7 and center 500.15, so the box sits
                // midway between the clip planes.
                float spread = GetComponent<Camera>().farClipPlane - GetComponent<Camera>().nearClipPlane;
                float center = (GetComponent<Camera>().farClipPlane + GetComponent<Camera>().nearClipPlane) * 0.5f;
                Gizmos.DrawWireCube(new Vector3(0, 0, center), new Vector3(GetComponent<Camera>().orthographicSize * 2 * GetComponent<Camera>().aspect, GetComponent<Camera>().orthographicSize * 2, spread));
            }
            else
            {
                Gizmos.DrawFrustum(Vector3.zero, GetComponent<Camera>().fieldOfView, GetComponent<Camera>().farClipPlane, GetComponent<Camera>().nearClipPlane, GetComponent<Camera>().aspect);
            }
            // Restore defaults
            Gizmos.matrix = defaultMatrix;
        }
    }
}
