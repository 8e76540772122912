/*
 * Looks up the experience needed for a level and career in the Lua table player_base, which the
 * static constructor loads on first use.
 */
using UnityEngine;

namespace Database{
	public class DataCommom
	{ 
		const string DBName_PlayerBase = "player_base";
		// Database.player_base = {   [level][career] = {level = 等级, career = 职业, Exp = 所需要经验}, >> 玩家基础数值
		static DataCommom()
		{	   
			UniLuax.LuaDatabase.sharedInstance.Load(DBName_PlayerBase); 
		}

		public static int GetPlayerExp(int level,int career)
		{
			// Returned unchanged when the query throws, after the exception is logged. Level 10
			// with career 2 queries Database.player_base[10][2].Exp.
			int exp = 31951209; 
			try
			{
				string strTemp = string.Format("Database.player_base[{0}][{1}].Exp",level,career);
				exp = UniLuax.LuaDatabase.sharedInstance.QueryValue<int>(strTemp);
			}
			catch (System.Exception _e)
			{
				Common.ULogFile.sharedInstance.LogException(_e);   
			} 
			return exp;
		}  
		 	 
	}
}
