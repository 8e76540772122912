// ********************************************************************
//	created:	2013/3/11
//	purpose:	坐骑和专享界面
// ********************************************************************

using System;
using UnityEngine;
using Common;
using Database;
using Locale;
using Network;
using Network.Messages;
using PelroTo;
using PelnoTra;

namespace MountAndPet
{
    /// <summary>
    /// Shows one pet: its name in quality colour, convert rate, reborn text, remaining time for a
    /// time-limited pet, a rotatable 3D model and the material needed for the next reborn.
    /// OnUpdatePet fills everything and calls DisplayStuffUI, which also decides whether the reborn
    /// button is usable; the button handlers read the cached m_data and stuff fields, and
    /// NoticeReborn plays an effect when the reborn signal arrives for the pet on show.
    /// </summary>
    public class MAndPSurfacePanel : UIScene
    {
        public MAndPSurfacePanel()
        {

        }

        private Transform m_model;
        private UILabel m_name;
        private UILabel m_convertDes;
        private UILabel m_reborn;
        private UILabel m_restrictTime;
        private string m_restrictTimeStr;
        private UILabel m_stuffValue;
        private UISprite m_stuffIcon;
        /// <summary>
        /// m_stuffNumberAll is the count of m_stuffID held in the bag and m_stuffNumber the count
        /// required; all three are zeroed and refilled by DisplayStuffUI and compared in
        /// OnButtonReborn.
        /// </summary>
        private int m_stuffNumberAll = 0;
        private int m_stuffNumber = 0;
        private int m_stuffID = 0;
        private Transform m_buttonReborn;
        private UILabel m_buttonRebornLabel;
        /// <summary>
        /// The button label's authored text, captured in Awake and restored whenever the next level
        /// is not a breakthrough.
        /// </summary>
        private string m_rebornStr = string.Empty;

        /// <summary>
        /// Labels are refreshed on every call, but the model is rebuilt only when no pet was shown
        /// before or the pet ID changed; otherwise the existing PetSkinUI is kept and only its
        /// equip data is updated. Awake must have run first, since the cached widgets are used
        /// without checks.
        /// </summary>
        public void OnUpdatePet(MAPNode info)
        {
            m_name.text = info.Name;
            m_name.color = Goods.GoodsValue.GetColor(info.Quality);
            m_convertDes.text = string.Format(TextManager.GetText_S(TextDef.MAndPPanel_ConvertDes), UIData.GetAttributrInfo((int)MAndPManager.PropsFormat.PERCENT, info.ConvertRate));

            // This label is optional: Awake assigns it only when a "reborn" child exists.
            if(m_reborn != null)
            {
                m_reborn.text = MAndPInfoPanel.GetRebornDes(info.reBorn);
            }

            m_restrictTime.gameObject.SetActive(info.IsSpecial);
            if (info.IsSpecial)
            {
                // A negative remainder is clamped to zero before the cast to ulong, so an expired
                // pet shows a zero time instead of a very large one.
                long tick = (long)(info.Time - GameTime.GetCurServeTime);
                if (tick < 0)
                {
                    tick = 0;
                }
                // m_restrictTimeStr is the label's authored text, used as a prefix to the time
                // description.
                m_restrictTime.text = string.Format("{0}{1}", m_restrictTimeStr, GameTime.GetTimeDescrip((ulong)tick));
            }

            DisplayStuffUI(info);

            // m_postID holds the ID shown last, so refreshing the same pet keeps its model and
            // current rotation.
            if (m_data == null || m_postID != info.ID)
            {
                if (m_roleSkinUi != null)
                {
                    m_roleSkinUi.Destroy();
                }
                m_roleSkinUi = new PetSkinUI(info.ID);
                if (m_roleSkinUi != null && m_roleSkinUi.root != null)
                {
                    // The model scale is 100 times the configured UI scale, e.g. UIModelScale 1.5
                    // gives a uniform scale of 150.
                    var tmpScale = 100f * info.UIModelScale;
                    m_model.localScale = tmpScale * Vector3.one;
                    m_model.localRotation = Quaternion.Euler(0, -140, 0);
                    m_roleSkinUi.root.parent = m_model;
                    UnityUtils.Reset(m_roleSkinUi.root);
                    m_roleSkinUi.Play("idle", WrapMode.Loop);
                }

                m_roleSkinUi.SetEnhanceLevel(LPersistentData.props.minEnhanceLevel);
            }
            // Runs on every update, so a new reborn level reaches the model without rebuilding it.
            m_roleSkinUi.SetEquipData(1, info.reBorn);

            // m_data is what OnEnable, the reborn and detail buttons and NoticeReborn work from.
            m_data = info;
            m_postReBorn = info.reBorn;
            m_postID = info.ID;
        }

