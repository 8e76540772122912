/*
 * Shows the manager's current battle pet: level, name colored by quality, battle value, reborn
 * stage, conversion rate, remaining time for limited pets, the material for the next reborn, and a
 * 3D model the player can rotate. Awake looks up every widget, saves some label texts as format
 * templates and subscribes to update and attribute signals. Start and later update signals all go
 * through UpdataUI, which also calls DisplayStuffUI and the shared base info panel. The reborn
 * button either sends a reborn request at once or, for breakthrough levels, first asks for
 * confirmation and lists the materials. Reborn signals are handled only while the panel is
 * enabled, and they play an effect bound to the model.
 */
using System;

using UnityEngine;

using Network.Messages;
using PelnoTra;
using PelroTo;
using Locale;

namespace MountAndPet
{
    /// <summary>
    /// 宠物
    /// </summary>
    public class MAndPInfoPanel : MonoBehaviour
    {
        // 3D模型
        private Transform m_model;

        private UILabel m_level;            // 等级
        private UILabel m_name;             // 名字
        private UILabel m_battleValue;      // 战力

        private UILabel m_reborn;           // 境界

        private UILabel m_convertDes;      // 属性转换率说明

        private UILabel m_restrictTime;     // 限时
        /// <summary>
        /// Prefix text read from the time label in Awake and placed in front of the formatted
        /// remaining time.
        /// </summary>
        private string m_restrictTimeStr = string.Empty;

        private UILabel m_stuffValue;       // 材料
        private UISprite m_stuffIcon;
        /// <summary>
        /// m_stuffNumberAll is how many of the material the bag holds, and m_stuffNumber is how
        /// many the next reborn needs; DisplayStuffUI refills both and OnButtonReborn compares
        /// them.
        /// </summary>
        private int m_stuffNumberAll;
        private int m_stuffNumber;
        private int m_stuffID;

        private Transform m_buttonReborn;   // 洗炼按钮
        // 洗炼/突破按钮
        private UILabel m_buttonRebornLabel;

        private Transform m_buttonRename;  // 改名按钮
        /// <summary>
        /// Taken from the battle value label's starting text and used as a string.Format pattern
        /// whose only argument is the battle value.
        /// </summary>
        private String m_battleString = string.Empty;

        private String m_rebornStr = string.Empty;

        private MAndPInfoBasePanel m_baseInfoPanel;

        /// <summary>
        /// Last pet shown; together with m_postID it decides whether UpdataUI must rebuild the
        /// model.
        /// </summary>
        private MAPNode m_data;
        private byte m_postReBorn;
        private UInt16 m_postID;

        /// <summary>
        /// 洗炼特效
        /// </summary>
        public static string RebornEffectPath = "eternal/ns_4";
        /// <summary>
        /// Holds the reborn effect bound to the model; it is stopped on disable and on destroy so
        /// it does not outlive the panel.
        /// </summary>
        private PelroTo.VFX.BindVFXContainer m_vfxCont
            = new PelroTo.VFX.BindVFXContainer();

        private PetSkinUI m_roleSkinUi;

