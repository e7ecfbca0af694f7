// Stand-in for UnityEngine's device, camera, 2D physics, sound and animation parts (Unity is the host;
// no registry serves it). Nothing is drawn or heard: each part keeps the state that the scripts read.
// 유니티 엔진 대용: 입력, 카메라, 2D 물리, 사운드, 애니메이션.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityHost;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    /// <summary>
    /// One finger, set by the host: on the lift frame touchCount is still 1 and GetMouseButtonUp(0) is true.
    /// </summary>
    public static class Input
    {
        public static int touchCount { get { return Host.fingerDown || Host.lifting ? 1 : 0; } }

        /// <summary>
        /// The index is ignored here, and the position is always the screen's centre, which is
        /// (540, 960) with the fixed size below. Unity reports where that finger actually is.
        /// </summary>
        public static Touch GetTouch(int index)
        {
            return new Touch { position = new Vector2(Screen.width / 2, Screen.height / 2) };
        }
        public static bool GetMouseButton(int button)
        {
            return Host.fingerDown;
        }
        public static bool GetMouseButtonUp(int button)
        {
            return Host.lifting;
        }
        public static bool GetKeyDown(KeyCode key)
        {
            return key == KeyCode.Escape && Host.escape;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// This stub fixes the size at 1080 by 1920. Unity reports the current screen or window
        /// size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return Host.Active<Camera>().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")); }
        }

        /// <summary>
        /// This treats the camera as orthographic and unrotated. With size 5, 1920 / 10 gives 192
        /// pixels per unit, so a point 1 unit right of the camera lands at x = 540 + 192 = 732.
        /// Unity also applies the camera's rotation and, for a perspective camera, its projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float scale = Screen.height / (2 * orthographicSize);
            Vector3 camera = transform.position;
            return new Vector3((position.x - camera.x) * scale + Screen.width / 2, (position.y - camera.y) * scale + Screen.height / 2, position.z - camera.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Rigidbody2D : Component
    {
        [NonSerialized] internal List<Collider2D> contacts = new List<Collider2D>();

        public Vector2 velocity;
        public float mass = 1;
        public float gravityScale = 1;

        // 물리 한 스텝 동안 가한 힘
        public void AddForce(Vector2 force)
        {
            velocity = velocity + force * (0.02f / mass);
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        private const float Eps = 1e-4f;

        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal float Left { get { return transform.position.x + offset.x - size.x / 2; } }
        internal float Right { get { return transform.position.x + offset.x + size.x / 2; } }
        internal float Bottom { get { return transform.position.y + offset.y - size.y / 2; } }
        internal float Top { get { return transform.position.y + offset.y + size.y / 2; } }

        internal bool Overlaps(BoxCollider2D other)
        {
            return Left < other.Right - Eps && Right > other.Left + Eps && Bottom < other.Top - Eps && Top > other.Bottom + Eps;
        }
        internal bool Touches(BoxCollider2D other)
        {
            return Left <= other.Right + Eps && Right >= other.Left - Eps && Bottom <= other.Top + Eps && Top >= other.Bottom - Eps;
        }

        // 선분이 상자에 들어가는 거리, 못 만나면 -1 (원점이 안에 있으면 0)
        internal float Enter(Vector2 origin, Vector2 direction, float distance)
        {
            float near = 0;
            float far = distance;
            bool met = Slab(origin.x, direction.x, Left, Right, ref near, ref far)
                && Slab(origin.y, direction.y, Bottom, Top, ref near, ref far);
            return met ? near : -1;
        }

        private static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(direction) < 1e-6f)
            {
                return origin >= min - Eps && origin <= max + Eps;
            }
            float t1 = (min - Eps - origin) / direction;
            float t2 = (max + Eps - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }

    public class Collision2D
    {
        internal Collision2D(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Only BoxCollider2D components are tested here, and the hit carries nothing but its
        /// collider. Unity tests every 2D collider and also fills in point, normal and distance.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Vector2 unit = direction * (1 / length);
            BoxCollider2D nearest = null;
            float nearestDistance = float.MaxValue;
            foreach (BoxCollider2D box in Host.Active<BoxCollider2D>().Where(b => (layerMask & (1 << b.gameObject.layer)) != 0))
            {
                float met = box.Enter(origin, unit, distance);
                if (met >= 0 && met < nearestDistance)
                {
                    nearest = box;
                    nearestDistance = met;
                }
            }
            return new RaycastHit2D { collider = nearest };
        }

        /// <summary>
        /// One step: gravity, then each body moves and is put back out of each box it entered, along
        /// the shorter way; a box it newly touches starts a contact and both objects are told.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            List<BoxCollider2D> boxes = Host.Active<BoxCollider2D>();
            foreach (Rigidbody2D body in Host.Active<Rigidbody2D>())
            {
                BoxCollider2D own = body.GetComponent<BoxCollider2D>();
                List<BoxCollider2D> others = boxes.Where(b => b.gameObject != body.gameObject).ToList();
                Transform t = body.transform;
                body.velocity.y -= 9.81f * body.gravityScale * dt;
                t.position = t.position + (Vector3)(body.velocity * dt);
                foreach (BoxCollider2D other in others.Where(own.Overlaps))
                {
                    float x = other.Right - own.Left < own.Right - other.Left ? other.Right - own.Left : other.Left - own.Right;
                    float y = other.Top - own.Bottom < own.Top - other.Bottom ? other.Top - own.Bottom : other.Bottom - own.Top;
                    if (Math.Abs(x) < Math.Abs(y))
                    {
                        t.position = t.position + new Vector3(x, 0, 0);
                        body.velocity.x = 0;
                    }
                    else
                    {
                        t.position = t.position + new Vector3(0, y, 0);
                        body.velocity.y = 0;
                    }
                }

                List<Collider2D> touching = others.Where(own.Touches).ToList<Collider2D>();
                foreach (Collider2D other in touching.Except(body.contacts))
                {
                    Host.Send(body.gameObject, "OnCollisionEnter2D", new Collision2D(other.gameObject));
                    Host.Send(other.gameObject, "OnCollisionEnter2D", new Collision2D(body.gameObject));
                }
                body.contacts = touching;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] private bool playing;
        [NonSerialized] private int playedFrame;

        public bool mute;
        public bool loop;

        public void Play()
        {
            playing = true;
            playedFrame = Host.frame;
        }
        public void Stop()
        {
            playing = false;
        }
        // 반복하지 않는 소리는 다음 프레임이 끝나면 멈춘다
        public bool isPlaying
        {
            get { return playing && gameObject.activeInHierarchy && (loop || Host.frame <= playedFrame + 1); }
        }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] internal readonly List<string> triggers = new List<string>();

        /// <summary>
        /// This stub only records the name, and no state machine runs. Unity's Animator consumes
        /// the trigger in a transition.
        /// </summary>
        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }

    public class Material : Object
    {
        internal Material()
        {
        }

        public Vector2 mainTextureOffset { get; set; }
    }

    public class SpriteRenderer : Component
    {
        [NonSerialized] private Material own;

        public Material material
        {
            get { return own ?? (own = new Material()); }
        }
    }
}
