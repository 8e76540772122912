// ********************************************************************
//	created:	2013/3/11
//	purpose:	坐骑和专享升星界面
// ********************************************************************

using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Database;
using Locale;
using Network;
using Network.Messages;

namespace MountAndPet
{
    /// <summary>
    /// Popup previewing a star-up: two heads with star rows for the current and previous step, the
    /// skill unlocked by the step and the rows of changed attributes. Open stores the pet and
    /// unlock skill and then fills each section; OnUp sends the star-up request directly or through
    /// a confirm dialog listing materials.
    /// </summary>
    public class MAndPUpStarPanel : UIScene
    {

        public MAndPUpStarPanel()
        {

        }

        /// <summary>
        /// Reuses an existing instance by reactivating it, otherwise opens the prefab. m_data and
        /// m_unlockSkill are set before the three display calls because each of them reads those
        /// fields.
        /// </summary>
        public static MAndPUpStarPanel Open(MAPNode info, int unlockSkill)
        {
            MAndPUpStarPanel panel = UIManager.Instance.FindUISceneByType<MAndPUpStarPanel>();

            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<MAndPUpStarPanel>("UI/Panel/MountAndPet/MAndPUpStarPanel");
            }
            else
            {
                panel.gameObject.SetActive(true);
            }

            panel.m_data = info;
            panel.m_unlockSkill = unlockSkill;

            panel.DisplayHead();
            panel.DisplaySkill();
            panel.DisplayAttribute();
            return panel;
        }

        public MAPNode m_data = null;
        private int m_unlockSkill = 0;
        private Transform m_list;
        private Transform m_node;

        /// <summary>
        /// Y of the template row "0"; attribute rows are stacked downward from it.
        /// </summary>
        private float m_firstNodeY = 0;

        private Dictionary<int, UISprite> m_petOrgin = new Dictionary<int, UISprite>();
        private Dictionary<int, UISprite> m_petOptimed = new Dictionary<int, UISprite>();

        private UISprite m_back;

        void Awake()
        {
            UIEventListener.Get(this.transform.Find("Anchor/Offset/ButtonUp").gameObject).onClick += OnUp;
            UIEventListener.Get(this.transform.Find("Anchor/Offset/ButtonClose").gameObject).onClick += OnClose;

            m_list = this.transform.Find("Anchor/Offset/List");
            m_node = this.transform.Find("Anchor/Offset/List/0");
            // Read before any row is placed, so the template's authored position stays the
            // reference.
            m_firstNodeY = m_node.localPosition.y;

            m_back = transform.Find("Anchor/Offset/Static/BackGround").GetComponent<UISprite>();

            // Hidden here; DisplaySkill decides whether it is shown.
            transform.Find("Anchor/Offset/Skill/NoSkillTip").gameObject.SetActive(false);
            // A click anywhere on the panel reaches OnScreenClose, which closes only if the touch
            // falls outside the background.
            UIEventListener.Get(gameObject).onClick = OnScreenClose;
            m_buttonUpdateLabel = transform.Find("Anchor/Offset/ButtonUp/Name").GetComponent<UILabel>();

            m_updateStr = m_buttonUpdateLabel.text;
        }

