/*
 * Shows the reward tiers for one weekday's recharge event and keeps them in step with the player's
 * recharge total and claimed tiers. Awake loads an item-effect prefab, wires the recharge button
 * and builds the tiers from WelfareManager. SetRechargeInfo rebuilds all tiers when the weekday
 * changes, and otherwise only refreshes progress labels and button states. Each tier row is cloned
 * from a hidden "Clone" template and tracked by a RechargeDayInfo, whose state chooses among three
 * buttons: NotGet (not enough recharged), CanGet (claimable) or Geted (claimed). A claim sends the
 * tier ID to the server, and the new totals are expected to come back through SetRechargeInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Network;
using Network.Messages;
using Common;
using Database;
using Locale;

namespace Welfare
{
    public class RechargeDay : MonoBehaviour
    {
        /// <summary>
        /// Holds one tier row's ID and required diamonds, and looks up its child objects lazily so
        /// each lookup happens only once.
        /// </summary>
        class RechargeDayInfo
        {
            public int id;
            public int diamond;

            public GameObject parentObj;
            private Transform m_leftTrs;
            private GameObject m_getedBtn;
            private GameObject m_cangetBtn;
            private GameObject m_cannotgetBtn;
            private UILabel m_leftInfoLab;
            /// <summary>
            /// Starts as UnCheck, so a constructor call with UnCheck toggles nothing; InitRewardBtn
            /// has already turned on the matching button itself.
            /// </summary>
            private CheckState m_checkType = CheckState.UnCheck;

            public RechargeDayInfo(Transform trs, int id, int diamond, CheckState checkType)
            {
                parentObj = trs.gameObject;
                this.id = id;
                this.diamond = diamond;
                this.checkType = checkType;
            }

            private Transform leftTrs
            {
                get
                {
                    if (m_leftTrs == null)
                    {
                        m_leftTrs = parentObj.transform.FindChild("LeftInfo");
                    }

                    return m_leftTrs;
                }
            }

            public GameObject getedBtn
            {
                get
                {
                    if (m_getedBtn == null)
                    {
                        m_getedBtn = leftTrs.FindChild("Geted").gameObject;
                    }

                    return m_getedBtn;
                }
            }

            public GameObject cangetBtn
            {
                get
                {
                    if (m_cangetBtn == null)
                    {
                        m_cangetBtn = leftTrs.FindChild("CanGet").gameObject;
                    }

                    return m_cangetBtn;
                }
            }

            public GameObject cannotgetBtn
            {
                get
                {
                    if (m_cannotgetBtn == null)
                    {
                        m_cannotgetBtn = leftTrs.FindChild("NotGet").gameObject;
                    }

                    return m_cannotgetBtn;
                }
            }

            public UILabel leftInfoLab
            {
                get
                {
                    if (m_leftInfoLab == null)
                    {
                        m_leftInfoLab = leftTrs.FindChild("Text").GetComponent<UILabel>();
                    }

                    return m_leftInfoLab;
                }
            }

            private void SetObjActiveByType(CheckState c, bool active)
            {
                switch (c)
                {
                    case CheckState.Check:
                        cangetBtn.SetActive(active);
                        break;
                    case CheckState.Checked:
                        getedBtn.SetActive(active);
                        break;
                    case CheckState.UnCheck:
                        cannotgetBtn.SetActive(active);
                        break;
                }
            }

            public CheckState checkType
            {
                set
                {
                    // Hides the button of the old state before showing the new one, so exactly one
                    // of the three stays visible; setting the same state does nothing.
                    if(m_checkType != value)
                    {
                        SetObjActiveByType(m_checkType, false);
                        SetObjActiveByType(value, true);
                        m_checkType = value;
                    }                   
                }
            }
        }

        /// <summary>
        /// Set in Awake but not read anywhere in this class.
        /// </summary>
        private bool isAwake = false;
        /// <summary>
        /// Null until a build succeeds; SetRechargeInfo compares against it to decide between a
        /// rebuild and an update.
        /// </summary>
        private DayOfWeek? dayWeek = null;
        /// <summary>
        /// Recharge total used to compare against each tier's diamond requirement.
        /// </summary>
        private uint recharge;
        /// <summary>
        /// Claimed-tier value; a tier counts as claimed when this is at least its ID.
        /// </summary>
        private uint reward;
        private List<RechargeDayInfo> m_rechargeDayInfo = new List<RechargeDayInfo>();
        private GameObject effectitem;

        private UILabel titlePrompt;

        void Awake()
        {
            effectitem = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Skin/ItemEffect", null);
            this.isAwake = true;
            this.titlePrompt = transform.FindChild("TitlePrompt").GetComponent<UILabel>();
            UIEventListener.Get(transform.FindChild("Recharge").gameObject).onClick = (_go) =>
            {
                RechargePanel.Open();
            };

            var wMgr = WelfareManager.Instance;
            if(wMgr != null)
            {
                // The first build uses whatever the manager holds now; later changes arrive
                // through SetRechargeInfo.
                InitRechargeInfo(wMgr.dailyDay, wMgr.rechargeMoney, wMgr.getReward);
            }
        }

        /// <summary>
        /// 根据信息显示
        /// </summary>
        /// <param name="day"></param>
        /// <param name="rechargeMoney"></param>
        /// <param name="getReward"></param>
        public void SetRechargeInfo(DayOfWeek day, uint rechargeMoney, uint getReward)
        {
            if (this.dayWeek == null || this.dayWeek != day)
            {
                InitRechargeInfo(day, rechargeMoney, getReward);
            }
            else
            {
                UpdateLeftInfo(rechargeMoney, getReward);
            }
        }

        /// <summary>
        /// 初始化奖励信息
        /// </summary>
        /// <param name="day"></param>
        /// <param name="rechargeMoney"></param>
        /// <param name="getReward"></param>
        private void InitRechargeInfo(DayOfWeek day, uint rechargeMoney, uint getReward)
        {
            // Old rows are destroyed even if the table lookup below fails; in that case dayWeek
            // stays unchanged, so the next SetRechargeInfo call tries a full build again.
            ClearObjs();
            List<Dailyrecharge> dailyList = Dailyrecharge.GetDailyItemByGay(day);
            if (dailyList == null) return;

            this.dayWeek = day;
            // Stored before the loop because InitRewardBtn reads these fields rather than the
            // parameters.
            this.recharge = rechargeMoney;
            this.reward = getReward;

            GameObject grid = transform.FindChild("Rewards/List/Grid").gameObject;
            //初始化Clone
            GameObject cloneScrView = grid.transform.FindChild("Clone").gameObject;
            Transform rltrs = cloneScrView.transform.FindChild("LeftInfo");            
            UILabel rllabel = rltrs.FindChild("Text").GetComponent<UILabel>();
            UILabel titlePromptLab = cloneScrView.transform.FindChild("Prompt").GetComponent<UILabel>();            
            // All three template buttons are hidden so each clone starts with none showing and
            // InitRewardBtn turns on exactly one.
            rltrs.FindChild("Geted").gameObject.SetActive(false);
            rltrs.FindChild("NotGet").gameObject.SetActive(false);
            rltrs.FindChild("CanGet").gameObject.SetActive(false);

            // The template is shown only while cloning, so the copies are active, and is hidden
            // again afterwards.
            cloneScrView.SetActive(true);
            for (int i = 0; i < dailyList.Count; i++)
            {
                Dailyrecharge daily = dailyList[i];
                if (daily == null) continue;

                // The template's labels are set before each AddChild so the clone copies them.
                // Progress is capped at the target: 80 recharged against 100 shows 80/100, and 150
                // shows 100/100.
                rllabel.text =  string.Format("{0}/{1}", rechargeMoney <= daily.diamond ? (int)rechargeMoney : daily.diamond, daily.diamond);
                titlePromptLab.text = string.Format(Locale.TextManager.GetText_S(TextDef.Recharge_RechargeOneDay), daily.diamond);

                GameObject singleItem = NGUITools.AddChild(grid, cloneScrView);
                if (singleItem != null)
                {
                    singleItem.name = daily.id.ToString();
                    Transform trs = singleItem.transform;
                    InitRewardBtn(trs, daily);
                    SetGoods(trs, daily.reward);
                }
            }

            cloneScrView.SetActive(false);
            grid.GetComponent<UIGrid>().Reposition();
            transform.FindChild("Rewards/List").GetComponent<UIScrollView>().ResetPosition();
        }

        /// <summary>
        /// 更新剩余信息
        /// </summary>
        private void UpdateLeftInfo(uint rechargeMoney, uint getReward)
        {
            // A change in recharge total updates progress labels and states; a change only in
            // claims updates states; when neither changed nothing happens.
            if (this.recharge != rechargeMoney)
            {
                this.recharge = rechargeMoney;
                this.reward = getReward;

                for (int i = 0; i < m_rechargeDayInfo.Count; i++)
                {
                    RechargeDayInfo rdi = m_rechargeDayInfo[i];
                    if(rdi == null)
                        continue;

                    rdi.leftInfoLab.text = string.Format("{0}/{1}", rechargeMoney <= rdi.diamond ? (int)rechargeMoney : rdi.diamond, rdi.diamond);
                    rdi.checkType = GetRewardType(rdi.id, rdi.diamond);
                }
            }
            else if (this.reward != getReward)
            {
                this.reward = getReward;

                for (int i = 0; i < m_rechargeDayInfo.Count; i++)
                {
                    RechargeDayInfo rdi = m_rechargeDayInfo[i];
                    if (rdi == null)
                        continue;

                    rdi.checkType = GetRewardType(rdi.id, rdi.diamond);
                }
            }
        }

        private void InitRewardBtn(Transform trs, Dailyrecharge info)
        {
            //LeftInfo
            CheckState checkType = CheckState.UnCheck;
            GameObject cangetBtn = trs.FindChild("LeftInfo/CanGet").gameObject;
            GameObject cannotBtn = trs.FindChild("LeftInfo/NotGet").gameObject;

            // The NotGet handler is added with += while CanGet's handler is replaced with =.
            UIEventListener.Get(cannotBtn).onClick += CannotGetBtn;
            SetGetRewardBtn(cangetBtn, info.id);

            // Follows the same rules as GetRewardType, but also turns on the matching button
            // directly, because the constructor below only toggles when the state differs from
            // UnCheck.
            if (info.diamond <= recharge)
            {
                if (reward >= info.id)
                {
                    trs.FindChild("LeftInfo/Geted").gameObject.SetActive(true);
                    checkType = CheckState.Checked;
                }
                else
                {
                    cangetBtn.SetActive(true);
                    checkType = CheckState.Check;
                }
            }
            else
            {
                cannotBtn.SetActive(true);
                checkType = CheckState.UnCheck;
            }

            m_rechargeDayInfo.Add(new RechargeDayInfo(trs, info.id, info.diamond, checkType));
        }

        /// <summary>
        /// Tier ID 2 needing 300 with 500 recharged is Check when reward is 1 and Checked when
        /// reward is 2; with 200 recharged it is UnCheck.
        /// </summary>
        private CheckState GetRewardType(int id, int diamond)
        {
            CheckState checkType = CheckState.UnCheck;

            if (diamond <= recharge)
            {
                if (reward >= id)
                {
                    checkType = CheckState.Checked;                    
                }
                else
                {
                    checkType = CheckState.Check;                   
                }
            }
            else
            {
                checkType = CheckState.UnCheck;               
            }

            return checkType;
        }

        /// <summary>
        /// 设置领取按钮
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="id"></param>
        private void SetGetRewardBtn(GameObject btn, int id)
        {
            UIEventListener.Get(btn).onClick = (_go) =>
            {
                //发送信息
                U2GS_RechargeGettingEvent msg = new U2GS_RechargeGettingEvent();
                // The request carries type 3 and the tier ID as the grade; the row's state only
                // changes when new totals arrive through SetRechargeInfo.
                msg.m_type = 3;
                msg.m_grade = (uint)id;
                Networker.Instance.SendMessage(msg);
            };
        }

        /// <summary>
        /// Clicking a tier that is not yet reached opens a confirm dialog whose OK button opens the
        /// recharge panel.
        /// </summary>
        private void CannotGetBtn(GameObject go)
        {
            //判断是否可以充值提升等级再领取
            ButtonInformation button_cancel = new ButtonInformation();
            button_cancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();

            ButtonInformation button_ok = new ButtonInformation();
            button_ok.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            button_ok.buttonDelegate = (GameObject o) =>
            {
                RechargePanel.Open();
            };

            string msg = Locale.TextManager.GetText_S(TextDef.Recharge_RechargeMoreToGetHighReward);
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, msg, button_ok, button_cancel, 0, MsgPriority.Low, true);
        }

        private void ClearObjs()
        {
            for (int i = 0; i < m_rechargeDayInfo.Count; i++)
            {
                if(m_rechargeDayInfo[i] != null)
                    DestroyImmediate(m_rechargeDayInfo[i].parentObj);
            }

            m_rechargeDayInfo.Clear();
        }

        /// <summary>
        /// 设置珍品
        /// </summary>
        /// <param name="trs"></param>
        /// <param name="rewards"></param>
        private void SetGoods(Transform trs, Reward[] rewards)
        {
            if (rewards == null) 
                return;

            int count = 0;
            GameObject parent = trs.FindChild("List").gameObject;
            for (int i = 0; i < rewards.Length; i++)
            {
                if (rewards[i] != null)
                {
                    // Only rewards for all careers (0) or for the player's career are shown.
                    if (rewards[i].carrer == 0 || rewards[i].carrer == ItemCheck.GetCareer)
                    {                          
                        GameObject obj = ItemSet.SetTipsItem(parent, rewards[i].id, (uint)rewards[i].param);
                        
                        if(obj == null)
                        {
                            // Falls back to an equipment icon when the reward cannot be shown as a
                            // tips item.
                            obj = ItemSet.SetEquip(parent, rewards[i].id, true, true, rewards[i].param);
                        }

                        if (obj != null)
                        {
                            obj.AddComponent<UIDragScrollView>();
                            // Placement uses the count of shown rewards, not the array index, so
                            // skipped rewards leave no gaps: the third shown reward sits at x =
                            // 180.
                            obj.transform.localPosition = new Vector3(count * 90, 0, 0); ;
                            count++;

                            if (rewards[i].effect && effectitem != null)
                            {
                                GameObject effect = NGUITools.AddChild(obj, effectitem);
                                UITexture tex = effect.RequireComponent<UITexture>();
                                // The effect overlay is drawn at depth 10 on top of the reward
                                // icon.
                                tex.depth = 10;
                            }
                        }                        
                    }
                }
            }
        }
    }
}
