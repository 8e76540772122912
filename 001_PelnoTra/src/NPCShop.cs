/*
 * Records which NPC the player is shopping at and sends the server a request for that NPC's store
 * item list. It also maps a numeric wealth type to the player attribute that pays for an item.
 */
using UnityEngine;
using PelnoTra;
using Network.Messages;
using Network;

public class NPCShop : Singleton<NPCShop>
{
    public uint m_npcId;
    public ulong m_npcCode;

    public override void Initialize()
    {
    }

    public override void Uninitialize()
    {
    }

    /// <summary>
    /// 发送NPC商店请求
    /// </summary>
    /// <param name="npcStoreId"></param>
    public void RequestItemList(uint npcId, ulong npcCode)
    {
        m_npcId = npcId;
        m_npcCode = npcCode;
        // Only the NPC code goes into the request. The npcId is kept in m_npcId but is not part of
        // the message.
        U2GS_LookInfoItemListAtNpcStore NSR = new U2GS_LookInfoItemListAtNpcStore();
        NSR.m_npccode = npcCode;
        Networker.Instance.SendMessage(NSR);
    }

    /// <summary>
    /// 所需财富
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static RolebaseAttribute GetNpcWealthy(int type)
    {
        switch (type)
        {
            case (int)WealthType.BindGold:
                return RolebaseAttribute.BindGold;

            case (int)WealthType.Gold:
                return RolebaseAttribute.Gold;

            case (int)WealthType.Diamond:
                return RolebaseAttribute.Diamond;

            // Any type other than BindGold, Gold or Diamond falls through to BindDiamond,
            // including unknown values.
            default:
                return RolebaseAttribute.BindDiamond;
        }
    }
}
