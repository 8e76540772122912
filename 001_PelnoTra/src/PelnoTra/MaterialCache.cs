/*
 * Keeps materials in named groups and destroys them on request or when its component is destroyed.
 * Add and Remove only change group membership. ClearGroup and Clear destroy the Material objects,
 * and only Clear also empties the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelnoTra
{
	public class MaterialCache : MonoBehaviour 
	{
		private Dictionary<string, List<Material>> m_materials = new Dictionary<string, List<Material>>();

		void OnDestroy(){
			Clear ();
		}

		private List<Material> Get(string groupName){
			List<Material> list = null;
			m_materials.TryGetValue (groupName, out list);
			return list;
		}

		/// <summary>
		/// Destroys each non-null material in the group but keeps the list and its dictionary
		/// entry; an unknown name does nothing.
		/// </summary>
		public void ClearGroup(string groupName){
			List<Material> list = Get(groupName);
			if (list != null) {
				for (int i=0; i<list.Count; ++i) {
					if (list[i] != null) {
						UnityEngine.Object.Destroy(list[i]);
					}
				}
			}
		}
		
		public void ClearGroup(List<Material> list){
			for (int i=0; i<list.Count; ++i) {
				if (list[i] != null) {
					UnityEngine.Object.Destroy(list[i]);
				}
			}
		}
		
		public void Clear(){
			foreach (KeyValuePair<string, List<Material>> r in m_materials) {
				List<Material> list = r.Value;
				for (int i=0; i<list.Count; ++i) {
					if (list[i] != null) {
						UnityEngine.Object.Destroy(list[i]);
					}
				}
			}
			m_materials.Clear ();
		}

		/// <summary>
		/// With a group name, only that group is searched. With a null or empty name the material
		/// is removed from every group, and true means at least one list held it. Nothing is
		/// destroyed.
		/// </summary>
		public bool Remove(Material mat, string groupName = null){
			if (mat == null || m_materials == null) {
				return false;
			}
			
			if (!string.IsNullOrEmpty(groupName)) {
				List<Material> list = Get(groupName);
				return list != null && list.Remove(mat);
			}

			int count = 0;
			foreach (KeyValuePair<string, List<Material>> r in m_materials) {
				List<Material> mats = r.Value;
				if (mats.Remove(mat)){
					count += 1;
				}
			}
			return (count > 0);
		}

		public bool Add(string groupName, Material mat){
			if (mat == null || string.IsNullOrEmpty(groupName)) {
				return false;
			}
			
			List<Material> list = Get (groupName);
			if (list == null) {
				list = new List<Material>();
				list.Add(mat);
				m_materials.Add (groupName, list);
				return true;
			}
			// A material already in the group is moved to the end instead of being added twice.
			int insert = list.IndexOf(mat);
			if (insert != -1) {
				list.RemoveAt(insert);
			}
			list.Add(mat);
			
			return true;
		}
	}
}
