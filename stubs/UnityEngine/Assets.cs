// Stands in for the engine's assets and visual components: textures, materials, text assets, renderers, animation, particles, audio (silent), WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32, Default = 7 }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_pixels;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height, format, mipmap, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            this.width = width; this.height = height; this.format = format; m_pixels = new Color32[width * height];
        }
        internal override Object CloneAsset() { var t = (Texture2D)base.CloneAsset(); t.m_pixels = (Color32[])m_pixels.Clone(); return t; }
        public Color32[] GetPixels32(int mip = 0) => (Color32[])m_pixels.Clone();
        public void SetPixels32(Color32[] colors, int mip = 0) => Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length));
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
        public bool Resize(int w, int h) { width = w; height = h; m_pixels = new Color32[w * h]; return true; }
        public bool Resize(int w, int h, TextureFormat f, bool mipmap) { format = f; return Resize(w, h); }
        /// <summary>
        /// ReadPixels leaves the pixels untouched here, whereas Unity copies them from the active
        /// render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        /// <summary>
        /// Always an empty array here, while Unity returns the texture encoded as PNG.
        /// </summary>
        public byte[] EncodeToPNG() => new byte[0];
        /// <summary>
        /// On data that won't decode, the stub leaves an 8x8 texture of cleared pixels. Unity also
        /// returns false, but it fills the texture with its error image.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                var img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                Resize(img.Width, img.Height);
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        int s = ((height - 1 - y) * width + x) * 4;
                        m_pixels[y * width + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
                    }
                return true;
            }
            catch (Exception) { Resize(8, 8); return false; }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool useMipMap { get; set; }
        public bool Create() => true;
        public void Release() { }
    }

    /// <summary>
    /// Every Graphics and GL call in this stub is empty, so nothing is drawn and no render texture
    /// or matrix changes.
    /// </summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, Material mat, int pass = -1) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat = null) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int left, int right, int top, int bottom, Material mat = null) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int left, int right, int top, int bottom, Color color, Material mat = null) { }
    }

    public static class GL
    {
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadIdentity() { }
        public static void LoadPixelMatrix() { }
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1) { }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, while Unity's Shader.Find returns null when no shader
        /// of that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public int renderQueue { get; set; } = 2000;
    }

    public class Material : Object
    {
        Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { name = source.name; shader = source.shader; m_props = new Dictionary<string, object>(source.m_props); }
        public Material(string contents) { shader = new Shader(); }
        internal override Object CloneAsset() { var m = new Material(this); return m; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        T Get<T>(string n, T d) => m_props.TryGetValue(n, out var v) && v is T t ? t : d;
        public void SetColor(string n, Color c) => m_props[n] = c;
        public Color GetColor(string n) => Get(n, Color.white);
        public void SetTexture(string n, Texture t) => m_props[n] = t;
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public void SetFloat(string n, float f) => m_props[n] = f;
        public float GetFloat(string n) => Get(n, 0f);
        public void SetInt(string n, int i) => m_props[n] = (float)i;
        public int GetInt(string n) => (int)GetFloat(n);
        public void SetVector(string n, Vector4 v) => m_props[n] = v;
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public byte[] bytes => (byte[])m_bytes.Clone();
        public string text => new StreamReader(new MemoryStream(m_bytes), System.Text.Encoding.UTF8, true).ReadToEnd();
        public override string ToString() => text;
    }

    public class Renderer : Component
    {
        Material[] m_materials;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Visible here just means enabled and active, while Unity counts a renderer visible only
        /// when some camera sees it.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        /// <summary>
        /// The getter returns the stored array itself, built on first use, while Unity's materials
        /// gives out a copy holding per-renderer material instances.
        /// </summary>
        public Material[] materials { get => m_materials ??= new[] { new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse" } }; set => m_materials = value; }
        public Material material { get => materials.Length > 0 ? materials[0] : null; set { if (materials.Length > 0) m_materials[0] = value; else m_materials = new[] { value }; } }
        /// <summary>
        /// A box at the object's position sized by its absolute world scale, a scaled unit cube,
        /// rather than the mesh's real extent as in Unity.
        /// </summary>
        public virtual Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5;
    }
    public class LineRenderer : Renderer
    {
        internal Vector3[] m_positions = new Vector3[2];
        public void SetVertexCount(int count) => Array.Resize(ref m_positions, count);
        public void SetPosition(int index, Vector3 position) => m_positions[index] = position;
        public void SetWidth(float start, float end) { }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1;
        public WrapMode wrapMode { get; set; }
    }

    public class AnimationState
    {
        internal bool m_playing;
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1;
        public float time { get; set; }
        public float length => clip.length;
        public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
        public WrapMode wrapMode { get; set; }
        public bool enabled { get => m_playing; set => m_playing = value; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
        public WrapMode wrapMode { get; set; }
        public AnimationClip clip { get; set; }
        public AnimationState this[string name] => State(name);
        /// <summary>
        /// An unknown name gets a new state with a fresh clip, so Play and the indexer succeed for
        /// any name, while Unity gives false or null for a clip never added.
        /// </summary>
        AnimationState State(string name)
        {
            if (name == null) return null;
            if (!m_states.TryGetValue(name, out var s)) m_states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
            return s;
        }
        public void AddClip(AnimationClip c, string name) => m_states[name] = new AnimationState { name = name, clip = c };
        public bool isPlaying => m_states.Values.Any(s => s.m_playing);
        public bool IsPlaying(string name) => m_states.TryGetValue(name, out var s) && s.m_playing;
        public bool Play() => Play(clip?.name ?? m_states.Keys.FirstOrDefault());
        public bool Play(string name)
        {
            var s = State(name); if (s == null) return false;
            foreach (var o in m_states.Values) if (o != s) o.m_playing = false;
            if (!s.m_playing) s.time = 0;
            s.m_playing = true; return true;
        }
        public void CrossFade(string name, float fadeLength = 0.3f) => Play(name);
        public void Stop() { foreach (var s in m_states.Values) { s.m_playing = false; s.time = 0; } }
        public void Stop(string name) { var s = State(name); s.m_playing = false; s.time = 0; }
        public IEnumerator GetEnumerator() => m_states.Values.ToList().GetEnumerator();
        internal override void EngineTick(float dt)
        {
            foreach (var s in m_states.Values.Where(s => s.m_playing))
            {
                s.time += dt * s.speed;
                var mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                if (s.length <= 0 || s.time < s.length && s.time >= 0) continue;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong) s.time = Mathf.Repeat(s.time, s.length);
                else if (mode == WrapMode.ClampForever) s.time = s.length;
                else { s.m_playing = false; s.time = 0; }
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) => m_name == name || (m_name != null && name.EndsWith("." + m_name));
    }
    public struct AnimatorTransitionInfo
    {
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => false;
        public bool IsUserName(string name) => false;
    }


    public class Animator : Behaviour
    {
        // Curve parameters the clips would carry: GetFloat(curve) is 1 while bool/trigger 'after' has been set for [from, to) seconds.
        public static readonly Dictionary<string, (string after, float from, float to)> Curves = new Dictionary<string, (string, float, float)>();
        readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
        readonly Dictionary<string, float> m_setAt = new Dictionary<string, float>();
        string m_state;
        float m_stateTime;
        public float speed { get; set; } = 1;
        /// <summary>
        /// Uses .NET's string hash, not Unity's, so the numbers agree only with other calls to this
        /// stub.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();
        public void SetFloat(string name, float v) => m_params[name] = v;
        public void SetFloat(string name, float v, float damp, float dt) => SetFloat(name, v);
        public float GetFloat(string name)
        {
            if (Curves.TryGetValue(name, out var c))
            {
                if (!GetBool(c.after) || !m_setAt.TryGetValue(c.after, out var at)) return 0;
                var t = Time.time - at; return t >= c.from && t < c.to ? 1 : 0;
            }
            return m_params.TryGetValue(name, out var v) && v is float f ? f : 0;
        }
        public void SetBool(string name, bool v)
        {
            if (v) m_setAt[name] = Time.time; // each set starts the clip again (the transition would have cleared it)
            m_params[name] = v;
        }
        public bool GetBool(string name) => m_params.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int v) => m_params[name] = v;
        public int GetInteger(string name) => m_params.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetTrigger(string name) => SetBool(name, true);
        public void ResetTrigger(string name) => SetBool(name, false);
        public bool IsInTransition(int layer) => false;
        public void Play(string state, int layer = -1, float normalizedTime = 0) { m_state = state; m_stateTime = Time.time; }
        public void CrossFade(string state, float duration, int layer = -1, float normalizedTime = 0) => Play(state);
        /// <summary>
        /// The state changes only through Play or CrossFade and never from parameters. Its
        /// normalizedTime is the seconds since that call, with length fixed at 1, not a fraction of
        /// the clip as in Unity.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { m_name = m_state, normalizedTime = Time.time - m_stateTime, length = 1 };
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layer) => default;
    }

    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
        public bool emit { get; set; } = true;
        public int particleCount { get; private set; }
        public float minEmission { get; set; } = 50;
        /// <summary>
        /// Adds exactly minEmission, where Unity's legacy emitter picks a count between minEmission
        /// and maxEmission.
        /// </summary>
        public void Emit() => particleCount += (int)minEmission;
        public void Emit(int count) => particleCount += count;
        public void ClearParticles() => particleCount = 0;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5;
        public float time { get; set; }
        public Color startColor { get; set; } = Color.white;
        public int particleCount { get; private set; }
        public void Play(bool withChildren = true) { isPlaying = true; if (withChildren) foreach (var p in Children()) p.Play(false); }
        public void Stop(bool withChildren = true) { isPlaying = false; time = 0; if (withChildren) foreach (var p in Children()) p.Stop(false); }
        /// <summary>
        /// Clear ignores withChildren and resets only this system's count, while Unity clears the
        /// children too by default.
        /// </summary>
        public void Clear(bool withChildren = true) => particleCount = 0;
        public void Emit(int count) => particleCount += count;
        IEnumerable<ParticleSystem> Children() => GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this);
        internal override void OnActiveChanged(bool on) { if (on && playOnAwake) isPlaying = true; }
        internal override void EngineTick(float dt)
        {
            if (!isPlaying) return;
            time += dt;
            if (time >= duration && !loop) isPlaying = false;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }
    // file:// and loopback addresses are read for real; any other address fails the way an offline device does.
    public sealed class WWW : IDisposable
    {
        byte[] m_bytes = new byte[0];
        static readonly System.Net.Http.HttpClient s_http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public WWW(string url) : this(url, (byte[])null) { }
        /// <summary>
        /// The request finishes inside the constructor and the headers are never sent, so isDone is
        /// always true. Unity's WWW downloads in the background and sends the headers.
        /// </summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers = null) { this.url = url; Fetch(postData); }
        void Fetch(byte[] post)
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile) m_bytes = File.ReadAllBytes(uri.LocalPath);
                else if (uri.IsLoopback && (uri.Scheme == "http" || uri.Scheme == "https"))
                {
                    var resp = post == null ? s_http.GetAsync(uri).Result : s_http.PostAsync(uri, new System.Net.Http.ByteArrayContent(post)).Result;
                    m_bytes = resp.Content.ReadAsByteArrayAsync().Result;
                    if (!resp.IsSuccessStatusCode) error = $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
                }
                else error = "Could not resolve host: " + uri.Host;
            }
            catch (Exception e) { error = (e.InnerException ?? e).Message; }
        }
        public string url { get; }
        public string error { get; private set; }
        public bool isDone => true;
        public float progress => 1;
        public int size => m_bytes.Length;
        public byte[] bytes => m_bytes;
        public string text => error == null ? new StreamReader(new MemoryStream(m_bytes), System.Text.Encoding.UTF8, true).ReadToEnd() : "";
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(m_bytes); return t; } }
        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(m_bytes);
        public void Dispose() { }
    }
}
