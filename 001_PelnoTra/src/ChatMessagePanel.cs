/*
 * Shows queued chat broadcast messages one at a time in a scrolling strip that alternates between
 * two HTML content slots. Open finds or creates the panel and queues a message. While no move is
 * running, Update takes the next queued message once the shown one has lasted m_maxDispTime
 * seconds, or at once when nothing is shown. It draws the message into the slot Prepare picks and
 * scrolls the strip up by one slot's spacing. OnMoveFinish then makes the prepared slot current,
 * clears the old one and plays the effect; when no message was prepared, it resets and hides the
 * panel.
 */
using System.Collections.Generic;
using Common;
using Database;
using Locale;
using UnityEngine;

internal class ChatMessagePanel : UIScene
{
    private const int KHtmlCount = 2;
    private const string KEffectPrefab = "VFX/ui/g_19";

    /// <summary>
    /// A queued message. The constructor retains every node so the pooled CNodes stay out of
    /// CNode's reuse cache until Update draws the message and calls Release.
    /// </summary>
    private class TMsgInfo
    {
        public List<CNode> m_content;
        public sbyte m_channel;
        public ulong m_playerID;
        public ulong m_playerCode;
        public string m_textColor;

        public TMsgInfo(List<CNode> content, sbyte channel, ulong playerID, ulong playerCode, string textColor)
        {
            m_content = content;
            m_channel = channel;
            m_playerCode = playerCode;
            m_playerID = playerID;
            m_textColor = textColor;
            Retain();
        }

        private void Retain()
        {
            if (m_content != null)
            {
                for (int iCnt = 0; iCnt < m_content.Count; iCnt++)
                {
                    m_content[iCnt].Retain();
                }
            }
        }

        public void Release()
        {
            if (m_content != null)
            {
                for (int iCnt = 0; iCnt < m_content.Count; iCnt++)
                {
                    m_content[iCnt].Release();
                }
            }
        }
    }

    private CNGUIHTML[] m_html;
    private Transform m_msgTransform;
    private Transform m_effect;

    private List<TMsgInfo> m_htmlCache = new List<TMsgInfo>();

    private float m_curDispTime;
    private float m_maxDispTime = 5f;
    /// <summary>
    /// KHtmlCount doubles as the "nothing shown" marker. Current returns null for it, and Update
    /// treats it as a reason to show the next message at once without scrolling.
    /// </summary>
    private int m_curDispIndex = KHtmlCount;
    /// <summary>
    /// Holds the slot Prepare chose for the incoming message. OnMoveFinish sets it to -1, so a
    /// timeout with an empty queue makes the next OnMoveFinish find no current slot and close the
    /// panel.
    /// </summary>
    private int m_preparedDispIndex = KHtmlCount;
    private Vector3 m_off = Vector3.zero;
    /// <summary>
    /// True while the strip tween runs. Update does nothing until OnMoveFinish clears it, so two
    /// moves never overlap.
    /// </summary>
    private bool m_processing;

    /// <summary>
    /// Local y of the first line drawn in the newest slot. It is used both in the tween target and
    /// to shift the strip back after the move.
    /// </summary>
    private float m_offEx = 0;

    public static ChatMessagePanel Open(List<CNode> content, sbyte channel, ulong playerID, ulong playerCode, string textColor)
    {
        // Reuses an existing panel, so a burst of calls queues messages on one instance.
        ChatMessagePanel scene = UIManager.Instance.FindUISceneByType<ChatMessagePanel>();
        if (scene == null)
            scene = UIManager.Instance.OpenScene<ChatMessagePanel>("UI/Panel/ChatSystem/ChatMessagePanel", false, true);
        else
            scene.gameObject.SetActive(true);

        scene.OnOpen(content, channel, playerID, playerCode, textColor);
        return scene;
    }

