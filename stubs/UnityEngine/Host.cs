// Stand-in for the Unity engine's player loop, clock and input devices. Host is stand-in-only: the
// example and the tests call it to step frames and to start each run from a clean engine.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Object> pendingDestroys = new List<Object>();
        static List<(MonoBehaviour owner, IEnumerator routine, float resumeAt)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();

        // One frame: Awake, then Start once, then Update on each behaviour of an active object;
        // then the coroutines that are due; pending destroys last.
        public static void Step(float seconds)
        {
            Time.step = seconds;
            Time.time += Time.deltaTime;
            // Awake runs at the start of the next Step here, while Unity calls it as soon as an
            // active object is created.
            foreach (MonoBehaviour b in Live().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (MonoBehaviour b in Live().Where(b => !b.started).ToList())
            {
                if (!b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Live().Where(b => b.started).ToList())
            {
                if (b.gameObject.activeInHierarchy) Call(b, "Update");
            }
            foreach (var c in coroutines.ToList())
            {
                // A coroutine whose owner is inactive is kept and resumes once the owner is active
                // again, while Unity stops coroutines when their object is deactivated.
                if (Time.time < c.resumeAt || !c.owner || !c.owner.gameObject.activeInHierarchy) continue;
                coroutines.Remove(c);
                Run(c.owner, c.routine);
            }
            foreach (Object o in pendingDestroys.ToList()) Remove(o);
            pendingDestroys.Clear();
            Input.EndFrame();
        }

        public static void Reset()
        {
            behaviours.Clear();
            pendingDestroys.Clear();
            coroutines.Clear();
            PlayerPrefs.DeleteAll();
            Input.Reset();
            Time.timeScale = 1;
            Time.time = 0;
            Shader.loaded.Clear();
            Facebook.Unity.FB.Reset();
        }

        static IEnumerable<MonoBehaviour> Live() => behaviours.Where(b => b.gameObject.activeInHierarchy);

        static void Call(MonoBehaviour b, string method) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type[0], null)?.Invoke(b, null);

        // Runs the routine up to its next yield and keeps it until the wait is over.
        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // Any yield other than WaitForSeconds resumes on the next frame, so yielding
                // another coroutine doesn't wait for it to finish as it would in Unity.
                float wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
                coroutines.Add((owner, routine, Time.time + wait));
            }
        }

        static void Remove(Object o)
        {
            o.destroyed = true;
            if (o is GameObject go)
            {
                go.transform.SetParent(null);
                MarkDestroyed(go);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour b) behaviours.Remove(b);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b) behaviours.Remove(b);
            }
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        internal static float step;
        internal static float time;
        public static float timeScale = 1;
        public static float deltaTime => step * timeScale;
    }

    public static class Screen
    {
        public static int width;
    }

    // The host sets what the device holds; a press counts as "down" only on the frame it begins.
    public static class Input
    {
        public static Vector3 mousePosition;
        static bool mouse, mouseBefore;
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();

        public static void SetMouseButton(bool down) => mouse = down;

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key); else held.Remove(key);
        }

        /// <summary>
        /// The button number is ignored, so every button reads the same one state, while Unity
        /// tracks each button separately.
        /// </summary>
        public static bool GetMouseButton(int button) => mouse;
        public static bool GetMouseButtonDown(int button) => mouse && !mouseBefore;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);

        internal static void EndFrame()
        {
            mouseBefore = mouse;
            heldBefore = new HashSet<KeyCode>(held);
        }

        internal static void Reset()
        {
            mouse = mouseBefore = false;
            held.Clear();
            heldBefore.Clear();
            mousePosition = default;
        }
    }
}
