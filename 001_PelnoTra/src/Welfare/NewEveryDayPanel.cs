/*
 * Runs the daily sign-in panel. It decodes a packed sign-in integer into a state and two day
 * counts, shows the sign or make-up button to match, and lists the current month's cumulative
 * rewards with their claimed flags. Awake builds the reward rows before InitAllSignInfo reads the
 * stored properties, because SetSignReward looks rows up in rewardInfos. It then subscribes to
 * attribute changes, so later updates go through the same SetSignInfo and SetSignReward paths.
 * Clicks send network messages or show prompts, and the display is refreshed from the attribute
 * callbacks.
 */
namespace Welfare
{
    using Common.CommonHelper;
    using Game;
    using PelnoTra;
    using Locale;
    using Network;
    using Network.Messages;
    using System.Collections.Generic;
    using UICommon;
    using UnityEngine;

    public class NewEveryDayPanel : UIScene
    {
        private UILabel m_signInfoLab;
        
        private GameObject m_checkedLab;
        
        private GameObject m_checkButton;
        
        private UISprite m_checkButtonSpr;
        
        private UILabel m_checkButtonLab;

        /// <summary>
        /// Total signed days, decoded from bits 6–11 of the sign-in value; reward clicks compare
        /// the clicked row's day count against its current value.
        /// </summary>
        private int signAllDays;

        /// <summary>
        /// Days open for make-up signing, as computed by GetSignState and shown in the info label.
        /// </summary>
        private int canSignDays;
        
        /// <summary>
        /// Last decoded state; the sign button's click handler branches on it, so it must be
        /// refreshed by SetSignInfo before clicks mean anything.
        /// </summary>
        private SignState signState = SignState.None;
        
        /// <summary>
        /// Reward rows keyed by the reward's total day count; InitSignOtherReward fills it and
        /// SetSignRewardState reads it.
        /// </summary>
        private Dictionary<int, RewardInfo> rewardInfos = new Dictionary<int, RewardInfo>();
        
        private class RewardInfo
        {
            public Transform trs;
            
            public GameObject obj;
            
            public UILabel amountLab;
            
            public Transform goodsParentTrs;
            
            public GameObject getButtonObj;
            
            public GameObject getedLabelObj;
            
            /// <summary>
            /// Looks up the row's Amount, List, Get and Geted children once, so the row clone must
            /// contain children with those names.
            /// </summary>
            public RewardInfo(GameObject obj)
            {
                this.obj = obj;
                trs = obj.transform;
                amountLab = trs.FindChild("Amount").GetComponent<UILabel>();
                goodsParentTrs = trs.FindChild("List");
                getButtonObj = trs.FindChild("Get").gameObject;
                getedLabelObj = trs.FindChild("Geted").gameObject;
            }
        }
        
        public enum SignState
        {
            CanSign,
            ReplenishSign,
            None,
            /// <summary>
            /// Alias with the same underlying value as CanSign, so the two compare equal and a
            /// switch cannot list both.
            /// </summary>
            SignToday = CanSign,
        }
        
        /// <summary>
        /// The value packs three 6-bit fields: bits 12–17 hold signLastTime, bits 6–11 hold
        /// signAllDays, and bits 0–5 choose CanSign when they are zero. For example, value (10
        /// &lt;&lt; 12) | (8 &lt;&lt; 6) gives signLastTime 10 and signAllDays 8.
        /// </summary>
        public static SignState GetSignState(int value, out int signAllDays, out int canSignDays)
        {
            SignState state = SignState.None;
            // Day of the month from game time, so the subtraction below counts days within the
            // current month.
            int dayIndex = GameTime.GetCurDateTime.Day;
            int signLastTime = (value >> 12) & 0x3F;
            signAllDays = (value >> 6) & 0x3F;
            if (signLastTime == 0)
            {
                canSignDays = 0;
            }
            else
            {
                // Example: on day 20, with signLastTime 10 and signAllDays 5, this gives 20 − 10 +
                // 1 − 5 = 6.
                canSignDays = dayIndex - signLastTime + 1 - signAllDays;
            }
            // With the low field zero, the state is CanSign and one day is taken off the count.
            // For example, −2 becomes −3 and is then clamped to 0, so the label never shows a
            // negative number.
            if ((value & 0x3F) == 0)
            {
                state = SignState.CanSign;
                --canSignDays;
                canSignDays = (canSignDays >= 0) ? canSignDays : 0;
            } 
            else if (canSignDays > 0)
            {
                state = SignState.ReplenishSign;
            }
            else
            {
                state = SignState.None;
            }
            return state;
        }
        
