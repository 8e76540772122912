/*
 * Requests a remote role's profile from the server and fills the shared RPAttribute panel when the
 * reply arrives. A look-up starts either from a role ID and name or from a scene character's
 * properties. Both paths record roleId and roleName before sending the request, so the reply
 * handler can drop results for other roles. Initialize binds the three reply handlers and
 * Uninitialize disposes them. Impression and praise replies reach the panel only if one has
 * already been obtained.
 */
using Network;
using Network.Messages;
/// <summary>
/// 远程查询RP面版
/// </summary>
public class LookInfoRPAttribute : Singleton<LookInfoRPAttribute>
{
    // 远程RP查看界面
    private RPAttribute rpPanel;
    /// <summary>
    /// Created in Initialize; while non-null, the three reply handlers are registered.
    /// </summary>
    private Network.NetMessageReg msgReg;
    /// <summary>
    /// Role most recently requested; replies carrying any other ID are ignored.
    /// </summary>
    private ulong roleId;
    private string roleName;
    private string m_readingImpression;


    public LookInfoRPAttribute() { }
    /// <summary>
    /// 根据角色ID查看RP(前端角色列表上的头像信息)
    /// </summary>
    public void LookRPInfoByCode(ulong roleId, string name)
    {
        this.roleId = roleId;
        this.roleName = name;
        SendLookMsg(roleId);
    }
    /// <summary>
    /// 根据实体查看RP(场景，世界地图)
    /// </summary>
    public void LookRPInfoByCharacter(PelnoTra.Character character) 
    {
        // With no character or no properties there is no ID to ask for, so nothing is sent and the
        // previous roleId and roleName stay as they were.
        if (character != null && character.props != null)
        {
            roleId = character.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            roleName = character.props.GetBaseProp<string>(RolebaseAttribute.Name);
            SendLookMsg(roleId);
        }
    }

    // 发送查看消息
    private void SendLookMsg(ulong roleId)
    {
        U2GS_LookRPInfo_Request msg = new U2GS_LookRPInfo_Request();
        msg.m_roleID = roleId;
        Network.Networker.Instance.SendMessage(msg);
    }
    
    /// <summary>
    /// 界面内容赋值
    /// </summary>
    private void OnNetMessage(GS2U_LookRPInfo_Result msg)
    {
        // Example: requesting role 5 and then role 7 before the first reply leaves roleId at 7, so
        // the reply for 5 is dropped and only 7 opens the panel.
        if (msg.m_roleID == roleId)
        {
            //打开界面
            SetRPInfoPanel(msg, roleName);
        }
    }
    // 增加Mood返回
    private void OnNetMessage(GS2U_AddImpressionResult msg)
    {
        if (rpPanel != null)
        {
            rpPanel.AddImpressionSucc();
        }
    }
    //点赞返回
    private void OnNetMessage(GS2U_AddPraise msg)
    {
        if (rpPanel != null)
        {
            rpPanel.PraiseSucc();
        }
        // The praise count on the king attribute panel is updated whether or not the RP panel
        // exists.
        KingAttributePanel panel = Singleton<SinglePanelMgr>.Instance.TryGetKingAttributePanel;
        if(panel!=null)
        {
            panel.addPaiseNum();//点赞
        }
    }
    #region 界面显示
    private void SetRPInfoPanel(GS2U_LookRPInfo_Result info, string name)
    {
        if (rpPanel == null)
        {
            // Uses Get, so the first result obtains the panel; later results reuse the cached
            // reference.
            rpPanel = Game.GlobalUI.sharedInstance.Get<RPAttribute>(Game.GlobalUI.GroupId.Default, 0);
        }

        if (rpPanel != null)
        {
            rpPanel.SetAttribute(info, name);
        }
    }
    // 初始化LoadingPhoto
    public void InitLoadingPhoto(UpLoadingPhoto msg)
    {
        // Uses TryGet, so photo data reaches the panel only if it already exists; the cached
        // reference is overwritten and becomes null when none is found.
        rpPanel = Game.GlobalUI.sharedInstance.TryGet<RPAttribute>(Game.GlobalUI.GroupId.Default, 0);
        if (rpPanel != null)
        {
            rpPanel.InitLoadingPhoto(msg);
        }
    }
    #endregion
    // 初始化
    public override void Initialize()
    {
        // Each Bind pairs a message type with the OnNetMessage overload whose parameter matches
        // it.
        msgReg = new NetMessageReg(
                NetMessageReg.Bind<GS2U_LookRPInfo_Result>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AddImpressionResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_AddPraise>(OnNetMessage)
            );
    }
    // 卸载
    public override void Uninitialize()
    {
        if (msgReg != null)
        {
            msgReg.Dispose();
            // Cleared so that a second Uninitialize does nothing and Initialize can register
            // again.
            msgReg = null;
        }
    }
}