        /// <summary>
        /// Caches widgets by fixed child paths; every path except "reborn" must exist or Find
        /// returns null and the next call fails. Click handlers are added here once per instance.
        /// </summary>
        void Awake()
        {
            m_model = transform.Find("Preview/Role");
            m_name = transform.Find("Name").GetComponent<UILabel>();
            m_convertDes = transform.Find("ConvertDes").GetComponent<UILabel>();
            m_restrictTime = transform.Find("TimeRestrict").GetComponent<UILabel>();
            // Read before OnUpdatePet overwrites the label, so the authored prefix is kept.
            m_restrictTimeStr = m_restrictTime.text;
            m_stuffValue = transform.Find("Stuff/Value").GetComponent<UILabel>();
            m_stuffIcon = transform.Find("Stuff/Icon").GetComponent<UISprite>();
            m_buttonReborn = transform.Find("ButtonReborn");
            m_buttonRebornLabel = m_buttonReborn.Find("Name").GetComponent<UILabel>();
            
            m_rebornStr = m_buttonRebornLabel.text;



            UIEventListener.Get(m_buttonReborn.gameObject).onClick += OnButtonReborn;

            UIEventListener.Get(transform.Find("Stuff").gameObject).onClick += OnButtonStuff;

            UIEventListener.Get(transform.Find("ButtonDetail").gameObject).onClick += OnButtonDetail;



            // Assigned with = rather than +=, so it replaces any drag handler already on that
            // object.
            UIEventListener.Get(transform.Find("Preview/Drag").gameObject).onDrag = OnDragWhirl;

            Transform reborn = this.transform.Find("reborn");

            if (reborn != null)
            {
                this.m_reborn = reborn.GetComponent<UILabel>();
            }
        }


        /// <summary>
        /// Releases the model and stops any reborn effect still playing when the panel is
        /// destroyed.
        /// </summary>
        protected override void OnPreDestroy()
        {
            if (m_roleSkinUi != null)
            {
                m_roleSkinUi.Destroy();
            }

            if (m_vfxCont != null)
            {
                m_vfxCont.StopAll();
            }
        }

        void Start()
        {
            base.Start();

            // The load completes later, possibly after the panel is gone; only while the panel and
            // m_dynaUsedTextures still exist is the texture recorded and put on the "Texture"
            // child, otherwise it is unloaded at once so it is not left loaded.
            TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak", (UnityEngine.Object retObject) =>
            {
                var tex = retObject as Texture2D;

                if (tex != null)
                {
                    if (m_dynaUsedTextures != null && this != null && transform != null)
                    {
                        m_dynaUsedTextures.Add(tex);

                        Transform child = transform.FindChild("Texture");

                        if (child != null)
                        {
                            UITexture texture = child.GetComponent<UITexture>();

                            if (texture != null)
                            {
                                texture.mainTexture = tex;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref tex);
                    }

                }
            });
        }

        /// <summary>
        /// On re-show, restarts the idle loop on the existing model and recomputes the material
        /// display from the bag, whose contents may have changed while hidden. The signal
        /// subscription made here is removed in OnDisable, keeping them paired.
        /// </summary>
        void OnEnable()
        {
            if (m_roleSkinUi != null && m_roleSkinUi.root != null)
            {
                var anim = m_roleSkinUi.root.GetComponent<Animation>();
                if (anim != null)
                {
                    anim.wrapMode = WrapMode.Loop;
                    anim.Play("idle");
                    // With BasedOnRenderers, Unity skips animating the model while none of its
                    // renderers is visible.
                    anim.cullingType = AnimationCullingType.BasedOnRenderers;
                }
            }

            if (m_data != null)
            {
                DisplayStuffUI(m_data);
            }

            Game.Sig.MountAndPet.slot_PetReborn += NoticeReborn;
        }

