// Part of the engine stand-in: a text file that Resources.Load read from a ".txt" data file.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly string _text;

		internal TextAsset(string pText)
		{
			_text = pText;
		}

		public string text
		{
			get { return _text; }
		}
	}
}
