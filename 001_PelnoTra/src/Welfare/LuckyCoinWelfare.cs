/*
 * Builds the lucky-coin welfare panel once, in Awake. It reads the coin count and the list of gift
 * records from the lucky-coin logic held by PanelLogicManager, and lays out one record row per
 * gift. It shows up to five reward items from the Lottery table and starts an asynchronous
 * background texture load. Reward icons open an item tip when clicked. GoTo closes the enclosing
 * welfare panel and then asks DailyManager to path to an NPC, while GiveBack only sends a one-key
 * give message; neither redraws the panel, so it shows the state read at Awake.
 */
using Common;
using Daily;
using Locale;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using System.Text;
using UICommon;
using UnityEngine;

namespace Welfare
{
    public class LuckyCoinWelfare : UIScene
    {
        private string m_bgPath = "Textures/UI/laba";
        private UILabel m_luckyCoinNum;
        private Transform m_goHead;
        private Transform m_giveBack;
        private Transform m_giveRecordPanel;
        /// <summary>
        /// Slot transforms Goods/1 to Goods/5, found in Awake; SetGoodsIcon puts the i-th reward
        /// into slot i.
        /// </summary>
        private List<Transform> m_goodsTrans = new List<Transform>();
        /// <summary>
        /// NPC id passed to MoveToNpcById when GoTo is clicked.
        /// </summary>
        private const int m_pathfindingNPC = 370;
        /// <summary>
        /// Both the number of slots looked up in Awake and the cap on the ids GetShowItem returns;
        /// raising it needs matching children under Goods, since a missing child makes Find return
        /// null.
        /// </summary>
        private const int m_maxGoodsNum = 5;

        public LuckyCoinWelfare()
        {

        }

