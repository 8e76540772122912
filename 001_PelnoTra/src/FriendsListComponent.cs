/*
 * Fills one row of a friends list from a FriendInfo record and keeps that row up to date. SetData
 * stores the record, renames the GameObject to the friend ID and calls SetupUI. SetupUI writes the
 * child labels, the career head, five friendliness stars and the lucky-coin state, and attaches
 * click handlers that carry the friend ID. Awake subscribes to the friend-info-changed signal and
 * OnDestroy unsubscribes. InfoChangedEvent redraws the row from the stored record only when the
 * changed ID is this row's friend.
 */
using UnityEngine;
using Locale;
using Network;
using Network.Messages;

//////////////////////////////////////////////////////////////////////////
//单个好友列表组件
//////////////////////////////////////////////////////////////////////////
public class FriendsListComponent : MonoBehaviour
{
    //私有数据
    FriendInfo m_data = null;
    UISprite m_head = null;

	void Awake()
	{
        // This pairs with the removal in OnDestroy, so the shared signal stops calling this
        // component once it is destroyed.
        Game.Sig.Friend.slot_OnFriendInfoChanged += InfoChangedEvent;
	}

	void OnDestroy()
	{
        Game.Sig.Friend.slot_OnFriendInfoChanged -= InfoChangedEvent;
	}

    public void SetData(FriendInfo info)
    {
        m_data = info;
        // Naming the object after the friend ID makes each row identifiable by ID in the
        // hierarchy. A null info throws here, before SetupUI can reach its own null check.
        name = info.m_friendID.ToString();
        SetupUI(m_data);
    }



