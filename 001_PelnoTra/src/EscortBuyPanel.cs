/*
 * Sets up the escort form of the buy-buff panel from two static fields. m_EscortType picks which
 * setup key fills the item list, and m_EscortMapid names the map that EscortPanel checks before it
 * sends an escort request. InitPanel also uses m_isDie to choose between the confirm and buy
 * buttons, and for type 3 it shows the revive-item requirement.
 */
using UnityEngine;
using PelnoTra;

public class EscortBuyPanel : BuyAttribute
{
    /// <summary>
    /// Static, so one value is shared by every panel and read by EscortPanel's confirm handlers.
    /// </summary>
    public static int m_EscortMapid = 6001;
    /// <summary>
    /// Set outside this class. The values 1, 2 and 3 each pick a buff list; any other value leaves
    /// only the button setup.
    /// </summary>
    public static ushort m_EscortType = 0;

    protected override void InitPanel()
    {
        Scene scene = WorldState.activeScene;
        if(scene != null)
        {
            LocalPlayer player = scene.GetLocalPlayer();
            int camp = player.props.GetBaseProp<int>(RolebaseAttribute.Camp);

            if(m_isDie)
            {
                m_sureButton.SetActive(true);
                m_BtnBuy.SetActive(false);
            }
            else
            {
                m_sureButton.SetActive(false);
                m_BtnBuy.SetActive(true);
            }

            if (m_EscortType == 1)
            {
                SetItemList("escort_singleplayer_buf", 1);
            }
            else if (m_EscortType == 2)
            {
                SetItemList("escort_multiplayer_buf", 1);
            }
            else if (m_EscortType == 3)
            {
                m_text2.gameObject.SetActive(true);
                Database.GlobalSetup escorSetup = Database.GlobalSetup.Get("robbery_revive_item");
                if (escorSetup != null)
                {
                    // Row 0 of the first table holds the revive item id, and row 1 holds the count
                    // needed.
                    Common.DataTable dataTable = escorSetup.setpara.GetValue(0).ToTable();
                    if (dataTable != null)
                    {
                        int needNum = dataTable.GetValue(1).ToInteger();
                        int item_id = dataTable.GetValue(0).ToInteger();
                        Database.Item item = Database.Item.Get(item_id);
                        if (item != null)
                        {
                            string text = Locale.TextManager.GetText_S(Locale.TextDef.EffectiveTime_5);
                            text = string.Format(text, needNum,item.name);
                            m_text2.text = text;

                            if (m_isDie)
                            {
                                int itemCount = Goods.BackpackInfoManager.Instance.GetItemCountInBag(item.id);

                                // When the player is dead and has none of the item in the bag,
                                // both purchase buttons are hidden, only m_BtnOut is shown, and
                                // the text changes to the item-missing message.
                                if (itemCount <= 0)
                                {
                                    m_sureButton.SetActive(false);
                                    m_BtnBuy.SetActive(false);
                                    m_BtnOut.SetActive(true);

                                    text = Locale.TextManager.GetText_S(Locale.TextDef.EffectiveTime_6);
                                    text = string.Format(text, item.name);
                                    m_text2.text = text;
                                }
                            }
                        }
                    }
                }
                SetItemList("robbery_player_buf", 1);
            }
        }
        
    }
}
