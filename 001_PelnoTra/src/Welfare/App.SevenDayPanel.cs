/*
 * Seven-day sign-in panel. Awake caches children by fixed names, wires the seven day buttons and
 * the receive button, starts the background texture load, then runs InitSevenData over
 * WelfareManager's m_checkInInfo. That array is indexed by day number 1..7, while the label arrays
 * use 0..6, so conversions subtract one. Selecting a day through LookSevenDayInfo updates the
 * receive button, description, highlight, reward items and 3D model together. ChangeBtnState is
 * the entry point for later state changes. OnClick_Receive sends SevenDaySignIn only for the
 * selected day while it is in the Check state.
 */
using UnityEngine;
using Common;
using System;
using Network.Messages;
using System.Collections.Generic;
using Common.CommonHelper;
using Database;
using Locale;

namespace Welfare
{
    public class SevenDayPanel : UIScene
    {
        /// <summary>
        /// Widgets of one day button: day text, prompt text and gift-box sprite.
        /// </summary>
        class SevenDayLabel
        {
            public UILabel dayLab;
            public UILabel promptLab;
            public UISprite goodBox;
        }

        const int daysNum = 7;
        string m_bgPath = "Textures/UI/QianDao_bak";
        
        /// <summary>
        /// Set in Awake. ChangeBtnState ignores every call made before it.
        /// </summary>
        bool isAwake = false;
        /// <summary>
        /// The array reference taken from WelfareManager in Awake. It is read by day number, so
        /// index 0 is never used.
        /// </summary>
        SignInInfo[] checkInfo;
        SevenDayLabel[] m_sevenDaysLab = new SevenDayLabel[daysNum];

        UILabel m_desc;
        GameObject m_goodsParent;
        GameObject m_clickBtn;
        GameObject m_clickedBtn;

        Transform m_model;
        Transform m_modelParent;
        Animation m_checkInAni;
        float m_cardInnerSize = 100f;
        Vector3 m_modelPos = Vector3.zero;
        Transform[] m_sevenDays = new Transform[daysNum];
        /// <summary>
        /// Holds the spawned reward items by list index, so the next SetItems call can destroy
        /// them.
        /// </summary>
        GameObject[] m_sevenDayItems = new GameObject[6];
        /// <summary>
        /// Selected day 1..7. The starting value 0 means none, so the first LookSevenDayInfo call
        /// always proceeds.
        /// </summary>
        int m_curSevenDay = 0;

        void Awake()
        {
            isAwake = true;
            checkInfo = WelfareManager.Instance.m_checkInInfo;
            m_desc = transform.FindChild("Describel").GetComponent<UILabel>();
            m_goodsParent = transform.FindChild("Goods").gameObject;
            m_clickBtn = transform.FindChild("CheckButton").gameObject;
            m_clickedBtn = transform.FindChild("CheckedButton").gameObject;
            m_modelParent = transform.FindChild("Model");
            m_checkInAni = m_clickedBtn.GetComponent<Animation>();
            // The base position is saved so ModelPosition offsets apply to it instead of adding up
            // across models.
            m_modelPos = m_modelParent.localPosition;

            Transform buttonParent = transform.FindChild("SevenButton");
            if(buttonParent != null)
            {
                for (int i = 0; i < m_sevenDays.Length; i++)
                {
                    // Buttons are named "0".."6", and OnClick_SevenDayButton turns the name back
                    // into a day by adding one.
                    m_sevenDays[i] = buttonParent.FindChild(i.ToString());
                    UIEventListener.Get(m_sevenDays[i].gameObject).onClick += OnClick_SevenDayButton;


                    SevenDayLabel clsLabel = new SevenDayLabel();
                    clsLabel.dayLab = m_sevenDays[i].FindChild("Day").GetComponent<UILabel>();
                    clsLabel.promptLab = m_sevenDays[i].FindChild("Prompt").GetComponent<UILabel>();
                    clsLabel.goodBox = m_sevenDays[i].FindChild("Background").GetComponent<UISprite>();
                    m_sevenDaysLab[i] = clsLabel;
                }
            }
            UIEventListener.Get(m_clickBtn).onClick += OnClick_Receive;

            AddTextureBg(m_bgPath, transform.FindChild("LeftBg/LeftBgBak").GetComponent<UITexture>());
            InitSevenData();
        }

