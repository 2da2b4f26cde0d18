// A stand-in for the Unity engine: 2D boxes, bodies under gravity, raycasts and layers.
// Written from what the game's scripts, the example and the tests call; not Unity's own code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal Vector2 min => (Vector2)(transform.position + transform.rotation * offset) - size * 0.5f;
        internal Vector2 max => min + size;

        internal static List<BoxCollider2D> Live()
        {
            var colliders = new List<BoxCollider2D>();
            foreach (var go in GameObject.all)
            {
                // Only the first BoxCollider2D of each object counts here; Unity's physics uses
                // every collider.
                var box = go.GetComponent<BoxCollider2D>();
                if (box != null && box.enabled && go.inScene)
                {
                    colliders.Add(box);
                }
            }
            return colliders;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;

        HashSet<BoxCollider2D> contacts = new HashSet<BoxCollider2D>();

        /// <summary>
        /// The physics step: each body falls under gravity, moves by its velocity and comes to
        /// rest on top of any collider without a body of its own; a new contact sends
        /// OnCollisionEnter2D to the body.
        /// </summary>
        internal static void Simulate(float dt)
        {
            var colliders = BoxCollider2D.Live();
            foreach (var box in colliders)
            {
                var body = box.GetComponent<Rigidbody2D>();
                if (body == null)
                {
                    continue;
                }
                body.velocity.y += Physics2D.gravity.y * body.gravityScale * dt;
                float bottom = box.min.y;
                body.transform.position += (Vector3)(body.velocity * dt);
                var touching = new HashSet<BoxCollider2D>();
                foreach (var ground in colliders)
                {
                    // Only landing on top of a collider stops a body: sides, undersides and other
                    // bodies are passed through, which Unity's solver blocks.
                    if (ground.GetComponent<Rigidbody2D>() != null || box.max.x <= ground.min.x || box.min.x >= ground.max.x)
                    {
                        continue;
                    }
                    float top = ground.max.y;
                    if (body.velocity.y <= 0 && bottom >= top - 0.001f && box.min.y <= top)
                    {
                        body.transform.position += new Vector3(0, top - box.min.y);
                        body.velocity.y = 0;
                        touching.Add(ground);
                    }
                }
                foreach (var ground in touching)
                {
                    if (!body.contacts.Contains(ground))
                    {
                        // Only the moving body's object is told; Unity also sends
                        // OnCollisionEnter2D to the object it hit.
                        body.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = ground.gameObject });
                    }
                }
                body.contacts = touching;
            }
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public BoxCollider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        /// <summary>
        /// Every active collider on a layer of the mask that the ray meets within distance, nearest
        /// first; a ray that starts inside a collider meets it at its origin.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            var dir = length == 0 ? Vector2.zero : direction * (1 / length);
            var hits = new List<RaycastHit2D>();
            foreach (var box in BoxCollider2D.Live())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0)
                {
                    continue;
                }
                float enter = 0, exit = distance;
                if (Slab(origin.x, dir.x, box.min.x, box.max.x, ref enter, ref exit)
                    && Slab(origin.y, dir.y, box.min.y, box.max.y, ref enter, ref exit))
                {
                    hits.Add(new RaycastHit2D { collider = box, point = origin + dir * enter, distance = enter });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static bool Slab(float start, float dir, float min, float max, ref float enter, ref float exit)
        {
            if (dir == 0)
            {
                return start >= min && start <= max;
            }
            float t1 = (min - start) / dir, t2 = (max - start) / dir;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return enter <= exit;
        }
    }

    public static class LayerMask
    {
        static List<string> layers;

        /// <summary>
        /// Reads the layers from the project's ProjectSettings/TagManager.asset beside the game.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (layers == null)
            {
                layers = new List<string>();
                bool inLayers = false;
                foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset")))
                {
                    if (inLayers && line.TrimStart().StartsWith("-"))
                    {
                        layers.Add(line.Trim().TrimStart('-').Trim());
                    }
                    else
                    {
                        inLayers = line.Trim() == "layers:";
                    }
                }
            }
            return layers.IndexOf(layerName);
        }
    }
}
