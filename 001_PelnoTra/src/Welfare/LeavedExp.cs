/*
 * Shows the offline experience the player can claim and sends a claim request in one of three
 * ways. Awake caches the labels, fills them from WelfareManager.leavedExp, binds three buttons and
 * loads a background texture. UpdateLeavedInfo is public so new data can refresh the labels later.
 * Each button opens a confirmation dialog whose confirm sends U2GS_GetLeavedExp with get type 0, 1
 * or 2.
 */
using System;
using UnityEngine;
using Common;
using Network.Messages;

namespace Welfare
{
    public class LeavedExp : UIScene
    {
        private const string msr_BGTexturePath = "Textures/UI/image_fanli";

        /// <summary>
        /// Guards UpdateLeavedInfo so a call made before Awake does not touch labels that are not
        /// cached yet.
        /// </summary>
        private bool isAwake = false;
        private GS2U_SendLeavedExp leavedExp;
        private UILabel m_leavedTimeLab;
        private UILabel m_leavedExpLab;
        private UILabel m_leavedPromptLab;
        private UILabel m_leavedPrograssLab;
        private UISprite m_leavedPrograssBar;
        /// <summary>
        /// Maximum hours counted, read from goods value "exp_max" with 6 as the fallback; it is the
        /// denominator of the progress bar.
        /// </summary>
        private int maxHour = Goods.GoodsValue.GetValue<int>("exp_max", 6);

        private void Awake()
        {
            // Set before the refresh below so that this first UpdateLeavedInfo call runs.
            isAwake = true;
            m_leavedTimeLab = transform.FindChild("LeavedTime").GetComponent<UILabel>();
            m_leavedExpLab = transform.FindChild("LeavedExp").GetComponent<UILabel>();
            m_leavedPromptLab = transform.FindChild("Prompt").GetComponent<UILabel>();
            m_leavedPrograssLab = transform.FindChild("PrograssBar/Value").GetComponent<UILabel>();
            m_leavedPrograssBar = transform.FindChild("PrograssBar/Bar").GetComponent<UISprite>();


            UpdateLeavedInfo();

            InitButtonEvent();

            InitBgPic();
        }

        /// <summary>
        /// Copies the manager's current data into leavedExp, which the button handlers also read.
        /// Returns without touching the labels when there is no manager or no data.
        /// </summary>
        public void UpdateLeavedInfo()
        {
            if (!isAwake)
            {
                return;
            }
            WelfareManager wMgr = Singleton<WelfareManager>.Instance;
            if (wMgr == null)
            {
                return;
            }
            leavedExp = wMgr.leavedExp;
            if (leavedExp == null)
            {

                return;
            }

            //挂机时间
            m_leavedTimeLab.text = string.Format(Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.Info_Leaved_Time), leavedExp.m_leavedMinutes / 60, leavedExp.m_leavedMinutes % 60, maxHour);
            //挂机经验
            m_leavedExpLab.text = string.Format(Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.Info_Leaved_Exp), leavedExp.m_leavedBaseExp);

            // The prompt lists, in order: base experience, gold cost with its experience, and
            // diamond cost with its experience.
            m_leavedPromptLab.text = string.Format(Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.Info_LeavedPagePrompt),
                leavedExp.m_leavedBaseExp, leavedExp.m_offLineGoldCost, leavedExp.m_leavedGoldExp, leavedExp.m_offLineDiamondCost, leavedExp.m_leavedDiamondExp);

            // Progress is minutes over the maximum in minutes. With 150 minutes and maxHour 6 this
            // is 150/360 ≈ 0.417, shown as 41% after truncation, while the time label splits the
            // same 150 minutes into 2 and 30. The value is not clamped here.
            float perc = leavedExp.m_leavedMinutes / ((float)maxHour * 60);
            m_leavedPrograssLab.text = (int)(perc * 100) + "%";
            m_leavedPrograssBar.fillAmount = perc;
        }

        /// <summary>
        /// Assigning with = replaces any earlier handler on each button. The byte passed on is the
        /// get type: 0 base, 1 gold, 2 diamond.
        /// </summary>
        private void InitButtonEvent()
        {
            Transform btns = transform.FindChild("Buttons");

            UIEventListener.Get(btns.FindChild("ButtonOne").gameObject).onClick =
            (go) =>
            {
                if (leavedExp != null)
                {
                    ToSureSendMsg(string.Format(Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.Confirm_GetSmall), leavedExp.m_leavedBaseExp), 0);
                }
            };

            //金币获取按钮
            UIEventListener.Get(btns.FindChild("ButtonTwo").gameObject).onClick =
                (go) =>
                {
                    if (leavedExp != null)
                    {
                        ToSureSendMsg(string.Format(Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.Confirm_GetSmall_Gold), leavedExp.m_offLineGoldCost, leavedExp.m_leavedGoldExp), 1);
                    }
                };

            //钻石获取按钮
            UIEventListener.Get(btns.FindChild("ButtonThree").gameObject).onClick =
                (go) =>
                {
                    if (leavedExp != null)
                    {
                        ToSureSendMsg(string.Format(Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.Confirm_GetSmall_Diamond), leavedExp.m_offLineDiamondCost, leavedExp.m_leavedDiamondExp), 2);
                    }
                };
        }

        /// <summary>
        /// With no data or no offline minutes, only a prompt appears. Otherwise a confirm/cancel
        /// dialog opens, and the request is sent only on confirm.
        /// </summary>
        private void ToSureSendMsg(string str, byte type)
        {
            if (leavedExp == null || leavedExp.m_leavedMinutes <= 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.Prompt_Leaved_NO_TIME));
                return;
            }

            ButtonInformation confirmButtonInfo = new ButtonInformation();

            ButtonInformation cancelButtonInfo = new ButtonInformation();
            confirmButtonInfo.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.Confirm_Sure);
            confirmButtonInfo.buttonFunc = () =>
                {
                    SendGetMsg(type);
                };
            cancelButtonInfo.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, confirmButtonInfo, cancelButtonInfo);
        }

        private void SendGetMsg(byte type)
        {
            U2GS_GetLeavedExp msg = new U2GS_GetLeavedExp();
            msg.m_getType = type;
            Network.Networker.Instance.SendMessage(msg);
        }

        private void InitBgPic()
        {
            // The callback checks this captured copy with Unity's null test. If the panel is gone
            // the texture is unloaded; otherwise it joins m_dynaUsedTextures so its lifetime
            // follows the panel.
            LeavedExp tPanel = this;
            TextureLoader.AsyncLoadTexture(msr_BGTexturePath, delegate(UnityEngine.Object retObject)
            {
                Texture2D tex = retObject as Texture2D;
                if (tPanel != null)
                {
                    UITexture texture = transform.FindChild("LeftBg/BgTexture").GetComponent<UITexture>();
                    if (texture != null && tex != null)
                    {
                        texture.mainTexture = tex;

                    }
                    m_dynaUsedTextures.Add(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
                tPanel = null;
            });
        }

    }
}
