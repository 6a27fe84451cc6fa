// Stand-in for Unity's renderers, Material and Shader (engine not available here): nothing is drawn;
// a renderer's bounds come from a size the host sets, scaled and placed by its transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		static Shader() { Engine.Resetting += () => found.Clear(); }
		public Shader(string name) { this.name = name; }
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s)) found[name] = s = new Shader(name);
			return s;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source) : this(source.shader)
		{
			name = source.name; color = source.color;
			foreach (KeyValuePair<string, float> f in source.floats) floats[f.Key] = f.Value;
		}
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
	}

	public class Renderer : Component
	{
		/// World size at scale 1, set by the host (Unity takes it from the art).
		public Vector2 size;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Material sharedMaterial;
		[SerializeField] bool m_Enabled = true;
		Material own;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// This renderer's own material, made on first use from the shared one.
		public Material material
		{
			get
			{
				if (own == null) own = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Sprites/Default"));
				return own;
			}
			set { own = value; sharedMaterial = value; }
		}

		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y), 0f));
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }
}
