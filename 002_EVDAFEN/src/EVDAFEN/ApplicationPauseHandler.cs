/*
 * Declares a handler type that takes one bool pause flag and returns nothing.
 */
namespace EVDAFEN
{
	public delegate void ApplicationPauseHandler( bool pOnPause );
}
