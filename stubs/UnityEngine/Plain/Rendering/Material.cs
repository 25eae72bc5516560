// Stand-in for UnityEngine.Material: keeps shader, colors, floats, vectors and textures by property id; renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        class Props
        {
            public Dictionary<int, float> floats = new Dictionary<int, float>();
            public Dictionary<int, Color> colors = new Dictionary<int, Color>();
            public Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
            public Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
            public Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();

            public Props Copy()
            {
                var p = new Props();
                p.floats = new Dictionary<int, float>(floats);
                p.colors = new Dictionary<int, Color>(colors);
                p.vectors = new Dictionary<int, Vector4>(vectors);
                p.textures = new Dictionary<int, Texture>(textures);
                p.offsets = new Dictionary<int, Vector2>(offsets);
                return p;
            }
        }

        Props props = new Props();

        static readonly int ColorId = Shader.PropertyToID("_Color");

        internal Material() { }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        // A separate copy with the same shader and values (a renderer's own instance).
        internal Material Copy()
        {
            var m = new Material(shader);
            m.props = props.Copy();
            m.name = name + " (Instance)";
            return m;
        }

        // Instantiate gives the copy its own property values.
        internal override Object CloneObject()
        {
            var copy = (Material)base.CloneObject();
            copy.props = props.Copy();
            return copy;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor(ColorId); }
            set { SetColor(ColorId, value); }
        }

        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }

        /// <summary>
        /// True only for ids already given a value on this material. Unity's HasProperty asks
        /// whether the shader declares the property, set or not.
        /// </summary>
        public bool HasProperty(int nameID)
        {
            var p = props;
            return p.floats.ContainsKey(nameID) || p.colors.ContainsKey(nameID) || p.vectors.ContainsKey(nameID)
                || p.textures.ContainsKey(nameID) || p.offsets.ContainsKey(nameID);
        }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { props.floats[nameID] = value; }

        public float GetFloat(int nameID)
        {
            float v;
            return props.floats.TryGetValue(nameID, out v) ? v : 0f;
        }

        public void SetInt(string name, int value) { SetFloat(Shader.PropertyToID(name), value); }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { props.colors[nameID] = value; }

        public Color GetColor(int nameID)
        {
            Color v;
            return props.colors.TryGetValue(nameID, out v) ? v : default(Color);
        }

        public void SetVector(string name, Vector4 value) { props.vectors[Shader.PropertyToID(name)] = value; }

        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { props.textures[nameID] = value; }

        public void SetTextureOffset(string name, Vector2 value) { props.offsets[Shader.PropertyToID(name)] = value; }

        /// <summary>
        /// Always true here. Unity's SetPass returns false when the pass should not be rendered.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }
}
