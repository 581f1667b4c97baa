// Stand-in for the Unity engine's colliders, rigidbodies and lights (not Unity itself). Colliders
// only give the world-space box that the frame loop tests triggers with; there is no collision
// response, and lights are not drawn.
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Bounds LocalBounds()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds();
        }

        /// <summary>
        /// The box around the eight corners of the local bounds, placed by the transform.
        /// </summary>
        internal Bounds WorldBounds()
        {
            Bounds local = LocalBounds();
            return Bounds.Enclosing(Enumerable.Range(0, 8).Select(i => transform.position + transform.rotation * new Vector3(
                (i & 1) == 0 ? local.min.x : local.max.x, (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z)));
        }
    }

    /// <summary>
    /// Added to an object with a mesh it takes the mesh's bounds; otherwise a unit box.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void Added()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter == null || filter.sharedMesh == null) return;
            Bounds bounds = filter.sharedMesh.bounds;
            center = bounds.center;
            size = bounds.size;
        }

        internal override Bounds LocalBounds()
        {
            return new Bounds { min = center - size / 2, max = center + size / 2 };
        }
    }

    public class MeshCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
    }

    public class Collision
    {
    }

    public class Light : Behaviour
    {
    }
}
