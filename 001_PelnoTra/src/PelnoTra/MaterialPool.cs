/*
 * Keeps reusable Material instances in last-in, first-out stacks keyed by string. Free stores a
 * material under a key and nulls the caller's reference. New pops the most recently freed material
 * for that key, or else calls the optional constructor. Clear destroys every pooled material and
 * empties the dictionary. Materials handed out by New are not tracked until they come back through
 * Free.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PelnoTra
{
	public class MaterialPool
	{
        /// <summary>
        /// Stack of free materials for one key; Pop takes from the end of the list.
        /// </summary>
        class MaterialCacheSet
		{
			public List<Material>		m_matList = new List<Material>();
			
			public Material Pop()
			{
				if (m_matList.Count > 0)
				{
					Material tmp = m_matList[m_matList.Count - 1];
					m_matList.RemoveAt(m_matList.Count - 1);
					return tmp;
				}
				return null;
			}
			
			public void Push(Material mat)
			{
				m_matList.Add(mat);
			}
			
			/// <summary>
			/// Destroys each non-null entry, returns how many were destroyed, and releases the
			/// list's spare capacity.
			/// </summary>
			public int Clear()
			{
				int dcnt = 0;
				
				if (m_matList.Count > 0)
				{
					for (int i = 0; i < m_matList.Count; i++)
					{
						if( m_matList[i]!=null )
						{
							UnityEngine.Object.Destroy( m_matList[i]);
							m_matList[i]=null;
							dcnt++;
						}
					}
					m_matList.Clear();
				}
				m_matList.TrimExcess();
				
				return dcnt;
			}
		}
		
		private Dictionary<string, MaterialCacheSet> m_dict = new Dictionary<string, MaterialCacheSet>();
		
		public MaterialPool()
		{
		}
		
		/// <summary>
		/// Returns false only for a null material. Duplicates are not checked, so freeing the same
		/// instance twice stores it twice.
		/// </summary>
		public bool Free(string key, ref Material mat)
		{
			if (mat == null)
			{
				return false;
			}
			
			MaterialCacheSet ms = null;
			
			if (!m_dict.TryGetValue(key, out ms))
			{
				ms = new MaterialCacheSet();
				m_dict.Add(key, ms);
			}
			
			ms.Push(mat);
			mat = null;
			
			return true;
		}
		
		public Material New(string key, System.Func<Material> ctor = null)
		{
			MaterialCacheSet ms = null;
			Material m = null;
			
			if (m_dict.TryGetValue(key, out ms))
			{
				m = ms.Pop();
				if (m != null)
				{
					return m;
				}
			}
			
			if (ctor != null)
			{
				m = ctor();
				// When the key is new and the constructor produced a material, an empty set is
				// registered for the key; the new material itself is not stored in it.
				if (m != null && null == ms )
				{
					ms = new MaterialCacheSet();
					m_dict.Add(key, ms);
				}
			}
			
			return m;
		}
		
		public void Clear()
		{
			if (m_dict.Count > 0)
			{
				int count = 0;
				foreach (var v in m_dict)
				{
					if (v.Value != null)
					{
						count += v.Value.Clear();
					}
				}
				m_dict.Clear();
			}
		}
		static public void PrintNum( int id )
		{
			UnityEngine.Object[] all = Resources.FindObjectsOfTypeAll (typeof(Material));
		}
	}
}
