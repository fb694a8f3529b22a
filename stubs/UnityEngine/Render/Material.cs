// Stand-in for UnityEngine.Material: a shader and the property values set on it, kept in tables and read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        Dictionary<int, Matrix4x4> matrices = new Dictionary<int, Matrix4x4>();
        internal Renderer holder; // the renderer this material is the own copy of

        Material() : this(Shader.Find("Standard")) { }
        /// <summary>
        /// A new material starts with no property values, so color reads as transparent black and
        /// an unset float as 0. Unity starts a new material with the shader's defaults instead,
        /// such as white for the Standard shader's _Color.
        /// </summary>
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; CopyFrom(source); }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture(Shader.PropertyToID("_MainTex")); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale
        {
            get { Vector4 st = ST; return new Vector2(st.x, st.y); }
            set { Vector4 st = ST; vectors[Shader.PropertyToID("_MainTex_ST")] = new Vector4(value.x, value.y, st.z, st.w); }
        }
        Vector4 ST { get { return vectors.TryGetValue(Shader.PropertyToID("_MainTex_ST"), out Vector4 v) ? v : new Vector4(1, 1, 0, 0); } }

        public void SetFloat(string name, float value) { floats[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(int id) { return floats.TryGetValue(id, out float v) ? v : 0f; }
        public void SetColor(string name, Color value) { vectors[Shader.PropertyToID(name)] = value; }
        public void SetColor(int id, Color value) { vectors[id] = value; }
        public Color GetColor(string name) { return GetVector(Shader.PropertyToID(name)); }
        public Color GetColor(int id) { return GetVector(id); }
        public void SetVector(int id, Vector4 value) { vectors[id] = value; }
        public Vector4 GetVector(int id) { return vectors.TryGetValue(id, out Vector4 v) ? v : Vector4.zero; }
        public void SetTexture(string name, Texture value) { textures[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int id, Texture value) { textures[id] = value; }
        public Texture GetTexture(int id) { return textures.TryGetValue(id, out Texture t) ? t : null; }
        public void SetMatrix(string name, Matrix4x4 value) { matrices[Shader.PropertyToID(name)] = value; }
        public void SetMatrix(int id, Matrix4x4 value) { matrices[id] = value; }
        public Matrix4x4 GetMatrix(int id) { return matrices.TryGetValue(id, out Matrix4x4 m) ? m : Matrix4x4.identity; }
        void CopyFrom(Material m)
        {
            floats = new Dictionary<int, float>(m.floats);
            vectors = new Dictionary<int, Vector4>(m.vectors);
            textures = new Dictionary<int, Texture>(m.textures);
            matrices = new Dictionary<int, Matrix4x4>(m.matrices);
        }

        protected internal override Object CloneObject()
        {
            var m = (Material)base.CloneObject();
            m.CopyFrom(this);
            m.holder = null;
            return m;
        }
    }
}
