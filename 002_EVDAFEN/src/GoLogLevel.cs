/// <summary>
/// Four log levels, from None at zero up to Error at three.
/// </summary>
public enum GoLogLevel : int
{
	None,
	Info,
	Warn,
	Error,
}