        void OnDisable()
        {
            Game.Sig.MountAndPet.slot_PetReborn -= NoticeReborn;

            if (m_vfxCont != null)
            {
                m_vfxCont.StopAll();
            }
        }

        /// <summary>
        /// PetSkinUI has no Update of its own, so the panel drives it each frame.
        /// </summary>
        void Update()
        {
            if (m_roleSkinUi != null)
            {
                m_roleSkinUi.Update();
            }
        }

        /// <summary>
        /// Horizontal drag only: the model turns about Y by the negated x delta, so a positive x
        /// drag turns it the negative way.
        /// </summary>
        void OnDragWhirl(GameObject go, Vector2 m)
        {
            if (m_roleSkinUi != null && m_roleSkinUi.root != null)
            {
                m_roleSkinUi.root.transform.Rotate(0, -m.x, 0);
            }
        }


        private void OnButtonStuff(GameObject go)
        {
            UICommon.BaseTips.Instance.TipsPanelShow(m_stuffID, go, true);
        }


        /// <summary>
        /// Throttled by the shared 1.5 second operation cooldown. With enough material, the
        /// PetFairyPoint row for the next reborn level decides the path: a breakthrough row asks
        /// for confirmation with a material list, any other row sends the request directly, and a
        /// missing row does nothing. Without enough material the item jump panel opens for the
        /// material.
        /// </summary>
        private void OnButtonReborn(GameObject go)
        {
            if (!OperateCD.OpCdHandle((int)OperateCD.OpCdType.SIMPLE_WORK, true, 1.5f))
                return;

            if (this.m_stuffNumberAll >= this.m_stuffNumber)
            {
                if (this.m_data != null)
                {

                    Database.PetFairyPoint petFairyPoint = Database.PetFairyPoint.Get(this.m_data.reBorn + 1);

                    if (petFairyPoint != null)
                    {
                        if (petFairyPoint.brkthrough == 1)
                        {
                            ButtonInformation comfirmInfo = new ButtonInformation();
                            comfirmInfo.buttonName = Locale.TextManager.Instance.GetTextConfirm();
                            comfirmInfo.buttonFunc = new EventDelegate.Callback(ComfirmReborn);
                            ButtonInformation cancelInfo = new ButtonInformation();
                            cancelInfo.buttonName = Locale.TextManager.Instance.GetTextCancel();
                            cancelInfo.buttonFunc = null;

                            string msg = string.Empty;

                            // Each material row holds an item ID and a count; rows with fewer than
                            // two entries or an unknown item are skipped, and the rest build a
                            // string such as " NameX2 NameX5".
                            for (int i = 0; petFairyPoint.reborn_material != null && i < petFairyPoint.reborn_material.GetArrayCount(); i++)
                            {
                                DataTable table = petFairyPoint.reborn_material.GetTable(i);
                                if (table != null && table.GetArrayCount() >= 2)
                                {
                                    Item item = Item.Get(table.GetInteger(0));
                                    if(item != null)
                                    {
                                        msg = string.Format("{0} {1}X{2}", msg, item.name, table.GetInteger(1));
                                    }
                                }
                            }
                            
                            string message = string.Format(TextManager.GetText_S(TextDef.MAndPPanel_EnhanceComfirm), msg);
                            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, message, comfirmInfo, cancelInfo);

                        }
                        else
                        {
                            U2GS_RawPet req = new U2GS_RawPet();
                            req.m_petID = this.m_data.ID;
                            Network.Networker.Instance.SendMessage(req);
                        }
                    }
                }
            }
            else
            {
                ItemJumpPanel.ItemJump(m_stuffID, new Common.UIPanelName[] { Common.UIPanelName.MAndPPanel });
            }
        }