        private void Awake()
        {
            m_signInfoLab = transform.FindChild("TittleInfo/SignInfo").GetComponent<UILabel>();
            m_checkedLab = transform.FindChild("SignEd").gameObject;
            m_checkButton = transform.FindChild("SignButton").gameObject;
            m_checkButtonLab = m_checkButton.transform.FindChild("Label").GetComponent<UILabel>();
            m_checkButtonSpr = m_checkButton.transform.FindChild("Background").GetComponent<UISprite>();
            InitSignReward();
            InitSignOtherReward();
            InitAllSignInfo();
            // Both branches send the same U2GS_SignIn message; make-up signing only adds a
            // confirmation step first.
            UIEventListener.Get(m_checkButton).onClick = delegate (GameObject _go)
                {
                    if (signState == SignState.CanSign)
                    {
                        Networker.Instance.SendMessage(new U2GS_SignIn());
                    }
                    else if (signState == SignState.ReplenishSign)
                    {
                        ButtonInformation confirmInfo = new ButtonInformation();
                        confirmInfo.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                        confirmInfo.buttonFunc = delegate ()
                        {
                            Networker.Instance.SendMessage(new U2GS_SignIn());
                        };
                        ButtonInformation cancelInfo = new ButtonInformation();
                        cancelInfo.buttonName = Singleton<TextManager>.Instance.GetTextCancel();

                        // The SignDesc text is formatted with the signInCost goods value, with 10
                        // passed as the fallback argument.
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(
                            MsgType.SystemMsg, 
                            string.Format(TextManager.GetText_S(TextDef.SignDesc), Goods.GoodsValue.GetValue<int>("signInCost", 10)),
                            confirmInfo, 
                            cancelInfo);
                    }
                };
            // Subscribed after the initial read, so later property pushes refresh the panel;
            // OnPreDestroy removes it.
            Sig.property.slot_AttributeChange_int += new SigDef.AttributeChange_int(AttributeChangeInt);
        }
        
        protected override void OnPreDestroy()
        {
            // Delegate removal matches by target and method, so this new instance removes the one
            // added in Awake.
            Sig.property.slot_AttributeChange_int -= new SigDef.AttributeChange_int(AttributeChangeInt);
        }
        
        private void AttributeChangeInt(Character owner, RolebaseAttribute type, int value, bool relativeValue)
        {
            // Property changes for other characters are ignored.
            if ((owner != null) && owner.IsLocalPlayer())
            {
                switch (type)
                {
                    case RolebaseAttribute.PriProp_DailySignIn:
                        SetSignInfo(value);
                        break;
                    case RolebaseAttribute.PriProp_DailySignInReward:
                        SetSignReward(value);
                        break;
                }
            }
        }
        