    //-------------------------------------
    //载用数据
    void SetupUI(FriendInfo info)
    {
        // With no record the row keeps whatever it showed before.
        if (info == null)
            return;

        UILabel comp;

        //名字
        comp = gameObject.transform.FindChild("Name/Label").GetComponent<UILabel>();
        if (comp != null)
        {
            comp.text = info.m_friendName;
        }

        //等级
        comp = gameObject.transform.FindChild("Level/Label").GetComponent<UILabel>();
        if (comp != null)
        {
            comp.text = info.m_friendLevel.ToString();
        }

        //职业头像
        UISprite head = gameObject.transform.FindChild("playerhead/Icon").GetComponent<UISprite>();
        if (head != null)
        {
            head.spriteName = PlayerCareer.GetCareerHead(info.m_friendCareer);
            // Resizes the head to the sprite's own size in the atlas. If the atlas or the sprite
            // is missing, the old size stays.
            if (head.atlas != null)
            {
                UISpriteData sp = head.atlas.GetSprite(head.spriteName);
                if (sp != null)
                {
                    head.width = sp.width;
                    head.height = sp.height;
                }
            }
            // An online value of 0 means offline, which grays the head; any other value shows it
            // normally.
            head.color = info.m_friendOnline == 0 ? Color.gray : Color.white;
        }
        m_head = head;

        //友好度
        comp = gameObject.transform.FindChild("FriendPoint/Label").GetComponent<UILabel>();
        if (comp != null)
        {
            comp.text = info.m_friendValue.ToString();
        }
        //友好度 提供5个星星显示
        UISprite star;
        string spName;
        // Star i is lit when friendValue > i. For example, a value of 3 lights Star1 to Star3 and
        // dims Star4 and Star5 to a faint black.
        for (int i = 0; i < 5; i++)
        {
            spName = "FriendPoint/Star";//star1
            spName += (i + 1).ToString();
            star = gameObject.transform.FindChild(spName).GetComponent<UISprite>();

            if (star)
            {
                star.color = (m_data.m_friendValue <= i) ? new Color(0, 0, 0, 0.25f) : Color.white;
            }
        }

        //Partner 
        GameObject ogo = gameObject.transform.FindChild("Partner").gameObject;
        if (ogo)
        {
            ogo.transform.Find("Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.COLOR_PLAYERS);
            UIEventListener lis = UIEventListener.Get(ogo);
            // The handlers cast this parameter back to ulong, so it must keep holding the friend
            // ID.
            lis.parameter = info.m_friendID;
            lis.onClick = OnPartnerClick;
        }

        //幸运币
        GameObject cgo = gameObject.transform.FindChild("LuckyCoin").gameObject;
        if (cgo != null)
        {
            UIEventListener lisener = UIEventListener.Get(cgo);
            lisener.onClick = OnLuckyCoinClick;
            lisener.parameter = info.m_friendID;
        }

        //查看好友资料
        GameObject mgo = gameObject.transform.FindChild("Mutual").gameObject;
        if (mgo != null)
        {
            UIEventListener lisener = UIEventListener.Get(mgo);
            lisener.onClick = OnMutualClick;
            lisener.parameter = info.m_friendID;
        }

        // The coin is disabled when the friend is offline or when m_friendLuckyCoin is true.
        UnableLuckyCoin(info.m_friendOnline == 0 || info.m_friendLuckyCoin);
    }

    //-------------------------------------
    //灰色幸运币
    public void UnableLuckyCoin(bool gray)
    {
        Transform trans = gameObject.transform.FindChild("LuckyCoin");
        if (trans != null)
        {
            string spname = gray ? "luck_coin_2" : "luck_coin_1";

            Collider col = trans.GetComponent<BoxCollider>();
            col.enabled = !gray;
            UISprite sp = trans.GetComponent<UISprite>();
            sp.spriteName = spname;
            UIButton btn = trans.GetComponent<UIButton>();
            btn.normalSprite = spname;
        }
    }

    //-------------------------------------
    void OnPartnerClick(GameObject go)
    {
        UIEventListener lis = go.GetComponent<UIEventListener>();
        if (lis)
        {
            // The ID comes from the listener on the clicked object, not from m_data.
            ulong id = (ulong)lis.parameter;
            //发送伙伴邀请消息
            U2GS_InviteFriend pak = new U2GS_InviteFriend();
            pak.m_target_roleid = id;
            Networker.Instance.SendMessage(pak);
        }
    }
    //-------------------------------------
    //添加好友友好度
    void OnPraiseClick(GameObject go)
    {
        UIEventListener lis = go.GetComponent<UIEventListener>();
        if (lis)
        {
            // Sends the add-friendliness request for the ID stored on the clicked object's
            // listener.
            ulong friendID = (ulong)lis.parameter;
            U2GS_AddLove pak = new U2GS_AddLove();
            pak.m_friendID = friendID;
            Networker.Instance.SendMessage(pak);
        }
    }
    //-------------------------------------
    //转赠幸运币
    void OnLuckyCoinClick(GameObject go)
    {
        UIEventListener lis = go.GetComponent<UIEventListener>();
        if (lis)
        {
            ulong id = (ulong)lis.parameter;
            U2GS_GiveLuckyCoin pak = new U2GS_GiveLuckyCoin();
            pak.m_friendID = id;
            Networker.Instance.SendMessage(pak);
        }
    }

    //-------------------------------------
    void OnMutualClick(GameObject go)
    {
        //弹出玩家信息菜单
        MutualPanel mp = MutualPanel.Open(m_data.m_friendName, m_data.m_friendID, m_data.m_friendCode, 478u, go, null);
        mp.onOption += OnOption;
    }

    bool OnOption(MutualPanel.TOption opt, ulong id, ulong code, string name, int ex)
    {
        switch (opt)
        {
            // Choosing Send Mail closes the friends panel; the other options do nothing here.
            case MutualPanel.TOption.SendMail:
                FriendsPanel.Close();
                break;
            default:
                break;
        }

        //false:在不处理这个选项了
        return false;
    }

    //-------------------------------------
    void InfoChangedEvent(ulong friendid)
    {
        // The signal fires for any friend, so the ID check limits the redraw to this row.
        if (m_data != null && m_data.m_friendID == friendid)
        {
            SetupUI(m_data);
        }
    }
    
}
