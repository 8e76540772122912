/*
 * Drives the phone-binding welfare page. The player enters an 11-digit number and requests a
 * verify id over HTTP from the manager server, then sends the typed code to the game server, and
 * finally claims the bind reward. Awake wires the three buttons and reads the phone entry of
 * WelfareManager.m_checkInInfo to enable buttons and lay out the reward items. A 30-second
 * cooldown on the get-code button is kept in the static WelfareManager.lastGetTime, so reopening
 * the page keeps the remaining wait, and Update counts it down on the button caption. The verifyid
 * field, set by the HTTP callback, gates the verify button.
 */
using Common;
using Locale;
using Network;
using Network.Messages;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UICommon;
using UnityEngine;

namespace Welfare
{
    public class MobileBind : UIScene
    {
        /// <summary>
        /// Seconds the get-code button stays disabled after a request.
        /// </summary>
        private const float waitTime = 30f;
        /// <summary>
        /// True while the cooldown runs; Update clears it, and SetAllBtnState reads it to keep the
        /// get-code button disabled.
        /// </summary>
        private bool getNumIsCd = false;
        /// <summary>
        /// Lets ChangeBtnState ignore calls made before Awake has found the buttons.
        /// </summary>
        private bool isAwake = false;
        /// <summary>
        /// Button caption read in Awake; Update appends the countdown to it and restores it when
        /// the wait ends.
        /// </summary>
        private string buttonStr;

        private GameObject m_goodsParent;
        private UILabel m_mobileNumLab;
        private ButtonInfo m_inputMobileNumInfo;
        private ButtonInfo m_inputVerifyInfo;
        private ButtonInfo m_receiveInfo;
        private UILabel m_verifyLab;

        /// <summary>
        /// verify_id from the HTTP reply; cleared on each new request and sent with the bind
        /// message.
        /// </summary>
        private string verifyid;
        private string token;
        private string address;

        /// <summary>
        /// Allowed first three digits; MobileNumCheck rejects any number whose prefix is not
        /// listed.
        /// </summary>
        private readonly int[] mobileNum = new int[] { 130, 131, 132, 133, 134, 135, 136, 137, 138, 139, 145, 147
            , 150, 151, 152, 153, 154, 155, 156, 157, 158, 159, 176, 177, 178, 180, 181, 182, 183, 184, 185, 186, 187, 188, 189 };

        private string m_bgPath = "Textures/UI/diamond_BG";

        /// <summary>
        /// Groups the parts of a button that SetButtonState changes together. canClick starts true
        /// to match an enabled button, so the first call with false is the one that greys it out.
        /// </summary>
        private class ButtonInfo
        {
            public GameObject button;
            public UISprite buttonBg;
            public UILabel buttonLabel;
            public BoxCollider boxColider;
            public bool canClick = true;

            //构造函数
            public ButtonInfo(Transform btnTrs)
            {
                button = btnTrs.gameObject;
                buttonBg = btnTrs.GetComponent<UISprite>();
                // Expects a child named Name carrying a UILabel.
                buttonLabel = btnTrs.FindChild("Name").GetComponent<UILabel>();
                boxColider = btnTrs.GetComponent<BoxCollider>();
            }
        }

        public MobileBind()
        {

        }