    private void Awake()
    {
        // The display time per message comes from the first parameter of the "horn_seetime" setup
        // entry; without that entry it stays at 5 seconds.
        Database.GlobalSetup kGlobalSetup_hornSeeTime = Database.GlobalSetup.Get("horn_seetime");
        if (kGlobalSetup_hornSeeTime != null)
        {
            m_maxDispTime = kGlobalSetup_hornSeeTime.setpara.Get<float>(0);
        }

        m_html = new CNGUIHTML[KHtmlCount];
        m_html[0] = transform.FindChild("Anchor/Offset/List/Msg/Content1").GetComponent<CNGUIHTML>();
        m_html[1] = transform.FindChild("Anchor/Offset/List/Msg/Content2").GetComponent<CNGUIHTML>();
        // Only the vertical gap between the two slots is kept. For example, Content1 at y 0 and
        // Content2 at y -40 give m_off (0, 40, 0), the distance one scroll step moves the strip.
        m_off = m_html[0].transform.localPosition - m_html[1].transform.localPosition;
        m_off.x = 0;
        m_off.z = 0;
        m_msgTransform = transform.FindChild("Anchor/Offset/List/Msg");
       
        // Lines wrap at 98% of the enclosing panel width; a 1000-wide panel gives 980.
        int maxWidth = (int)(NGUITools.FindInParents<UIPanel>(m_msgTransform).width * 0.98f);
        for (int i = 0; i < m_html.Length; i++)
        {
            m_html[i].maxLineWidth = maxWidth; 
        }
        // Starts with both slots empty and the panel object deactivated; Unity does not call
        // Update on an inactive object.
        Reset();
    }

    private void OnOpen(List<CNode> content, sbyte channel, ulong playerID, ulong playerCode, string textColor)
    {
        m_htmlCache.Add(new TMsgInfo(content, channel, playerID, playerCode, textColor));
    }

    /// <summary>
    /// Returns every drawn node and line of one slot to CNodeCache. Before that, it releases any
    /// CNode stored as a click listener parameter so that node's reference count stays balanced.
    /// The inner loop always takes child 0 and ends only once GiveBack has taken the node out of
    /// the line.
    /// </summary>
    private void Clear(Transform html)
    {
        for (int row = 0; row < html.childCount; row++)
        {
            Transform tLine = html.GetChild(row);
            while (tLine.childCount > 0)
            {
                Transform tNode = tLine.GetChild(0);
                UIEventListener kNodeEvent = tNode.GetComponent<UIEventListener>();
                if (kNodeEvent != null)
                {
                    CNode kNode = kNodeEvent.parameter as CNode;
                    if (kNode != null)
                        kNode.Release();
                    kNodeEvent.parameter = null;
                }
                CNodeCache.GiveBack(tNode.gameObject);
            }
            CNodeCache.GiveBackLinkBridge(tLine.gameObject);
        }
    }

    private void Reset()
    {
        m_curDispTime = 0;
        m_curDispIndex = KHtmlCount;
        m_preparedDispIndex = KHtmlCount;
        m_processing = false;
        for (int i = 0; i < m_html.Length; i++)
        {
            Clear(m_html[i].transform);
        }
        gameObject.SetActive(false);
    }

    private CNGUIHTML Current()
    {
        if (m_curDispIndex < 0 || m_curDispIndex >= KHtmlCount)
            return null;

        return m_html[m_curDispIndex];
    }

    /// <summary>
    /// Picks the slot to draw into next: slot 0 when nothing is shown, otherwise the other slot.
    /// For example, current 0 gives 1 and current 1 gives 0.
    /// </summary>
    private CNGUIHTML Prepare()
    {
        int nextDispIndex = 0;
        if (m_curDispIndex < 0 || m_curDispIndex >= KHtmlCount)
            nextDispIndex = 0;
        else
            nextDispIndex = (m_curDispIndex + 1) % KHtmlCount;
        m_preparedDispIndex = nextDispIndex;
        return m_html[nextDispIndex];
    }

