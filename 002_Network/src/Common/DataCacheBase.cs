/*
 * Keeps values under keys and evicts those left untouched too long, with a generation scheme where
 * the longer an entry has lived through touches, the longer it may sit idle before it can be
 * collected. Lookups through Get and TryGetValue touch the entry and then, by default, call Sweep,
 * which walks the whole table only once the sweeping strategy's interval has passed. Evicted and
 * cleared values are handed to the optional releaser, and the optional collectable callback may
 * veto an eviction. The backing dictionary is created on the first Add and dropped by Clear.
 */
using System;
using System.Collections.Generic;

namespace Common {

	using Common.Collections.Generic;
	using Object = System.Object;
	using String = System.String;

	public class DataCache<TKey,TValue> {

		/// <summary>
		/// One cache entry; its timestamps are tick counts, and its generation decides how long it
		/// may stay idle before a sweep can take it.
		/// </summary>
		class Item {
			internal TValue value = default( TValue);
			internal int lastTouchedTime = 0;
			internal int livedTime = 0;
			internal int generation = 0;

			internal bool immortal = false;

			internal DataCache<TKey,TValue> owner;

			internal Item( TValue source, DataCache<TKey,TValue> _owner) {
				this.owner = _owner;
				Assign( source);
			}

			/// <summary>
			/// A now of zero or less means the current tick count is used; livedTime restarts at
			/// zero, so a reassigned entry begins aging again from its given generation.
			/// </summary>
			internal void Assign( TValue source, int gen = 1, int now = 0) {
				if ( now <= 0) {
					now = GcGenerationStrategy.Now();
				}
				
				this.value = source;
				this.generation = gen;
				this.lastTouchedTime = now;
				this.livedTime = 0;
			}

			/// <summary>
			/// Adds the time since the last touch to livedTime and may raise the generation by one,
			/// never beyond the strategy's maximum. With the default strategy, an entry at
			/// generation 1 touched once 70000 ms after creation gets livedTime 70000 &gt; 60000
			/// and moves to generation 2, after which it needs more than 120000 idle ms to become
			/// collectable.
			/// </summary>
			internal void Touch() {
				int now = GcGenerationStrategy.Now();
				int past = now - this.lastTouchedTime;
				this.lastTouchedTime = now;

				this.livedTime = this.livedTime + past;

				if ( owner._gen.NextGeneration( this.generation, this.livedTime) 
					&& (this.generation + 1) <= owner._gen.GetMaxGenerationCount()) {
					this.generation = this.generation + 1;
				}
			}

			/// <summary>
			/// Immortal entries are never collectable here; a forced sweep clears that flag first.
			/// </summary>
			internal bool Collectable() {
				return !this.immortal && owner._gen.Collectable( 
					this.generation, this.lastTouchedTime
				);
			}

		}

		private IGcSweepingStrategy _sweeper = null;
		private IGcGenerationStrategy _gen = null;
		private Action<TValue>	_releaseValueFunc = null;
		private Func<TValue, DataCacheCollectableFlag> _collectableFunc = null;

		private Dictionary<TKey,Item> _tank = null;

		//// release delegate handler always come at first.
		public DataCache( int sweepIntervalMS = -1, IGcSweepingStrategy sweeper = null, IGcGenerationStrategy gen = null, Action<TValue> valueReleaser = null, 
			Func<TValue, DataCacheCollectableFlag> collectableFunc = null) {

			this._sweeper = sweeper;
			this._releaseValueFunc = valueReleaser;
			this._collectableFunc = collectableFunc;

			if ( this._sweeper == null) {
				if ( sweepIntervalMS < 0) {
					sweepIntervalMS = GcSweepingStrategy.DefaultInterval;
				}
				this._sweeper = new GcSweepingStrategy( sweepIntervalMS);
			}
			
			this._gen = gen ?? GcGenerationStrategy.sharedInstance;
		}

