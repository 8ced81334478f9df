// Part of the engine stand-in: mesh data, held as set.
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Mesh()
		{
			Clear(false);
		}

		public Vector3[] vertices { get; set; }
		public int[] triangles { get; set; }
		public Vector2[] uv { get; set; }
		public Color[] colors { get; set; }

		public void Clear(bool pKeepVertexLayout)
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
			colors = new Color[0];
		}

		public void MarkDynamic()
		{
		}
	}
}
