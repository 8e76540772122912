/*
 * Holds references to a character's HUD widgets: the HP number label, the HP and MP bars, the
 * target-info bars, and the title and rank sprites or labels.
 */
using UnityEngine;

namespace HUD
{
    public class Entry_CharaMsg
    {
        public UILabel label = null;	//自身、队友、宠物用于显示血量数字
		public UISprite targetHP = null;//自身、队友、宠物显示血量
		public UISprite targetMP = null;//自身、队友、宠物显示魔量
		//目标信息下血量和魔量
		public UISprite targetInfoHp = null;
		public UISprite targetInfoMp = null;
		public UISprite titleBg;			//屠戮皇冠称号图
		public UILabel titleName;			//屠戮名字
		public UILabel playerDarkLandLebel;//角色暗影等级
		public UISprite playerDarkLandSprite;//角色暗影图
		public UISprite playerLimiteTitle;//角色限时评分的称号
    }
}
