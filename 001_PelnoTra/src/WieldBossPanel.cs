/*
 * A wild-boss panel: it lists bosses with a countdown to their refresh and shows the selected
 * boss's model, map name and reward items. The challenge button moves the player to the boss once
 * its countdown reaches zero. OnEnable builds the list once from DailyManager's boss data, then
 * recomputes every remaining time from the server clock on each enable. Update counts each entry
 * down by frame time and refreshes its label, its dead marker and, for the selected boss, the
 * challenge button. m_curWildBoss is shared by selection, the challenge handler and the per-frame
 * update. The public UpdateBossInfo lets new refresh times overwrite entries by map id.
 */
using Daily;
using Database;
using PelnoTra;
using Locale;
using NewMission;
using Network;
using Network.Messages;
using System.Collections.Generic;
using UnityEngine;

public class WieldBossPanel : UIScene {
    private const string modelBgPath = "Textures/UI/pvpbak";
    private const string bossIconPath = "Textures/Image_npc/NpcShow_";

    /// <summary>
    /// Model display size passed to PostUIInfo.
    /// </summary>
    float m_cardInnerSize = 250f;
    /// <summary>
    /// Guards one-time setup. It also makes the public UpdateBossInfo ignore updates that arrive
    /// before the list exists.
    /// </summary>
    bool isInit = false;

    GameObject m_challengeBtn;
    List<BossInfo> m_bossInfos = new List<BossInfo>();
    GameObject m_rewardParent;
    List<GameObject> m_goodsObj = new List<GameObject>(); 

    UILabel m_bossNamaLab;
    UILabel m_bossMapNameLab;
    BossInfo m_curWildBoss;

    MonsterSkinUI m_monsterSkinUI;
    Transform m_modelParent;

