/*
 * Holds the last pet battle settlement, copied from a PVE or a PVP result message, together with a
 * flag marking it as consumed. Both setters clear the flag and Delete sets it. A PVP result is
 * given a fixed score and isPVE false.
 */
using UnityEngine;

using Locale;
using Network.Messages;
using Common;
using Network;
using System.Collections.Generic;
using MountAndPet;

public class PetRoundBattleResult
{
    public sbyte m_res;
    public int m_coin;
    public int m_exp;
    public sbyte m_score;
    public List<PveItem> m_itemList;
    public bool isPVE;
    private bool m_isDelete = false;

    public PetRoundBattleResult() { }
    public bool IsDelete
    {
        get { return m_isDelete; }
    }
    public void Delete()
    {
        m_isDelete = true;
    }
    //PVE
    public void SetPetRoundBattleResult(GS2U_PVEBattleResult msg)
    {
        m_res = msg.m_res;
        m_coin = msg.m_coin;
        m_exp = msg.m_exp;
        m_score = msg.m_score;
        m_itemList = msg.m_itemList;
        isPVE = true;
        m_isDelete = false;
    }
    //PVP
    public void SetPetRoundBattleResult(GS2U_PvpBattleResult msg)
    {
        m_res = msg.m_res;
        m_coin = msg.m_coin;
        m_exp = msg.m_exp;
        // A fixed 3 fills all three star slots on the result panel for PVP.
        m_score = 3;
        isPVE = false;
        m_isDelete = false;
    }

}
