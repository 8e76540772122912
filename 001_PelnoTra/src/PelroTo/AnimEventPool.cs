/*
 * Keeps a fixed supply of reusable AnimEvent records: 200 are built up front. Create hands one out
 * and records it by GUID in m_allocatedPool, and Destroy moves it back to the free list and clears
 * its fields.
 */
using System;
using System.Collections.Generic;

namespace PelroTo
{
	#region Member
	/// <summary>
	/// Pooled payload for one queued animation event. The dispatcher sets id plus either intValue
	/// or stringValue.
	/// </summary>
	class AnimEvent : IDisposable
	{
		internal int			guid			= 0;
		
		public AnimEventId		id				= AnimEventId.Undefine;
		
		public int				intValue		= 0;
		
		public float			floatValue		= 0.0f;
		
		public string			stringValue		= string.Empty;
		
		internal AnimEvent(int guid)
		{
			this.guid = guid;
		}
		
		/// <summary>
		/// Gets the GUID.
		/// </summary>
		/// <value>The GUID.</value>
		public int GUID
		{
			get { return this.guid; }
		}
		
		public void Dispose()
		{
			Reset();
		}
		
		public void Reset()
		{
			guid			= 0;
			
			id				= AnimEventId.Undefine;
			
			intValue		= 0;
			
			floatValue		= 0.0f;
			
			stringValue		= string.Empty;
		}
	}
	#endregion
	
	internal static class AnimEventPool
	{
		#region Member
		private static List<AnimEvent> m_pool				= new List<AnimEvent>();
		private static Dictionary<int, AnimEvent> m_allocatedPool = new Dictionary<int, AnimEvent>();

		/// <summary>
		/// 最大的保留池大小
		/// </summary>
		private static int MaxPoolSize						= 200;
		
		private static int GUIDGen							= 0;
		#endregion
		
		static AnimEventPool()
		{
			Reset();
		}
		
		#region Public
		/// <summary>
		/// Returns null once the free list is empty, because no new events are constructed after
		/// Reset.
		/// </summary>
		public static AnimEvent Create()
		{
			AnimEvent e = null;
			
			if (m_pool.Count > 0)
			{
				e = m_pool[m_pool.Count - 1];
				e.guid = GUIDGen++;
				m_pool.RemoveAt(m_pool.Count - 1);
				m_allocatedPool.Add(e.GUID, e);
			}
			
			return e;
		}
		
		public static bool Destroy(AnimEvent e)
		{
			// Only events that are currently handed out are accepted, so destroying the same event
			// twice returns false the second time.
			if (!m_allocatedPool.ContainsKey(e.GUID))
			{
				return false;
			}
			
			m_pool.Add(e);
			m_allocatedPool.Remove(e.GUID);
			
			// Reset zeroes guid, which is why the entry is removed by its old key before this
			// call.
			e.Dispose();
			
			return true;
		}
		#endregion
		
		#region Private
		private static void Reset()
		{
			GUIDGen = 0;
			
			m_pool.Clear();
			m_allocatedPool.Clear();
			m_pool.Capacity = MaxPoolSize;
			
			for (int i = 0; i < MaxPoolSize; ++i)
			{
				AnimEvent e = new AnimEvent(++GUIDGen);
				m_pool.Add(e);
			}
		}
		#endregion
	}
}
