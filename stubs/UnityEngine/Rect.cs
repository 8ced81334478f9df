// Part of the engine stand-in: a 2D rectangle (position and size).
using System;

namespace UnityEngine
{
	public struct Rect
	{
		public Rect(float pLeft, float pTop, float pWidth, float pHeight)
		{
			x = pLeft;
			y = pTop;
			width = pWidth;
			height = pHeight;
		}

		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }

		public static bool operator ==(Rect pLhs, Rect pRhs)
		{
			return pLhs.x == pRhs.x && pLhs.y == pRhs.y && pLhs.width == pRhs.width && pLhs.height == pRhs.height;
		}

		public static bool operator !=(Rect pLhs, Rect pRhs) { return !(pLhs == pRhs); }

		public override bool Equals(object pOther) { return pOther is Rect rect && this == rect; }

		public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }
	}
}
