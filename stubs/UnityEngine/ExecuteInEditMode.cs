// Part of the engine stand-in: runs a script in the editor (no effect here).
using System;

namespace UnityEngine
{
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
