/*
 * Writes an owned/needed count onto a label, green when enough and red when short, and returns
 * true when the player is short.
 */
using UnityEngine;
using Goods;
using Locale;
using Common;

/// <summary>
/// Where BackpackInfoManager.GetItemNum counts: type 1 is the wallet (role properties), any other
/// type the backpack.
/// </summary>
public enum StoreType
{
    STORE_BACKPACK = 0,
    STORE_WALLET = 1,
}

public static class UILabelTool
{
    /// <summary>
    /// Positive ids count backpack items; negative ids are negated wealth types counted from the
    /// wallet, and 0 counts nothing. Owning 3 of 5 writes "[ff0000]3[-]/5" and returns true.
    /// </summary>
    public static bool SetMaterial(UILabel label, int itemId, long needNum)
    {
        long owned = 0;
        if (itemId > 0)
        {
            owned = (uint)BackpackInfoManager.GetItemNum((byte)StoreType.STORE_BACKPACK, itemId, false);
        }
        else if(itemId<0)
        {
            owned = (uint)BackpackInfoManager.GetItemNum((byte)StoreType.STORE_WALLET, -itemId, true);
            itemId = ItemSet.GetWealthyItemId((WealthType)(-itemId));
        }
        if (label != null)
        {
            label.text = string.Format("[{0}]{1}[-]/{2}",owned >= needNum ? "00ff00" : "ff0000" ,  UIData.GetStrNum((ulong)owned),
                UIData.GetStrNum((ulong)needNum));

        }
        return owned < needNum;
    }

    public static bool SetMaterial(UILabel label, WealthType type, long needNum)
    {
        return SetMaterial(label, -(int)type, needNum);
    }
}
