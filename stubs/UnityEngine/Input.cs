// Stand-in for the Unity engine: pointer input, the camera ray and physics raycasts, colliders and
// the audio source. The host presses, moves over and releases on GameObjects (see Engine); a ray
// hits the object under the pointer where it has a Collider.
namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;

        /// <summary>
        /// True in the frame of a press.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Engine.mouseDown;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            var target = Engine.hovered;
            var collider = target && target.activeInHierarchy ? target.GetComponent<Collider>() : null;
            hitInfo = new RaycastHit { collider = collider };
            return collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectOfType<Camera>();

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray { origin = position };
        }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
    }

    /// <summary>
    /// A 2D collider: it takes mouse messages but physics raycasts don't hit it.
    /// </summary>
    public class BoxCollider2D : Behaviour
    {
    }

    /// <summary>
    /// No sound device here: nothing plays, so stopping has nothing to do.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public void Stop()
        {
        }
    }
}
