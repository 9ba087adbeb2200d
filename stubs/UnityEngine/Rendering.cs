// Stand-in for UnityEngine's Renderer, MeshRenderer, SkinnedMeshRenderer, Material, Mesh, MeshFilter and TextMesh (state holders; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		/// <summary>Host and test form: an empty material (white _Color, no _MainTex).</summary>
		public Material() { }

		/// <summary>A copy of source's name and properties.</summary>
		public Material(Material source)
		{
			name = source.name;
			CopyFrom(source);
		}

		void CopyFrom(Material source)
		{
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		/// <summary>True for "_Color", "_MainTex" and any property that was set.</summary>
		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_MainTex"
				|| colors.ContainsKey(propertyName) || textures.ContainsKey(propertyName)
				|| offsets.ContainsKey(propertyName);
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			if (colors.TryGetValue(propertyName, out c)) return c;
			return propertyName == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			textures[propertyName] = texture;
		}

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			offsets[propertyName] = offset;
		}

		internal override Object CloneStandalone()
		{
			Material m = (Material)base.CloneStandalone();
			m.CopyFrom(this);
			return m;
		}
	}

	public class Renderer : Component
	{
		Material[] _materials = new Material[0];
		// The instance copies this renderer made itself (by reading material/materials).
		List<Material> owned = new List<Material>();

		public bool enabled = true;

		public Material sharedMaterial
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set
			{
				if (_materials.Length == 0) _materials = new Material[1];
				_materials[0] = value;
			}
		}

		/// <summary>
		/// Like the engine, the first read copies the shared material into an instance owned by this
		/// renderer (named "X (Instance)") and uses it from then on. Setting assigns without copying.
		/// </summary>
		public Material material
		{
			get { return Instanced(0); }
			set { sharedMaterial = value; }
		}

		Material Instanced(int index)
		{
			if (index >= _materials.Length) return null;
			Material m = _materials[index];
			if (m == null || owned.Contains(m)) return m;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			owned.Add(copy);
			_materials[index] = copy;
			return copy;
		}

		internal override void OnCloned()
		{
			base.OnCloned();
			_materials = (Material[])_materials.Clone();
			// A clone shares the materials and owns none of them, so its first read copies again.
			owned = new List<Material>();
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		Vector3[] _normals = new Vector3[0];
		int[] _triangles = new int[0];

		public Bounds bounds;

		public Mesh() { }

		/// <summary>As in the engine, get and set copy the array.</summary>
		public Vector3[] vertices
		{
			get { return (Vector3[])_vertices.Clone(); }
			set { _vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		}

		public int vertexCount { get { return _vertices.Length; } }

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 min = _vertices[0], max = _vertices[0];
			for (int i = 1; i < _vertices.Length; i++)
			{
				Vector3 v = _vertices[i];
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		/// <summary>Each vertex's normal is the normalized sum of the face normals of its triangles.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[_vertices.Length];
			for (int t = 0; t + 2 < _triangles.Length; t += 3)
			{
				int a = _triangles[t], b = _triangles[t + 1], c = _triangles[t + 2];
				if (a < 0 || b < 0 || c < 0 || a >= n.Length || b >= n.Length || c >= n.Length) continue;
				Vector3 face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			_normals = n;
		}

		/// <summary>Instantiate of a Mesh copies its arrays.</summary>
		internal override Object CloneStandalone()
		{
			Mesh m = (Mesh)base.CloneStandalone();
			m._vertices = (Vector3[])_vertices.Clone();
			m._normals = (Vector3[])_normals.Clone();
			m._triangles = (int[])_triangles.Clone();
			return m;
		}
	}

	public class MeshFilter : Component
	{
		// The instance copy this filter made itself (by reading mesh).
		Mesh owned;

		public Mesh sharedMesh;

		/// <summary>
		/// Like the engine, the first read copies the shared mesh into an instance owned by this filter
		/// (named "X Instance") and uses it from then on. Setting assigns without copying.
		/// </summary>
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null || ReferenceEquals(sharedMesh, owned)) return sharedMesh;
				Mesh copy = (Mesh)sharedMesh.CloneStandalone();
				copy.name = sharedMesh.name + " Instance";
				owned = copy;
				sharedMesh = copy;
				return copy;
			}
			set { sharedMesh = value; }
		}

		internal override void OnCloned()
		{
			base.OnCloned();
			owned = null;
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}
}
