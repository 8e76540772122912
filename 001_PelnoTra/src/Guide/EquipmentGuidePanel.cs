/*
 * Suggests better equipment one piece at a time. The static AddEquipInfo keeps at most one
 * candidate per equipment Type in equipInfos, accepting an item only when it beats the equipped
 * force and any earlier candidate, and refreshes the panel when that item becomes current. The
 * panel shows the current candidate. Closing it, putting it on, or letting 20 seconds pass clears
 * that slot, and ShowNextEquipInfo then moves to the lowest remaining slot, or moves the panel off
 * screen when none is left. Putting an item on sends MoveGoods from the equip bag to the dress
 * container, asking for confirmation first for unbound items at or above the prompt quality.
 */
using UnityEngine;
using Goods;
using PelnoTra;

namespace Guide
{
    public class EquipmentGuidePanel : UIScene
    {       
        /// <summary>
        /// Indexed by equipment Type, so Type must be 0–7; it is static, so candidates persist
        /// across panel instances.
        /// </summary>
        private static EquipInfo[] equipInfos = new EquipInfo[8];
        /// <summary>
        /// The candidate on screen and its database record; the shown code sets and clears them
        /// together.
        /// </summary>
        private static EquipInfo curEquipInfo = null;
        private static Database.Equipment curEquipDb = null;
        
        private GameObject m_equipPic;
        private GameObject m_itemObj;
        private const float OverTime = 20.0f;
        private UnityEngine.Transform m_Offset;

        private GameObject m_closeBtn;
        private GameObject m_putOnBtn;

        private UILabel m_lbAttack;
        private UILabel m_lbAttackStr;
        private UILabel m_lbDefense;
        private UILabel m_lbDefenseStr;
        private UILabel m_lbEquipName;
        private UILabel m_lbBtnStr;
        private Vector3 lastOffsetPos = Vector3.zero;
        /// <summary>
        /// Off-screen spot used to hide the panel when no candidates remain; RefreshEquipInfo
        /// restores lastOffsetPos.
        /// </summary>
        private Vector3 outPos = new Vector3(1000, 10000f, 0);

        /// <summary>
        /// Seconds the current candidate has been shown; once past OverTime, Update skips to the
        /// next.
        /// </summary>
        private float m_currTime = 0f;

        void Awake()
        {
            m_Offset = transform.FindChild("Anchor/Offest");
            lastOffsetPos = m_Offset.localPosition;
            m_equipPic = m_Offset.FindChild("EquipPic").gameObject;
            m_closeBtn = m_Offset.FindChild("CloseBtn").gameObject;
            m_putOnBtn = m_Offset.FindChild("PutOnBtn").gameObject;
            m_lbBtnStr = m_putOnBtn.transform.FindChild("Label").GetComponent<UILabel>();

            m_lbAttack = m_Offset.FindChild("Attack/Value").GetComponent<UILabel>();
            m_lbAttackStr = m_Offset.FindChild("Attack/Label").GetComponent<UILabel>();
            m_lbDefense = m_Offset.FindChild("Defense/Value").GetComponent<UILabel>();
            m_lbDefenseStr = m_Offset.FindChild("Defense/Label").GetComponent<UILabel>();
            m_lbEquipName = m_Offset.FindChild("EquipName").GetComponent<UILabel>();
            m_lbAttackStr.text = Common.StringUtils.CombineString(Locale.TextManager.GetText_S(Locale.TextDef.Common_Attack), ":");
            m_lbDefenseStr.text = Common.StringUtils.CombineString(Locale.TextManager.GetText_S(Locale.TextDef.Common_Defense), ":");

            UILabel btnName = m_putOnBtn.transform.Find("Label").GetComponent<UILabel>();
            btnName.text = Locale.TextManager.GetText_S(Locale.TextDef.Common_PutOn);
            m_lbBtnStr.text = Locale.TextManager.GetText_S(Locale.TextDef.Common_PutOn);

            UIEventListener.Get(m_closeBtn).onClick += ShowNextEquipInfo;
            UIEventListener.Get(m_putOnBtn).onClick += OnPutOnBtn;
        }

        void Update()
        {
            m_currTime += Time.deltaTime;
            if (m_currTime > OverTime)
            {
                ShowNextEquipInfo(null);
            }
        }

        /// <summary>
        /// Resets the timer and rebuilds the icon and coloured name; the previous icon is destroyed
        /// before ItemSet.SetEquip makes the new one.
        /// </summary>
        void RefreshEquipInfo()
        {
            m_Offset.localPosition = lastOffsetPos;
            if (curEquipInfo != null && curEquipDb != null)
            {
                m_currTime = 0f;
                if (m_itemObj != null)
                {
                    DestroyImmediate(m_itemObj);
                }

                var color = GoodsValue.GetColor(curEquipInfo.m_quality);
                m_lbEquipName.text = curEquipDb.Name;
                m_lbEquipName.color = color;
                m_itemObj = ItemSet.SetEquip(m_equipPic, curEquipInfo, false, false);
            }
        }