		Dictionary<TKey,Item> tank {
			get {
				if ( this._tank == null) {
					this._tank = new Dictionary<TKey, Item>();
				}
				return this._tank;
			}
		}

		/// <summary>
		/// The finalizer runs Clear, so the releaser can still be called on remaining values when
		/// the cache is collected.
		/// </summary>
		~DataCache() {
			this.Clear();
		}
		
		/// <summary>
		/// Returns null when the table was never created or the key is absent; a hit counts as a
		/// touch.
		/// </summary>
		private Item GetItem(TKey key) {
			Item rv = null;

			if ( this._tank != null && this._tank.TryGetValue( key, out rv)) {
				rv.Touch();
				return rv;
			}
			return null;
		}

		void _ReleaseValue( TValue value) {
			if ( this._releaseValueFunc != null) {
				this._releaseValueFunc( value);

				//clear even it is reference type. for unexpected case.
				value = default(TValue);
			}	
		}

		/// <summary>
		/// Keys to drop are gathered first and removed after the walk, so the dictionary is not
		/// changed while it is being walked. Returns the number of entries actually removed.
		/// </summary>
		int _DoSweep( bool force) {
			int clearCount = 0;
			if ( this._tank != null) {
				System.Collections.Generic.List<TKey> deleteKeys = null;

				var ie = this._tank.Begin();
				var iend = this._tank.End();
				while( ie != iend) {
					// The finally advances the iterator, so the continue below still moves on to
					// the next entry.
					try {
						if ( force) {
							ie.Value.immortal = false;
						}
						if ( ie.Value.Collectable()) {
							if ( this._collectableFunc != null) {
								// A result of None lets collection go ahead; any result with the
								// No bit keeps the entry, and with Touching as well it is also
								// touched, restarting its idle time.
								var colRV = this._collectableFunc( ie.Value.value);
								if (colRV != DataCacheCollectableFlag.None) {
									if ( (colRV & DataCacheCollectableFlag.No) != 0) {
										if ( (colRV & DataCacheCollectableFlag.Touching) != 0) {
											ie.Value.Touch();
										}
										continue;
									}
								}
							}

							if ( deleteKeys == null) {
								deleteKeys = new System.Collections.Generic.List<TKey>();
							}

							this._ReleaseValue( ie.Value.value);

							deleteKeys.Add( ie.Key);
						}
					} finally {
						ie.Next();
					}
				}
				if ( deleteKeys != null) {
					for (int i = 0; i < deleteKeys.Count; i++) {
						if ( this._tank.Remove( deleteKeys[i])) {
							clearCount++;
						}
					}
				}
			}
			return clearCount;
		}
		
	#region interface
		public bool SetImmortal( TKey key, bool enable = true) {
			var rv = this.GetItem( key);
			if ( rv != null) {
				rv.immortal = enable;
				return true;
			} 
			return false;
		}
		
		/// <summary>
		/// The entry is touched before the sweep, so under the default strategy the entry just read
		/// is not collectable in that same sweep.
		/// </summary>
		public TValue Get( TKey key, bool sweep = true) {
			var rv = this.GetItem( key);
			var value = rv != null ? rv.value : default(TValue);
			if ( sweep) {
				this.Sweep();
			}
			return value;
		}

		public bool Remove( TKey key) {
			Item item = null;
			if ( this._tank != null && this._tank.TryGetValue( key, out item)) {
				if ( this._releaseValueFunc != null) {
					this._releaseValueFunc( item.value);
				}

				return this._tank.Remove( key);
			} 
			return false;
		}

		/// <summary>
		/// Null values are refused. An existing key is only touched, its value is not replaced, and
		/// false is returned.
		/// </summary>
		public bool	Add( TKey key, TValue value) {
			if ( value == null) {
				return false;
			}

			var cont = this.tank;
			Item item = null;
			if ( cont.TryGetValue( key, out item)) {
				item.Touch();
				return false;
			}

			item = new Item( value, this);
			cont.Add( key, item);
			return true;
		}
		
