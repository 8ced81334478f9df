// Part of the engine stand-in: the Android Java bridge; no Java runs here, so calls do nothing and return default values.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public T Call<T>(string pMethodName, params object[] pArgs)
		{
			return default(T);
		}

		public void Call(string pMethodName, params object[] pArgs)
		{
		}

		public T GetStatic<T>(string pFieldName)
		{
			return default(T);
		}

		public T CallStatic<T>(string pMethodName, params object[] pArgs)
		{
			return default(T);
		}
	}
}