    void OnEnable() {
        if (!isInit) {
            isInit = true;
            m_challengeBtn = transform.FindChild("ButtonChallenge").gameObject;
            m_rewardParent = transform.FindChild("Reward/List").gameObject;
            m_bossNamaLab = transform.FindChild("CurBoss/BossName/Label").GetComponent<UILabel>();
            m_modelParent = transform.FindChild("CurBoss/Model");
            m_bossMapNameLab = transform.FindChild("BossMapName/Name").GetComponent<UILabel>();
            InitBossList();
            AddTextureBg(modelBgPath, transform.FindChild("CurBoss/ModelBg").GetComponent<UITexture>());

            // The handler looks up the selected boss's entry by map id and only moves the player
            // if that entry's countdown is at or below zero.
            UIEventListener.Get(m_challengeBtn).onClick = (GameObject _go) => {
                if (m_curWildBoss != null) {
                    for (int i = 0; i < m_bossInfos.Count; i++) {
                        if (m_bossInfos[i].mapId == m_curWildBoss.mapId) {
                            if (m_bossInfos[i].remaindTime <= 0)
                                MoveToBossPos(m_curWildBoss.wildBossDb);
                            return;
                        }
                    }
                }
            };

            // Dragging spins the model around Y by the negated horizontal drag delta.
            UIEventListener.Get(transform.FindChild("CurBoss/Drag").gameObject).onDrag = (go, m) => {
                if (m_monsterSkinUI != null && m_monsterSkinUI.root != null) {
                    m_monsterSkinUI.root.transform.Rotate(0, -m.x, 0);
                }
            };

            // After the help text opens, the message box's text is left-aligned through a fixed
            // path inside MessageBoxPanel.
            UIEventListener.Get(transform.FindChild("CurBoss/Help").gameObject).onClick = (_go) => {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.BossRePop_5), null, null, 0, MsgPriority.Low, true);
                var messagePanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<MessageBoxPanel>();
                if ( messagePanel != null) {
                    messagePanel.transform.Find("Anchor/Offset/InformationText/Text").GetComponent<UIWidget>().pivot = UIWidget.Pivot.Left;
                }
            };
        }
        // Update does not run while the panel is disabled, so remaining times are rebuilt from the
        // stored refresh times on each enable.
        var now = GameTime.GetCurServeTime;
        for (var i = 0; i < m_bossInfos.Count; i++) {
            m_bossInfos[i].remaindTime = UlongCalc(m_bossInfos[i].refreshTime, now);
        }

    }

    /// <summary>
    /// Difference clamped at zero, which avoids an unsigned wrap. Example: (130, 100) gives 30 and
    /// (100, 130) gives 0.
    /// </summary>
    static float UlongCalc(ulong a, ulong b) {
        if (a > b) {
            return a - b;
        }
        
        return 0;
    }

    void Update() {
        if (m_monsterSkinUI != null) {
            m_monsterSkinUI.Update();
        }
        for (int i = 0; i < m_bossInfos.Count; i++) {
            UpdateBossInfo(m_bossInfos[i]);
        }
    }

    #region 更新数据

    /// <summary>
    /// Overwrites the refresh time of every entry with the matching map id and recomputes its
    /// remaining seconds from the current server time.
    /// </summary>
    public void UpdateBossInfo(WildBossInfo info) {
        if (isInit) {
            for (int i = 0; i < m_bossInfos.Count; i++) {
                if (m_bossInfos[i] != null && m_bossInfos[i].mapId == info.m_mapID) {
                    m_bossInfos[i].refreshTime = info.m_refreshTime;
                    m_bossInfos[i].remaindTime = UlongCalc( info.m_refreshTime , GameTime.GetCurServeTime);
                }
            }
        }
    }

    /// <summary>
    /// Ignores null and the current boss, so repeated clicks don't reload the model. Otherwise it
    /// moves the selection highlight and fills in the map name, boss name, model and rewards.
    /// </summary>
    void SetCurBossInfo(BossInfo wildBoss) {
        if(wildBoss == null || wildBoss == m_curWildBoss){
            return;
        }

        if (m_curWildBoss != null) {
            m_curWildBoss.selectObj.SetActive(false);
        }
        wildBoss.selectObj.SetActive(true);
        m_curWildBoss = wildBoss;

        m_challengeBtn.SetActive(wildBoss.remaindTime <= 0);

        Mapsetting mapSetting = Mapsetting.Get(wildBoss.mapId);
        m_bossMapNameLab.text = mapSetting != null ? mapSetting.show_name : string.Empty;

        Database.Monster monsterDb = Database.Monster.Get(wildBoss.wildBossDb.BossID);
        if (monsterDb != null) {
            m_bossNamaLab.text = monsterDb.ShowName;
            LoadModel(monsterDb.id);
        }
        SetGoodList(wildBoss.wildBossDb.Items);
    }

    #endregion
    #region 初始化

    /// <summary>
    /// One list entry. mapId is the Wildboss row id, which is also used to look up Mapsetting.
    /// </summary>
    class BossInfo {
        public int mapId;
        public float remaindTime;
        public ulong refreshTime;

        public UILabel stateLab;
        public GameObject deadObj;
        public GameObject selectObj;

        public Wildboss wildBossDb;

        public BossInfo(Wildboss wildBossDb, ulong refreshTime, Transform trs) {
            this.mapId = wildBossDb.id;
            this.wildBossDb = wildBossDb;
            // A zero refresh time is replaced by now, and remaindTime stays 0, so the boss counts
            // as available immediately.
            if (refreshTime <= 0) {
                this.refreshTime = GameTime.GetCurServeTime;
            } else {
                remaindTime = UlongCalc(refreshTime, GameTime.GetCurServeTime);
                this.refreshTime = refreshTime;
            }

            // Each cloned item must have State, Dead and Select children.
            stateLab = trs.FindChild("State").GetComponent<UILabel>();
            deadObj = trs.FindChild("Dead").gameObject;
            selectObj = trs.FindChild("Select").gameObject;
        }
    }

    /// <summary>
    /// Clones the "Item" template for each boss that has both a Wildboss row and a Monster row, and
    /// skips the others. Kept items are spaced 215 apart by their own count, so skipped bosses
    /// leave no gaps.
    /// </summary>
    void InitBossList() {
        //存在可选定的boss
        var bossInfos = Singleton<DailyManager>.Instance.m_wildBossInfo;
        if (bossInfos == null) {
            return;
        }
        Transform grid = transform.FindChild("BossList/List/Offset");

        GameObject offsetObj = grid.gameObject;
        Transform item = grid.FindChild("Item");
        GameObject itemObj = item.gameObject;
        UILabel nameLab = item.FindChild("Name").GetComponent<UILabel>();

        int index = 0;
        for (int i = 0; i < bossInfos.Count; i++) {
            Wildboss bossDb = Wildboss.Get((int)bossInfos[i].m_mapID);
            if (bossDb == null) {
                continue;
            }
            Database.Monster monster = Database.Monster.Get(bossDb.BossID);
            if (monster == null) {
                continue;
            }
            // The name is set on the template before cloning, so each clone copies the current
            // boss's name.
            nameLab.text = monster.ShowName;
            GameObject obj = NGUITools.AddChild(offsetObj, itemObj);
            if (obj) {
                Transform tarns = obj.transform;
                tarns.localPosition = new Vector3(index * 215, 0, 0);
                BossInfo info = new BossInfo(bossDb, bossInfos[i].m_refreshTime, tarns);
                m_bossInfos.Add(info);

                AddTextureBg(bossIconPath + bossDb.bust, tarns.FindChild("Icon").GetComponent<UITexture>());

                // This is the BossInfo overload. It fills the state label and dead marker before
                // the first Update.
                UpdateBossInfo(info);


                UIEventListener listen = UIEventListener.Get(obj);
                listen.parameter = info;
                listen.onClick += OnClick_Boss;
                
                // The first kept boss becomes the initial selection.
                if (index == 0) {
                    OnClick_Boss(obj);
                }
                index++;
            }
        }

        // Hiding the template only after cloning keeps the clones active.
        itemObj.SetActive(false);
    }

    /// <summary>
    /// A null array leaves the previous rewards in place. Otherwise items are rebuilt four per row,
    /// 90 apart. Example: index 5 lands at (90, -90).
    /// </summary>
    void SetGoodList(int [] goodsId) {
        int index = 0;
        if (goodsId != null) {
            for (int i = 0; i < m_goodsObj.Count; i++) {
                DestroyImmediate(m_goodsObj[i]);
            }
            m_goodsObj.Clear();
            for (int i = 0; i < goodsId.Length; i++) {
                var obj = ItemSet.SetTipsItem(m_rewardParent, goodsId[i], 1, true, true);
                if (obj) {
                    m_goodsObj.Add(obj);
                    obj.transform.localPosition = new Vector3(index % 4 * 90, -index / 4 * 90, 0);
                    index++;
                }           
            }
        }
    }

    void OnClick_Boss(GameObject go) {       
        UIEventListener idx = go.GetComponent<UIEventListener>();
        if (idx != null) {
            SetCurBossInfo(idx.parameter as BossInfo);
        }
    }

    /// <summary>
    /// The previous model is destroyed before the new one is built. The new model is turned 30
    /// degrees around Y from its posed orientation.
    /// </summary>
    void LoadModel(int monsterID) {
        if (m_monsterSkinUI != null) {
            m_monsterSkinUI.Destroy();
        }
        m_monsterSkinUI = new MonsterSkinUI(monsterID);
        if (m_monsterSkinUI != null) {
            m_monsterSkinUI.PostUIInfo(m_modelParent,m_cardInnerSize, "idle", WrapMode.Loop, true);
            m_monsterSkinUI.root.transform.localEulerAngles += new Vector3(0, 30, 0);
        }
    }

    /// <summary>
    /// If the panel was destroyed before loading finished, Unity's null check fails and the texture
    /// is unloaded instead of being kept.
    /// </summary>
    private void AddTextureBg(string modelBg, UITexture uiTexture) {
        var tPanel = this;
        TextureLoader.AsyncLoadTexture(modelBg, delegate(UnityEngine.Object retObject) {
            Texture2D tex = retObject as Texture2D;
            if (tPanel != null && tex != null && uiTexture != null) {
                uiTexture.mainTexture = tex;
                m_dynaUsedTextures.Add(tex);
            } else {
                TextureLoader.UnloadTexture(ref tex);
            }
            tPanel = null;
        });
    }

    #endregion

    #region m_monsterSkinUI 助手

    /// <summary>
    /// Positive seconds are formatted as a TimeSpan. Example: 3725 gives "01:02:05". At zero or
    /// below, the ready text is used.
    /// </summary>
    string GetStateDesc(float remaindTime) {
        string lang = string.Empty;
        if (remaindTime > 0) {
            lang = System.TimeSpan.FromSeconds(remaindTime).ToString();
        } else {
            lang = TextManager.GetText_S(TextDef.WieldBossPanel_06);
        }
        return lang;
    }

    /// <summary>
    /// Counting continues while remaindTime is at least zero. The step that crosses below zero
    /// shows the ready state, and later frames skip the entry.
    /// </summary>
    void UpdateBossInfo(BossInfo info) {
        if (info != null && info.remaindTime >= 0) {
            info.remaindTime -= Time.deltaTime;
            // Truncating to int drops fractional seconds, so values between 0 and 1 already show
            // the ready text.
            info.stateLab.text = GetStateDesc((int)info.remaindTime);
            info.deadObj.SetActive(info.remaindTime > 0);
            if (m_curWildBoss != null && m_curWildBoss.mapId == info.mapId) {
                m_challengeBtn.SetActive(info.remaindTime <= 0);
            }
        }
    }


    /// <summary>
    /// The Wildboss id doubles as the map id. When the scene asset is present, the code adds a
    /// fly-to-map goal if the player is elsewhere, then a move goal to the first three BossPoss
    /// values. Otherwise, with dynamic resources enabled, it shows a prompt.
    /// </summary>
    void MoveToBossPos(Wildboss wildBoss) {
        if (wildBoss != null)
        {
            Mapsetting mapSetting = Mapsetting.Get(wildBoss.id);
            var scene = WorldState.activeScene;
            if(mapSetting == null || scene == null) {
                return;
            }

            if (ResourcePatch.CheckSceneAssetFile(mapSetting.GetLevelName(), null))
            {
                List<SubGole> goles = new List<SubGole>();
                if (scene.mapId != mapSetting.id) {
                    goles.Add(new FlyToTreasureMapGole((uint)mapSetting.id));
                }
                goles.Add(new MoveToPoistionGole(new Vector3(wildBoss.BossPoss[0], wildBoss.BossPoss[1], wildBoss.BossPoss[2])));
                MissionUtils.WriteMoveGolesToBlackboard(goles);
            }
            else if (Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(GameSettingData.ServerDataType.EnableDynamicResource))
            {
                string txt = TextManager.GetText_S(TextDef.GuidaPanel_APK);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, txt, null, null, 0, MsgPriority.Low, true);
            }
        }
    }

    #endregion
}
