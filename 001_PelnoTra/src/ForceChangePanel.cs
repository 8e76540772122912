/*
 * A UI scene that shows the local player's force changes as floating "+N"/"-N" labels above a
 * running total, and also hosts ForceChange counters for the role and pet. Awake builds a small
 * pool of floating labels, attaches the ForceChange components, seeds the total and subscribes to
 * attribute changes. PlayForceChange compares the player's current force with the stored one and
 * queues the difference. Update starts at most one ShowForceChange coroutine per half second for
 * the queued changes. Each coroutine takes the next pooled label, and lastInfo records which
 * coroutine is newest, so only the newest fades the total away.
 */
using UnityEngine;
using System.Collections;

internal class ForceChangePanel : UIScene
{
    private enum TValueType
    {
        /// <summary>
        /// 人物
        /// </summary>
        Role = 0,
        /// <summary>
        /// 宠物
        /// </summary>
        Pet,

        End,
    }

    /// <summary>
    /// Static flag set by the first matching pet force report and reset on destroy. Until it is
    /// set, attribute changes only refresh the shown total.
    /// </summary>
    public static bool m_init = false;

    private const int maxShowNum = 4;
    /// <summary>
    /// Local height a floating label rises to before it is parked.
    /// </summary>
    private const int maxHeight = 120;
    private string roleName;
    /// <summary>
    /// Last known force per TValueType, used to turn absolute values into deltas.
    /// </summary>
    private long[] m_forceArr = new long[(int)TValueType.End];
    private ForceChange[] m_script = new ForceChange[(int)TValueType.End];

    private UnityEngine.GameObject forceNewObj;
    private UnityEngine.GameObject m_originalObj;
    private UILabel m_originalLab;
    private UnityEngine.Color red = new UnityEngine.Color32(246, (byte)(256 * 0.2f), (byte)(256 * 0.2f), 255);
    private UnityEngine.Color yellow = new UnityEngine.Color32(244, 244, (byte)(256 * 0.05490196f), 255);
    private System.Collections.Generic.Queue<ChangeInfo> changeInfos = new System.Collections.Generic.Queue<ChangeInfo>();
    /// <summary>
    /// Label pool used round robin: each show dequeues one and re-enqueues it at once, so a fifth
    /// overlapping change reuses the oldest label.
    /// </summary>
    private Common.Collections.Generic.Queue<ForceValue> showItem = new Common.Collections.Generic.Queue<ForceValue>(maxShowNum);
    /// <summary>
    /// The label most recently handed out; an older coroutine sees a mismatch and skips the fade.
    /// </summary>
    private ForceValue lastInfo;

    private Vector2 m_offChangeSmall = new Vector2(0, 180);
    private Vector2 m_offChangeMid = new Vector2(0, 400);

    /// <summary>
    /// Labels are hidden by moving them here rather than by deactivating them.
    /// </summary>
    private Vector3 improssiblePos = new Vector3(0, 10000, 0);



    class ChangeInfo
    {
        /// <summary>
        /// Total before the change; change is the signed delta.
        /// </summary>
        public long original;
        public int change;

        public ChangeInfo(long original, int change)
        {
            this.original = original;
            this.change = change;
        }
    }
    class ForceValue
    {
        public Transform trs;
        public UILabel lab;
        public ForceValue(Transform trans)
        {
            trs = trans;
            lab = trs.GetComponent<UILabel>();
        }
    }



