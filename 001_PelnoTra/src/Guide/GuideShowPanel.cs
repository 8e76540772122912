/*
 * Shows an explanation panel with an NPC picture: Start hooks the close button, writes m_sysMsg
 * into the SystemStr label and starts an asynchronous load of the NPC texture, which is placed in
 * the NPCshow slot when it arrives. GuideManager fills m_sysMsg for ExplainMsg guides.
 */
using System;
using Common;
using UnityEngine;
using Locale;

namespace Guide
{
    /// <summary>
    /// NPC说文案界面
    /// </summary>
    public class GuideShowPanel : UIScene
    {
        private const string NpcPicPath = "Textures/Image_npc/NpcShow_16";

        /// <summary>
        /// Read once in Start; changes after that do not reach the label.
        /// </summary>
        public string m_sysMsg;
        private int m_panelLayer;
        private Transform m_npcImageSlot;


        public GuideShowPanel() { }

        // Use this for initialization
        void Start()
        {
            var tran = transform.FindChild("Offset");
            var btn1 = tran.FindChild("Btn").gameObject;
            UIEventListener.Get(btn1).onClick += delegate(GameObject go)
            {
                Singleton<Common.UIManager>.Instance.CloseScene(this, true);

            };
            // The panel's layer is saved so the NPC image created later renders on the same layer.
            m_panelLayer = gameObject.layer;
            var textTf = tran.transform.FindChild("SystemStr");
            UILabel textLb = textTf.GetComponent<UILabel>();
            textLb.text = m_sysMsg;

            m_npcImageSlot = tran.FindChild("NPCshow");
            AsyncLoadNpcImage();
        }

        private void AsyncLoadNpcImage()
        {
            GuideShowPanel tPanel = this;
            TextureLoader.AsyncLoadTexture(NpcPicPath,
                   delegate(UnityEngine.Object retObject)
                   {
                       Texture2D npcTexture = retObject as Texture2D;
                       // tPanel uses Unity's null comparison, which is true once the panel is
                       // destroyed; a texture arriving after that is unloaded instead of attached.
                       if (tPanel != null)
                       {
                           GameObject go=null;
                           // A failed load adds no image, but the load result is still recorded in
                           // m_dynaUsedTextures.
                           if (npcTexture != null)
                           {
                               go = new GameObject();
                               go.transform.parent = m_npcImageSlot;
                               go.layer = m_panelLayer;
                               go.transform.localScale = new Vector3(1, 1, 1);
                               go.transform.localPosition = Vector3.zero;
                               UITexture uiTexture = go.AddComponent<UITexture>();
                               if (uiTexture != null)
                               {
                                   // The UITexture takes the texture's own pixel size before
                                   // ResizeUIByObj adjusts it.
                                   uiTexture.mainTexture = npcTexture;
                                   uiTexture.width = npcTexture.width;
                                   uiTexture.height = npcTexture.height;
                                   uiTexture.depth = 1;
                                   TextureLoader.ResizeUIByObj(uiTexture, retObject);
                               }
                           }
                           m_dynaUsedTextures.Add(npcTexture);
                       }
                       else
                       {
                           TextureLoader.UnloadTexture(ref npcTexture);
                       }
                   }
                );
        }
        
    }
}
