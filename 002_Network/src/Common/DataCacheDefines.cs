using System;

namespace Common {
	using Object = System.Object;
	using String = System.String;

	/// Default generation strategy.
	/// generation can have maximum upto 'MAX_GENERATION_INDEX'.
	/// and living time to next generation is proportional to generation seeing 'NextGeneration()'. 
	public class GcGenerationStrategy : IGcGenerationStrategy {
		public const int MAX_GENERATION_INDEX = 32;

		public GcGenerationStrategy() {
		}

		public static GcGenerationStrategy sharedInstance = new GcGenerationStrategy();

		public static int Now() {
			return Environment.TickCount;
		}

		public int GetMaxGenerationCount() {
			return GcGenerationStrategy.MAX_GENERATION_INDEX;
		}

		/// <summary>
		/// Threshold grows linearly: generation 3 needs more than 180000 ms of lived time to
		/// advance.
		/// </summary>
		public bool NextGeneration( int gen, int lived) {
			//60000 ms = 1 min
			return lived > 60000 * (gen * 1);
		}

		public bool Collectable( int gen, int last) {
			// An item idle longer than gen minutes is collectable, e.g. generation 2 after 120000
			// ms untouched.
			return (Now() - last) > 60000 * (gen * 1);
		}

	}

	public class GcSweepingStrategy : IGcSweepingStrategy {
		internal const int DefaultInterval = 8000;

		int _past = 0;
		int _interval = 0;

		public GcSweepingStrategy( int intervalMS = 0) {
			if ( intervalMS <= 0) {
				intervalMS = DefaultInterval;
			}
			this._interval = intervalMS;
			this._past = Environment.TickCount;
		}

		//// fire sweep test function for each check. should be less treaded.
		public virtual bool Sweepable( object value) {
			return true;
		}

		//// fire sweep test function in small interval. it's a manager.
		public virtual bool Sweepable() {
			bool rv = false;
			int now = Environment.TickCount;
			// Subtracting tick counts keeps the interval correct across TickCount wraparound,
			// since the difference also wraps.
			if ( (now - this._past) > this._interval) {
				rv = true;
				// Timer resets only when a sweep is allowed, so calls inside the interval don't
				// postpone it.
				this._past = now;
			}
			return rv;
		}
	}

}