		public bool TryGetValue( TKey key, out TValue value, bool sweep = true) {
			if ( this._tank != null) {
				Item item = null;
				if ( this._tank.TryGetValue( key, out item)) {
					item.Touch();
					
					value = item.value;
					if ( sweep) {
						this.Sweep();
					}
					return true;
				}
			}

			value = default(TValue);
			return false;
		}

		/// reset remove all cached values.
		public void Clear() {
			if ( this._tank != null) {
				if ( this._releaseValueFunc != null) {
					var ie = this._tank.Begin();
					var iend = this._tank.End();
					while( ie != iend) {
						try {
							this._releaseValueFunc( ie.Value.value);

						} finally {
							ie.Next();
						}
					}
				}

				this._tank.Clear();
				this._tank = null;
			}
		}

		/// number of value in cache,
		public int Count {
			get {
				if ( this._tank != null) {
					return this._tank.Count;
				}
				return 0;
			}
		}

		/// run func for all values
		public int ForEachValue( Action<TValue> func) {
			int runCount = 0;
			if ( this._tank != null) {
				var cur = this._tank.Begin();
				while( cur) {
					func( cur.Value.value);
					cur.Next();
					runCount++;
				}
			}
			return runCount;
		}

		/// run func for all values and their key
		public int ForEach<TCtx>( Action<TKey, TValue, TCtx> func, TCtx ctx = default(TCtx)) where TCtx : class {
			int runCount = 0;
			if ( this._tank != null) {
				var cur = this._tank.Begin();
				while( cur) {
					func( cur.Key, cur.Value.value, ctx);
					cur.Next();
					runCount++;
				}
			}
			return runCount;
		}

		/// func(generation, last_touch, live_millis)
		public int Clear( Func<int, int, int, bool> func) {
			int clearCount = 0;
			if ( this._tank != null) {
				System.Collections.Generic.List<TKey> deleteKeys = null;
				
				var ie = this._tank.Begin();
				var iend = this._tank.End();
				while( ie != iend) {
					try {
						bool rv = func( ie.Value.generation, ie.Value.lastTouchedTime, ie.Value.livedTime);
						if ( !rv) {
							if ( deleteKeys == null) {
								deleteKeys = new System.Collections.Generic.List<TKey>();
							}

							this._ReleaseValue( ie.Value.value);
							deleteKeys.Add( ie.Key);
						}

					} finally {
						ie.Next();
					}
				}
				if ( deleteKeys != null) {
					for (int i = 0; i < deleteKeys.Count; i++) {
						if ( this._tank.Remove( deleteKeys[i])) {
							clearCount++;
						}
					}
				}
			}
			return clearCount;
		}

		/// <summary>
		/// A forced sweep runs regardless of the interval and also strips immortality from each
		/// entry it walks.
		/// </summary>
		public int Sweep( bool force = false) {
			int clearCount = 0;
			if ( force || this._sweeper.Sweepable()) {
				clearCount = this._DoSweep( force);
			}
			return clearCount;
		}

	#endregion


	}

	/// <summary>
	/// Stores values as object in the base cache, with the default sweeper interval, the shared
	/// generation strategy and no releaser or collectable callback.
	/// </summary>
	public class DataCacheLit<TKey,TValue> : DataCache<TKey,object> {

		//// release delegate handler always come at first.
		public DataCacheLit() 
			:base( -1) {
		}

		public bool	Add( TKey key, TValue value) {
			return base.Add( key, value);
		}
		
		/// <summary>
		/// If the stored object cannot be cast to TValue, the exception is caught, value stays
		/// default, and true is still returned because the key was found.
		/// </summary>
		public bool TryGetValue( TKey key, out TValue value, bool sweep = true) {
			object valObj = null;
			value = default(TValue);

			var rv = base.TryGetValue( key, out valObj, sweep);
			if (rv) {
				try {
					value = (TValue)valObj;
				} catch ( System.Exception) {
				}
			}
			return rv;
		}
		
	}

}