    /// <summary>
    /// Reuses a loaded instance by reactivating it, or opens the scene if none exists.
    /// </summary>
    public static ForceChangePanel Open()
    {
        ForceChangePanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ForceChangePanel>();
        if (panel == null)
        {
            panel = Singleton<Common.UIManager>.Instance.OpenScene<ForceChangePanel>("UI/Panel/MainPanel/ForceChangePanel", false, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    public static void Close()
    {
        if (Singleton<Common.UIManager>.Instance != null)
        {
            ForceChangePanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ForceChangePanel>();
            if (panel != null)
            {
                panel.OnClose(null);
            }
        }
    }

    void Awake()
    {
        roleName = Locale.TextManager.GetText_S(Locale.TextDef.FORCE_Role) + ": ";

        // Must run before AddShowInfo, which writes to m_originalLab.
        InitShowInfo();
        
        UnityEngine.Transform tvalue = transform.Find("Change/Role");
        if (tvalue)
        {
            m_script[(int)TValueType.Role] = tvalue.gameObject.AddComponent<ForceChange>();
            PelnoTra.Scene curScene = WorldState.activeScene;
            PelnoTra.LocalPlayer player = curScene.GetLocalPlayer();

            // With no local player the total starts at 0; a change of 0 only sets the label text.
            long force = (player != null) ? (long)player.GetForce() : 0;
            AddShowInfo(force, 0);
            m_script[(int)TValueType.Role].Init(force, Locale.TextManager.GetText_S(Locale.TextDef.ACHIEVE_Force));
        }


        tvalue = transform.Find("Change/Pet");
        if (tvalue)
        {
            m_script[(int)TValueType.Pet] = tvalue.gameObject.AddComponent<ForceChange>();
            m_script[(int)TValueType.Pet].Init(0, Locale.TextManager.GetText_S(Locale.TextDef.TIP_Force));
        }


        // Removed again in OnPreDestroy.
        Game.Sig.property.slot_AttributeChange_UInt64 += OnAttributeChange_UInt64;
    }

    void Update()
    {
        UpdateInfos();
    }
    

    void OnEnable()
    {
        // Shows one queued change at once; further changes wait for Update's half-second throttle.
        StartCoroutine(ShowForceChange());

    }

    /// <summary>
    /// Unity stops this object's coroutines on deactivation, so any floating label in mid-flight is
    /// moved off-screen here to avoid leaving it stranded.
    /// </summary>
    void OnDisable()
    {
        if (forceNewObj != null)
        {
            forceNewObj.SetActive(false);
        }

        if (showItem.Count > 0)
        {
            Common.Collections.Generic.Queue<ForceValue>.Iterator it = showItem.Begin();
            while (it)
            {
                ForceValue itemvalue = it.Value;
                Transform trs = null;
                if (itemvalue != null)
                {
                    trs = itemvalue.trs;
                    if (trs != null)
                    {
                        trs.localPosition = improssiblePos;
                    }
                }
                it.Next();
            }
        }
    }


    protected override void OnPreDestroy()
    {
        Game.Sig.property.slot_AttributeChange_UInt64 -= OnAttributeChange_UInt64;

        // Resets the static flag so the next panel instance seeds its pet value again.
        m_init = false;
        ClearInfos();
        StopAllCoroutines();
        forceNewObj.SetActive(false);
    }

    /// <summary>
    /// 实现面板关闭接口
    /// </summary>
    /// <param name="go"></param>
    private void OnClose(UnityEngine.GameObject go)
    {
        // 关闭界面
        Singleton<Common.UIManager>.Instance.CloseScene(this);
    }

    private void OnChatWindowChanged(int type)
    {
        UIAnchor anchor = transform.FindChild("Change").GetComponent<UIAnchor>();
        if (anchor != null)
        {
            // Type 1 selects the larger offset; any other type selects the smaller one. Enabling
            // the anchor makes it reapply the offset.
            if (type == 1)
            {
                anchor.pixelOffset = m_offChangeMid;
            }
            else
            {
                anchor.pixelOffset = m_offChangeSmall;
            }
            anchor.enabled = true;
        }
    }

    /// <summary>
    /// Only the current battle pet counts. The first report stores the value; later ones pass the
    /// difference, so stored 800 and new 850 send +50.
    /// </summary>
    private void OnPetForceChanged(int id, int force)
    {
        MountAndPet.MAPNode node = Singleton<MountAndPet.MAndPManager>.Instance.CurBattleInfo;
        if (node != null && node.ID == (ushort)id)
        {
            if (!m_init)
            {
                m_forceArr[(int)TValueType.Pet] = force;
                m_init = true;
            }
            else
            {
                long off = m_forceArr[(int)TValueType.Pet];
                m_forceArr[(int)TValueType.Pet] = force;
                if (force != off)
                {
                    OnForceChanged(force - off, (int)TValueType.Pet);
                }
            }
        }
    }


    /// <summary>
    /// Ignores value and reads the player's force directly. For stored 1000 and current 1200 it
    /// queues ChangeInfo(1000, 200), while an unchanged force only rewrites the total.
    /// </summary>
    public void PlayForceChange(PelnoTra.Character owner, RolebaseAttribute type, ulong value)
    {
        if (owner is PelnoTra.LocalPlayer)
        {
            PelnoTra.LocalPlayer player = owner as PelnoTra.LocalPlayer;
            if (player != null)
            {
                long force = (long)player.GetForce();
                long oldForce = m_forceArr[(int)TValueType.Role];
                AddShowInfo(oldForce, (int)(force - oldForce));
                m_forceArr[(int)TValueType.Role] = force;
            }
        }
    }
    /// <summary>
    /// 属性改变事件获取属性消息
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="type"></param>
    /// <param name="value"></param>
    private void OnAttributeChange_UInt64(PelnoTra.Character owner, RolebaseAttribute type, ulong value)
    {
        // Both player and pet force attributes pass this filter, but only local-player owners
        // reach the effect controller below.
        if (type == RolebaseAttribute.PriProp_PlayerForce || type == RolebaseAttribute.PriProp_PetForce)
        {
            if (!m_init)
            {

                if (owner is PelnoTra.LocalPlayer)
                {
                    PelnoTra.LocalPlayer player = owner as PelnoTra.LocalPlayer;
                    if (player != null)
                    {
                        AddShowInfo((long)player.GetForce(), 0);
                    }
                }
                return;
            }

            if (owner is PelnoTra.LocalPlayer)
            {
                // The change is queued with ShowEffectUIController rather than shown here
                // directly.
                ShowEffectNeedInfo info = new ShowEffectNeedInfo();
                info.type = ShowType.ForceChange;
                info.character = owner;
                info.bute = type;
                info.value = value;

                ShowEffectUIController.Instance.AddShowType(info);
            }
        }
    }

    private void OnForceChanged(long val, int type)
    {
        if (val != 0 && m_script[type] != null)
        {
            // The stored value is passed as the final value; ForceChange subtracts the delta from
            // it to get the starting figure.
            m_script[type].SetForce(m_forceArr[type]);
            m_script[type].OnForceChanged(val);
        }
    }

    private void InitShowInfo()
    {
        Transform trs = transform.FindChild("Change/RoleNew");
        forceNewObj = trs.gameObject;
        m_originalObj = trs.FindChild("OriginalForce").gameObject;
        m_originalLab = m_originalObj.GetComponent<UILabel>();
        m_originalObj.SetActive(false);

        Transform showTrs = trs.FindChild("Value");
        // Children named "0" to "3" under Value form the pool; any missing one is skipped, leaving
        // a smaller pool.
        for (int i = 0; i < maxShowNum; ++i)
        {
            Transform itemTrans = showTrs.FindChild(i.ToString());
            if (itemTrans != null)
            {
                itemTrans.localPosition = improssiblePos;
                showItem.Enqueue(new ForceValue(itemTrans));
            }
        }
    }

    private void AddShowInfo(long original, int change)
    {
        if (change != 0)
        {
            changeInfos.Enqueue(new ChangeInfo(original, change));
            
        }
        else
        {
            m_originalLab.text = roleName + original;
        }
    }

    private float lastShowTime = 0f;
    private void UpdateInfos()
    {
        // lastShowTime holds the next allowed start time, so queued changes launch half a second
        // apart and overlap on screen.
        if (changeInfos.Count > 0 && lastShowTime < Time.time)
        {
            lastShowTime = Time.time + 0.5f;
            StartCoroutine(ShowForceChange());
        }
    }

    private void SetForceValue(bool show, long value)
    {
        m_originalObj.SetActive(show);
        if (show)
        {
            m_originalLab.text = roleName + value;
        }
    }
    private void ClearInfos()
    {
        changeInfos.Clear();
    }

    IEnumerator ShowForceChange()
    {
        if (changeInfos.Count <= 0)
        {
            yield break;
        }
        forceNewObj.SetActive(true);
        ChangeInfo info = changeInfos.Dequeue();
        if (info == null)
        {
            yield break;
        }
        // Rotates the pool and marks this label as newest.
        ForceValue value = showItem.Dequeue();
        lastInfo = value;
        showItem.Enqueue(value);

        m_originalObj.SetActive(true);
        m_originalLab.alpha = 1;
        if (info.change >= 0)
        {
            value.lab.text = "+" + info.change;
            value.lab.gradientBottom = yellow;
        }
        else
        {
            value.lab.text = info.change.ToString();
            value.lab.gradientBottom = red;
        }
        value.trs.localPosition = Vector3.zero;
        float tempValue = 0f;
        // Rises at 100 units per second, reaching 120 in about 1.2 seconds.
        while (tempValue < maxHeight)
        {
            tempValue += Time.deltaTime * 100;
            value.trs.localPosition = new Vector3(0, tempValue, 0);

            yield return new WaitForEndOfFrame();            
        }
        // Parked out of view until the pool hands it out again.
        value.trs.localPosition = new Vector3(0, 1000, 0);

        uint vfxId = Singleton<PelroTo.VFXManager>.Instance.PlayAt("ui/g_26", m_originalObj.transform.position, PelroTo.LayerUtils.UITop);
        VFXBase vfx = Singleton<PelroTo.VFXManager>.Instance.Get(vfxId);
        if (vfx != null)
        {
            // Raises the effect's render order so it draws over the panel.
            Common.UnityUtils.SetRenderOrder(vfx.transform, 3);
        }

        tempValue = 0f;
        // Interpolates the total over about half a second. For original 1000, change 200 and
        // tempValue 0.25, it shows 1000 + 200×0.5 = 1100.
        while (tempValue <= 0.5)
        {
            tempValue += Time.deltaTime;
            m_originalLab.text = roleName + ((int)(info.original + info.change * tempValue * 2));
            yield return new WaitForEndOfFrame();            
        }

        // Writes the exact final total in case the last frame stopped short of it.
        SetForceValue(true, info.original + info.change);

        // Only the newest change fades the total: after one second the alpha drops from 2 toward
        // 0, stopping if a newer label takes over.
        if (value == lastInfo)
        {
            yield return new WaitForSeconds(1);
            tempValue = 2f;
            while (tempValue > 0 && value == lastInfo)
            {
                tempValue -= Time.deltaTime;
                m_originalLab.alpha = tempValue;
                yield return new WaitForEndOfFrame();
            }
            if (value == lastInfo)
            {
                SetForceValue(false, 0);
            }
        }
    }
}
