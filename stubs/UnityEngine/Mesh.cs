// Stand-in of the Unity engine (UnityEngine): meshes, materials and drawing. Nothing is rendered;
// Graphics.DrawMesh is recorded for the frame's listing (Player.getScreen).
namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] _vertices = new Vector3[0];

		public Vector3[] vertices { get { return _vertices; } set { _vertices = value; RecalculateBounds (); } }
		public Vector2[] uv { get; set; }
		public int[] triangles { get; set; }
		public Bounds bounds { get; private set; }

		public void Clear ()
		{
			_vertices = new Vector3[0];
			uv = null;
			triangles = null;
			bounds = new Bounds ();
		}

		public void RecalculateNormals () { }

		public void RecalculateBounds ()
		{
			if (_vertices.Length == 0) { bounds = new Bounds (); return; }
			Vector3 min = _vertices[0], max = _vertices[0];
			foreach (Vector3 v in _vertices) {
				min = new Vector3 (Mathf.Min (min.x, v.x), Mathf.Min (min.y, v.y), Mathf.Min (min.z, v.z));
				max = new Vector3 (Mathf.Max (max.x, v.x), Mathf.Max (max.y, v.y), Mathf.Max (max.z, v.z));
			}
			bounds = new Bounds (min, max);
		}
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
		// The legacy form that takes ShaderLab source; the source is kept as the shader's name.
		public Material (string shaderSource) { shader = new Shader () { name = shaderSource }; }
		public Material (Shader shader) { this.shader = shader; }

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Color color { get; set; } = Color.white;

		public bool SetPass (int pass)
		{
			Graphics.pass = this;
			return true;
		}
	}

	public static class Graphics
	{
		// The material of the last SetPass, which DrawMeshNow draws with.
		internal static Material pass;

		public static void DrawMeshNow (Mesh mesh, Matrix4x4 matrix) { DrawMesh (mesh, matrix, pass, 0, null); }

		public static void DrawMesh (Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera)
		{
			Bounds b = mesh.bounds;
			Vector3 p = matrix.MultiplyPoint3x4 (b.min), q = matrix.MultiplyPoint3x4 (b.max);
			Texture tex = material == null ? null : material.mainTexture;
			Player.draw ("mesh " + (tex == null ? "-" : tex.name ?? "?") + " " + new Rect (Mathf.Min (p.x, q.x), Mathf.Min (p.y, q.y), Mathf.Abs (q.x - p.x), Mathf.Abs (q.y - p.y)));
		}
	}

	public static class GL
	{
		public const int LINES = 1;
		public const int TRIANGLES = 4;

		public static void Begin (int mode) { }
		public static void End () { }
		public static void Vertex3 (float x, float y, float z) { }
	}
}
