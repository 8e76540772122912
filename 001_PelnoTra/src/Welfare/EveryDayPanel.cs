/*
 * Daily sign-in panel that shows the first sign-in entry from WelfareManager, meaning its reward
 * items and its button state. Awake caches the widgets, starts three asynchronous texture loads,
 * draws the entry and wires the sign-in button. A click sends EveryDaySignIn only while that entry
 * is in the Check state. ChangeBtnState is public so the button and the "CheckIn" animation can be
 * switched once sign-in has been confirmed.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using Network.Messages;
using UICommon;

namespace Welfare
{
    public class EveryDayPanel : UIScene
    {
        /// <summary>
        /// Resource paths for the background and the two character portraits loaded in Awake.
        /// </summary>
        private string m_bgPath = "Textures/UI/QianDao_bak";
        private string m_roleOneName = "Textures/Image_npc/NpcShow_21";
        private string m_roleTwoName = "Textures/Image_npc/NpcShow_18";
        //设置最大显示数量,保持第一排和两排对齐
        private const int MaxShowCount = 4;
        /// <summary>
        /// Set at the start of Awake, so ChangeBtnState does nothing before the widgets are cached.
        /// </summary>
        private bool isAwake = false;

        /// <summary>
        /// Taken once in Awake, so later changes to WelfareManager's array reference are not picked
        /// up here.
        /// </summary>
        private SignInInfo[] checkInfo;
        private UILabel m_desc;
        private GameObject m_goodsParent;
        private GameObject m_clickBtn;
        private GameObject m_clickedBtn;
        private Animation m_checkInAni;

        public EveryDayPanel()
        { 
        
        }

    	private void Awake()
    	{
            isAwake = true;
            checkInfo = Singleton<WelfareManager>.Instance.m_checkInInfo;
            //转换描述
            m_desc = transform.FindChild("Describel").GetComponent<UILabel>(); 
            //物品父物体
            m_goodsParent = transform.FindChild("Goods").gameObject;
            //签到按钮
            m_clickBtn = transform.FindChild("CheckButton").gameObject;
            m_clickedBtn = transform.FindChild("CheckedButton").gameObject;
            m_checkInAni = m_clickedBtn.GetComponent<Animation>();
            //立绘1
            EveryDayPanel tPanel1 = this;
            TextureLoader.AsyncLoadTexture(m_roleOneName, (Object retObject) =>
            {
                Texture2D retTexture = retObject as Texture2D;
                if (tPanel1 != null)
                {
                    UITexture roleOneTex = transform.FindChild("RoleOne").GetComponent<UITexture>();
                    if (roleOneTex != null && retTexture != null)
                    {
                        roleOneTex.mainTexture = retTexture;
                        // The widget takes the texture's pixel size before ResizeUIByObj adjusts
                        // it.
                        roleOneTex.width = retTexture.width;
                        roleOneTex.height = retTexture.height;
                        TextureLoader.ResizeUIByObj(roleOneTex, retObject);
                    }
                    // Loaded textures are kept in m_dynaUsedTextures together with the panel's
                    // other dynamically loaded textures.
                    m_dynaUsedTextures.Add(retTexture);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref retTexture);
                }
                tPanel1 = null;
            });
            //立绘2
            EveryDayPanel tPanel2 = this;
            TextureLoader.AsyncLoadTexture(m_roleTwoName, (Object retObject) =>
            {
                Texture2D retTexture = retObject as Texture2D;
                if (tPanel2 != null)
                {
                    UITexture roleOneTex = transform.FindChild("RoleTwo").GetComponent<UITexture>();
                    if (roleOneTex != null && retTexture != null)
                    {
                        roleOneTex.mainTexture = retTexture;

                        roleOneTex.width = retTexture.width;
                        roleOneTex.height = retTexture.height;
                        TextureLoader.ResizeUIByObj(roleOneTex, retObject);
                    }
                    m_dynaUsedTextures.Add(retTexture);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref retTexture);
                }
                tPanel2 = null;
            });

            //背景1
            EveryDayPanel tPanel3 = this;
            TextureLoader.AsyncLoadTexture(m_bgPath, (Object retObject) =>
            {
                Texture2D retTexture = retObject as Texture2D;
                if (tPanel3 != null)
                {
                    UITexture bgTex = transform.FindChild("LeftBg/LeftBgBak").GetComponent<UITexture>();
                    if (bgTex != null && retTexture != null)
                    {
                        bgTex.mainTexture = retTexture;
                    }
                    m_dynaUsedTextures.Add(retTexture);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref retTexture);
                }
                tPanel3 = null;
            });
            //初始化
            InitEveryData();
            //签到
            UIEventListener.Get(m_clickBtn).onClick = (GameObject _go) => 
            {
                int checkIndex = 0;
                // Only the first entry is checked, and the request is sent only in the Check
                // state.
                if(checkInfo != null && checkInfo[checkIndex] != null && checkInfo[checkIndex].m_signState == (byte)CheckState.Check)
                { 
                    EveryDaySignIn everyDaySignIn = new EveryDaySignIn();
                    Networker.Instance.SendMessage(everyDaySignIn);
                }
            };
        }

        private void OnEnable()
        { 
            // Reopening the panel does not replay the sign-in animation. It plays again only
            // through ChangeBtnState.
            m_checkInAni.enabled = false;
        }

        public void ChangeBtnState(CheckState state, bool playAni)
        {
            if (isAwake)
            {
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

                // The animation plays only when it is asked for and the new state is Checked.
                // Every other call stops it.
                if (playAni && state == CheckState.Checked)
                {
                    m_checkInAni.enabled = true;
                    m_checkInAni.Play("CheckIn");
                }
                else
                {
                    m_checkInAni.enabled = false;
                }
            }

        }

        private void InitEveryData()
        {
            int checkIndex = 0;
            // A null array or a null first entry leaves the items and the buttons as the prefab
            // sets them.
            if (checkInfo != null && checkInfo[checkIndex] != null)
            {
                SetCurItems(checkInfo[checkIndex].m_itemList);
                ChangeBtnState((CheckState)checkInfo[checkIndex].m_signState,false);
            }
        }

        private void SetCurItems(List<SignItem>  itemList)
        {
            if (itemList != null)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    GameObject itemObj = ItemSet.SetItem(m_goodsParent, (int)itemList[i].m_itemID, (uint)itemList[i].m_itemNumber, true, false);
                    if (itemObj != null)
                    {
                        //水平一共显示几个
                        int hCount = (itemList.Count - i / MaxShowCount * MaxShowCount);
                        //最大显示MaxShowCount个
                        hCount = (hCount <= MaxShowCount) ? hCount : MaxShowCount;
                        BoxCollider itemBox = itemObj.AddComponent<BoxCollider>();
                        itemBox.size = new Vector3(100, 100, 0);
                        //位置计算
                        itemObj.transform.localPosition = new Vector3((i % MaxShowCount) * 100 - 50 * (hCount - 1), (i / MaxShowCount) * 100, 0f);
                        // The name stores the item id so the shared click handler can parse it
                        // back. A name that fails to parse shows no tip.
                        itemObj.name = itemList[i].m_itemID.ToString();
                        UIEventListener.Get(itemObj).onClick = (GameObject _go) =>
                        {
                            if (_go != null)
                            {
                                int itemID = -1;
                                if (int.TryParse(_go.name, out itemID))
                                {
                                    Singleton<BaseTips>.Instance.TipsPanelShow(itemID, _go);
                                }
                            }
                        };
                    }
                }
            }
        }
    }
}
