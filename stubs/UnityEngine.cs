// A plain stand-in for the Unity engine, not the engine: only the members this project calls,
// with no drawing and no physics engine. It holds one global scene, which the host drives
// through Host (frames, presses, level builders).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Clones a GameObject and its components as a root object.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject can be cloned here: any other Object throws InvalidCastException.
            // Children are not copied, whereas Unity clones the whole hierarchy.
            GameObject origem = (GameObject)original;
            GameObject copia = new GameObject(origem.name + "(Clone)");
            copia.tag = origem.tag;
            copia.SetActive(origem.activeSelf);
            copia.transform.position = position;
            copia.transform.rotation = rotation;
            foreach (Component c in origem.components)
                if (!(c is Transform)) copia.Add(c.Copy());
            return copia;
        }

        // Takes the object and its children out of the scene at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Destroying a component throws here because of the cast; Unity removes just that
            // component.
            GameObject alvo = (GameObject)obj;
            alvo.destroyed = true;
            foreach (GameObject o in Host.objects.ToArray())
                if (o.transform.parent == alvo.transform) Destroy(o);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        internal virtual Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class Transform : Component
    {
        /// <summary>
        /// Position is a plain world value, so moving a parent does not move its children, unlike
        /// Unity; localEulerAngles is unrelated to rotation.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localEulerAngles;
        public Transform parent;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value) { activeSelf = value; }
        public T AddComponent<T>() where T : Component, new() { return (T)Add(new T()); }

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            (c as MonoBehaviour)?.Call("Awake", null);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return null;
        }

        // Calls the method of that name (private ones too) on each of the object's MonoBehaviours.
        public void SendMessage(string methodName, object value)
        {
            // A missing method is skipped silently here; Unity's SendMessage logs an error by
            // default when nothing receives it.
            foreach (Component c in components.ToArray())
                (c as MonoBehaviour)?.Call(methodName, value);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add((this, methodName, Time.time + time));
        }

        internal void Call(string methodName, object value)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
                m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        /// <summary>
        /// Any index other than 0 or 1 reads z here; Unity throws outside 0 to 2.
        /// </summary>
        public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
    }

    public struct Quaternion
    {
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    // The host sets a press for one frame: a mouse press, or a touch.
    public static class Input
    {
        internal static bool pressed, touch;
        public static Vector3 mousePosition;
        public static bool GetButtonDown(string buttonName) { return pressed && !touch && buttonName == "Fire1"; }
        public static int touchCount { get { return pressed && touch ? 1 : 0; } }
        /// <summary>
        /// The index is ignored here, and the phase is always Began.
        /// </summary>
        public static Touch GetTouch(int index) { return new Touch { phase = TouchPhase.Began, position = new Vector2(mousePosition.x, mousePosition.y) }; }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string loadedLevelName;
        internal static string levelToLoad;

        // At the end of the frame every scene object is destroyed and the level is built again.
        public static void LoadLevel(string name) { levelToLoad = name; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    // An orthographic camera looking straight down from its position.
    public class Camera : Component
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                // The first active object with a Camera counts as main here; Unity picks the
                // camera tagged MainCamera.
                foreach (GameObject o in Host.objects)
                    if (o.activeInHierarchy && o.GetComponent<Camera>() != null) return o.GetComponent<Camera>();
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            // The ray always points straight down and ignores the camera's rotation, unlike Unity.
            float unidade = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Ray(new Vector3(c.x + (p.x - Screen.width / 2f) * unidade, c.y, c.z + (p.y - Screen.height / 2f) * unidade), new Vector3(0, -1, 0));
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float pixels = Screen.height / (2 * orthographicSize);
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * pixels + Screen.width / 2f, (p.z - c.z) * pixels + Screen.height / 2f, c.y - p.y);
        }
    }

    // A box of the given size centred on its object.
    public class Collider : Component
    {
        /// <summary>
        /// Unity's Collider base class has no size; here every collider is a box.
        /// </summary>
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public static class Physics
    {
        // The nearest collider of an active object along the ray.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float perto = float.MaxValue;
            foreach (Collider c in Colliders())
            {
                float t = Entrada(ray.origin, ray.direction, c);
                if (t >= 0 && t < perto) { perto = t; hit.collider = c; }
            }
            return hit.collider != null;
        }

        // Whether a collider lies across the segment, leaving out one that holds the start point.
        public static bool Linecast(Vector3 start, Vector3 end)
        {
            foreach (Collider c in Colliders())
            {
                float t = Entrada(start, end - start, c);
                if (t >= 0 && t <= 1) return true;
            }
            return false;
        }

        static List<Collider> Colliders()
        {
            List<Collider> lista = new List<Collider>();
            foreach (GameObject o in Host.objects)
                if (o.activeInHierarchy && o.GetComponent<Collider>() != null) lista.Add(o.GetComponent<Collider>());
            return lista;
        }

        // How far along d (in lengths of d) the line from o enters the box; -1 when it misses it or
        // starts inside it.
        static float Entrada(Vector3 o, Vector3 d, Collider c)
        {
            Vector3 p = c.transform.position;
            float tmin = float.MinValue, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float lo = p[i] - c.size[i] / 2, hi = p[i] + c.size[i] / 2;
                if (d[i] == 0)
                {
                    if (o[i] < lo || o[i] > hi) return -1;
                    continue;
                }
                float a = (lo - o[i]) / d[i], b = (hi - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(a, b));
                tmax = Math.Min(tmax, Math.Max(a, b));
            }
            return tmin <= tmax && tmin >= 0 ? tmin : -1;
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        internal override Component Copy() { return new Renderer { material = new Material { color = material.color } }; }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle();
        public GUIStyle label = new GUIStyle();
    }

    // Records what is drawn this frame in Host.drawn; GUI y counts from the top.
    public static class GUI
    {
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Host.drawn.Add((text, position));
            float x = Input.mousePosition.x, y = Screen.height - Input.mousePosition.y;
            // The style is ignored, and the button is true in the frame of the press itself, while
            // Unity's is true on release over it.
            return Input.pressed && x >= position.x && x < position.x + position.width && y >= position.y && y < position.y + position.height;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Host.drawn.Add((text, position));
        }
    }

    // Not part of Unity: what the host program uses to drive the scene.
    public static class Host
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
        public static List<(string text, Rect rect)> drawn = new List<(string, Rect)>();
        internal static List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();

        // A press for the next frame, at a screen point (y from the bottom).
        public static void Press(Vector3 screenPoint, bool touch)
        {
            Input.pressed = true;
            Input.touch = touch;
            Input.mousePosition = screenPoint;
        }

        // One frame: due invokes, Start and Update, OnGUI, then destroys and a level load.
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var i in invokes.FindAll(i => i.time <= Time.time))
            {
                invokes.Remove(i);
                if (!i.target.gameObject.destroyed) i.target.Call(i.method, null);
            }
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject o in objects)
                foreach (Component c in o.components)
                    if (c is MonoBehaviour m) scripts.Add(m);
            foreach (MonoBehaviour m in scripts)
            {
                if (!m.gameObject.activeInHierarchy || m.gameObject.destroyed) continue;
                if (!m.started)
                {
                    m.started = true;
                    m.Call("Start", null);
                }
                m.Call("Update", null);
            }
            drawn.Clear();
            foreach (MonoBehaviour m in scripts)
                if (m.gameObject.activeInHierarchy && !m.gameObject.destroyed) m.Call("OnGUI", null);
            objects.RemoveAll(o => o.destroyed);
            invokes.RemoveAll(i => i.target.gameObject.destroyed);
            Input.pressed = false;
            if (Application.levelToLoad != null)
            {
                foreach (GameObject o in objects) o.destroyed = true;
                objects.Clear();
                invokes.Clear();
                drawn.Clear();
                Application.loadedLevelName = Application.levelToLoad;
                Application.levelToLoad = null;
                levels[Application.loadedLevelName]();
            }
        }
    }
}
