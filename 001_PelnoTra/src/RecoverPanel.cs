/*
 * Wires the recycle window: it finds the offset root, the ItemStorage grid under "Items" and the
 * close button, and sets the title and wrapped description text. It redraws a single grid slot
 * whenever the goods-update signal reports a change in the recycle container.
 */
using Common;

using UnityEngine;
using Game;
using Locale;

public class RecoverPanel : UIScene
{
    private Transform m_offset = null;
    private ItemStorage m_recoverItem = null;
    private GameObject m_closeButton = null;

    void Awake()
    {
        m_offset = this.transform.FindChild("Anchor/Offset");
        m_recoverItem = m_offset.FindChild("Items").GetComponent<ItemStorage>();
        m_closeButton = m_offset.FindChild("Close_Button").gameObject;
        UIEventListener.Get(m_closeButton).onClick += OnClick_Close;

        GetBroadcast();

        SetName();
    }

    private void GetBroadcast()
    {
        // Unsubscribed in OnPreDestroy so the signal stops calling into a destroyed panel.
        Sig.goods.slot_GoodsUpdateOne += OnGoodsUpdateOne;
    }

    private void SetName()
    {
        m_offset.FindChild("Background/RoleTitle/Name").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef._100334);
        WordwrapUtil.WrappedUILabel(m_offset.FindChild("Describe").GetComponent<UILabel>(), TextManager.GetText_S(TextDef._50225));
    }

    protected override void OnPreDestroy()
    {
        Sig.goods.slot_GoodsUpdateOne -= OnGoodsUpdateOne;
    }

    void OnGoodsUpdateOne(byte bagType, byte index)
    {
        // Updates for other containers are ignored.
        if (bagType == (byte)Goods.ContainerType.Item_Location_Recycle)
        {
            m_recoverItem.UpdateOne(index);
        }
    }

    void OnClick_Close(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this, true);
    }
}
