namespace Common.GameManager
{
	/// <summary>
	/// Values 0 to 4; Terminate is the last.
	/// </summary>
	public enum ReservedAction
	{
		Suspend = 0,
		OnlyTick = 1,
		OnlyRender = 2,
		TickAndRender = 3,
		Terminate = 4,
	}

	public enum StateType
	{
		New = 0,
		TransIn = 1,
		Running = 2,
		Suspend = 3,
		TransOut = 4,
		Exited = 5,
	}
}