        /// <summary>
        /// Destroys the cloned attribute rows from the last child down to index 1, leaving the
        /// child at index 0.
        /// </summary>
        protected override void OnPreDestroy()
        {
            for (int i = m_list.childCount - 1; i > 0; --i)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }
        }

        private void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this);
        }
        /// <summary>
        /// Takes the touch offset from the background's screen position, converts it to UI units
        /// with the pixel size adjustment and closes when it exceeds half the width or height; e.g.
        /// with width 600, an offset x of 350 gives 700 &gt; 600 and the panel closes.
        /// </summary>
        private void OnScreenClose(GameObject go)
        {
            Vector3 pos = UICamera.currentTouch.pos;
            pos -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(m_back.transform.position);

            pos *= UIRoot.GetPixelSizeAdjustment(gameObject);

            if (Math.Abs(pos.x) * 2 > m_back.width || Math.Abs(pos.y) * 2 > m_back.height)
            {
                UIManager.Instance.CloseScene(this);
            }
        }

        //刷新界面
        private UILabel m_buttonUpdateLabel = null;
        private string m_updateStr = string.Empty;

        /// <summary>
        /// Throttled by the shared 1.5 second cooldown. At the max star level the panel is closed.
        /// The next star's PetFairyPoint row decides the path: order 1 asks for confirmation with a
        /// material list, any other row sends the star-up request at once, and no row does nothing.
        /// </summary>
        private void OnUp(GameObject go)
        {
            if (!OperateCD.OpCdHandle((int)OperateCD.OpCdType.SIMPLE_WORK, true, 1.5f))
                return;

            if (m_data.Star >= MAndPManager.Instance.MaxStarLevel)
            {
                OnClose(null);
            }
            // Rows are looked up by the next star, e.g. Star 3 reads row 4.
            Database.PetFairyPoint petFairyPoint = Database.PetFairyPoint.Get(m_data.Star + 1);
            if (petFairyPoint != null)
            {
                if (petFairyPoint.order == 1)
                {
                    ButtonInformation comfirmInfo = new ButtonInformation();
                    comfirmInfo.buttonName = Locale.TextManager.Instance.GetTextConfirm();
                    comfirmInfo.buttonFunc = new EventDelegate.Callback(ComfirmStarUp);
                    ButtonInformation cancelInfo = new ButtonInformation();
                    cancelInfo.buttonName = Locale.TextManager.Instance.GetTextCancel();
                    cancelInfo.buttonFunc = null;

                    string msg = string.Empty;

                    // Same format as the reborn dialog: each row with an item ID and count that
                    // resolves to an item adds " NameXcount".
                    for (int i = 0; petFairyPoint.enhance_material != null && i < petFairyPoint.enhance_material.GetArrayCount(); i++)
                                    {
                                        DataTable table = petFairyPoint.enhance_material.GetTable(i);
                                        if (table != null && table.GetArrayCount() >= 2)
                                        {
                                            Item item = Item.Get(table.GetInteger(0));
                                            if (item != null)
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
                    U2GS_UpStartPet req = new U2GS_UpStartPet();
                    req.m_petID = m_data.ID;
                    Network.Networker.Instance.SendMessage(req);
                }
            }
        }

        /// <summary>
        /// Called from the confirm dialog; the first enhance material the bag lacks opens its jump
        /// panel and stops, otherwise the star-up request is sent.
        /// </summary>
        private void ComfirmStarUp()
        {
            if (this.m_data != null)
            {
                Database.PetFairyPoint petFairyPoint = Database.PetFairyPoint.Get(this.m_data.Star + 1);

                for (int i = 0; petFairyPoint.enhance_material != null && i < petFairyPoint.enhance_material.GetArrayCount(); i++)
                {
                    DataTable table = petFairyPoint.enhance_material.GetTable(i);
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

                U2GS_UpStartPet req = new U2GS_UpStartPet();
                req.m_petID = this.m_data.ID;
                Network.Networker.Instance.SendMessage(req);
            }
        }

        /// <summary>
        /// Both heads show the same pet; the left star row is set for Star - 1 and the right for
        /// Star, e.g. Star 4 shows 3 and 4. The button shows the breakthrough text only when the
        /// next star's row has order 1.
        /// </summary>
        public void DisplayHead()
        {
            Transform tOrg = this.transform.Find("Anchor/Offset/Head/0");
            Transform tOpt = this.transform.Find("Anchor/Offset/Head/1");

            DisplayPet(m_data, tOrg, m_petOrgin);
            DisplayPet(m_data, tOpt, m_petOptimed);

            MAndPInfoPanel.SetStartUpInfo(m_data.Star - 1, tOrg.Find("Star"));
            MAndPInfoPanel.SetStartUpInfo(m_data.Star, tOpt.Find("Star"));
            Database.PetFairyPoint petFairyPoint = Database.PetFairyPoint.Get(m_data.Star + 1);
            m_buttonUpdateLabel.text = petFairyPoint == null || petFairyPoint.order != 1 ? m_updateStr : TextManager.GetText_S(TextDef.MountPetUI4);//突破
        }

        /// <summary>
        /// The quality frame sprite name is "Gridbak_" plus the quality, e.g. quality 3 gives
        /// "Gridbak_3"; the icon is set only when a Pet row exists for the ID.
        /// </summary>
        private void DisplayPet(MAPNode info, Transform node, Dictionary<int, UISprite> pics)
        {
            // 品质背景
            node.Find("Item/Quality").GetComponent<UISprite>().spriteName = "Gridbak_" + info.Quality;

            Pet petlv = Pet.Get(info.ID);
            if (petlv != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, node.Find("Item/Icon").GetComponent<UISprite>(), info.Icon.ToString());
            }
        }

        // 展示技能信息
        public void DisplaySkill()
        {
            Transform root = this.transform.Find("Anchor/Offset/Skill");
            // 查找解锁的技能
            Network.Messages.PetSkillBaseInfo info = null;
            // Linear search for the skill whose ID matches m_unlockSkill; the first match wins.
            for (int i = 0; m_data.SkillList != null && i < m_data.SkillList.Count; ++i)
            {
                if (m_data.SkillList[i].m_petSkillId == m_unlockSkill)
                {
                    info = m_data.SkillList[i];
                    break;
                }
            }

            root.Find("Go").gameObject.SetActive(info != null);
            // 没有可解锁的就提示
            root.Find("NoSkillTip").gameObject.SetActive(info == null && m_data != null && m_data.Star < 10);

            if (info == null)
            {
                return;
            }
            // QualityName is indexed by the pet's quality value.
            root.Find("Go/IconBack").GetComponent<UISprite>().spriteName = MAndPManager.Instance.QualityName[(int)m_data.Quality];
            // 解锁技能数据
            Database.Skill row = Database.Skill.Get((int)info.m_petSkillId);
            if (row != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Skill, root.Find("Go/Icon").GetComponent<UISprite>(), row.SkillIcon.ToString());
                root.Find("Go/Name").GetComponent<UILabel>().text = row.SkillName;
                // A SkillInfo of "0" is treated as an empty description before the skill data and
                // level are substituted.
                root.Find("Go/Des").GetComponent<UILabel>().text = SkillPanelLogic.NewReplaceString(row.SkillInfo == "0" ? string.Empty : row.SkillInfo, row.SkillData, info.m_petSkillLv, 0);
            }
        }

        // 展示属性信息
        public void DisplayAttribute()
        {
            // Attributes are computed at Star - 1 and at Star with the same ID, quality and
            // reborn, giving the before and after values of the step.
            List<PropsDefine> propsDefine = new List<PropsDefine>();
            List<PropsDefine> propsDefineNext = new List<PropsDefine>();

            MAndPManager.Instance.CalcBaseProps(propsDefine, m_data.ID, m_data.Quality, (byte)(m_data.Star - 1), m_data.reBorn);

            MAndPManager.Instance.CalcBaseProps(propsDefineNext, m_data.ID, m_data.Quality, (byte)m_data.Star, m_data.reBorn);

            // 基础属性
            int index = 0;
            // The template is hidden first; when at least one row is shown, Find("0") returns the
            // template and reactivates it as the first row.
            m_node.gameObject.SetActive(false);

            BoxCollider collider = m_node.GetComponent<BoxCollider>();

            for (int i = 0; i < propsDefine.Count; ++i)
            {
                PropsDefine tmp = propsDefine[i];
                BattlePropInfo prop = BattlePropInfo.Get(tmp.key);
                if (prop == null || tmp.value <= 0)
                {
                    continue;
                }
                // Only key 18 and keys 30 to 33 are listed; others are skipped even with a
                // positive value.
                if ((tmp.key < 30 || tmp.key > 33) && tmp.key != 18)
                {
                    continue;
                }

                // Rows are found by name and cloned from the template only when missing, so
                // repeated calls reuse rows created earlier.
                Transform t = m_list.Find(index.ToString());
                if (t == null)
                {
                    GameObject go = GameObject.Instantiate(m_node.gameObject) as GameObject;
                    t = go.transform;
                    t.name = index.ToString();
                    t.parent = m_list;
                    t.localScale = Vector3.one;

                }
                // Each shown row sits one collider height below the previous, e.g. height 40 puts
                // index 2 at 80 below the first.
                t.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - collider.size.y * index, 0);
                t.gameObject.SetActive(true);
                UILabel labelFrom = t.Find("From").GetComponent<UILabel>();
                UILabel labelTo = t.Find("To").GetComponent<UILabel>();
                UILabel labelAdd = t.Find("Add").GetComponent<UILabel>();
                // The after value is read at the same index i, which relies on both CalcBaseProps
                // lists being in the same key order.
                int AfterEnhanceValue = (int)propsDefineNext[i].value; // 强化后的属性值
                t.Find("Label").GetComponent<UILabel>().text = tmp.key == 18 ? TextManager.GetText_S(TextDef.MAndPPanel_FairyPoint_5) : prop.desc;//仙劫值
                labelFrom.text = UIData.GetAttributrInfo((int)MAndPManager.PropsFormat.NORMAL, (int)tmp.value);
                labelTo.text = UIData.GetAttributrInfo((int)MAndPManager.PropsFormat.NORMAL, AfterEnhanceValue);
                // The change is after minus before, e.g. 120 to 150 shows "+30".
                labelAdd.text = "+" + UIData.GetAttributrInfo((int)MAndPManager.PropsFormat.NORMAL, (AfterEnhanceValue - (int)tmp.value));
                index++;
            }
        }
    }
}