        /// <summary>
        /// Refreshes every widget from info; a null info only clears m_data and leaves the widgets
        /// as they were.
        /// </summary>
        void UpdataUI(MAPNode info)
        {
            if (info != null)
            {
                // The level shown is the local player's level from persistent properties, not a
                // value stored on the pet.
                m_level.text = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level).ToString();
                m_name.text = info.Name;
                m_name.color = Goods.GoodsValue.GetColor(info.Quality);
                m_battleValue.text = string.Format(m_battleString, Singleton<MAndPManager>.Instance.GetCurBattleValue());
                m_reborn.text = GetRebornDes(info.reBorn);
                m_convertDes.text = string.Format(TextManager.GetText_S(TextDef.petConvertDes), UIData.GetAttributrInfo(2, info.ConvertRate,false));

                m_restrictTime.gameObject.SetActive(info.IsSpecial);
                if (info.IsSpecial)
                {
                    // Remaining time for a limited pet; a negative remainder for an expired pet is
                    // clamped to zero before formatting.
                    Int64 time = (Int64)(info.Time - GameTime.GetCurServeTime);
                    if (time < 0)
                    {
                        time = 0;
                    }
                    m_restrictTime.text = string.Format("{0}{1}", m_restrictTimeStr, GameTime.GetTimeDescrip((UInt64)time));
                }

                DisplayStuffUI(info);

                m_baseInfoPanel.UpdataUI(info, false);

                // 模型
                if (m_data == null || m_postID != info.ID)
                {
                    // The model is rebuilt only on the first call or when the pet ID changes, so
                    // updates to the same pet keep the existing model and its rotation; the old
                    // skin is destroyed before the new one is made.
                    if (m_roleSkinUi != null)
                        m_roleSkinUi.Destroy();

                    m_roleSkinUi = new PetSkinUI(info.ID);
                    if (m_roleSkinUi != null && m_roleSkinUi.root != null)
                    {
                        // Example: a UIModelScale of 0.5 gives a uniform scale of 55 on the model
                        // holder.
                        float scale = 110*info.UIModelScale;
                        m_model.localScale = scale * Vector3.one;
                        m_model.localRotation = Quaternion.Euler(0, -140, 0);
                        m_roleSkinUi.root.parent = m_model;
                        Common.UnityUtils.Reset(m_roleSkinUi.root);
                        m_roleSkinUi.Play("idle", WrapMode.Loop, true);
                    }
                    m_roleSkinUi.SetEnhanceLevel(LPersistentData.props.minEnhanceLevel);
                }
                // Runs on every update, so a change in reborn stage reaches the existing model
                // without a rebuild.
                m_roleSkinUi.SetEquipData(1, info.reBorn);
            }

            // Stored last so the model check above compares against the previous pet, not the new
            // one.
            m_data = info;
            if (info != null)
            {
                m_postReBorn = info.reBorn;
                m_postID = info.ID;
            }
        }

        /// <summary>
        /// Subscriptions made here are removed only in OnDestroy, so they stay active while the
        /// panel is hidden.
        /// </summary>
        void Awake()
        {
            // 订阅
            Game.Sig.MountAndPet.slot_OnUpdateOne += NoticeUpdateOne;
            Game.Sig.property.slot_AttributeChange_UInt64 += NoticeBattleValue;

            m_buttonRename = transform.Find("Info/ButtonName");
            m_model = transform.Find("Info/Preview/Role");
            m_level = transform.Find("Info/Level/Value").GetComponent<UILabel>();
            m_name = transform.Find("Info/ButtonName/Name").GetComponent<UILabel>();
            m_reborn = transform.Find("Info/reborn").GetComponent<UILabel>();
            m_convertDes = transform.Find("Info/ConvertDes").GetComponent<UILabel>();
            m_restrictTime = transform.Find("Info/TimeRestrict").GetComponent<UILabel>();
            m_battleValue = transform.Find("Info/BattleValue").GetComponent<UILabel>();
            // Label texts are read before anything writes to them because they serve as templates
            // later; this must run before the first UpdataUI call in Start.
            m_battleString = m_battleValue.text;

            m_restrictTimeStr = m_restrictTime.text;

            m_baseInfoPanel = transform.Find("MAndPInfoBasePanel").GetComponent<MAndPInfoBasePanel>();

            m_stuffValue = transform.Find("Info/Stuff/Value").GetComponent<UILabel>();
            m_stuffIcon = transform.Find("Info/Stuff/Icon").GetComponent<UISprite>();

            m_buttonReborn = transform.Find("Info/ButtonReborn");
            m_buttonRebornLabel = m_buttonReborn.Find("Name").GetComponent<UILabel>();

            m_rebornStr = m_buttonRebornLabel.text;

            UIEventListener.Get(m_buttonReborn.gameObject).onClick += OnButtonReborn;
            UIEventListener.Get(transform.Find("Info/Stuff").gameObject).onClick += OnButtonStuff;
            UIEventListener.Get(m_buttonRename.gameObject).onClick += OnButtonRename;

            // Assigned with = rather than +=, so it replaces any drag handler already on the
            // preview area.
            UIEventListener.Get(transform.Find("Info/Preview/Drag").gameObject).onDrag = OnDragWhirl;
        }