        void ShowNextEquipInfo(GameObject go)
        {
            // Drops the candidate just shown; the scan then takes the lowest-index slot whose item
            // still has a database record, clearing slots whose record is gone.
            if (curEquipDb != null)
                equipInfos[curEquipDb.Type] = null;

            bool isAllNull = true;
            for (int i = 0; i < equipInfos.Length; i++)
            {
                if (equipInfos[i] != null)
                {
                    var equipDb = Database.Equipment.Get((int)equipInfos[i].m_id);
                    if (equipDb != null)
                    {
                        curEquipInfo = equipInfos[i];
                        curEquipDb = equipDb;
                        isAllNull = false;
                        RefreshEquipInfo();
                        break;
                    }
                    else
                    {
                        equipInfos[i] = null;
                    }
                }
            }
            if (isAllNull)
            {
                curEquipInfo = null;
                curEquipDb = null;
                m_Offset.localPosition = outPos;
            }
        }

        /// <summary>
        /// Earliest Time.time at which another put-on is accepted; set 0.5 s after each send.
        /// </summary>
        static float lastDressTime = 0;

        void OnPutOnBtn(GameObject go)
        {
            // E.g. a send at 10.0 s sets this to 10.5, so any click before then only shows a
            // prompt.
            if (lastDressTime > Time.time)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.Common_PutOnEquip0), null, null);
                return;
            }
            if (curEquipInfo == null || curEquipDb == null)
                return;
            Singleton<BackpackInfoManager>.Instance.DelGoodsPromptByUid(ContainerType.Item_Location_Equip_Bag, curEquipInfo.m_uid);
            var myGoodsInfo = Singleton<BackpackInfoManager>.Instance.GetGoodsByUID(ContainerType.Item_Location_Equip_Bag, curEquipInfo.m_uid);
            
            if (myGoodsInfo != null)
            {
                Scene scene = WorldState.activeScene as Scene;
                // A local player with awakenId above 0 gets a message instead, and the next
                // candidate is offered.
                if (scene != null && scene.GetLocalPlayer() != null && scene.GetLocalPlayer().awakenId > 0)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.Common_EquipMessage), null, null);
                    ShowNextEquipInfo(null);
                    return;
                }
                // Checks curEquipInfo again because this may run later from a dialog button, after
                // the current candidate has changed.
                var act = new System.Action(() =>
                {
                    if (curEquipInfo != null)
                    {
                        Network.Messages.MoveGoods mg = new Network.Messages.MoveGoods();
                        mg.m_itemUID = curEquipInfo.m_uid;
                        mg.m_source = (int)Goods.ContainerType.Item_Location_Equip_Bag;
                        mg.m_target = (int)Goods.ContainerType.Item_Location_Dress;
                        Network.Networker.Instance.SendMessage(mg);
                    }
                    lastDressTime = Time.time + 0.5f;
                    ShowNextEquipInfo(null);
                });
                // Unbound items at or above GetEquipPromptQuality need confirmation: the first
                // button (Common_ThinkOver text) sends the move, and the cancel button skips to
                // the next candidate.
                if (!curEquipInfo.isBind && curEquipInfo.m_quality >= GoodsValue.GetEquipPromptQuality)
                {
                    var operation1 = new ButtonInformation();
                    var operation2 = new ButtonInformation();
                    operation1.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.Common_ThinkOver);
                    operation1.buttonFunc = () =>
                    {
                        act();
                    };
                    operation2.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                    operation2.buttonFunc = () =>
                    {
                        ShowNextEquipInfo(null);
                    };

                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.Common_ConfirmPutonEquip), GoodsValue.GetRGBColor(curEquipInfo.m_quality), myGoodsInfo!= null ? curEquipDb.Name : "XXX"), operation1, operation2);
                }
                else
                {
                    act();
                }                
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.Common_BageNoEquip), null, null);
                ShowNextEquipInfo(null);
            }
        }
              
        /// <summary>
        /// Rejects the item if its record is missing, if suitLv is positive and differs from
        /// EquipLevel, if its force doesn't exceed the equipped force for its Type, if
        /// ItemCheck.CheckEquip fails, or if the stored candidate of that Type has equal or higher
        /// force. E.g. equipped 100 and stored 120: 115 is rejected, 130 replaces it.
        /// </summary>
        public static void AddEquipInfo(EquipInfo equip, int suitLv = 0)
        {
            if (equip != null)
            {
                var equipDb = Database.Equipment.Get((int)equip.m_id);

                if (equipDb == null)
                    return;

                if (suitLv > 0 && equipDb.EquipLevel != suitLv)
                    return;

                if (equip.equipForce <= BackpackInfoManager.equipForce[equipDb.Type])
                    return;

                if (!ItemCheck.CheckEquip(equipDb.EquipLevel, equipDb.Class))
                    return;
                var originalEquipInfo = equipInfos[equipDb.Type];
                if (originalEquipInfo != null && equip.equipForce <= originalEquipInfo.equipForce)
                    return;

                equipInfos[equipDb.Type] = equip;
                // It becomes the shown candidate when nothing is shown or it replaces the shown
                // slot; otherwise it waits in equipInfos.
                if (curEquipInfo == null
                    || curEquipDb == null
                    || curEquipDb.Type == equipDb.Type)
                {
                    curEquipInfo = equip;
                    curEquipDb = equipDb;
                    Game.GlobalUI.sharedInstance.Get<EquipmentGuidePanel>(Game.GlobalUI.GroupId.Default,0).RefreshEquipInfo();
    
                }

            }
        }
    }
}
