// Part of the engine stand-in: a trail behind a moving object (nothing is drawn).
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
		public TrailRenderer()
		{
			time = 5f;
		}

		public float time { get; set; }
	}
}