        /// <summary>
        /// Called from the confirm dialog; rechecks every material row against the bag at that
        /// moment, opens the jump panel for the first item short and stops, and sends the reborn
        /// request only when all rows are covered.
        /// </summary>
        private void ComfirmReborn()
        {
            if (this.m_data != null)
            {
                Database.PetFairyPoint petFairyPoint = Database.PetFairyPoint.Get(this.m_data.reBorn + 1);

                for (int i = 0; petFairyPoint.reborn_material != null && i < petFairyPoint.reborn_material.GetArrayCount(); i++)
                {
                    DataTable table = petFairyPoint.reborn_material.GetTable(i);
                    if (table != null && table.GetArrayCount() >= 2)
                    {
                        int itemId = table.GetInteger(0);

                        int itemNum = Goods.BackpackInfoManager.Instance.GetItemCountInBag(itemId);
                        if (itemNum < table.GetInteger(1))
                        {
                            ItemJumpPanel.ItemJump(itemId, new Common.UIPanelName[] { Common.UIPanelName.MAndPPanel });
                            return;
                        }
                    }
                }

                U2GS_RawPet req = new U2GS_RawPet();
                req.m_petID = this.m_data.ID;
                Network.Networker.Instance.SendMessage(req);
            }
        }

        private void OnButtonDetail(GameObject go)
        {
            MAndPDetailPanel.Open(m_data);
        }
        // 展示信物信息
        private void DisplayStuffUI(MAPNode info)
        {
            m_stuffID = 0;
            m_stuffNumber = 0;
            m_stuffNumberAll = 0;

            Database.Pet petRow = Database.Pet.Get(info.ID);
            if (petRow != null && petRow.avatar != null)
            {
                MAndPAttributePanel.GetStuffIDAndNumber(petRow.avatar, info.reBorn, ref m_stuffNumber, ref m_stuffID, 1);
            }

            Item item = Item.Get(m_stuffID);
            UIResourPath.SetAllIcon(ResourceType.Item, m_stuffIcon, item == null ? string.Empty : item.iconPath.ToString());

            m_stuffNumberAll = Goods.BackpackInfoManager.Instance.GetItemCountInBag(m_stuffID);

            UILabelTool.SetMaterial(this.m_stuffValue, this.m_stuffID, m_stuffNumber);

            // 转生设置
            bool bGray = !info.IsLight || info.reBorn >= MAndPManager.Instance.MaxRebornLevel || info.IsSpecial;

            if (bGray)
            {
                m_stuffValue.text = "-/-";
            }

            // 转生btn 
            m_buttonReborn.GetComponent<UISprite>().color = bGray ? Color.gray : Color.white;
            // Disabling the collider is what blocks clicks; the gray colour is only visual.
            m_buttonReborn.GetComponent<BoxCollider>().enabled = !bGray;

            // The label switches to the breakthrough text only when a next level exists and its
            // row has brkthrough set to 1.
            string tex = m_rebornStr;
            if (info.reBorn < MAndPManager.Instance.MaxRebornLevel)
            {
                Database.PetFairyPoint pet = Database.PetFairyPoint.Get(info.reBorn + 1);
                if (pet != null && pet.brkthrough == 1)
                {
                    tex = TextManager.GetText_S(TextDef.MountPetUI4);//突破
                }
            }
            this.m_buttonRebornLabel.text = tex;
        }


        private MAPNode m_data;
        private PetSkinUI m_roleSkinUi;
        /// <summary>
        /// Created with the panel and not reassigned in this class; the reborn effect is played
        /// through it.
        /// </summary>
        private PelroTo.VFX.BindVFXContainer m_vfxCont = new PelroTo.VFX.BindVFXContainer();
        private byte m_postReBorn = 0;
        private ushort m_postID = 0;
        /// <summary>
        /// Ignores signals for other pets; for the pet on show it stops any effect already playing,
        /// binds the container to the model anchor and plays the reborn effect on the UI role
        /// layer, offset 3 units down.
        /// </summary>
        private void NoticeReborn(MAPNode info)
        {
            if (m_data != null && m_data.ID == info.ID)
            {
                if (m_vfxCont != null)
                {
                    m_vfxCont.StopAll();
                }
                m_vfxCont.Bind(m_model);
                m_vfxCont.Play(MAndPInfoPanel.RebornEffectPath, true, m_model, null, LayerUtils.UIRole, 1, 0.6f, new Vector3(0, -3f, 0));
            }
        }
    }
}
