/*
 * Contract that exposes its floors to readers as a linked list.
 */
using System.Collections.Generic;

namespace EVDAFEN
{
	public interface IFloorProvider
	{
		LinkedList<Floor> Floors { get; }
	}
}