        /// <summary>
        /// Turns off the check-in animation and restarts the idle loop on a model that is already
        /// loaded.
        /// </summary>
        void OnEnable()
        {
            m_checkInAni.enabled = false;

            if(m_model != null)
            {
                Animation anim = m_model.GetComponent<Animation>();
                if(anim != null && anim["idle"] != null)
                {
                    anim.Play("idle");
                    anim.wrapMode = WrapMode.Loop;
                }
            }
        }

        /// <summary>
        /// The receive button and check-in animation change only when day is the one shown. The
        /// day's tag changes for any day. The animation is enabled after ChangeReceiveBtn, because
        /// that call disables it.
        /// </summary>
        public void ChangeBtnState(int day, CheckState state)
        {
            if (isAwake)
            {
                if (day == m_curSevenDay)
                {
                    ChangeReceiveBtn(state);
                    if(state == CheckState.Checked)
                    {
                        m_checkInAni.enabled = true;
                        m_checkInAni.Play("CheckIn");
                    }
                }
                SetTagState(day, state);
            }
        }
        
        /// <summary>
        /// Tags every day that has info, then selects a day to show.
        /// </summary>
        void InitSevenData()
        {
            if (checkInfo != null)
            {
                int end = daysNum;
                int start = 1;
                for (int i = start; i <= end; i++)
                {
                    if (i < checkInfo.Length && checkInfo[i] != null)
                    {
                        SetTagState(i, (CheckState)checkInfo[i].m_signState);
                    }
                }

                // The latest day that can still be claimed wins. Example: days 1-3 Checked and day
                // 4 Check selects day 4. If no day is Check, the latest Checked day is shown. If
                // neither exists, nothing is selected.
                for (int i = end; i >= start; i--)
                {
                    if (i < checkInfo.Length && checkInfo[i] != null && checkInfo[i].m_signState == (int)CheckState.Check)
                    {
                        LookSevenDayInfo(i);
                        return;
                    }
                }

                for (int i = end; i >= start; i--)
                {
                    if (i < checkInfo.Length && checkInfo[i] != null && checkInfo[i].m_signState == (int)CheckState.Checked)
                    {
                        LookSevenDayInfo(i);
                        return;
                    }
                }
            }
        }

        void OnClick_Receive(GameObject go)
        {
            // Sends only while the selected day is in range and still in the Check state. The
            // result comes back through ChangeBtnState.
            if (checkInfo!= null && m_curSevenDay >= 1 && m_curSevenDay < checkInfo.Length && checkInfo[m_curSevenDay] != null && checkInfo[m_curSevenDay].m_signState == (int)CheckState.Check)
            {
                SevenDaySignIn msg = new SevenDaySignIn();
                msg.m_dayCount = (byte)m_curSevenDay;
                Network.Networker.Instance.SendMessage(msg);
            }
        }

        /// <summary>
        /// Selecting the shown day again does nothing. Otherwise the previous day's label goes back
        /// to white. A day outside checkInfo still becomes m_curSevenDay, but nothing else changes.
        /// </summary>
        void LookSevenDayInfo(int dayCount)
        {
            if (dayCount != m_curSevenDay)
            {
                if (m_curSevenDay >= 1 && (m_curSevenDay - 1) < m_sevenDaysLab.Length)
                {
                    m_sevenDaysLab[m_curSevenDay - 1].dayLab.color = Color.white;
                }

                m_curSevenDay = dayCount;
                if (checkInfo != null && m_curSevenDay >= 1 && m_curSevenDay < checkInfo.Length)
                {
                    SignInInfo info = checkInfo[m_curSevenDay];
                    if (info != null)
                    {
                        ChangeReceiveBtn((CheckState)info.m_signState);
                        SetItems(info.m_itemList);
                        m_desc.text = string.Format(TextManager.GetText_S(TextDef.SevendayPanel_11), m_curSevenDay);
                        m_sevenDaysLab[m_curSevenDay - 1].dayLab.color = Color.green;
                    }
                }
            }
        }