        void OnDestroy()
        {
            Game.Sig.MountAndPet.slot_OnUpdateOne -= NoticeUpdateOne;
            Game.Sig.property.slot_AttributeChange_UInt64 -= NoticeBattleValue;

            if (m_roleSkinUi != null)
                m_roleSkinUi.Destroy();
            if(m_vfxCont != null)
                m_vfxCont.StopAll();
        }

        void Start()
        {
            // Start runs after Awake, so every widget and template is ready when the first pet is
            // drawn.
            UpdataUI(Singleton<MAndPManager>.Instance.CurBattleInfo);
        }

        void OnEnable()
        {
            // Restarts the model's idle loop each time the panel is enabled, and recounts
            // materials because the bag may have changed while it was hidden.
            if (m_roleSkinUi != null && m_roleSkinUi.root != null){
                Animation anim = m_roleSkinUi.root.GetComponent<Animation>();
                if (anim != null)
                {
                    anim.wrapMode = WrapMode.Loop;
                    anim.Play("idle");
                    anim.cullingType = AnimationCullingType.BasedOnRenderers;
                }
            }

            if (m_data != null)
            {
                DisplayStuffUI(m_data);
            }

            // Reborn effects are subscribed only while enabled, so a reborn signal that arrives
            // while the panel is hidden plays no effect.
            Game.Sig.MountAndPet.slot_PetReborn += NoticeReborn;
        }

        void OnDisable()
        {
            Game.Sig.MountAndPet.slot_PetReborn -= NoticeReborn;

            if (m_vfxCont != null)
                m_vfxCont.StopAll();
        }

        void Update()
        {
            if (m_roleSkinUi != null)
            {
                m_roleSkinUi.Update();
            }
        }

        /// <summary>
        /// A horizontal drag turns the model about its Y axis: dragging right by 10 units rotates
        /// it by -10 degrees.
        /// </summary>
        private void OnDragWhirl(GameObject go, Vector2 m)
        {
            if (m_roleSkinUi != null && m_roleSkinUi.root != null)
                m_roleSkinUi.root.transform.Rotate(0, -m.x, 0);
        }

        /// <summary>
        /// Ignores updates for any pet other than the manager's current battle pet.
        /// </summary>
        void NoticeUpdateOne(MAPNode info)
        {
            if (Singleton<MAndPManager>.Instance.CurBattleInfo != null 
                && Singleton<MAndPManager>.Instance.CurBattleInfo.ID == info.ID)
            {
                UpdataUI(info);
            }
        }

        /// <summary>
        /// Only the pet force attribute of the local character changes the battle value text; other
        /// characters and attributes are ignored.
        /// </summary>
        void NoticeBattleValue(Character character, RolebaseAttribute type, UInt64 value)
        {
            if (character != null && character.IsLocal())
            {
                if (type == RolebaseAttribute.PriProp_PetForce)
                {
                    m_battleValue.text = string.Format(m_battleString, (UInt64)value);
                }
            }
        }

        /// <summary>
        /// Any running effect is stopped before a new one is bound and played on the model, so
        /// repeated reborns do not stack effects.
        /// </summary>
        void NoticeReborn(MAPNode info)
        {
            if (m_data != null && m_data.ID == info.ID)
            {
                if (m_vfxCont != null)
                    m_vfxCont.StopAll();

                m_vfxCont.Bind(m_model);
                m_vfxCont.Play(MAndPInfoPanel.RebornEffectPath, true, m_model, null, LayerUtils.UIRole, 1f, 0.6f, new Vector3(0f, -3f, 0f), true, false);
            }
        }

        //----------------------------------------------------------------------
        private void OnButtonRename(GameObject go)
        {
            if (Singleton<MAndPManager>.Instance.CurBattleInfo != null)
            {
                MAndPReNamePanel.Open(Singleton<MAndPManager>.Instance.CurBattleInfo);
            }
        }