        private void Awake()
        {
            m_luckyCoinNum = base.transform.Find("LuckIcon/Num").GetComponent<UILabel>();
            m_goHead = base.transform.Find("FriendsSend/Btn/GoTo");
            m_giveBack = base.transform.Find("FriendsSend/Btn/GiveBack");
            m_giveRecordPanel = base.transform.Find("FriendsSend/Content/ContentPanel");
            Transform GoodsTrans = base.transform.Find("Goods");
            // Slots are named from 1, so index 0 looks up child "1".
            for (int i = 0; i < m_maxGoodsNum; ++i)
            {
                m_goodsTrans.Add(GoodsTrans.Find((i + 1).ToString()));
            }

            UIEventListener.Get(m_goHead.gameObject).onClick += OnClick_GoTo;
            UIEventListener.Get(m_giveBack.gameObject).onClick += OnClick_GiveBack;

            // The labels and slots found above must exist before these fill calls run.
            WriteLuckyCoinNum();
            LoadLuckyCoinGain(Singleton<PanelLogicManager>.Instance.luckyCoinLogic.gainLucyCoinInfoList);
            FillFont();
            SetGoodsIcon(GetShowItem());

            TextureLoader.AsyncLoadTexture(m_bgPath, retObject =>
            {
                Texture2D bgTexture = retObject as Texture2D;

                // A destroyed Unity object compares equal to null, so if the panel is gone when
                // the texture arrives, the texture is unloaded instead of applied.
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
        }

        //设置物品ICON
        void SetGoodsIcon(List<int> itemList)
        {
            // A null list leaves every slot empty; ids beyond the slot count are skipped by the
            // index check.
            if (itemList != null)
            {
                for (int i = 0; i < itemList.Count; ++i)
                {
                    if (i < m_goodsTrans.Count)
                    {
                        // The count is fixed at 1 for display.
                        GameObject item = ItemSet.SetItem(m_goodsTrans[i].gameObject, itemList[i], (uint)1,false, false);
                        if (item != null)
                        {
                            // The 100 by 100 collider makes the icon clickable; the icon is
                            // recentred in its slot and named by its item id, and the click
                            // handler parses the name back into the id.
                            BoxCollider itemBoxCollider = item.AddComponent<BoxCollider>();
                            itemBoxCollider.size = new Vector3(100, 100, 0);
                            item.transform.localPosition = Vector3.zero;
                            item.name = itemList[i].ToString();

                            UIEventListener.Get(item).onClick = delegate(GameObject _go)
                            {
                                if (_go != null)
                                {
                                    int tempId = -1;
                                    // A name that does not parse as an int shows no tip.
                                    if (int.TryParse(_go.name, out tempId))
                                    {
                                        Singleton<BaseTips>.Instance.TipsPanelShow(tempId, _go);
                                    }
                                }
                            };
                        }
                    }
                    
                }
                            
            }
            
        }

        //取前5个需要展示的奖励物品
        List<int> GetShowItem()
        {
            // Walks the Lottery keys in the order GetKeys returns them and keeps the Item_id of
            // rows with Is_show equal to 1, stopping at five; with shown rows 2, 4, 5, 7, 8 and 9,
            // the items of the first five are kept. No keys gives an empty list.
            List<int> tempList = new List<int>();

            List<int> keysList = Database.Lottery.GetKeys(false);
            int tempNum = 0;
            if (keysList != null)
            {
                for (int i = 0; i < keysList.Count; ++i)
                {
                    Database.Lottery tempLottery = Database.Lottery.Get(keysList[i]);
                    if (tempLottery != null && tempLottery.Is_show == 1)
                    {
                        tempList.Add(tempLottery.Item_id);
                        ++tempNum;
                        if (tempNum >= m_maxGoodsNum)
                        {
                            break;
                        }
                    }
                }
            }

            return tempList;
        }      

        public void Destroy()
        {

        }


        /// <summary>
        /// Fills the static captions from localized text; each path must exist under the panel or
        /// Find returns null.
        /// </summary>
        private void FillFont()
        {
            transform.Find("Describel").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.LuckyCoinWelfare_CoinDes);
            transform.Find("FriendsSend/Title/Desc").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.LuckyCoinWelfare_GiveRecord);
            transform.Find("FriendsSend/Btn/GoTo/Desc").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.LuckyCoinWelfare_GoLottery);
            transform.Find("FriendsSend/Btn/GiveBack/Desc").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.LuckyCoinWelfare_GiveBack);
        }

        void WriteLuckyCoinNum()
        {
            int luckyCoinNum = Singleton<PanelLogicManager>.Instance.luckyCoinLogic.luckyCoinNum;
            m_luckyCoinNum.text = luckyCoinNum.ToString();
        }

        /// <summary>
        /// Each record becomes a new GiveRecord prefab instance under the content panel, stacked 50
        /// units apart from y = 100 downward: rows 0, 1 and 2 sit at y = 100, 50 and 0. A null list
        /// adds no rows.
        /// </summary>
        void LoadLuckyCoinGain(List<GainLuckyCoinInfo> m_gainlockyCoinInfoList)
        {
            if (m_gainlockyCoinInfoList != null)
            {
                int posY = 100;
                for (int i = 0; i < m_gainlockyCoinInfoList.Count; ++i)
                {
                    GainLuckyCoinInfo temp = m_gainlockyCoinInfoList[i];

                    // The prefab is loaded on each pass; if it is null, that record is skipped but
                    // its row position is still used.
                    UnityEngine.Object prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/WelfarePanel/GiveRecord");
                    if (prefab != null)
                    {
                        GameObject GiveRecordGameObj = UnityEngine.Object.Instantiate(prefab) as GameObject;
                        UILabel contentLabel = GiveRecordGameObj.transform.GetComponent<UILabel>();
                        if (contentLabel != null)
                        {
                            // m_time is split into minutes and seconds, each shown with two
                            // digits: 125 gives "02" and "05", 725 gives "12" and "05". The
                            // builder always gets a leading "0" but is used only for values of 9
                            // or less.
                            uint minute = temp.m_time / 60;
                            uint second = temp.m_time % 60;
                            StringBuilder temps = Common.StringUtils.newStringBuilder;
                            temps.Append("0");
                            temps.Append(minute.ToString());
                            string minuteStr = minute <= 9 ? temps.ToString() : minute.ToString();
                            temps = Common.StringUtils.newStringBuilder;
                            temps.Append("0");
                            temps.Append(second.ToString());
                            string secondStr = second <= 9 ? temps.ToString() : second.ToString();
                            // Format arguments are minutes, seconds and friend name, in that
                            // order.
                            string content = string.Format(TextManager.GetText_S(TextDef.GiveRecord_Content), minuteStr, secondStr, GetFriendsName(temp.m_friendID));
                            contentLabel.text = content;
                        }
                        // The parent is set before position and scale, so those are applied in the
                        // content panel's local space.
                        GiveRecordGameObj.transform.parent = m_giveRecordPanel;
                        GiveRecordGameObj.transform.localPosition = new Vector3(10,posY-( i * 50), 0);
                        GiveRecordGameObj.transform.localScale = Vector3.one;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty string when FriendsManager has no entry for the id.
        /// </summary>
        string GetFriendsName(UInt64 friendID)
        {
            string friendName = string.Empty;
            FriendInfo friendInfo = Singleton<FriendsManager>.Instance.GetFriendInfo(friendID);
            if (friendInfo != null)
            {
                friendName = friendInfo.m_friendName;
            }
            return friendName;
        }

        void OnClick_GoTo(GameObject go)
        {
            // The welfare panel is closed before pathing starts.
            CloseWelfarePanel();
            Singleton<DailyManager>.Instance.MoveToNpcById(m_pathfindingNPC);
        }

        void OnClick_GiveBack(GameObject go)
        {
            // Only sends the request; the coin count and records shown here are not updated by it.
            U2GS_OneKeyGiveLucky msg = new U2GS_OneKeyGiveLucky();
            Networker.Instance.SendMessage(msg);
        }

        void CloseWelfarePanel()
        {
            // If TryWelfarePanel returns null, nothing is closed.
            WelfarePanel welfarePanel = Singleton<SinglePanelMgr>.Instance.TryWelfarePanel();
            if (welfarePanel != null)
            {
                Singleton<UIManager>.Instance.CloseScene(welfarePanel);
            }
        }
    }
}
