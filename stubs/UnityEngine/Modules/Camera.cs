// Stand-in for UnityEngine.Camera: Camera.main and plain pinhole / orthographic projection from the camera's transform and the Screen size.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private bool orthographicState;
        [SerializeField] private float orthographicSizeState = 5f;
        [SerializeField] private float fieldOfViewState = 60f;
        [SerializeField] private float nearClipPlaneState = 0.3f;

        static readonly System.Collections.Generic.List<Camera> enabledCameras = new System.Collections.Generic.List<Camera>();

        // The first enabled camera, on an active object, tagged "MainCamera".
        public static Camera main
        {
            get
            {
                enabledCameras.RemoveAll(c => c == null);
                return enabledCameras.Find(c => c.CompareTag("MainCamera"));
            }
        }

        internal override void Enable()
        {
            base.Enable();
            enabledCameras.Add(this);
        }

        internal override void Disable()
        {
            base.Disable();
            enabledCameras.Remove(this);
        }

        public bool orthographic
        {
            get { return orthographicState; }
            set { orthographicState = value; }
        }

        // Half the height of the view, in world units, when orthographic.
        public float orthographicSize
        {
            get { return orthographicSizeState; }
            set { orthographicSizeState = value; }
        }

        // Vertical field of view in degrees, when in perspective.
        public float fieldOfView
        {
            get { return fieldOfViewState; }
            set { fieldOfViewState = value; }
        }

        public float nearClipPlane
        {
            get { return nearClipPlaneState; }
            set { nearClipPlaneState = value; }
        }

        // The camera draws to the whole screen.
        public float aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        // A screen point (pixels; z = distance in front of the camera) to the world.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ToWorld(ViewOffset(position, position.z));
        }

        // The ray from the camera through a screen point, starting on the near plane.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 onNear = ViewOffset(position, nearClipPlaneState);
            Vector3 direction;
            if (orthographicState)
            {
                direction = transform.rotation * Vector3.forward;
            }
            else
            {
                direction = transform.rotation * onNear;
            }
            return new Ray(ToWorld(onNear), direction);
        }

        // The point, in the camera's own axes (x right, y up, z forward), seen at a screen point at depth z.
        Vector3 ViewOffset(Vector3 screen, float depth)
        {
            float nx = screen.x / Screen.width * 2f - 1f;
            float ny = screen.y / Screen.height * 2f - 1f;
            float halfHeight;
            if (orthographicState)
            {
                halfHeight = orthographicSizeState;
            }
            else
            {
                halfHeight = (float)System.Math.Tan(fieldOfViewState * 0.5f * System.Math.PI / 180.0) * depth;
            }
            return new Vector3(nx * halfHeight * aspect, ny * halfHeight, depth);
        }

        Vector3 ToWorld(Vector3 offset)
        {
            return transform.position + transform.rotation * offset;
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    // A canvas: with ScreenSpaceOverlay, the positions of its UI objects are screen pixels.
    public class Canvas : Behaviour
    {
        [SerializeField] private RenderMode renderModeState = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private int sortingOrderState;

        public RenderMode renderMode
        {
            get { return renderModeState; }
            set { renderModeState = value; }
        }

        // Higher is drawn on top.
        public int sortingOrder
        {
            get { return sortingOrderState; }
            set { sortingOrderState = value; }
        }
    }

    // Fades a UI subtree and switches off its interaction (Selectable.IsInteractable) and its raycasts (EventSystem.RaycastAll).
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float alphaState = 1f;
        [SerializeField] private bool interactableState = true;
        [SerializeField] private bool blocksRaycastsState = true;

        public float alpha
        {
            get { return alphaState; }
            set { alphaState = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return interactableState; }
            set { interactableState = value; }
        }

        public bool blocksRaycasts
        {
            get { return blocksRaycastsState; }
            set { blocksRaycastsState = value; }
        }
    }
}
