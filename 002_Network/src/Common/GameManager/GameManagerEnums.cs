namespace Common.GameManager
{
	/// <summary>
	/// Values 0 to 4; Terminate is the last. The low 16 bits hold the action, the high 16 bits
	/// (StateCue.FlagMask) hold flags. The states of the login-to-world flow only implement Enter
	/// and Leave, so every change between them is a Terminate: PushSelf and PopState replace the
	/// current state, ReplaceStack and RestartState replace the whole stack (StateCue.RecursiveFlag).
	/// </summary>
	public enum ReservedAction : uint
	{
		Suspend = 0,
		OnlyTick = 1,
		OnlyRender = 2,
		TickAndRender = 3,
		Terminate = 4,
		/// <summary>
		/// No action: the states below neither tick nor render.
		/// </summary>
		NONE = 0x0000FFFF,
		PushSelf = Terminate,
		PopState = Terminate,
		ReplaceStack = Terminate | 0x80000000,
		RestartState = Terminate | 0x80000000,
		StopRecursiveFlag = 0x40000000,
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
