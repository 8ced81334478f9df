// Part of the engine stand-in: renders the mesh of the MeshFilter beside it (nothing is drawn).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
