// Part of the engine stand-in: holds the mesh a MeshRenderer shows.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}
}
