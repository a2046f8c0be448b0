// Stand-in for Unity's shaders, textures, materials and asset bundles: see Engine.cs. Nothing is drawn;
// a material is its shader and its named properties. An asset bundle is a folder: a texture is any
// file, named after it; a material is a text file, its shader's name on the first line, then one
// property a line with an optional number. Such a material carries its own copy of its shader, as a
// bundle does, until it is bound to the program's one of that name (Shader.Find).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Loaded = new Dictionary<string, Shader>();

        /// <summary>The one shader of that name; null for no name.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (!Loaded.TryGetValue(name, out var shader))
            {
                Loaded[name] = shader = new Shader { name = name };
            }
            return shader;
        }
    }

    public sealed class Texture2D : Object { }

    public sealed class WaitForEndOfFrame { }

    public sealed class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Material(Shader shader) => this.shader = shader;

        public Shader shader { get; set; }
        public Texture2D mainTexture
        {
            get => GetTexture("_MainTex");
            set
            {
                if (HasProperty("_MainTex"))
                {
                    SetTexture("_MainTex", value);
                }
            }
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        /// <summary>A property exists once it is set.</summary>
        public bool HasProperty(string name) => _properties.ContainsKey(name);
        public float GetFloat(string name) => _properties.GetValueOrDefault(name) is float value ? value : 0f;
        public void SetFloat(string name, float value) => _properties[name] = value;
        public Color GetColor(string name) => _properties.GetValueOrDefault(name) is Color value ? value : default;
        public void SetColor(string name, Color value) => _properties[name] = value;
        public Texture2D GetTexture(string name) => _properties.GetValueOrDefault(name) as Texture2D;
        public void SetTexture(string name, Texture2D value) => _properties[name] = value;
        public Vector2 GetTextureScale(string name) => _properties.GetValueOrDefault(name + "_ST") is Vector2 value ? value : new Vector2(1, 1);
        public void SetTextureScale(string name, Vector2 value) => _properties[name + "_ST"] = value;
    }

    public sealed class MeshRenderer : Component
    {
        private Material[] _materials = new Material[1];

        public Material material { get => _materials[0]; set => _materials[0] = value; }
        public Material[] materials { get => (Material[])_materials.Clone(); set => _materials = value; }
    }

    public sealed class WWW : IDisposable
    {
        /// <summary>The bundle of the folder at url, null where there is none.</summary>
        public AssetBundle assetBundle { get; private set; }

        public static WWW LoadFromCacheOrDownload(string url, int version) =>
            new WWW { assetBundle = Directory.Exists(url) ? new AssetBundle(url) : null };

        public void Dispose() { }
    }

    public sealed class AssetBundle : Object
    {
        private readonly string _folder;

        internal AssetBundle(string folder) => _folder = folder;

        /// <summary>The asset of the file of that name in the folder, null if absent.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            var file = Directory.GetFiles(_folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
            if (file == null)
            {
                return null;
            }
            if (typeof(T) == typeof(Texture2D))
            {
                return new Texture2D { name = name } as T;
            }
            var lines = File.ReadAllLines(file);
            var material = new Material(new Shader { name = lines[0] }) { name = name };
            foreach (var property in lines.Skip(1).Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(p => p.Length > 0))
            {
                if (property.Length > 1)
                {
                    material.SetFloat(property[0], float.Parse(property[1], CultureInfo.InvariantCulture));
                }
                else
                {
                    material.SetTexture(property[0], null);
                }
            }
            return material as T;
        }

        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
