// Stand-in for Unity's UnityEngine.Camera, written for this project: not Unity's code.
namespace UnityEngine
{
    // A perspective camera that fills the screen (Screen.width x Screen.height pixels).
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;

        public float aspect => (float)Screen.width / Screen.height;

        // OpenGL convention, as Unity: view space looks along -z.
        public Matrix4x4 projectionMatrix => Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);

        // Inverse of the camera's position and rotation (scale ignored), with z flipped.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 flipZ = Matrix4x4.identity;
                flipZ.m22 = -1f;
                return flipZ * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
        }

        // Pixels from the bottom left; z is the distance in front of the camera in world units.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector3 ndc = projectionMatrix.MultiplyPoint(view);
            return new Vector3((ndc.x + 1f) * 0.5f * Screen.width, (ndc.y + 1f) * 0.5f * Screen.height, -view.z);
        }
    }
}
