/*
 * Live battle display showing both guilds' names, scores, remaining minutes and a bar for the
 * share of resource points. On the first score message, HandleFirstResult makes guild A red and
 * guild B blue, stores those IDs in GuildPVPLogic and picks the local player's colour from their
 * guild ID. Each later message goes straight to RealTimeGuildPVPResult. Scores are sorted into red
 * and blue by comparing guild A's ID with the stored red ID, so colours must be assigned before
 * the first refresh.
 */
using System;
using UnityEngine;
using Locale;
using Network.Messages;
using Common;

public class GuildPVPShowPanel : UIScene
{
    private const string m_blueFlag = "flag_blue";
    private const string m_redFlag = "flag_red";

    private UILabel m_guildRedName;
    private UILabel m_guildRedGrades;
    private UILabel m_guildBlueName;
    private UILabel m_guildBlueGrades;

    private UILabel m_cutDownTime;

    private UILabel m_resPointLabel;
    private UISprite m_myGuildSign;
    private UISprite m_anotherGuildSign;

    private UISprite m_guild1Bar;
    private UISprite m_guild2Bar;
    private UISprite m_resPoint;
    private UISprite m_myBar;

    private enum GuildColor
    {
        Undefine,
        Red,
        Blue
    }

    /// <summary>
    /// Stays Undefine until MyGuildColor runs; every value other than Red is treated as blue.
    /// </summary>
    private GuildColor m_myColor;

    void Awake()
    {
        Transform pvpBg = transform.Find("Anchor/Offset");
        m_guildRedName = pvpBg.Find("GuildPoint/Guild1/Name").GetComponent<UILabel>();
        m_guildRedGrades = pvpBg.Find("GuildPoint/Guild1/Points").GetComponent<UILabel>();
        m_guildBlueName = pvpBg.Find("GuildPoint/Guild2/Name").GetComponent<UILabel>();
        m_guildBlueGrades = pvpBg.Find("GuildPoint/Guild2/Points").GetComponent<UILabel>();

        m_cutDownTime = pvpBg.Find("CutDownTime/Value").GetComponent<UILabel>();

        m_resPointLabel = pvpBg.Find("ResPoint/Desc").GetComponent<UILabel>();
        m_myGuildSign = pvpBg.Find("Progress/MySign").GetComponent<UISprite>();
        m_anotherGuildSign = pvpBg.Find("Progress/AnotherSign").GetComponent<UISprite>();

        m_guild1Bar = pvpBg.Find("Progress/Bar/Guild1Bar").GetComponent<UISprite>();
        m_guild2Bar = pvpBg.Find("Progress/Bar/Guild2Bar").GetComponent<UISprite>();
        m_resPoint = pvpBg.Find("ResPoint/Sign").GetComponent<UISprite>();

        OneHoldResDesc();
    }

    public void Close()
    {
        Singleton<Common.UIManager>.Instance.CloseScene(this, true); 
    }

    #region 战场界面操控
    public void HandleFirstResult(GS2U_GuildBattlePoint msg)
    {
        InitGuildInfo(msg);
        RealTimeGuildPVPResult(msg);
    }

    private void InitGuildInfo(GS2U_GuildBattlePoint msg)
    {
        DecideGuildColor(msg);
        MyGuildColor();
    }

    /// <summary>
    /// Any guild ID other than the red one makes the local player blue, including an ID that
    /// matches neither guild.
    /// </summary>
    private void MyGuildColor()
    {
        UInt64 myGuildId = PelnoTra.LPersistentData.props.GetBaseProp<UInt64>(RolebaseAttribute.GuildID);
        if (myGuildId == Singleton<PanelLogicManager>.Instance.guildPVPLogic.redGuildID)
        {
            MyGuildToRed();
        }
        else
        {
            MyGuildToBlue();
        }
        ChangeGuildsColor();
    }

    /// <summary>
    /// Guild A is always made red here.
    /// </summary>
    private void DecideGuildColor(GS2U_GuildBattlePoint msg)
    {
        GuildAToRed(msg);
    }

    private void GuildAToRed(GS2U_GuildBattlePoint msg)
    {
        if (msg != null && msg.m_guildA != null && msg.m_guildB != null)
        {
            Singleton<PanelLogicManager>.Instance.guildPVPLogic.redGuildID = msg.m_guildA.m_guildID;
            Singleton<PanelLogicManager>.Instance.guildPVPLogic.blueGuildID = msg.m_guildB.m_guildID;

            m_guildRedName.text = msg.m_guildA.m_guildName;
            m_guildBlueName.text = msg.m_guildB.m_guildName;
        }
    }

    private void GuildBToRed(GS2U_GuildBattlePoint msg)
    {
        if (msg != null && msg.m_guildA != null && msg.m_guildB != null)
        {
            Singleton<PanelLogicManager>.Instance.guildPVPLogic.redGuildID = msg.m_guildB.m_guildID;
            Singleton<PanelLogicManager>.Instance.guildPVPLogic.blueGuildID = msg.m_guildA.m_guildID;

            m_guildRedName.text = msg.m_guildB.m_guildName;
            m_guildBlueName.text = msg.m_guildA.m_guildName;
        }
    }

