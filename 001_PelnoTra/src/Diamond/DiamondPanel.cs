/*
 * Shows the diamond panel. Open reuses an open instance or opens a new one, Awake wires the close
 * button, and Start loads the background texture asynchronously into the back texture widget. When
 * the panel is torn down it also closes any open DiamondSelectPanel, so the gem picker does not
 * outlive it.
 */
using UnityEngine;
using System;
using Common;
using Locale;
using Goods;
using UICommon;
using Network;
using Network.Messages;

namespace Diamond
{
    public class DiamondPanel : UIScene, Guide.GuideUtils.IFindItem
    {
        private string m_bgPath = "Textures/UI/diamond_BG";
        public static DiamondPanel Open()
        {
            var panel = Singleton<UIManager>.Instance.FindUISceneByType<DiamondPanel>();
            if (panel == null)
            {
                panel = Singleton<UIManager>.Instance.OpenScene<DiamondPanel>("UI/Panel/Diamond/DiamondPanel", true, true, true);
                return panel;
            }
            // Reactivates the existing instance instead of opening a second one.
            panel.gameObject.SetActive(true);
            return panel;
        }
        /// <summary>
        /// Guide lookup closes this panel if it is open and always returns null, so a guide never
        /// gets an item from it.
        /// </summary>
        public GameObject FindItem(int id, params string[] paras)
        {
            DiamondPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<DiamondPanel>();
            if (panel != null)
            {
                Singleton<UIManager>.Instance.CloseScene(panel, true);
            }
            return null;
        }
        void OnClose(GameObject go)
        {
            Singleton<UIManager>.Instance.CloseScene(this, true);
        }

        void Awake()
        {
            UIEventListener.Get(transform.Find("Anchor/Offset/ButtonClose").gameObject).onClick += OnClose;
        }

        protected override void OnPreDestroy()
        {
            DiamondSelectPanel diamondSelect = Singleton<UIManager>.Instance.FindUISceneByType<DiamondSelectPanel>();
            if (diamondSelect != null)
            {
                Singleton<UIManager>.Instance.CloseScene(diamondSelect, true);
            }
        }
        void Start()
        {
            base.Start();
            // The callback may run after the panel is gone, so it checks the texture list, the
            // object and its transform first. A texture that reaches the panel is added to
            // m_dynaUsedTextures; otherwise it is unloaded at once because nothing holds it.
            TextureLoader.AsyncLoadTexture(m_bgPath, delegate(UnityEngine.Object retObject)
            {
                Texture2D texture = retObject as Texture2D;
                if (texture != null)
                {
                    if (m_dynaUsedTextures != null && this != null && null != transform)
                    {
                        m_dynaUsedTextures.Add(texture);
                        Transform tex = transform.Find("Anchor/Offset/Back/texture");
                        if (tex != null)
                        {
                            UITexture uiTexture = tex.GetComponent<UITexture>();
                            if (uiTexture != null)
                            {
                                uiTexture.mainTexture = texture;
                                TextureLoader.ResizeUIByObj(uiTexture, retObject);
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref texture);
                    }
                }
            }
        );
        }
    }
}
