// Stand-in for the rest of the Unity engine that the game's scripts name: rendering objects,
// sound, physics bodies, PlayerPrefs, Application, Debug, enums and inspector attributes. Nothing
// is drawn or heard; each keeps the values that are set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material sharedMaterial;
        Renderer materialOwner;

        // Each renderer gets its own copy of its shared material on first use.
        public Material material
        {
            get
            {
                if (materialOwner != this)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    materialOwner = this;
                }
                return sharedMaterial;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Shader shader;
        public Color color;
        public Texture mainTexture;
        Dictionary<int, float> floats = new Dictionary<int, float>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            floats = new Dictionary<int, float>(source.floats);
        }

        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float v) ? v : 0;
    }

    public class Shader : Object
    {
        internal static Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();
        static Dictionary<string, int> ids = new Dictionary<string, int>();

        // Stand-in-only: the host loads a shader so that Find can find it.
        public static Shader Load(string shaderName) => loaded[shaderName] = new Shader { name = shaderName };

        public static Shader Find(string shaderName) => loaded.TryGetValue(shaderName, out Shader s) ? s : null;

        public static int PropertyToID(string propertyName)
        {
            if (!ids.TryGetValue(propertyName, out int id)) ids[propertyName] = id = ids.Count + 1;
            return id;
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Returns an empty sprite and ignores texture, rect and pivot, while Unity builds the
        /// sprite from that part of the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class Light : Component { public float intensity; }

    public class Camera : Component { public Color backgroundColor; }

    public class ParticleSystem : Component
    {
        public Color startColor;
        public void Clear() { }
        /// <summary>
        /// Clear and Play do nothing in this stub, while Unity removes or emits particles.
        /// </summary>
        public void Play() { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public float volume = 1, pitch = 1;
        public bool isPlaying;
        /// <summary>
        /// isPlaying stays true until Stop, since no clip ever ends here, while Unity's playback
        /// stops when the clip does.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Component { }
    public class AnimationCurve { }
    public class Collider : Component { }
    public class Collision { }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;
        public bool useGravity = true;

        // Acceleration: the torque times deltaTime is added along the body's own axes, capped at
        // maxAngularVelocity.
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity = angularVelocity + transform.rotation * torque * Time.deltaTime;
            float m = angularVelocity.magnitude;
            if (m > maxAngularVelocity) angularVelocity = angularVelocity * (maxAngularVelocity / m);
        }
    }

    public enum KeyCode { Escape, UpArrow, DownArrow }
    public enum ForceMode { Acceleration }
    public enum HideFlags { None, DontSave }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { }
    public class HideInInspectorAttribute : Attribute { }
    public class SerializeField : Attribute { }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) => values.TryGetValue(key, out object v) ? (int)v : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key) => values.TryGetValue(key, out object v) ? (string)v : "";
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Application
    {
        public static string productName;
        /// <summary>
        /// Only prints the address, while Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    // The log goes to standard error, apart from what the game shows.
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }
}
