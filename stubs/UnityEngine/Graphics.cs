// Stand-in for the Unity engine's rendering and UI (UnityEngine, UnityEngine.UI, UnityEngine.Rendering):
// nothing is drawn; renderers, materials, texts, images and buttons keep what the game sets, for the
// example to show.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off
    }

    public enum ReflectionProbeUsage
    {
        Off
    }
}

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
        public void RequestCharactersInTexture(string characters) { }
    }

    public class Material : Object
    {
        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class MaterialPropertyBlock
    {
        private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) => m_colors[name] = value;
        public Color GetColor(string name) => m_colors.TryGetValue(name, out Color value) ? value : default(Color);
        public void Clear() => m_colors.Clear();

        internal void CopyTo(MaterialPropertyBlock target)
        {
            target.m_colors.Clear();
            foreach (KeyValuePair<string, Color> pair in m_colors)
                target.m_colors[pair.Key] = pair.Value;
        }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private Material m_material;
        private bool m_ownMaterial;
        private readonly MaterialPropertyBlock m_block = new MaterialPropertyBlock();

        public Material sharedMaterial { get => m_material; set => m_material = value; }

        /// <summary>The renderer's own copy of its material, made on first use, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!m_ownMaterial)
                {
                    // The copy keeps the source's name unchanged, unlike Unity, which adds "
                    // (Instance)" to the name of a renderer's instanced material.
                    m_material = new Material(m_material);
                    m_ownMaterial = true;
                }
                return m_material;
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) => properties.CopyTo(m_block);
        public void GetPropertyBlock(MaterialPropertyBlock dest) => m_block.CopyTo(dest);

        /// <summary>
        /// A box centred on the position and as large as lossyScale, unlike Unity, which bounds the
        /// mesh's vertices in world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public bool receiveShadows { get; set; }
        public bool useLightProbes { get; set; }
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Plays until stopped when it loops, else for its duration.</summary>
    public class ParticleSystem : Component
    {
        public bool loop = true;
        public float duration = 1;
        private bool m_playing;
        private float m_startTime;

        public bool isPlaying => m_playing && (loop || Time.time - m_startTime < duration);

        public void Play()
        {
            m_playing = true;
            m_startTime = Time.time;
        }

        public void Stop() => m_playing = false;
    }

    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        [field: SerializeField]
        public string text { get; set; } = "";
        [field: SerializeField]
        public Font font { get; set; } = new Font();
    }

    public class Image : Behaviour
    {
        [field: SerializeField]
        public Sprite sprite { get; set; }
    }

    public class Button : Behaviour
    {
        [field: SerializeField]
        public bool interactable { get; set; } = true;
    }

    public class Slider : Behaviour
    {
        [field: SerializeField]
        public float value { get; set; }
    }
}