    /// <summary>
    /// The local side always uses the first bar; ChangeGuildsColor only changes its sprite to match
    /// the side.
    /// </summary>
    private void MyGuildToRed()
    {
        m_myColor = GuildColor.Red;
        m_myBar = m_guild1Bar;
    }

    private void MyGuildToBlue()
    {
        m_myColor = GuildColor.Blue;
        m_myBar = m_guild1Bar;
    }

    private void ChangeGuildsColor()
    {
        if (m_myColor == GuildColor.Red)
        {
            m_myGuildSign.spriteName = m_redFlag;
            m_anotherGuildSign.spriteName = m_blueFlag;
            m_guild1Bar.spriteName = "ProgressBar_Red";
            m_guild2Bar.spriteName = "ProgressBar_Blue";
        }
        else
        {
            m_myGuildSign.spriteName = m_blueFlag;
            m_anotherGuildSign.spriteName = m_redFlag;
            m_guild1Bar.spriteName = "ProgressBar_Blue";
            m_guild2Bar.spriteName = "ProgressBar_Red";
        }
    }

    /// <summary>
    /// Ignores messages missing either guild. Example: guild A is red with 120 points and 3
    /// resource points, and guild B has 80 points and 1. Red shows 120, blue shows 80, and a red
    /// player's bar fills to 0.75.
    /// </summary>
    public void RealTimeGuildPVPResult(GS2U_GuildBattlePoint msg)
    {
        if (msg != null && msg.m_guildA != null && msg.m_guildB != null)
        {
            UInt32 redGrades = 0;
            UInt32 blueGrades = 0;
            UInt32 redResPoint = 0;
            UInt32 blueResPoint = 0;
            if (msg.m_guildA.m_guildID == Singleton<PanelLogicManager>.Instance.guildPVPLogic.redGuildID)
            {
                redGrades = msg.m_guildA.m_point;
                blueGrades = msg.m_guildB.m_point;
                redResPoint = msg.m_guildA.m_bitplanepoint;
                blueResPoint = msg.m_guildB.m_bitplanepoint;
            }
            else
            {
                redGrades = msg.m_guildB.m_point;
                blueGrades = msg.m_guildA.m_point;
                redResPoint = msg.m_guildB.m_bitplanepoint;
                blueResPoint = msg.m_guildA.m_bitplanepoint;
            }
            ToChangeTime(msg.m_surplusSec);
            ToChangePoints(redGrades, blueGrades);
            ToChangeMyFilledAmount(redResPoint, blueResPoint);
            ChangResPoint(redResPoint, blueResPoint);
        }
    }

    private void ToChangePoints(UInt32 redGrades, UInt32 blueGrades)
    {
        m_guildRedGrades.text = redGrades.ToString();
        m_guildBlueGrades.text = blueGrades.ToString();
    }

    /// <summary>
    /// Fill is the share of resource points held by the local player's side, e.g. 3 of 3+1 gives
    /// 0.75. When both are 0 the sides are shown as even at 0.5.
    /// </summary>
    private void ToChangeMyFilledAmount(UInt32 redPoint, UInt32 bluePoint)
    {
        float amount = 0f;
        if (m_myColor == GuildColor.Red)
        {
            amount = (float)redPoint;
        }
        else
        {
            amount = (float)bluePoint;
        }
        m_myBar.fillAmount = (redPoint + bluePoint) == 0 ? 0.5f : Mathf.Clamp(amount / (float)(redPoint + bluePoint), 0f, 1f);
    }

    public void NoTimeLeft()
    {
        m_cutDownTime.text = string.Format(TextManager.GetText_S(TextDef.GuildPVPMainPanel_BattleTime), 0);
    }

    /// <summary>
    /// Shows the minutes left as seconds / 60 + 1: 90 seconds gives 2 and 0 gives 1. Once the final
    /// ranking has arrived it shows 0 instead.
    /// </summary>
    private void ToChangeTime(UInt32 seconds)
    {
        if (!Singleton<PanelLogicManager>.Instance.guildPVPLogic.isShowFinish)
        {
            m_cutDownTime.text = string.Format(TextManager.GetText_S(TextDef.GuildPVPMainPanel_BattleTime), seconds / 60 + 1);
        }
        else
        {
            NoTimeLeft();
        }
    }

    /// <summary>
    /// The flag shows whichever side holds more resource points; on a tie the sprite name is
    /// cleared.
    /// </summary>
    private void ChangResPoint(UInt32 redPoint, UInt32 bluePoint)
    {
        if (redPoint > bluePoint)
        {
            m_resPoint.spriteName = m_redFlag;
            OneHoldResDesc();
        }
        else if (bluePoint > redPoint)
        {
            m_resPoint.spriteName = m_blueFlag;
            OneHoldResDesc();
        }
        else
        {
            m_resPoint.spriteName = string.Empty;
            OneHoldResDesc();
        }
    }

    private void NoOneHoldResDesc()
    {
        m_resPointLabel.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.GuildPVPResPointText2);
    }

    private void OneHoldResDesc()
    {
        m_resPointLabel.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.GuildPVPResPointText1);
    }
    #endregion
}
