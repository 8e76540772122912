
/// <summary>
/// Caches the local player's wing level and passes wing level, wing experience and gold changes on
/// to the wing panel while it exists. EnterGameCreateMsg subscribes WingLevelChange to attribute
/// changes and QuitGameDestoryMsg removes it, so the two are called in pairs. BackToLoginClearData
/// resets the cached level so the next read reloads it.
/// </summary>
public class WingPanelLogic
{
    #region constructor
    public WingPanelLogic()
    {

    }
    #endregion

    #region Property
    private int m_nowLevel;
    public int nowLevel
    {
        get
        {
            // Zero marks the cache as empty, so a real level of 0 is read again from persistent
            // data on every access.
            if (m_nowLevel == 0)
            {
                m_nowLevel = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.WingLevel);
            }
            return m_nowLevel;
        }
        set { m_nowLevel = value; }
    }
    #endregion

    #region 类接口函数
    public void Initialize()
    {
    }

    public void Uninitialize()
    {
    }

    public void EnterGameCreateMsg()
    {
        Game.Sig.property.slot_AttributeChange_int += new Game.SigDef.AttributeChange_int(WingLevelChange);
    }

    public void QuitGameDestoryMsg()
    {
        // Removing a new delegate for the same method and instance detaches the one added on
        // entering, because delegate equality compares target and method.
        Game.Sig.property.slot_AttributeChange_int -= new Game.SigDef.AttributeChange_int(WingLevelChange);
    }

    public void EnterToLoginInitData()
    {
    }

    public void BackToLoginClearData()
    {
        nowLevel = 0;
    }
    #endregion

    #region 消息响应函数
    private void WingLevelChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character.IsLocalPlayer())
        {
            //等级更新
            if (type == RolebaseAttribute.WingLevel)
            {
                // The panel hears about a level change only when it differs from the cached level;
                // the experience and gold updates below pass this cached level.
                if (value != nowLevel)
                {
                    nowLevel = value;
                    WingPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetWingPanel();
                    if (panel != null)
                    {
                        panel.UpdateLevel(value, false);
                    }
                }
            }
            //经验更新
            if (type == RolebaseAttribute.PriProp_WingExp)
            {
                WingPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetWingPanel();
                if (panel != null)
                {
                    panel.UpdateExp(value, nowLevel);
                }
            }
            //金钱更新
            if (type == RolebaseAttribute.Gold || type == RolebaseAttribute.BindGold)
            {
                WingPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetWingPanel();
                if (panel != null)
                {
                    panel.UpdateMoney(nowLevel);
                }
            }
        }
    }

    //翅膀升级经验变化,播放UI效果
    public void WingExpChangeShow(int num)
    {
        WingPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetWingPanel();
        if (panel != null)
        {
            panel.UpdateSelectItemNum();
            panel.ShowExpChange(num);
        }
    }
    #endregion

    #region Tick 函数

    public void Tick(float deltaTime)
    {
    }
    #endregion
}
