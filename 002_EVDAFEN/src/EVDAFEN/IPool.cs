/*
 * Contract for a pool: take an object, recycle it back, and read its counts.
 */
namespace EVDAFEN
{
	public interface IPool<T>
	{
		T Take();
		
		void Recycle(T pObject);
		
		int Balance { get; }
		
		int Count { get; }
		
		bool IsEmpty { get; }
		
		bool CanTake { get; }
	}
}