        private void Awake()
        {
            // Set first so ChangeBtnState works once the buttons below exist.
            isAwake = true;

            m_goodsParent = base.transform.FindChild("Goods").gameObject;
            m_mobileNumLab = base.transform.FindChild("InputMobileNum/Label").GetComponent<UILabel>();
            m_inputMobileNumInfo = new ButtonInfo(base.transform.FindChild("InputMobileNum/Button"));
            m_verifyLab = base.transform.FindChild("InputVerify/Label").GetComponent<UILabel>();
            m_inputVerifyInfo = new ButtonInfo(base.transform.FindChild("InputVerify/Button"));
            m_receiveInfo = new ButtonInfo(base.transform.FindChild("ReceiveButton"));

            // Read before any countdown changes the label.
            buttonStr = m_inputMobileNumInfo.buttonLabel.text;

            TextureLoader.AsyncLoadTexture(m_bgPath, retObject =>
            {
                Texture2D bgTexture = retObject as Texture2D;

                // A destroyed Unity object compares equal to null, so a texture that arrives after
                // the page is gone is unloaded.
                if (this != null)
                {
                    UITexture BG = base.transform.FindChild("BG/LeftBgBak").GetComponent<UITexture>();
                    if (BG != null && bgTexture != null)
                    {
                        BG.mainTexture = bgTexture;
                    }

                    m_dynaUsedTextures.Add(bgTexture);

                }
                else
                {
                    TextureLoader.UnloadTexture(ref bgTexture);
                }


            });

            UIEventListener.Get(m_inputMobileNumInfo.button).onClick = delegate(GameObject _go)
            {
                ulong tempNum = 0;
                if (MobileNumCheck(ref tempNum))
                {
                    // The cooldown starts before the request is sent, so the disabled collider
                    // blocks repeat clicks during the wait; verifyid is cleared so an id from an
                    // earlier request is not reused.
                    getNumIsCd = true;
                    verifyid = null;
                    WelfareManager.lastGetTime = Time.time;
                    SetButtonState(m_inputMobileNumInfo, !getNumIsCd);
                    LoginModule.WWWDelegate wwwCallback = delegate(WWW www)
                    {
                        if (www != null)
                        {
                            string text = www.text;
                            JSONNode jsonNode = JSONNode.Parse(text);
                            if (jsonNode != null)
                            {
                                string errorCode = JSonGet(jsonNode, "error_code");
                                JSONNode dataJson = jsonNode["data"];
                                verifyid = JSonGet(dataJson, "verify_id");
                                // A non-empty verify_id enables the verify button whatever
                                // error_code says; otherwise the error code picks the prompt.
                                if (!string.IsNullOrEmpty(verifyid))
                                {
                                    SetButtonState(m_inputVerifyInfo, true);
                                }
                                else
                                {
                                    string errText = null;
                                    // Each listed code has its own text; any other code, including
                                    // a missing one, gets the generic text.
                                    switch (errorCode)
                                    {
                                        case "PAB101":
                                            errText = TextManager.GetText_S(TextDef.WWWMobileBind_PAB101);
                                            break;
                                        case "PAB102":
                                            errText = TextManager.GetText_S(TextDef.WWWMobileBind_PAB102);
                                            break;
                                        case "PAB103":
                                            errText = TextManager.GetText_S(TextDef.WWWMobileBind_PAB103);
                                            break;
                                        default:
                                            errText = TextManager.GetText_S(TextDef.WWWMobileBind_Other);
                                            break;
                                    }
                                    if (!string.IsNullOrEmpty(errText))
                                    {
                                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, errText);
                                    }
                                }
                                // Both values go to RunningLog through LogErrorEx on success and
                                // on failure.
                                Common.ULogFile.sharedInstance.LogErrorEx("RunningLog", "WWW ErrorCode : " + errorCode);
                                Common.ULogFile.sharedInstance.LogErrorEx("RunningLog", "WWW Verifyid : " + verifyid);
                            }
                            else
                            {
                                Common.ULogFile.sharedInstance.LogErrorEx("RunningLog", "WWW To JSon Is Null");
                            }
                        }
                        else
                        {
                            Common.ULogFile.sharedInstance.LogErrorEx("RunningLog", "Get WWW Msg Is Null");
                        }
                    };
                    // The coroutine runs on this component, so it stops if the object is destroyed
                    // or deactivated before the reply.
                    StartCoroutine(WWWMobileBind(tempNum, wwwCallback));
                }
                else
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Login_InputFormateError));
                }
            };

            // The number is checked again when the code is sent, since the label may have changed.
            // The message carries the client id, last login token, number, verifyid and the typed
            // code.
            UIEventListener.Get(m_inputVerifyInfo.button).onClick = delegate(GameObject _go)
            {
                string tempVality = m_verifyLab.text;
                if (tempVality != null)
                {
                    ulong tempNum = 0;
                    if (MobileNumCheck(ref tempNum))
                    {
                        // The prompt appears before sending, not on a server reply.
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.WWWMobileBind_BindPhone));
                        U2GS_BindPhone msg = new U2GS_BindPhone();
                        msg.m_selrifenCilentID = PlatformInterface.GetClientId();
                        // token holds the last login token, which is sent with the bind message.
                        token = Singleton<Network.LoginManager>.Instance.LastToken;
                        msg.m_accessToken = token;
                        msg.m_phoneNum = tempNum;
                        msg.m_verifyid = verifyid;
                        msg.m_content = tempVality;
                        Networker.Instance.SendMessage(msg);
                    }
                    else
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Login_InputFormateError));
                    }
                }
                else
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.WWWMobileBind_InputVerify));
                }
            };

            // Only sends the claim request; no button state changes here.
            UIEventListener.Get(m_receiveInfo.button).onClick = delegate(GameObject _go)
            {
                BindPhoneAwardGet msg = new BindPhoneAwardGet();
                Networker.Instance.SendMessage(msg);
            };
            // Recomputed from the static time so a cooldown begun on an earlier opening continues:
            // with lastGetTime 100 and Time.time 110, 130 > 110 sets the flag and Update shows 20.
            // It must run before InitMobileBindInfo, which reads the flag.
            getNumIsCd = WelfareManager.lastGetTime + waitTime > Time.time;
            InitMobileBindInfo();
        }

        /// <summary>
        /// Reapplies the phone entry's state to the buttons; does nothing before Awake or when the
        /// array or entry is null.
        /// </summary>
        public void ChangeBtnState()
        {
            if (isAwake)
            {
                SignInInfo[] infoArr = Singleton<WelfareManager>.Instance.m_checkInInfo;
                if (infoArr != null)
                {
                    // The phone entry is read one position below the SignInType.Phone value.
                    SignInInfo info = infoArr[(int)SignInType.Phone - 1];
                    if (info != null)
                    {
                        SetAllBtnState((CheckState)info.m_signState);
                    }
                }

            }
        }

        void InitMobileBindInfo()
        {
            SignInInfo[] infoArr = Singleton<WelfareManager>.Instance.m_checkInInfo;
            if (infoArr != null)
            {
                SignInInfo info = infoArr[(int)SignInType.Phone - 1];
                if (info != null && info.m_itemList != null)
                {
                    //SetState
                    SetAllBtnState((CheckState)info.m_signState);
                    //Goods Display
                    int index = 0;
                    for (int i = 0; i < info.m_itemList.Count; ++i)
                    {
                        // index counts only placed items, so a failed one leaves no gap: items A,
                        // B (fails) and C sit at x = 0 and x = 100.
                        if (SetGoods(info.m_itemList[i].m_itemID, info.m_itemList[i].m_itemNumber, index))
                        {
                            ++index;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Places one reward under Goods at x = index * 100 with a click collider, names it by its
        /// id for the tip handler, and returns false when ItemSet creates nothing, so the caller
        /// does not advance the index.
        /// </summary>
        bool SetGoods(int itemId, UInt32 itemNum, int index)
        {
            GameObject item = ItemSet.SetItem(m_goodsParent, itemId, itemNum, true, false);
            if (item != null)
            {
                BoxCollider itemBoxCollider = item.AddComponent<BoxCollider>();
                itemBoxCollider.size = new Vector3(100, 100, 0);
                item.transform.localPosition = new Vector3(index * 100, 0, 0);
                item.name = itemId.ToString();

                UIEventListener.Get(item).onClick = delegate(GameObject _go)
                {
                    if (_go != null)
                    {
                        int tempId = -1;
                        if (int.TryParse(_go.name, out tempId))
                        {
                            Singleton<BaseTips>.Instance.TipsPanelShow(tempId, _go);
                        }
                    }
                };
                return true;
            }
            return false;
        }

        /// <summary>
        /// resuTime is negative while waiting and the caption shows its negated whole part: 12.7
        /// seconds left gives -12.7 and "(12)".
        /// </summary>
        void Update()
        {
            if (getNumIsCd)
            {
                float resuTime = Time.time - WelfareManager.lastGetTime - waitTime;
                if (resuTime > 0)
                {
                    m_inputMobileNumInfo.buttonLabel.text = buttonStr;
                    getNumIsCd = false;
                    SetButtonState(m_inputMobileNumInfo, !getNumIsCd);
                    ChangeBtnState();
                }
                else
                {
                    m_inputMobileNumInfo.buttonLabel.text = buttonStr + "(" + (-(int)resuTime) + ")";
                }
            }
        }

        /// <summary>
        /// Check enables only receive, Checked disables all three, and UnCheck enables get-code
        /// outside the cooldown and verify only once a verifyid exists; other values change
        /// nothing.
        /// </summary>
        void SetAllBtnState(CheckState state)
        {
            switch (state)
            {
                case CheckState.Check:
                    {
                        SetButtonState(m_inputMobileNumInfo, false);
                        SetButtonState(m_inputVerifyInfo, false);
                        SetButtonState(m_receiveInfo, true);
                    }
                    break;
                case CheckState.Checked:
                    {
                        SetButtonState(m_inputMobileNumInfo, false);
                        SetButtonState(m_inputVerifyInfo, false);
                        SetButtonState(m_receiveInfo, false);
                    }
                    break;
                case CheckState.UnCheck:
                    {
                        SetButtonState(m_inputMobileNumInfo, true && !getNumIsCd);
                        SetButtonState(m_inputVerifyInfo, !string.IsNullOrEmpty(verifyid));
                        SetButtonState(m_receiveInfo, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Acts only when the state changes; the disabled collider is what blocks clicks, and the
        /// colour switches between white and gray.
        /// </summary>
        void SetButtonState(ButtonInfo info, bool canClick)
        {
            if (info.canClick != canClick)
            {
                info.canClick = canClick;
                Color tempColor = canClick ? Color.white : Color.gray;
                info.buttonBg.color = tempColor;
                info.buttonLabel.color = tempColor;
                info.boxColider.enabled = canClick;
            }
        }

        /// <summary>
        /// Accepts exactly 11 characters that parse as an unsigned 64-bit number and whose first
        /// three characters are a listed prefix. TryParse writes num even when the prefix check
        /// then fails, so callers use num only on true.
        /// </summary>
        bool MobileNumCheck(ref UInt64 num)
        {
            string numString = m_mobileNumLab.text;
            if (numString != null)
            {
                if (numString.Length == 11)
                {
                    if (UInt64.TryParse(numString, out num))
                    {
                        int tempPre = System.Convert.ToInt32(numString.Substring(0, 3));
                        int index = Array.IndexOf(mobileNum, tempPre);
                        if (index != -1)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when json is null or the lookup yields null, so a missing data node gives
        /// null instead of throwing.
        /// </summary>
        string JSonGet(JSONNode json, string name)
        {
            if (json != null)
            {
                JSONNode temp = json[name];
                if (temp != null)
                {
                    return temp.Value;
                }
            }
            return null;
        }

        IEnumerator WWWMobileBind(ulong num, LoginModule.WWWDelegate wwwDelegate)
        {
            //测试
            if (GameCommon.s_defaultMgrServerAddr == null)
            {
                // The local version file's address is used only when no manager server address
                // has been set.
                GameCommon.s_defaultMgrServerAddr = Singleton<LocalVersion>.Instance.mgrServerAddr;
            }
            address = GameCommon.s_defaultMgrServerAddr + GameCommon.BindMsgRequestUrl;
            WWWForm form = new WWWForm();
            form.AddField("token", Singleton<Network.LoginManager>.Instance.LastToken);
            form.AddField("user_id", PlatformInterface.GetClientId());
            form.AddField("phoneNum", num.ToString());
            form.AddField("version", GameCommon.version);
            form.AddField("fwversion", GameCommon.resVersion);
            using (WWW www = new WWW(address, form))
            {
                yield return www;

                if (wwwDelegate != null) wwwDelegate(www);
            }
        }
    }
}
