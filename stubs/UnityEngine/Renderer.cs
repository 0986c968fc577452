// Plain stand-in for the Unity engine, so that the game's scripts can run here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Drawing data of an object: sorting and material (nothing is drawn here).</summary>
    public class Renderer : Component
    {
        [SerializeField] string _sortingLayerName = "Default";
        [SerializeField] int _sortingOrder;
        [SerializeField] Material _sharedMaterial;

        [NonSerialized] Material _instance;   // this renderer's own copy, made by the first read of material (a clone makes its own)

        public string sortingLayerName
        {
            get { return _sortingLayerName; }
            set { _sortingLayerName = string.IsNullOrEmpty(value) ? "Default" : value; }
        }

        public int sortingOrder { get { return _sortingOrder; } set { _sortingOrder = value; } }

        /// <summary>The material asset, shared with other renderers.</summary>
        public Material sharedMaterial { get { return _sharedMaterial; } set { _sharedMaterial = value; } }

        /// <summary>This renderer's own copy of sharedMaterial, made on first read; it then also is sharedMaterial.</summary>
        public Material material
        {
            get
            {
                if (_instance == null || _sharedMaterial != _instance)
                {
                    _instance = _sharedMaterial == null ? new Material("Default") : new Material(_sharedMaterial);
                    _sharedMaterial = _instance;
                }
                return _instance;
            }
            set
            {
                _sharedMaterial = value;
                _instance = value;
            }
        }
    }

    /// <summary>A renderer that draws a sprite.</summary>
    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite _sprite;
        [SerializeField] Color _color = Color.white;

        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
        public Color color { get { return _color; } set { _color = value; } }
    }

    /// <summary>Shader settings: named float values.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        internal Material(string name)
        {
            this.name = name;
        }

        /// <summary>A copy of source, named source.name + " (Instance)".</summary>
        public Material(Material source)
        {
            name = source.name + " (Instance)";
            foreach (KeyValuePair<string, float> pair in source._floats) _floats[pair.Key] = pair.Value;
        }

        public void SetFloat(string name, float value) { _floats[name] = value; }

        /// <summary>The value set for name, else 0.</summary>
        public float GetFloat(string name) { return _floats.TryGetValue(name, out float value) ? value : 0f; }
    }
}
