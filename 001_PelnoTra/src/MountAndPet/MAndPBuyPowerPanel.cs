/*
 * Shows a dialog that quotes the gold price for buying power and shows today's purchase count,
 * then sends a buy request to the server once the player confirms. Open either reuses the existing
 * panel or loads the prefab, and then calls Display so the texts match the current VIP level and
 * purchase count. Display works out the price, which OnBuy uses in its confirmation text. On
 * confirm, ComfirmBuyHandle sends the request and closes the panel.
 */
using System;
using UnityEngine;
using Common;
using Network;
using Network.Messages;
using Database;
using Locale;
using UICommon;

namespace MountAndPet
{
    public class MAndPBuyPowerPanel : UIScene
    {
        private UILabel m_content;
        private UILabel m_countTip;
        private UILabel m_vipTip;
        /// <summary>
        /// Price worked out by Display and reused by OnBuy's confirmation text; stays 0 when the
        /// price config is missing.
        /// </summary>
        private int m_money;

        public MAndPBuyPowerPanel()
        {

        }

        public static MAndPBuyPowerPanel Open()
        {
            MAndPBuyPowerPanel panel = UIManager.Instance.FindUISceneByType<MAndPBuyPowerPanel>();
            // The cast makes the check use Unity's overloaded equality, which also treats a
            // destroyed panel as null.
            if ((UnityEngine.Object)panel == (UnityEngine.Object)null)
            {
                panel = UIManager.Instance.OpenScene<MAndPBuyPowerPanel>("UI/Panel/MountAndPet/MAndPBuyPowerPanel", true, true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            panel.Display();
            return panel;
        }

        public void Display()
        {
            int vipLev = VipManager.Instance.VipLevel;
            int buyCount = Daily.DailyManager.Instance.GetMapEnterCount(0, 32);
            int count = 50;
            // Reset on every call so a missing config does not leave the previous price in place.
            m_money = 0;
            GlobalSetup setup = GlobalSetup.Get("petwar_addgold");
            if (setup != null && setup.setpara != null)
            {
                // Price entries are indexed by purchases already made, and the index is clamped to
                // the last entry. For example, with 3 entries, buyCount 0 to 2 picks entries 0 to
                // 2, and any buyCount of 3 or more keeps using entry 2.
                int index = (buyCount >= setup.setpara.GetArrayCount()) ? setup.setpara.GetArrayCount() - 1 : buyCount;
                m_money = setup.setpara.GetInteger(index);
            }
            int addCount = 0;
            GlobalSetup setupAdd = GlobalSetup.Get("petwar_add");
            if (setupAdd != null && setupAdd.setpara != null)
            {
                int vipLevel = 0;
                // Each entry should be a two-value pair of VIP level and bonus, and other entries
                // are skipped. addCount is overwritten for every pair whose level the player
                // meets, so the last qualifying pair in array order wins. For example, with pairs
                // at levels 0, 3 and 6 and VIP 4, the level-3 pair's bonus is used.
                for (int i = 0; i <= setupAdd.setpara.GetArrayCount() - 1; ++i)
                {
                    DataTable table = setupAdd.setpara.GetTable(i);
                    if (table != null && table.GetArrayCount() == 2)
                    {
                        vipLevel = table.GetInteger(0);
                        if (vipLev >= vipLevel)
                        {
                            addCount = table.GetInteger(1);
                        }
                    }
                }
            }
            // count is the fixed second argument of the price text.
            m_content.text = String.Format(TextManager.GetText_S(TextDef.MAndPBuyPowerPanel_1), m_money, count);
            m_countTip.text = String.Format(TextManager.GetText_S(TextDef.MAndPBuyPowerPanel_2), buyCount, addCount);
        }

        private void Awake()
        {
            m_content = transform.Find("Anchor/Tip").GetComponent<UILabel>();
            m_countTip = transform.Find("Anchor/BuyCount").GetComponent<UILabel>();
            m_vipTip = transform.Find("Anchor/VipTip").GetComponent<UILabel>();
            UIEventListener.Get(transform.Find("Anchor/ButtonClose").gameObject).onClick += OnClose;
            UIEventListener.Get(transform.Find("Anchor/ButtonBuy").gameObject).onClick += OnBuy;
        }

        private void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this, true);
        }

        private void OnBuy(GameObject go)
        {
            ButtonInformation btn1 = new ButtonInformation();
            btn1.buttonName = TextManager.Instance.GetTextConfirm();
            btn1.buttonFunc = ComfirmBuyHandle;
            ButtonInformation btn2 = new ButtonInformation();
            btn2.buttonName = TextManager.Instance.GetTextCancel(); ;
            btn2.buttonFunc = null;
            string msg = String.Format(TextManager.GetText_S(TextDef.MAndPBuyPowerPanel_4), m_money);
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, msg, btn1, btn2);
        }

        /// <summary>
        /// Sends the request and closes at once, without waiting for a server reply.
        /// </summary>
        private void ComfirmBuyHandle()
        {
            U2GS_BuyPower msg = new U2GS_BuyPower();
            Networker.Instance.SendMessage(msg);
            OnClose(null);
        }
    }
}
