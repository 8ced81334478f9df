/*
 * Bit flags that can be combined; for example, Position|Scale is 3 and all three together make 7.
 */
using System;

[Flags]
public enum ShakeType : int
{
	Position = 1 << 0,
	Scale = 1 << 1,
	Eulers = 1 << 2,
}
