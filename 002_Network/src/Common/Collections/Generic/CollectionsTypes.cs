namespace Common.Collections.Generic
{
	/// <summary>
	/// Returned from iteration callbacks to continue or stop the loop.
	/// </summary>
	public enum CollectionsIterationOp
	{
		Continue = 0,
		Break = 1,
		/// <summary>
		/// Moves on to the next entry without taking the value the callback returned.
		/// </summary>
		Next = 2,
	}

	/// <summary>
	/// Next holds an int index for chaining entries, not a reference.
	/// </summary>
	internal struct Link
	{
		public int HashCode;
		public int Next;
	}
}
