/*
 * Shows a list of attackable targets in the current scene and lets a click make one of them the
 * attack target. Each frame, Update advances a three-step cycle: it collects targets, then sorts
 * them, then fills the rows, and then waits one second before starting again. The rows are pooled
 * TargetInfo objects cloned from a template item. Each row keeps the entity code it shows, and a
 * click writes that code to the local player's blackboard. Names are masked while the local
 * player's DarknessCamp property is non-zero; that check runs on open and again on any map change
 * into a dark land map.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Common;
using PelnoTra;

public class ChooseTargetPanel : UIScene {
    /*
     * 该面板用于选择攻击目标
     */

    protected class TargetInfo
    {
        /// <summary>
        /// Zero marks a hidden or unused row, and the click handler then does nothing.
        /// </summary>
        public ulong code = 0ul;
        public Transform trs;
        public GameObject obj;
        
        public UILabel nameLab;
        public UISprite hpSpr;
        public UISprite careerSpr;

        public TargetInfo(GameObject go)
        {
            obj = go;
            trs = go.transform;
            nameLab = trs.FindChild("Name").GetComponent<UILabel>();
            hpSpr = trs.FindChild("Hp").GetComponent<UISprite>();
            careerSpr = trs.FindChild("Career").GetComponent<UISprite>();
            // Erasing before writing leaves the clicked code as the only attack target entry.
            UIEventListener.Get(obj).onClick = (_go) =>
            {
                //选择单个目标
                if (code != 0ul)
                {
                    PelnoTra.PlayerBT.Blackboard bb = LPersistentData.backboard;
                    bb.Erase_AttackTarget();
                    bb.Write_AttackTarget(code);
                }
            };
        }
    }

    /// <summary>
    /// At most ten rows exist; targets beyond the tenth are not shown.
    /// </summary>
    TargetInfo[] targetInfos = new TargetInfo[10];
    GameObject targetPrentObj;
    GameObject cloneTargetCloneObj;

    bool isShowName = true;

    float nextTime;
    int stage;

    List<Player> playerList = new List<Player>();
    List<Monster> monsterList = new List<Monster>();

    /// <summary>
    /// Reuses an existing panel by reactivating it; otherwise it loads the panel from its resource
    /// path.
    /// </summary>
    public static ChooseTargetPanel Open()
    {
        ChooseTargetPanel instance = Singleton<UIManager>.Instance.FindUISceneByType<ChooseTargetPanel>();
        if (instance == null)
        {
            instance = Singleton<UIManager>.Instance.OpenScene<ChooseTargetPanel>("UI/Panel/MainPanel/ChooseTargetPanel", false, true, true);
        }
        else
        {
            instance.gameObject.SetActive(true);
        }

        return instance;
    }

    public static void Close()
    {
        ChooseTargetPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<ChooseTargetPanel>();
        if (panel != null)
        {
            Singleton<UIManager>.Instance.CloseScene(panel, true);
        }
    }

    void Awake()
    {
        Transform parent = transform.FindChild("Anchor/Offset");
        targetPrentObj = parent.FindChild("TargetList/List").gameObject;
        cloneTargetCloneObj = targetPrentObj.transform.FindChild("TargetItem").gameObject;
        // The template only serves as a clone source, so scale zero hides it inside the list.
        cloneTargetCloneObj.transform.localScale = Vector3.zero;

        UpdateShowName();

        UIEventListener.Get(parent.FindChild("ButtonClose").gameObject).onClick = (_go) =>
        {
            Singleton<UIManager>.Instance.CloseScene(this, true);
        };

        // Paired with the unsubscribe in OnPreDestroy so the signal does not call back into a
        // destroyed panel.
        Game.Sig.scene.slot_ChangeMap += OnChangeMap;
    }

    protected override void OnPreDestroy()
    {
        Game.Sig.scene.slot_ChangeMap -= OnChangeMap;
    }

    void OnChangeMap(Database.Mapsetting map)
    {
        if (Database.MapUtil.MapIsDarkLand(map))
        {
            UpdateShowName();
        }
    }

    void UpdateShowName()
    {
        var props = LPersistentData.props;
        if (props != null)
        {
            // Names show only when DarknessCamp is 0; any other value makes SetTarGetInfo print
            // question marks.
            isShowName = props.GetBaseProp<int>(RolebaseAttribute.DarknessCamp) == 0;
        }
    }

    void Update () {
        UpdateTargetList();
    }

    /// <summary>
    /// 更新目标列表
    /// </summary>
    void UpdateTargetList()
    {
        // Each step runs on its own frame. For example, with nextTime 10.0, frames after 10.0 run
        // init (stage becomes 1), then sort (2), then show (3, reset to 0); nextTime then becomes
        // that frame's time plus 1.
        if (Time.time > nextTime)
        {
            switch (stage)
            {
                case 0:
                    InitTargetList();
                    break;
                case 1:
                    SortTargetList();
                    break;
                case 2:
                    ShowTargetList();
                    break;
            }

            stage += 1;
            if (stage > 2)
            {
                stage = 0;
                nextTime = Time.time + 1.0f;
            }
        }
    }

    /// <summary>
    /// 初始化目标列表
    /// </summary>
    void InitTargetList()
    {
        // Both lists are rebuilt from scratch, so entities that died or left since the last cycle
        // drop out.
        playerList.Clear();
        monsterList.Clear();

        var scene = WorldState.activeScene;
        if (scene != null)
        {
            LocalPlayer lp = scene.GetLocalPlayer();
            PelroTo.EntityContainer list = scene.entities;
            list.ForEach((code, entity) =>
            {
                if (entity != null)
                {
                    // Monsters are kept only if they are alive, attackable by the local player,
                    // and have a database entry with the elite type. Players only need to be alive
                    // and attackable.
                    Monster monster = entity as Monster;
                    if (monster != null)
                    {
                        if (!monster.IsDead() && CombatUtil.IsCanBeAttackMainTarget(lp, monster, null))
                        {
                            Database.Monster m = Database.Monster.Get(entity.entityId);
                            if (m != null && m.MonsterType == (int)MonsterKind.ELITE)  //过滤出精英怪
                            {
                                monsterList.Add(monster);
                            }
                        }
                    }
                    else
                    {
                        Player player = entity as Player;
                        if (player != null && !player.IsDead() && CombatUtil.IsCanBeAttackMainTarget(lp, player, null))
                        {
                            playerList.Add(player);
                        }
                    }
                }
            });
        }
    }

    /// <summary>
    /// 目标列表排序
    /// </summary>
    void SortTargetList()
    {
        playerList.Sort((a, b) =>
        {
            // Sorts by ascending force. The sort is not stable, so equal forces may swap between
            // refreshes.
            var fa = a.GetForce(true);
            var fb = b.GetForce(true);
            return fa < fb ? -1 : (fa > fb ? 1 : 0);
        });
    }

    void ShowTargetList()
    {
        int i = 0;
        // Elite monsters fill the first rows, and sorted players follow. i counts only rows that
        // were actually filled, so a target without props leaves no gap.
        for (int j = 0; j < monsterList.Count; j++)
        {
            RolePropertyComponent props = monsterList[j].props;
            if (props != null && SetTarGetInfo(i, monsterList[j].code, props.GetBaseProp<string>(RolebaseAttribute.Name), "Traget_moster", props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt)))
            {
                i += 1;
            }
        }

        for (int j = 0; j < playerList.Count; j++)
        {
            RolePropertyComponent props = playerList[j].props;
            if (props != null && SetTarGetInfo(i, playerList[j].code, props.GetBaseProp<string>(RolebaseAttribute.Name), PlayerCareer.GetCareerHeadIcon(props.GetBaseProp<int>(RolebaseAttribute.Career)), props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt)))
            {
                i += 1;
            }
        }

        // Rows left over from a longer earlier list are hidden, and their code is reset so that
        // clicking them does nothing.
        for (; i < targetInfos.Length; i++)
        {
            var info = targetInfos[i];
            if (info != null)
            {
                info.code = 0ul;
                info.trs.localScale = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Returns false when index is 10 or more; the row for an index is created on first use and
    /// then reused. Rows are stacked 70 units apart, e.g. index 3 sits at y = -210. hp is a
    /// percentage, so 45 gives a fill of 0.45.
    /// </summary>
    bool SetTarGetInfo(int index, ulong code, string name, string icon, float hp)
    {
        bool ret = false;

        TargetInfo info = null;
        if (index < targetInfos.Length)
        {
            info = targetInfos[index];
            if (info == null)
            {
                info = new TargetInfo(NGUITools.AddChild(targetPrentObj, cloneTargetCloneObj));
                targetInfos[index] = info;
            }
        }

        if (info != null)
        {
            info.code = code;
            info.trs.localScale = Vector3.one;

            info.nameLab.text = isShowName ? name : "??????";
            info.hpSpr.fillAmount =  hp / 100.0f;
            UIResourPath.SetAllSprite(ResourceType.Public, info.careerSpr, icon);
            info.trs.localPosition = new Vector3(0, -70 * index, 0);

            ret = true;
        }

        return ret;
    }
}
