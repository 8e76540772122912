/*
 * Warms the effect pools for a set of skills before they are used, by spawning each effect once at
 * a fixed position so later plays can be taken from the pool. PreLoadSkillVFX turns network skill
 * records into ids, LoadSkillVFX gathers each skill's effect names from the skill table, and the
 * loadVFX coroutine spawns those names a few frames apart and then spawns a shared list of common
 * effects. The caller's callback is invoked once, either by loadVFX when its loop ends or by
 * LoadSkillVFX when no coroutine gets started. AsyncRequireLoad is a separate entry point that
 * loads one effect asynchronously and finishes the instance at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using PelroTo;

namespace PelnoTra
{
    public static class VFXPreLoader
    {
        // 预加载vfx之间的时间间隔
        const float ms_preloadVFXIntervalTime = 1.5f;
      
        /// <summary>
        /// World position where every preloaded effect is spawned by loadVFX and PlayCommonEffect;
        /// it defaults to the origin until a caller sets PreloadVFXPos.
        /// </summary>
        static Vector3 preloadVFXPos = Vector3.zero;
        public static Vector3 PreloadVFXPos
        {
            get
            {
                return preloadVFXPos;
            }

            set
            {
                preloadVFXPos = value;
            }
        }

        //进技能选择后场景特效预加载的vfx名字列表
        static List<string> ms_commonEffectList = new List<string>
        {
            "eternal/ef_levelup",
            "eternal/ef_select",
            "eternal/ef_selcet2"
        };


        /// <summary>
        /// A null or empty list spawns nothing and invokes the callback straight away, so callers
        /// can always rely on the callback firing.
        /// </summary>
        public static void PreLoadSkillVFX(List<Network.Messages.SkillInfo> skillInfos, Action callBack)
        {
            if (skillInfos != null && skillInfos.Count > 0)
            {
                List<int> skillIDs = new List<int>();
                for (int i = 0; i < skillInfos.Count; i++)
                {
                    // Ids are cast to int to match the List<int> that LoadSkillVFX takes.
                    skillIDs.Add(((int)(skillInfos[i].m_id)));
                }

                LoadSkillVFX(skillIDs, callBack);
            }
            else if (callBack != null)
            {
                callBack();
            }
        }

        /// <summary>
        /// Collects the five effect fields of one skill in a fixed order: attack, be-attacked,
        /// missile, prepare, charge. Blank fields are dropped and duplicates are kept. A skill with
        /// no effects gives an empty list, and only a null skill gives null.
        /// </summary>
        static List<string> GetSkillSfxNames(Database.Skill skillInfo)
        {
            if (skillInfo != null)
            {
                List<string> SfxNamesList = new List<string>();
                string attackSfx = skillInfo.SkillAttackSfx;
                string beAttackSfx = skillInfo.SkillBeAtkSfx;
                string missileSfx = skillInfo.SkillMissileSfx;
                string prepareSfx = skillInfo.SkillPrepareSfx;
                string chargeSfx = skillInfo.ChargeSfx;
                if (!string.IsNullOrEmpty(attackSfx))
                {
                    SfxNamesList.Add(attackSfx);
                }
                if (!string.IsNullOrEmpty(beAttackSfx))
                {
                    SfxNamesList.Add(beAttackSfx);
                }
                if (!string.IsNullOrEmpty(missileSfx))
                {
                    SfxNamesList.Add(missileSfx);
                }
                if (!string.IsNullOrEmpty(prepareSfx))
                {
                    SfxNamesList.Add(prepareSfx);
                }
                if (!string.IsNullOrEmpty(chargeSfx))
                {
                    SfxNamesList.Add(chargeSfx);
                }
                return SfxNamesList; 
            }
            return null; 
        }

        /// <summary>
        /// Coroutine that spawns each named effect once, with needPlayCommon adding the common list
        /// at the end and func acting as the completion callback. If SfxList is null it yields a
        /// single frame and never invokes func.
        /// </summary>
        public static IEnumerator loadVFX(List<string> SfxList, bool needPlayCommon = false, System.Action func = null)
        {
            // The wait checks the shared counter once per frame. It also waits when the count is
            // exactly 10, not only above it.
            if (SfxList != null)
            {
                // g_coroutineCnt股市当前存在的协程数，如果协程数大于10，暂停协程
                while (ResourcesManager.g_coroutineCnt >= 10)
                {
                    yield return null;
                }

                List<uint> vfxIDList = new List<uint>();
                try
                {
                    int i = 0;
                    while (i < SfxList.Count)
                    {
                        string _vfxName = SfxList[i];
                        if (!string.IsNullOrEmpty(_vfxName))
                        {
                            // Names already in the pool spawn nothing but still use the four
                            // frames yielded below.
                            if (!VFXManager.Instance.ExistsInPool(_vfxName, true))
                            {
                                // 所有添加至PreLoadSkillNames的vfx均来源于skill数据表（Skill.csv文件），因此可统一添加VFXManager.Asset.VFXResourcesPath路径前缀
                                // 表中部分路径已经包含了VFXManager.Asset.VFXResourcesPath前缀，为了避免出现错误路径，这里对vfx名字做兼容性处理
                                if (_vfxName.StartsWith(VFXManager.Asset.VFXResourcesPath, StringComparison.OrdinalIgnoreCase))
                                {
                                    // The log does not change the name: the prefix is still added
                                    // in front of it on the next step.
                                    Common.ULogFile.sharedInstance.LogError("Path is illegal：" + _vfxName + "  SFX路径存在非法字段(skill.csv)");
                                }

                                // Table names are relative, so the resources path is put in front.
                                // The returned instance id is kept for the common-effect step.
                                uint test = VFXManager.Instance.PlayAt(VFXManager.Asset.VFXResourcesPath + _vfxName, preloadVFXPos);
                                vfxIDList.Add(test);
                            }
                        }
                        else
                        {
                            // A blank entry is logged and skipped, and the loop carries on with
                            // the next one.
                            Common.ULogFile.sharedInstance.LogError("null SFX Path ......");
                        }
                        // Each entry takes four frames to spread the spawning cost. For example,
                        // three names need at least twelve frames, plus any throttle wait and the
                        // final frame.
                        yield return null;
                        yield return null;
                        int tmpi = i;
                        yield return null;
                        yield return null;
                        if (tmpi != i)
                        {
                            i = tmpi;
                        }
                        else
                        {
                            // Every entry moves the index on by exactly one, whether it spawned,
                            // was skipped or was blank.
                            i++;
                        }
                    }

                    // Common effects are only spawned after every skill entry has been handled.
                    if (needPlayCommon)
                    {
                        PlayCommonEffect(vfxIDList);
                    }
                }
                finally
                {
                    // The finally block runs after the loop ends or when it throws, so the
                    // completion callback still fires if PlayAt fails partway.
                    if (func != null)
                    {
                        func();
                    }

                    if (vfxIDList != null)
                    {
                        // The collected ids are only used for this clearing. The spawned instances
                        // are not stopped here.
                        vfxIDList.Clear();
                    }
                }
            }

            yield return null;
        }

        /// <summary>
        /// Spawns every entry of ms_commonEffectList in one frame at preloadVFXPos, skipping names
        /// already pooled. Unlike loadVFX, it passes the names to PlayAt without the resources-path
        /// prefix, and it appends the new ids to the caller's list.
        /// </summary>
        static void PlayCommonEffect(List<uint> vfxIDList)
        {
            if (ms_commonEffectList != null)
            {
                ms_commonEffectList.ForEach((string _vfxName) =>
                {
                    if (!VFXManager.Instance.ExistsInPool(_vfxName, true))
                    {
                        uint test = VFXManager.Instance.PlayAt(_vfxName, preloadVFXPos);
                        vfxIDList.Add(test);
                    }
                });
                ms_commonEffectList.TrimExcess();
            }
        }

        /// <summary>
        /// Builds one flat list of effect names from the skill table and hands it to loadVFX. It
        /// uses isCoRunning so that the callback runs exactly once.
        /// </summary>
        static void LoadSkillVFX(List<int> skillIDs, System.Action callBack)
        {
            bool isCoRunning = false;
            try
            {
                if (skillIDs != null && skillIDs.Count > 0)
                {
                    List<string> PreLoadSkillNames = new List<string>();
                    skillIDs.ForEach((int _id) =>
                    {
                        // Ids missing from the skill table are skipped without logging.
                        Database.Skill skillInfo = Database.Skill.Get(_id);
                        if (skillInfo != null)
                        {
                            // Skills of type 4 add no effect names.
                            if (skillInfo.SkillType == 4)
                            {
                                return;
                            }
                            else
                            {
                                List<string> SfxNamesList = GetSkillSfxNames(skillInfo);

                                if (SfxNamesList != null)
                                {
                                    PreLoadSkillNames.AddRange(SfxNamesList);
                                }
                            }
                        }
                    }
                    );
                    // needPlayCommon is always true here. If every skill is skipped, loadVFX runs
                    // with an empty list, spawns only the common effects and then calls the
                    // callback.
                    Root.coro.StartCoroutine(loadVFX(PreLoadSkillNames, true, callBack));
                    isCoRunning = true;
                }   
            }
            catch (Exception ex)
            {
                // Table lookups or name gathering that throw are logged as a warning instead of
                // propagating, and the finally block still completes the call.
                ULogFile.sharedInstance.LogWarning("PreLoadSkillVFX Exception : " + ex.ToString());
                isCoRunning = false;
            }
            finally
            {
                // The callback fires here only when no coroutine was started, which covers null or
                // empty ids and an exception. Otherwise loadVFX's finally block calls it.
                if (!isCoRunning && callBack != null)
                {
                    callBack();
                }
            }
        }

        // 异步加载接口
        public static void AsyncRequireLoad(string resourcesPath)
        {
            // Requests an instantiated VFXffect. When it arrives, the instance is finished and
            // detached from any parent, so nothing is left playing from this call.
            if (!string.IsNullOrEmpty(resourcesPath))
            {
                VFXManager.Instance.AsyncRequireLoad<VFXffect>(resourcesPath, 
                                                       sfx => 
                                                       {                                                              
                                                           if (sfx != null)
                                                           {
                                                               sfx.Finish(true);
                                                               if (sfx.transform)
                                                               {
                                                                   sfx.transform.parent = null;
                                                               }
                                                           }                                                       
                                                       }
                                                       , true, AssetLoadOption.InstantiatePrefab);
            }
            else
            {
                // An empty path is logged under the "AssetsLog" tag and nothing is requested.
                Common.ULogFile.sharedInstance.LogErrorEx("AssetsLog", "AsyncRequireLoad failed! file path is null"); 
            }
        }      
    }
}
