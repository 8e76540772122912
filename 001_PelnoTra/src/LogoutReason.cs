/*
 * Two logout reasons starting at 1, so a default 0 matches neither member.
 */
using UnityEngine;
using EquipmentDefine;
using Goods;

public enum LogoutReason
{
    Logout_MainPanel = 1,       // 切换角色
    Logout_Platform,            // 切帐号
}
