/*
 *¸¡¶¯ÑªÌõÃæ°å£º
 *åùÊÇÌõÁ÷Î»
 */
using UnityEngine;
using Common;
namespace HUD
{
    /// <summary>
    /// Holds the HUDPlayer returned by Common.UnityUtils.RequireComponent on this object, and calls
    /// EntryGens.InitCacheData when woken.
    /// </summary>
    public class TextFollowPanel : UIScene
    {
        public HUDPlayer m_JS;
        void Awake()
        {
            m_JS = Common.UnityUtils.RequireComponent<HUDPlayer>(gameObject);           
            EntryGens.InitCacheData();
        }
    }
}
