// Stand-in for UnityEngine's colliders (Collider2D, BoxCollider2D, PolygonCollider2D, Collider): keep their shape and enabled flag; no physics.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    public class PolygonCollider2D : Collider2D
    {
        readonly List<Vector2[]> paths = new List<Vector2[]>();

        public int pathCount
        {
            get => paths.Count;
            set
            {
                while (paths.Count > value) paths.RemoveAt(paths.Count - 1);
                while (paths.Count < value) paths.Add(new Vector2[0]);
            }
        }

        public void SetPath(int index, Vector2[] points) => paths[index] = (Vector2[])points.Clone();

        public Vector2[] GetPath(int index) => (Vector2[])paths[index].Clone();
    }

    // The 3D collider is a Component with its own enabled flag, as in Unity.
    public class Collider : Component
    {
        public bool enabled = true;
    }
}