        private void OnButtonStuff(GameObject go)
        {
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(m_stuffID, go);
        }

        /// <summary>
        /// The operation cooldown check must pass first. If the bag holds fewer materials than
        /// needed, the item jump panel opens. Otherwise the row for the next reborn level decides
        /// between a confirmation dialog for a breakthrough and sending the reborn request at once.
        /// </summary>
        private void OnButtonReborn(GameObject go)
        {
            if (!OperateCD.OpCdHandle(OPtype.OP_PetReborn))
                return;

            if (m_stuffNumberAll < m_stuffNumber)
            {
                ItemJumpPanel.ItemJump(m_stuffID, new Common.UIPanelName[]{Common.UIPanelName.MAndPPanel});
            }
            else
            {
                if (m_data != null)
                {
                    // Looks up the row for the next level; for example, a pet at reborn 4 reads
                    // row 5.
                    Database.PetFairyPoint data = Database.PetFairyPoint.Get(m_data.reBorn + 1);
                    if (data != null)
                    {
                        if (data.brkthrough == 1)
                        {
                            ButtonInformation button1 = new ButtonInformation();
                            button1.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                            button1.buttonFunc = ComfirmReborn;

                            ButtonInformation button2 = new ButtonInformation();
                            button2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                            button2.buttonFunc = null;

                            String items = string.Empty;
                            int i = 0;

                            // Each material entry has an item ID at index 0 and a count at index
                            // 1; entries with fewer than two values, or with unknown items, are
                            // skipped. Two entries counting 5 and 2 build " NameAX5 NameBX2".
                            for (; data.reborn_material != null && i < data.reborn_material.GetArrayCount(); i++)
                            {
                                Common.DataTable dataTable = data.reborn_material.GetTable(i);
                                if (dataTable != null && dataTable.GetArrayCount() >= 2)
                                {
                                    Database.Item item = Database.Item.Get(dataTable.GetInteger(0));
                                    if (item != null)
                                    {
                                        items = string.Format("{0} {1}X{2}", items, item.name, dataTable.GetInteger(1));
                                    }

                                }
                            }

                            String msg = string.Format(TextManager.GetText_S(TextDef.PetBreak_Tips_1), items);
                            // Confirm calls ComfirmReborn; cancel has no callback.
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg, button1, button2);
                        }
                        else
                        {
                            U2GS_RawPet message = new U2GS_RawPet();
                            message.m_petID = m_data.ID;
                            Network.Networker.Instance.SendMessage(message);
                        }

                    }
                }

            }
        }

        /// <summary>
        /// Checks every breakthrough material against the bag again before sending; the first
        /// material that falls short opens the item jump panel, and nothing is sent.
        /// </summary>
        private void ComfirmReborn()
        {
            if (m_data != null)
            {
                Database.PetFairyPoint data = Database.PetFairyPoint.Get(m_data.reBorn + 1);

                for (int i = 0; data.reborn_material != null && i < data.reborn_material.GetArrayCount(); i++)
                {
                    Common.DataTable dataTable = data.reborn_material.GetTable(i);
                    if (dataTable != null && dataTable.GetArrayCount() >= 2)
                    {
                        int itemID = dataTable.GetInteger(0);
                        int itemNum = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(itemID);
                        if (itemNum < dataTable.GetInteger(1))
                        {
                            ItemJumpPanel.ItemJump(itemID, new Common.UIPanelName[] { Common.UIPanelName.MAndPPanel });
                            return;
                        }

                    }
                }

                U2GS_RawPet message = new U2GS_RawPet();
                message.m_petID = m_data.ID;
                Network.Networker.Instance.SendMessage(message);
            }
        }

        /// <summary>
        /// The material fields are reset first, so a pet with no avatar data shows item 0 and count
        /// 0 rather than the previous pet's values.
        /// </summary>
        void DisplayStuffUI(MAPNode info)
        {
            m_stuffID = 0;
            m_stuffNumber = 0;
            m_stuffNumberAll = 0;

            Database.Pet petInfo = Database.Pet.Get((int)info.ID);

            if (petInfo != null && petInfo.avatar != null)
            {
                MAndPAttributePanel.GetStuffIDAndNumber(petInfo.avatar, info.reBorn, ref m_stuffNumber, ref m_stuffID, 1);
            }

            Database.Item itmeDB = Database.Item.Get(m_stuffID);

            UIResourPath.SetAllIcon(ResourceType.Item, m_stuffIcon, itmeDB == null ? string.Empty : itmeDB.iconPath.ToString());

            m_stuffNumberAll = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(m_stuffID);
            UILabelTool.SetMaterial(m_stuffValue, m_stuffID, m_stuffNumber);

            // The button is grayed and its collider disabled when the pet is not lit, has reached
            // the maximum reborn level, or is a limited pet; the material label then shows "-/-".
            bool isMax = !info.IsLight || info.reBorn >= Singleton<MAndPManager>.Instance.MaxRebornLevel || info.IsSpecial;

            if(isMax)
                m_stuffValue.text = "-/-";

            m_buttonReborn.GetComponent<UISprite>().color = !isMax ? Color.white : Color.gray;
            m_buttonReborn.GetComponent<BoxCollider>().enabled = !isMax;

            string rebornStr = m_rebornStr;
            // When the next level is a breakthrough, the button shows the breach text instead of
            // the label text saved in Awake.
            if (info.reBorn < Singleton<MAndPManager>.Instance.MaxRebornLevel)
            {
                Database.PetFairyPoint data = Database.PetFairyPoint.Get(info.reBorn + 1);
                if (data != null && data.brkthrough == 1)
                {
                    rebornStr = TextManager.GetText_S(TextDef.common_breach);
                }
            }
            m_buttonRebornLabel.text = rebornStr;
        }

        //----------------------------------------------------------------------
        public static String GetRebornDes(int reborn)
        {
            // Splits the reborn count into two numbers using the divisor from the petbreak_reborn
            // setting: with a divisor of 10, reborn 23 gives 2 and 3. Without the setting the
            // divisor stays 1, which gives reborn and 0.
            int rebornLevel = 1; // 暂时默认为1
            Database.GlobalSetup data = Database.GlobalSetup.Get("petbreak_reborn");
            if (data != null)
            {
                rebornLevel = data.setpara.Get<int>(0);
            }

            String des = string.Format(TextManager.GetText_S(TextDef.pet_rebornValue), reborn / rebornLevel, reborn % rebornLevel);
            return des;
        }

        public static void SetStartUpInfo(int start, Transform trans)
        {
            // start packs quality*11 + value. Each star is worth two value points, and on an odd
            // value the last star is half filled. Example: start 25 gives quality 2 and value 3,
            // so star becomes 2; star 0 is full, star 1 half filled and stars 2 to 4 are blank.
            // Backgrounds take the quality color at 75%.
            int quality = start / 11;//颜色
            int value = start % 11;//数字
            if (trans != null)
            {
                int star = value % 2 <= 0 ? value : value + 1;
                star /= 2;
                for (int i = 0; i < 5; i++)
                {
                    UISprite back = trans.Find(string.Format("back{0}", i)).GetComponent<UISprite>();
                    if (back != null)
                    {
                        back.color = Goods.GoodsValue.GetColor(quality) * 0.75f;
                    }
                    UISprite star_sprite = trans.Find(i.ToString()).GetComponent<UISprite>();
                    if (star_sprite != null)
                    {
                        if (i < star)
                        {
                            UIResourPath.SetAllSprite(ResourceType.Public, star_sprite, string.Format("SmallStar_{0}", quality));
                        }
                        else
                        {
                            star_sprite.spriteName = string.Empty;
                        }

                        star_sprite.fillAmount = (i == star - 1) && (value % 2 > 0) ? 0.5f : 1f;
                    }
                }
            }
        }
    }
}
