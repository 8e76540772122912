namespace Common
{
	/// <summary>
	/// None is 0; the other values are single bits and can be combined.
	/// </summary>
	public enum DataCacheCollectableFlag
	{
		None = 0,
		No = 1,
		Yes = 2,
		Collectable = 4,
		Touching = 8,
		/// <summary>
		/// The names the sound buffer cache answers with: no data (no veto), held (veto) and
		/// referenced (touched).
		/// </summary>
		NullData = None,
		HoldOn = No,
		ReferencedData = Touching,
	}

	/// <summary>
	/// gen and lived/last are counts passed in by the collector that uses this strategy.
	/// </summary>
	public interface IGcGenerationStrategy
	{
		int GetMaxGenerationCount();
		bool NextGeneration(int gen, int lived);
		bool Collectable(int gen, int last);
	}

	public interface IGcSweepingStrategy
	{
		bool Sweepable();
		bool Sweepable(object value);
	}

	public interface IObjectPool
	{
		void Sweep();
	}
}
