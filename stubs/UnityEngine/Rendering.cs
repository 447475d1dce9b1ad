// Stand-in for the Unity engine's rendering, audio and immediate GUI: they keep their state and
// draw or play nothing. Camera does the plain projection math between world and screen.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Camera maps a world point into its own frame, divides by the half extent that the field of
    /// view or orthographic size gives at that depth, and shifts the result into the 0 to 1
    /// viewport. Screen points pass through pixelRect, which is made from rect and the Screen size.
    /// </summary>
    public class Shader : Object
    {
        /// <summary>
        /// Every name gives a new shader here, never null, unlike Unity, which returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public bool isSupported { get { return true; } }
    }

    public class Material : Object
    {
        // As in Unity, textures are kept apart from the other values: a name may hold both.
        readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; foreach (var p in source._props) _props[p.Key] = p.Value; foreach (var t in source._textures) _textures[t.Key] = t.Value; }
        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetFloat(string name, float value) { _props[name] = value; }
        public float GetFloat(string name) { return _props.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void SetColor(string name, Color value) { _props[name] = value; }
        public Color GetColor(string name) { return _props.TryGetValue(name, out object v) && v is Color c ? c : Color.white; }
        public void SetTexture(string name, Texture value) { _textures[name] = value; }
        public Texture GetTexture(string name) { return _textures.TryGetValue(name, out Texture t) ? t : null; }
    }

    public class Texture : Object { public int width { get; set; } public int height { get; set; } }
    public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }
    public class RenderTexture : Texture { public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; } }

    public static class Graphics
    {
        /// <summary>Draws nothing; it only records the last blit, for the host and tests.</summary>
        public static Material LastBlitMaterial { get; private set; }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { LastBlitMaterial = mat; }
    }

    public class Renderer : Component
    {
        Material[] _materials = { new Material((Shader)null) };
        /// <summary>
        /// This returns the shared material itself, unlike Unity, which gives the renderer its own
        /// copy the first time material is read.
        /// </summary>
        public Material material { get { return _materials[0]; } set { _materials[0] = value; } }
        internal override void CopyFrom(Component source) { _materials = ((Renderer)source)._materials.Select(m => m == null ? null : new Material(m)).ToArray(); }
    }
    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")); } }
        public static Camera mainCamera { get { return main; } }
        public static Camera[] allCameras { get { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); } }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
        public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
        public float aspect { get { return pixelRect.height == 0 ? 1f : pixelRect.width / pixelRect.height; } }
        public RenderTexture targetTexture { get; set; }

        // Half the view's extent at distance 1 (perspective) or at any distance (orthographic).
        Vector2 HalfExtent(float dist)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * dist;
            return new Vector2(h * aspect, h);
        }
        Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
        Vector3 FromCamera(Vector3 local) { return transform.position + transform.rotation * local; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = ToCamera(position);
            Vector2 h = HalfExtent(orthographic ? 1f : l.z);
            return new Vector3((l.x / h.x + 1f) * 0.5f, (l.y / h.y + 1f) * 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 h = HalfExtent(orthographic ? 1f : position.z);
            return FromCamera(new Vector3((position.x * 2f - 1f) * h.x, (position.y * 2f - 1f) * h.y, position.z));
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
        public Ray ViewportPointToRay(Vector3 p)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(p.x, p.y, nearClipPlane + 1f));
            // A perspective ray starts at the camera position here, while Unity starts it on the
            // near clip plane.
            return new Ray(orthographic ? near : transform.position, far - near);
        }
        public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
    }

    public class ParticleSystem : Component
    {
        public float startSize { get; set; } = 1f;
    }

    public class GUIElement : Behaviour { }
    public class GUIText : GUIElement
    {
        public string text { get; set; } = "";
        public Material material { get; set; } = new Material((Shader)null);
        public Color color { get { return material.color; } set { material.color = value; } }
    }

    public class AudioClip : Object { public float length { get; set; } }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        bool _playing;
        float _endsAt;
        /// <summary>True from Play until Stop, or until a clip that doesn't loop has played its length of game time.</summary>
        public bool isPlaying { get { return _playing && (loop || Time.time < _endsAt); } }
        /// <summary>Stand-in only: the clip last started with PlayOneShot.</summary>
        public AudioClip LastOneShot { get; private set; }
        /// <summary>Stand-in only: told of each clip a source starts (Play, PlayOneShot: true) or stops (Stop, Pause: false).</summary>
        public static System.Action<AudioSource, AudioClip, bool> Heard;
        public void Play() { _playing = clip != null; time = 0f; if (_playing) { _endsAt = Time.time + clip.length; Heard?.Invoke(this, clip, true); } }
        public void Play(ulong delay) { Play(); }
        public void Stop() { if (isPlaying) Heard?.Invoke(this, clip, false); _playing = false; }
        /// <summary>
        /// Pausing here is a full stop that keeps no position, unlike Unity, where a paused source
        /// can resume with UnPause.
        /// </summary>
        public void Pause() { Stop(); }
        public void PlayOneShot(AudioClip clip) { LastOneShot = clip; Heard?.Invoke(this, clip, true); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { PlayOneShot(clip); }
    }
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