        void ChangeReceiveBtn(CheckState state)
        {
            // Every state change stops the check-in animation first. States other than these three
            // change neither button.
            m_checkInAni.enabled = false;
            switch (state)
            {
                case CheckState.Check:
                    m_clickBtn.SetActive(true);
                    m_clickedBtn.SetActive(false);
                    break;
                case CheckState.Checked:
                    m_clickBtn.SetActive(false);
                    m_clickedBtn.SetActive(true);
                    break;
                case CheckState.UnCheck:
                    m_clickBtn.SetActive(false);
                    m_clickedBtn.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// A null list leaves the current items in place. Old items are destroyed before the model
        /// lookup, so when no model is found the items are cleared and none are created.
        /// </summary>
        void SetItems(List<SignItem> itemList)
        {
            if(itemList != null)
            {
                for (int i = 0; i < m_sevenDayItems.Length; i++)
                {
                    if(m_sevenDayItems[i] != null)
                    {
                        UnityEngine.Object.Destroy(m_sevenDayItems[i]);
                        m_sevenDayItems[i] = null;
                    }
                }
                var model = WelfareManager.Instance.GetSigninAwardModel(m_curSevenDay);
                if(model == null)
                {
                    return;
                }
                this.UpdateModel(model.ModelPath, model);

                int posIdx = 0;
                for (int i = 0; i < itemList.Count; i++)
                {
                    GameObject good = ItemSet.SetItem(m_goodsParent, itemList[i].m_itemID, itemList[i].m_itemNumber, true, false);
                    if (good != null)
                    {
                        // The item matching the model goes to the centre. The rest go on a row
                        // below it.
                        if (itemList[i].m_itemID == model.ItemId)
                        {
                            good.transform.localPosition = new Vector3(0, 0, 0);
                        }
                        else
                        {
                            // With 4 items, one of them the model's: 50*(4-2)=100, so posIdx 0,1,2
                            // give x = -100, 0, 100, centred under the model item.
                            good.transform.localPosition = new Vector3(posIdx * 100 - 50 * (itemList.Count - 2), -100, 0);
                            posIdx += 1;
                        }
                        // The collider makes the item clickable. The name carries the item id back
                        // to the click handler.
                        good.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
                        good.name = itemList[i].m_itemID.ToString();
                        m_sevenDayItems[i] = good;
                        UIEventListener.Get(good).onClick = (GameObject _go) =>
                        {
                            if (_go != null)
                            {
                                int goodsId = -1;
                                if (int.TryParse(_go.name, out goodsId))
                                {
                                    UICommon.BaseTips.Instance.TipsPanelShow(goodsId, _go, true);
                                }
                            }
                        };
                    }
                }
            }
        }

        void SetTagState(int day, CheckState state)
        {
            // Converts the day number 1..7 to the label index 0..6. Out-of-range days are ignored.
            day--;
            if (day >= 0 && day < m_sevenDaysLab.Length && m_sevenDaysLab[day] != null)
            {
                switch (state)
                {
                    case CheckState.Check:
                        m_sevenDaysLab[day].promptLab.text = TextManager.GetText_S(TextDef.SevendayPanel_10);
                        break;
                    case CheckState.Checked:
                        // A claimed day shows the opened gift sprite at 80x60 and clears its
                        // prompt.
                        UIResourPath.SetAllSprite(ResourceType.Public, m_sevenDaysLab[day].goodBox, "gift_1_open");
                        m_sevenDaysLab[day].goodBox.width = 80;
                        m_sevenDaysLab[day].goodBox.height = 60;
                        m_sevenDaysLab[day].promptLab.text = null;
                        break;
                    case CheckState.UnCheck:
                        m_sevenDaysLab[day].promptLab.text = null;
                        break;
                }
            }
        }

        void OnClick_SevenDayButton(GameObject go)
        {
            int index = -1;
            // If the name is not a number, TryParse sets index to 0, so the click selects day 1.
            int.TryParse(go.name, out index);
            LookSevenDayInfo(index + 1);
        }

        void AddTextureBg(string modelBg, UITexture uiTexture)
        {
            // The texture is kept in m_dynaUsedTextures when it loaded and the target exists.
            // Otherwise it is unloaded. The local reference is cleared after the callback runs.
            SevenDayPanel tPanel = this;
            TextureLoader.AsyncLoadTexture(modelBg, (UnityEngine.Object retObject) =>
            {
                Texture2D tex = retObject as Texture2D;
                if (tPanel != null && tex != null && uiTexture != null)
                {
                    uiTexture.mainTexture = tex;
                    m_dynaUsedTextures.Add(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }

                tPanel = null;
            });
        }

        /// <summary>
        /// The previous model is detached and unloaded first. If the new prefab does not exist, no
        /// model is shown afterwards.
        /// </summary>
        void UpdateModel(string modelPath, SigninAward data)
        {
            if (m_model != null)
            {
                m_model.parent = null;
                PelroTo.GameAssetsLoader.Unload(ref m_model);
            }

            if (ResourcesUtils.ExistAsset(modelPath, ".prefab"))
            {
                PelroTo.ResHolder res = PelroTo.GameAssetsLoader.LoadModelFromFile(modelPath);
                if (res)
                {
                    m_model = res;
                    OnModelLoaded(res, data);
                }
            }
        }

        /// <summary>
        /// dis is the smallest half-extent of the mesh bounds, or half the controller height for
        /// characters. A positive ModelSize divides it, and it is then passed with m_cardInnerSize
        /// to place the model. Example: extents (1,2,0.5) give 0.5, and ModelSize 2 gives 0.25.
        /// </summary>
        private void OnModelLoaded(Transform trans, SigninAward data)
        {
            if (trans != null)
            {
                trans.parent = m_modelParent;

                Common.UnityUtils.ResetLossyScale(trans);

                float dis = 0f;
                MeshFilter filter = trans.GetComponent<MeshFilter>();
                CharacterController charCtr = null;
                if (filter != null)
                {
                    Vector3 tr = filter.mesh.bounds.extents;
                    dis = tr.x > tr.y ? tr.y : tr.x;
                    dis = (dis > tr.z ? tr.z : dis);
                }
                else if ((charCtr = trans.GetComponent<CharacterController>()))
                {
                    dis = charCtr.height / 2f;
                    Animation anim = trans.GetComponent<Animation>();
                    if(anim != null)
                    {
                        anim.Play("idle");
                        anim.wrapMode = WrapMode.Loop;
                    }
                }

                if (data.ModelSize > 0)
                {
                    dis /= data.ModelSize;
                }

                if (data.ModelPosition != null)
                {
                    // The offset is added to the saved base position, so it does not carry over
                    // from the previous model.
                    m_modelParent.localPosition = m_modelPos + new Vector3(data.ModelPosition[0], data.ModelPosition[1], data.ModelPosition[2]);
                }
                else
                {
                    m_modelParent.localPosition = m_modelPos;
                }

                Vector3 pos = Vector3.zero;
                Camera mCam = UIManager.Instance.Camera3D;
                Common.CommonHelper.UIHelps.GetTargetObjectWorldPosAdjustedByUISize(m_modelParent.gameObject, dis, m_cardInnerSize, UIManager.Instance.camera, mCam, ref pos);
                // Effects inside the model are pointed at the 3D UI camera that renders it.
                var xffectComponents = trans.GetComponentsInChildren<Xft.XffectComponent>();
                for (int i = 0; i < xffectComponents.Length; i++)
                {
                    if (xffectComponents[i] != null)
                        xffectComponents[i].MyCamera = mCam;
                }
                trans.position = pos;

                Common.UnityUtils.SetLayer(trans, PelroTo.LayerUtils.UIRole, true);
                UIHelps.SetLookAtCamera(trans, UIHelps.UICameraType.Camera3D);
                // The configured rotation is applied after the look-at call and replaces its local
                // angles.
                if (data.ModelRotation != null)
                {
                    trans.localEulerAngles = new Vector3(data.ModelRotation[0], data.ModelRotation[1], data.ModelRotation[2]);
                }
            }
        }
    }
}