        private void InitAllSignInfo()
        {
            // If props is not loaded yet, nothing is initialized here, and the panel waits for
            // attribute callbacks.
            if (LPersistentData.props != null)
            {
                SetSignInfo(LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_DailySignIn));
                SetSignReward(LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_DailySignInReward));
            }
        }
        
        private void SetSignInfo(int value)
        {
            // Also overwrites signAllDays and canSignDays, which the reward click handlers read
            // later.
            signState = NewEveryDayPanel.GetSignState(value, out signAllDays, out canSignDays);
            switch (signState)
            {
                case SignState.CanSign:
                {
                    m_checkButton.SetActive(true);
                    m_checkedLab.SetActive(false);
                    m_checkButtonSpr.color = Color.white;
                    m_checkButtonLab.text = TextManager.GetText_S(TextDef.SignButton);
                } 
                break;
                case SignState.ReplenishSign:
                {
                    m_checkButton.SetActive(true);
                    m_checkedLab.SetActive(false);
                    m_checkButtonSpr.color = Color.white;
                    m_checkButtonLab.text = TextManager.GetText_S(TextDef.SignOfLabel);
                }
                break;
                // None hides the button and shows the signed label; the grey colour and label text
                // apply to the hidden button.
                default:
                {
                    m_checkButton.SetActive(false);
                    m_checkedLab.SetActive(true);
                    m_checkButtonSpr.color = Color.gray;
                    m_checkButtonLab.text = TextManager.GetText_S(TextDef.SignOfLabel);
                }
                break;
            }
            m_signInfoLab.text = string.Format(TextManager.GetText_S(TextDef.SignInfo), signAllDays, canSignDays);
        }
        
        private void SetSignReward(int value)
        {
            // Uses the current month, like InitSignOtherReward, so the totals match the keys in
            // rewardInfos.
            Database.MonthlySigninaward[] rewards = Database.MonthlySigninaward.GetByMonth(GameTime.GetCurDateTime.Month);
            if (rewards != null)
            {
                for (int i = 0; i < rewards.Length; i++)
                {
                    Database.MonthlySigninaward reward = rewards[i];
                    if (reward == null)
                        continue;
                    SetSignRewardState(value, reward.total);
                }
            }
        }
        
        private void SetSignRewardState(int value, int days)
        {
            if (days > 0)
            {
                // Bit (days − 1) of the value is the claimed flag; for a 7-day reward, bit 6 is
                // tested.
                bool hasGot = ((value >> (days - 1)) & 0x1) == 1;
                RewardInfo info = rewardInfos[days];
                if (info != null)
                {
                    info.getedLabelObj.SetActive(hasGot);
                    info.getButtonObj.SetActive(!hasGot);
                }
            }
        }
        
        /// <summary>
        /// Only entry 0 of m_checkInInfo is shown; a null array, null entry or null item list
        /// leaves the section empty.
        /// </summary>
        private void InitSignReward()
        {
            List<SignItem> items = null;
            int dayIndex = 0;
            SignInInfo[] signs = Singleton<WelfareManager>.Instance.m_checkInInfo;
            if ((signs == null) || (signs[dayIndex] == null) || ((items = signs[dayIndex].m_itemList) == null))
            {
                return;
            }
            GameObject goodsRoot = transform.FindChild("SignReward/Goods").gameObject;
            int index = 0;
            if (items != null)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    GameObject go = ItemSet.SetTipsItem(goodsRoot, items[i].m_itemID, items[i].m_itemNumber, true, true);
                    if (go != null)
                    {
                        // Icons sit 90 units apart; index only advances for icons that were
                        // actually created, so there are no gaps.
                        go.transform.localPosition = new Vector3(index * 90, 0f, 0f);
                        index++;
                    }
                }
            }
        }
        
        private void InitSignOtherReward()
        {
            GameObject scrollViewGo = transform.FindChild("SignOtherReward").gameObject;
            GameObject rewardGo = scrollViewGo.transform.FindChild("Reward").gameObject;
            // The template is scaled to zero so the original stays invisible while clones are made
            // from it.
            rewardGo.transform.localScale = Vector3.zero;
            Database.MonthlySigninaward[] rewards = Database.MonthlySigninaward.GetByMonth(GameTime.GetCurDateTime.Month);
            if (rewards != null)
            {
                int index = 0;
                // In-place bubble sort by ascending total, so rows are laid out from fewest to
                // most days; a pair that includes a null entry is left as is.
                for (int i = 0; i < rewards.Length - 1; i++)
                {
                    for (int j = 0; j < rewards.Length-i-1; j++)
                    {
                        if (rewards[j] != null && rewards[j + 1] != null)
                        {
                            if (rewards[j].total > rewards[j + 1].total)
                            {
                                var t = rewards[j];
                                rewards[j] = rewards[j + 1];
                                rewards[j + 1] = t;
                            }
                        }
                    }
                }
                for (int i = 0; i < rewards.Length; i++)
                {
                    Database.MonthlySigninaward reward = rewards[i];
                    if (reward == null)
                    {
                        continue;
                    }
                    GameObject go = NGUITools.AddChild(scrollViewGo, rewardGo);
                    if (go != null)
                    {
                        int goodsIndex = 0;
                        RewardInfo info = new RewardInfo(go);
                        // Keyed by total, so a second reward with the same total replaces the
                        // earlier row in the lookup.
                        rewardInfos[reward.total] = info;
                        info.amountLab.text = string.Format(TextManager.GetText_S(TextDef.Sign_Count_Format), reward.total.ToString());
                        UIEventListener listener = UIEventListener.Get(info.getButtonObj);
                        // The day count is stored on the listener and read back in the click
                        // handler, so one delegate serves every row.
                        listener.parameter = (byte)reward.total;
                        listener.onClick = delegate (GameObject _go) 
                        {
                            byte dayCount = (byte)UIEventListener.Get(_go).parameter;
                            // signAllDays is read at click time, not captured at build time. For
                            // example, clicking a 15-day reward with 10 signed days shows a
                            // shortfall of 5.
                            if (dayCount <= signAllDays)
                            {
                                Networker.Instance.SendMessage(new U2GS_AccuReward { m_id = dayCount });
                            }
                            else
                            {
                                Singleton<SinglePanelMgr>.Instance.MessagePanel(
                                    MsgType.SystemPrompt,
                                    string.Format(TextManager.GetText_S(TextDef.Sign_Count_Not_Enough),(dayCount - signAllDays)),
                                    null, 
                                    null);
                            }
                        };
                        // goodsIndex is shared across the five slots, so skipped slots leave no
                        // gap. If item2 is empty, item3 is placed at x = 90.
                        AddItems(info.goodsParentTrs, reward.item1, reward.num1, reward.tpye1, ref goodsIndex);
                        AddItems(info.goodsParentTrs, reward.item2, reward.num2, reward.tpye2, ref goodsIndex);
                        AddItems(info.goodsParentTrs, reward.item3, reward.num3, reward.tpye3, ref goodsIndex);
                        AddItems(info.goodsParentTrs, reward.item4, reward.num4, reward.tpye4, ref goodsIndex);
                        AddItems(info.goodsParentTrs, reward.item5, reward.num5, reward.tpye5, ref goodsIndex);
                        // Rows stack downward, 100 units apart, in sorted order.
                        info.trs.localPosition = new Vector3(0f, index * -100, 0f);
                        index++;
                    }
                }
            }
            // Called after all rows are added, so the scroll view is positioned against the final
            // content.
            scrollViewGo.GetComponent<UIScrollView>().ResetPosition();
        }
        
        private void AddItems(Transform parent, int itemId, int itemNum, int effect, ref int index)
        {
            // A slot counts only when both its id and amount are positive, and an effect value of
            // 1 is passed on as true.
            if ((itemId > 0) && (itemNum > 0))
            {
                GameObject go = Common.CommonHelper.UIHelps.SetRewardComponentItems(parent, itemId, itemNum, effect == 1, null);
                if (go != null)
                {
                    go.transform.localPosition = new Vector3(90 * index, 0f, 0f);
                    index++;
                }
            }
        }
    }
}
