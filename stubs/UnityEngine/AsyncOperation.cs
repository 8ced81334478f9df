// Part of the engine stand-in: something that finishes later (an additive level load, an asset bundle request).
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
