/*
 * Plays UI sounds through Game.Sig.UI.emit_PlaySound. The sound is either a raw name or the path
 * stored in Database.EventSoundCfg under a TEvent's integer value. Attack and hit paths are built
 * by appending the career number and a random variant index to the configured base path; Play
 * appends the career without a variant. The login flag sends the built path through
 * EquipTool.ResetLoginSyncPath before it is emitted. A missing config row makes playing do nothing
 * and makes the path getters return an empty string.
 */
using System;
using System.Text;
using Common;
using UnityEngine;



public static class EventSound
{
	/// <summary>攻击音效数量</summary>
	private const int AttackSoundNum = 3;
	/// <summary>受击音效数量</summary>
	private const int BeAttackSoundNum = 2;
	/// <summary>蓄力音效标志</summary>
	public const int Skill_ChargeSoundTag = 1;
	/// <summary>蓄力音效数量</summary>
	public const int Skill_MaxChargeSound = 2;
	/// <summary>没放技能前的音效标志</summary>
	public const int Skill_ActionSoundTag = 2;
	/// <summary>释放前音效数量</summary>
	public const int Skill_MaxActionSound = 3;
	/// <summary>读条音效标志</summary>
	public const int Skill_PrepareSoundTag = 3;
	/// <summary>读条音效数量</summary>
	public const int Skill_MaxPrepareSound = 3;
	/// <summary>飞行弹体音效标志</summary>
	public const int Skill_MissileSoundTag = 4;
	/// <summary>飞行弹体音效数量</summary>
	public const int Skill_MaxMissileSound = 3;
	/// <summary>受击音效标志</summary>
	public const int Skill_BeAtkSoundTag = 5;
	/// <summary>受击音效数量</summary>
	public const int Skill_MaxBeAtkSound = 3;
	/// <summary>技能吸收音效标志</summary>
	public const int Skill_AbsorbSoundTag = 6;
	/// <summary>技能吸收音效数量</summary>
	public const int Skill_MaxAbsorbSound = 3;
	/// <summary>玩家攻击音效标志</summary>
	public const int Player_AttackVoiceTag = 10;
	/// <summary>玩家受击音效标志</summary>
	public const int Player_BeAttackSoundTag = 11;
	
    /// <summary>
    /// Each value is the row id passed to EventSoundCfg.Get, so renumbering a member changes which
    /// configured sound plays.
    /// </summary>
    public enum TEvent
    {
        MissionFinish = 1,
        PhaseFinish = 2,
        Buy = 3,
        Sold = 4,
        UIClose = 5,
        Error = 6,
        OpenBag = 7,
        NormalClick = 8,
        LevelUp = 9,
        Transform = 10,
        Logo= 11,
        PlanesIn = 12,
        PlanesOut = 13,
        EquipImprove = 14,
        ItemSelect = 15,
        DiamondMerge = 16,
        DiamondInlay = 17,
        GuildCreate = 18,
        Five = 19,
        Four = 20,
        Three = 21,
        Two = 22,
        One = 23,
        CombatLose = 24,
        CombatSccess = 25,
        CombatStart =26,
        CombatTimeIsOver =27,
        NewMail =28,
        BagFill = 29,
        Introduce = 30,
        StrengthNotEnough = 31,
        AttackSound = 32,
        BeAttackSound = 33,
        TransformBack = 34,
        OpenShop = 35,
        CloseShop = 36,
        GetNewMount = 37,
        MountUpStar = 38,

        CardCancel = 39,
        CardClick = 40,
        CardPage = 41,

        LoginCardBreak = 42,
        LoginPalSound1 = 43,
        LoginPalSound2 = 44,
        LoginPalSound3 = 45,
        LoginPalSound4 = 46,
        LoginPalSound5 = 47,
        LoginPalSound6 = 48,

