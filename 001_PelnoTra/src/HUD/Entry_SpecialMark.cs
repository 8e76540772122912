/*
 * Holds the monster mark sprites, including the boss battle-start marker, and a texture.
 */
using UnityEngine;

namespace HUD
{
    public class Entry_SpecialMark
    {
    	public UISprite monsterMark = null;
		public UIArrayTexture arrayTexture; 
		public UISprite      monsterMark_Boss=null;  //boss开始战斗的标记
    }
}
