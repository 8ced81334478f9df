// The host program: runs the game's levels and frames and reads commands from standard input.
namespace UnityPlayer
{
	public static class Program
	{
		public static int Main(string[] pArgs)
		{
			return 0;
		}
	}
}