        LoginLoliSound1 = 49,
        LoginLoliSound2 = 50,
        LoginLoliSound3 = 51,
        LoginLoliSound4 = 52,
        LoginLoliSound5 = 53,
        LoginLoliSound6 = 54,
        LoginLoliSound7 = 55,

        LoginWizSound1 = 56,
        LoginWizSound2 = 57,
        LoginWizSound3 = 58,
        LoginWizSound4 = 59,
        LoginWizSound5 = 60,
        LoginWizSound6 = 61,
        LoginWizSound7 = 62,
        LoginWizSound8 = 63,

        LoginAssSound1 = 64,
        LoginAssSound2 = 65,
        LoginAssSound3 = 66,
        LoginAssSound4 = 67,
        LoginAssSound5 = 68,
        LoginAssSound6 = 69,
        LoginAssSound7 = 70,

        ui_message = 71,
	}

	public static void play(string soundName)
	{
		Game.Sig.UI.emit_PlaySound(soundName);
	}

	/// <summary>
	/// Casts the event to its config id. When isLoginResetPath is set, the configured path goes
	/// through ResetLoginSyncPath with false before it is emitted.
	/// </summary>
	public static void play(TEvent evt, bool isLoginResetPath = false)
	{
		Database.EventSoundCfg cfg = Database.EventSoundCfg.Get((int)evt);
		if (cfg != null)
		{
			if (isLoginResetPath)
			{
				Game.Sig.UI.emit_PlaySound(PelnoTra.EquipTool.ResetLoginSyncPath(cfg.sound, false));
			}
			else
			{
				Game.Sig.UI.emit_PlaySound(cfg.sound);
			}
			
		}
	}


	/// <summary>
	/// 获取攻击声相对路径
	/// </summary>
	/// <param name="career"></param>
	public static string GetAttackSoundPath(int career)
	{
		Database.EventSoundCfg cfg = Database.EventSoundCfg.Get((int)TEvent.AttackSound);
		if (cfg != null)
		{
			// Path is the config path, then the career digits, then the variant; for example
			// career 2 with a roll of 3 appends "23".
			StringBuilder sb = StringUtils.newStringBuilder;
			sb.Append(cfg.sound);
			sb.Append(career.ToString());
			// Random.Range with int arguments excludes the max, so the + 1 makes AttackSoundNum
			// itself reachable.
			sb.Append(UnityEngine.Random.Range(1, AttackSoundNum + 1));
			return sb.ToString();
		}
		return string.Empty;
	}

	/// <summary>
	/// 获取受击声相对路径
	/// </summary>
	/// <param name="career"></param>
	public static string GetBeAttackSoundPath(int career)
	{
		// Same construction as GetAttackSoundPath, but with the BeAttackSound row and
		// BeAttackSoundNum variants.
		Database.EventSoundCfg cfg = Database.EventSoundCfg.Get((int)TEvent.BeAttackSound);
		if (cfg != null)
		{
			StringBuilder sb = StringUtils.newStringBuilder;
			sb.Append(cfg.sound);
			sb.Append(career.ToString());
			sb.Append(UnityEngine.Random.Range(1, BeAttackSoundNum + 1));
			return sb.ToString();
		}
		return string.Empty;
	}

	/// <summary>
	/// Builds the config path plus the career with no random suffix, so there is one sound per
	/// career. This capitalised Play is distinct from the lowercase play overloads.
	/// </summary>
	public static void Play(TEvent evt, int career, bool isLoginResetPath = false)
	{
		Database.EventSoundCfg cfg = Database.EventSoundCfg.Get((int)evt);
		if (cfg != null)
		{
			StringBuilder sb = StringUtils.newStringBuilder;
			sb.Append(cfg.sound);
			sb.Append(career.ToString());
			if (isLoginResetPath)
			{
				Game.Sig.UI.emit_PlaySound(PelnoTra.EquipTool.ResetLoginSyncPath(sb.ToString(), false));
			}
			else
			{
				Game.Sig.UI.emit_PlaySound(sb.ToString());
			}
		}
	}
}
