/*
 * Plays click-marker effects at world positions, keeping their ids in a five-slot ring so that at
 * most five markers made here stay alive.
 */
using UnityEngine;

using Common;

using PelroTo;

namespace PelnoTra.VFX 
{
    public static class MoveTouch
	{
        private const string VFX_TOUCH_YES = "scene/ef_dianji01";
        private const string VFX_TOUCH_NO = "scene/ef_dianji02";
        private const uint MAX_COUNT = 5;
		
		static uint[] m_clickEffectIds = new uint[MAX_COUNT];
		static uint m_curIndex = 0;
		
		public static void Play(Vector3 pos, bool yes = true, Quaternion? rot = null)
        {
			// The slot about to be reused is cleared first, so the sixth click removes the first
			// click's marker.
			VFXManager.Instance.Remove( m_clickEffectIds[ m_curIndex ] );
        	m_clickEffectIds[ m_curIndex ] = VFXManager.Instance.PlayAt(yes ? VFX_TOUCH_YES : VFX_TOUCH_NO, pos, LayerUtils.SceneObject);
			
			m_curIndex ++;
			if ( m_curIndex == MAX_COUNT )
				m_curIndex = 0;
        }
		
		public static void StopAll()
		{
			m_curIndex = 0;
			for ( uint i = 0 ; i < MAX_COUNT ; i ++ )
				VFXManager.Instance.Remove( m_clickEffectIds[ i ] );
		}
	}
}
