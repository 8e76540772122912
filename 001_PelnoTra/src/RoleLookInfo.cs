/*
 * Pops up a menu of actions next to a clicked player head: view details, add friend, team invite,
 * guild recruit and duel request. SetRoleInfo stores the remote player and moves the menu under
 * the head. Each button sends its request and then closes the menu, as does a click on the root
 * object.
 */
using UnityEngine;
using PelnoTra;
using Network;
using Network.Messages;
using Common;

public class RoleLookInfo : UIScene
{
    private Transform offsetTrs;
    private Transform m_btnInfoTrs;
 
    private RemotePlayer remotePlayer;

    private const int posy = -100;
    private const int posx = 0;

    /// <summary>
    /// Offset and BtnInfo are looked up here, so SetRoleInfo works only after Awake has run.
    /// </summary>
    private void Awake()
    {
        offsetTrs = transform.FindChild("Offset");
        m_btnInfoTrs = offsetTrs.FindChild("BtnInfo");
        UIEventListener.Get(m_btnInfoTrs.FindChild("LookInfo").gameObject).onClick = delegate(GameObject _go)
        {
            if (remotePlayer != null)
            {
                Singleton<LookInfoRPAttribute>.Instance.LookRPInfoByCharacter(remotePlayer);
            }
            Close();
        };
        UIEventListener.Get(m_btnInfoTrs.FindChild("InviteFriend").gameObject).onClick = delegate (GameObject _go)
        {
            if (remotePlayer != null)
            {
                Singleton<FriendsManager>.Instance.Send_AddFriend(remotePlayer.props.GetBaseProp<string>(RolebaseAttribute.Name));
                    
            }
            Close();
        };
        UIEventListener.Get(m_btnInfoTrs.FindChild("InviteTeam").gameObject).onClick = delegate (GameObject _go)
        {
            Singleton<TeamManager>.Instance.Send_TeamOperate((Player)remotePlayer);
            Close();
        };
        var guildinvitePower = m_btnInfoTrs.FindChild("Invitelegion");
        // Without invite power the recruit button gets no handler and is greyed out instead.
        if (Singleton<Guild.GuildManager>.Instance.IsInvitePower())
        {
            UIEventListener.Get(guildinvitePower.gameObject).onClick = delegate (GameObject _go)
            {
                if (remotePlayer != null)
                {
                    var msg = new U2GS_Recruit();
                    msg.m_targetCode = remotePlayer.code;
                    Network.Networker.Instance.SendMessage(msg);
                }
                
                Close();
            };
        }
        else
        {
            guildinvitePower.GetComponent<UIButtonColor>().enabled = false;
            guildinvitePower.GetComponent<UISprite>().color = Color.gray;
            guildinvitePower.FindChild("InvitelegionT").GetComponent<UILabel>().color = Color.gray;
        }
        UIEventListener.Get(m_btnInfoTrs.FindChild("InviteDuel").gameObject).onClick = delegate (GameObject _go)
        {
            if (remotePlayer != null && remotePlayer.scene != null)
            {
                PelnoTra.LocalPlayer local = remotePlayer.scene.GetLocalPlayer();
                // The request is sent only when CombatUtil.IsCanDuel allows the pair. The local
                // flag is then set to mark a duel request as pending.
                if (local != null && CombatUtil.IsCanDuel(local, remotePlayer))
                {
                    var msg = new U2GS_BattleLearn();
                    msg.m_code = remotePlayer.code;
                    Network.Networker.Instance.SendMessage(msg);
                    local.props.IsInRequestDuelInterval = true;
                }
            }
            Close();
        };
        UIEventListener.Get(gameObject).onClick = delegate (GameObject _go)
        {
            Close();
        };
    }

    /// <summary>
    /// Offsets are scaled by the head's lossyScale, so -100 is local-sized. With a y scale of
    /// 0.0025, the menu sits 0.25 world units below the head.
    /// </summary>
    public void SetRoleInfo(GameObject obj,RemotePlayer player)
    {
        this.remotePlayer = player;
        Vector3 headScale = obj.transform.lossyScale;
        offsetTrs.position = obj.transform.position +new Vector3(headScale.x * posx, headScale.y * posy, 0f);
    }

    /// <summary>
    /// Closes through UIManager, passing true to CloseScene.
    /// </summary>
    public void Close()
    {
        Singleton<UIManager>.Instance.CloseScene(this, true);
    }
}
