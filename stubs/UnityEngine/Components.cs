// Stand-in for Unity's built-in components (Camera, Canvas, renderers, TextMesh, Animator, AudioSource, 2D colliders and
// Physics2D) and attributes: nothing is drawn or played; the camera does plain orthographic math, a raycast tests collider
// boxes and an audio source prints what is heard.
using System;
using UnityStandIn;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class PropertyAttribute : Attribute { }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.Live())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        float UnitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                               p.y + (position.y - Screen.height / 2f) * UnitsPerPixel, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - p.x) / UnitsPerPixel,
                               Screen.height / 2f + (position.y - p.y) / UnitsPerPixel, position.z - p.z);
        }
    }

    public sealed class Canvas : Behaviour { }

    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
        public Material[] sharedMaterials { get; set; } = new Material[0];
        public int sortingOrder { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        string _text = "";

        public string text
        {
            get { return _text; }
            set
            {
                if (_text == value) return;
                _text = value;
                Show(this, value);
            }
        }

        /// <summary>Prints a text that changed on an active object of the running scene.</summary>
        internal static void Show(Component c, string value)
        {
            if (c.go.live && c.go.activeInHierarchy) Output.Line("text " + c.transform.Path + ": " + value);
        }
    }

    /// <summary>Art is never played: a clip is a blank placeholder carrying its name.</summary>
    public class AudioClip : Object { }

    /// <summary>Prints what is heard: `music <clip>` for a looping source, `sound <clip>` otherwise, when it starts playing
    /// audibly (volume above 0) or becomes audible again; `music stop`/`sound stop` when a heard source stops.</summary>
    public class AudioSource : Behaviour
    {
        float _volume = 1f;
        bool playing;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public int priority { get; set; } = 128;

        public float volume
        {
            get { return _volume; }
            set
            {
                bool silent = _volume <= 0f;
                _volume = value;
                if (silent && playing) Heard(clip);
            }
        }

        public void Play()
        {
            playing = clip != null;
            if (playing) Heard(clip);
        }

        public void Stop()
        {
            if (playing) Heard(null);
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null && volume > 0f) Output.Line("sound " + clip.name);
        }

        void Heard(AudioClip c)
        {
            if (volume <= 0f) return;
            if (priority == 0) Output.Line("music " + (c == null ? "stop" : c.name));
            else Output.Line("sound " + (c == null ? "stop" : c.name + (loop ? " loop" : "")));
        }
    }

    public class Collider2D : Behaviour
    {
        internal virtual bool Holds(Vector2 point)
        {
            return false;
        }
    }

    /// <summary>A box around the object's position: what a tap on the object hits.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
        public Vector2 offset { get; set; }

        internal override bool Holds(Vector2 point)
        {
            Vector3 c = transform.position;
            float cx = c.x + offset.x, cy = c.y + offset.y;
            return Math.Abs(point.x - cx) <= size.x / 2f && Math.Abs(point.y - cy) <= size.y / 2f;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public class Physics2D
    {
        /// <summary>Hits the topmost (nearest the camera, then newest) active collider whose box holds the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Collider2D best = null;
            foreach (GameObject go in Engine.Live())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Collider2D col && col.enabled && col.Holds(origin)
                        && (best == null || col.transform.position.z <= best.transform.position.z))
                        best = col;
            }
            return new RaycastHit2D { collider = best };
        }
    }

    public class Material : Object
    {
        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }

        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    /// <summary>Art is never drawn: a sprite is a blank placeholder of a fixed size.</summary>
    public class Sprite : Object
    {
        public Rect rect
        {
            get { return new Rect(0f, 0f, 100f, 100f); }
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }

        internal TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; } = "";
    }

    /// <summary>Java classes exist only in an Android player: off Android the constructor throws, as the game expects.</summary>
    public class AndroidJavaObject
    {
        public T Call<T>(string methodName, params object[] args)
        {
            throw new InvalidOperationException("AndroidJavaObject is only supported on Android");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new InvalidOperationException("AndroidJavaObject is only supported on Android");
        }

        public void CallStatic(string methodName, params object[] args)
        {
            throw new InvalidOperationException("AndroidJavaObject is only supported on Android");
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new InvalidOperationException("AndroidJavaObject is only supported on Android");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            throw new InvalidOperationException("AndroidJavaClass " + className + " is only supported on Android");
        }
    }
}