    void Update()
    {
        if (m_processing)
            return;

        m_curDispTime += Time.deltaTime;
        // Acts when nothing is shown yet or the shown message has timed out. With an empty queue,
        // the timeout still scrolls the old message out, and OnMoveFinish then closes the panel.
        if (m_curDispIndex < 0 || m_curDispIndex >= KHtmlCount || m_curDispTime > m_maxDispTime)
        {
            TMsgInfo kMsgInfo;
            CNGUIHTML kNGUIHtml;
            if (m_htmlCache.Count > 0)
            {
                kMsgInfo = m_htmlCache[0];
                m_htmlCache.RemoveAt(0);
                kNGUIHtml = Prepare();
                if (kNGUIHtml)
                {
                    HTMLUtilities.Draw(kNGUIHtml.transform
                        , kMsgInfo.m_content
                        , 1000
                        , 0
                        , OnClickContent
                        , false
                        , false
                        ,kMsgInfo.m_textColor);

                    // The new slot starts one step below the shown one, so the upward tween of the
                    // whole strip brings it into view.
                    kNGUIHtml.transform.localPosition = new Vector3(kNGUIHtml.transform.localPosition.x, -m_off.y,
                        kNGUIHtml.transform.localPosition.z);

                    m_offEx = 0;
                    if (kNGUIHtml.transform.childCount > 0)
                        m_offEx = kNGUIHtml.transform.GetChild(0).localPosition.y;
                }

                // Drops the hold taken by TMsgInfo's constructor now that the nodes are drawn.
                kMsgInfo.Release();

                gameObject.SetActive(true);
            }

            // With a message already shown, the strip scrolls over 0.5 seconds; the first message
            // skips the tween and is placed directly.
            if (m_curDispIndex >= 0 && m_curDispIndex < KHtmlCount)
            {
                m_processing = true;

                Vector3 kOff = m_off;
                kOff.y += m_offEx;

                TweenPosition kPos = TweenPosition.Begin(m_msgTransform.gameObject
                    , 0.5f
                    , kOff);
                // The tween component can be reused on the same object, so its old finish
                // callbacks are cleared before OnMoveFinish is added.
                kPos.onFinished.Clear();
                kPos.onFinished.Add(new EventDelegate(OnMoveFinish));
            }
            else
            {
                OnMoveFinish();
            }
        }
    }

    /// <summary>
    /// Completes one step: the prepared slot becomes current, and the old slot is cleared after the
    /// new one is in place. When the queue was empty the prepared index was -1, so Current returns
    /// null here and the panel resets.
    /// </summary>
    private void OnMoveFinish()
    {
        CNGUIHTML kOldHtml = Current();
        m_curDispIndex = m_preparedDispIndex;
        m_curDispTime = 0;
        m_processing = false;
        m_preparedDispIndex = -1;
        // Puts the strip back at rest and the new slot at y 0, undoing the tween so the next step
        // starts from the same layout. Subtracting m_offEx lines the first drawn line up with the
        // strip's origin.
        m_msgTransform.localPosition = new Vector3(0, -m_offEx, 0);
        CNGUIHTML kHtml = Current();
        if (kHtml != null)
        {
            kHtml.transform.localPosition = new Vector3(kHtml.transform.localPosition.x, 0,
                kHtml.transform.localPosition.z);
            PlayEffect();
        }
        if (kOldHtml)
        {
            Clear(kOldHtml.transform);
        }
        if (kHtml == null)
        {
            OnClosing();
        }
    }

    private void OnClosing()
    {
        Reset();
    }

    /// <summary>
    /// Recursively sets the layer on the object and all its descendants, so the loaded effect
    /// renders on the panel's layer.
    /// </summary>
    private void ModifyModelLayer(Transform trans, int layer)
    {
        if (trans != null)
        {
            trans.gameObject.layer = layer;
            for (int i = 0; i < trans.childCount; i++)
            {
                ModifyModelLayer(trans.GetChild(i), layer);
            }
        }
    }

    /// <summary>
    /// Loads the effect prefab once, parents it under Anchor/Offset, and restarts all its particle
    /// systems for each new message. If the load callback has not run by the time SyncLoadAsset
    /// returns, the check below skips playing on that call.
    /// </summary>
    private void PlayEffect()
    {
        if (m_effect == null)
        {
            ResourcesManager.sharedInstance.SyncLoadAsset(KEffectPrefab, AssetsUtils.m_extPrefab, (UnityEngine.Object go) =>
            {
                if (go)
                {
                    Transform tGift = transform.FindChild("Anchor/Offset");
                    m_effect = (Instantiate(go) as GameObject).transform;
                    m_effect.name = "effect";
                    ModifyModelLayer(m_effect, gameObject.layer);
                    m_effect.parent = tGift;
                    m_effect.localPosition = Vector3.zero;
                    m_effect.localScale = Vector3.one;
                }
               
            }, AresResources.ClassesType.NONE);
        }

        if (m_effect != null)
        {
            m_effect.gameObject.SetActive(true);

            ParticleSystem[] particleSystems = m_effect.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < particleSystems.Length; i++)
                particleSystems[i].Play();
        }
    }

    /// <summary>
    /// Forwards clicks on drawn nodes to the main panel's chat panel; nothing happens when either
    /// one is not found.
    /// </summary>
    void OnClickContent(GameObject go)
    {
        MainPanel main = UIManager.Instance.FindUISceneByType<MainPanel>();
        ChatPanel kContentPanel = (null == main ? null : main.m_chatPanel);
        if(kContentPanel != null)
        {
            kContentPanel.OnClickContent(go);
        }
    }
}
