/*
 * Part of the Scene class that applies server combat and movement messages to scene characters,
 * limits how many remote players, pets and other entities are shown, tunes scene VFX detail, and
 * runs scene music, Lua scripts, camera shakes and a dead-zone prompt. Combat and move handlers
 * look entities up by code and usually pass the message, or a derived GS2U_AttackResultHandled, to
 * CacheMessage_PreFrame. ReflushSelfLODLevel scores entities by hate-list membership, team
 * relation and distance, then shows the top entries up to the limits. It writes m_curRPRoleCount
 * and m_curNRPRoleCount, which the Get*InitLOD methods later compare against the same limits. A
 * code-sorted cooldown list stops recently changed entities from being hidden again; it must be
 * re-sorted before any binary search, so every reader first calls _EnsureEntityLODColddownSorted.
 * ReflushVFXLODLevel reads a smoothed FPS to fade scene particle density between 0.5 and 1.
 */
using UnityEngine;
using PelroTo;
using PelroTo.VFX;
using UniLua;
using UniLuax;
using Network.Messages;
using Common;
using Database;
using Locale;
using System;
using System.Collections.Generic;
using System.Text;

namespace PelnoTra
{
    using Vector2i = UnityEngine.Vector2;
    using Vector3i = UnityEngine.Vector3;

    /** @brief 畫面场景
     */
    public partial class Scene : BaseScene
    {
        /**  
         *  @brief GS2U_KillPlayerResponse消息处理 
         *  @param msg 消息
        */
        private void OnNetMessage(GS2U_KillPlayerResponse msg)
        {
            // The local player is taken from the entity set; if it is missing or not a
            // LocalPlayer, the counter-attack code is dropped.
            LocalPlayer lp = entities.localPlayer as LocalPlayer;
            if (lp != null)
                lp.props.HandleAddCounterAttack(msg.m_code);
        }

        /**  
         *  @brief GS2U_ClearFightObject消息处理 
         *  @param msg 消息
        */
        private void OnNetMessage(GS2U_ClearFightObject msg)
        {
            // Both the entity set and the object list are null-checked, so an empty message or an
            // unloaded scene does nothing.
            if ((entities != null) && (msg.m_objs != null))
            {
                LocalPlayer lp = entities.localPlayer as LocalPlayer;
                if (lp != null)
                    lp.props.RemoveCounterAttackList(msg.m_objs);
            }
        }

        /**  
         *  @brief GS2U_AttackResult消息处理 
         *  @param msg 消息
        */
        private void OnNetMessage(GS2U_AttackResult msg)
        {
            // The attacker is looked up by m_userCode; ProcessAttackResult ignores the whole
            // message when it is not found.
            Character target = Find<Character>(msg.m_userCode);

            ProcessAttackResult(target, msg);
        }

        private void ProcessAttackResult(Character user, GS2U_AttackResult msg)
        {
            if (user != null)
            {
                // The target is searched in the attacker's own scene, and a missing target only
                // skips the target-side updates below.
                Character target = user.scene.Find<Character>(msg.m_targetCode);
                // The target life index starts at -1 and is replaced only when the target is
                // found.
                GS2U_AttackResultHandled handled = new GS2U_AttackResultHandled(user.lifeIndex, -1, msg);
                if (target != null)
                {
                    handled.m_targetLifeIndex = target.lifeIndex;
                    // The old HP percent is read before it is overwritten so the change can be
                    // recorded; for example old 80 and m_bhp_per 65 give m_bhp_disPer = -15.
                    int bhp = target.props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt);
                    target.props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)msg.m_bhp_per);
                    handled.m_bhp_disPer = (int)msg.m_bhp_per - bhp;
                }

                // The attacker's own HP percent gets the same treatment, with the difference from
                // m_ahp_per stored in m_ahp_disPer.
                int hp = user.props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt);
                user.props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)msg.m_ahp_per);
                handled.m_ahp_disPer = (int)msg.m_ahp_per - hp;
                int oldHp = 0;
                int damageHp = 0;
                List<AttackResultList> arList = msg.m_arList;
                if (arList != null)
                {
                    // Entries of type 2 set oldHp and entries of type 1 set damageHp; other types
                    // are ignored, and if a type repeats, the last entry wins.
                    for (int i = 0; i < arList.Count; i++)
                    {
                        AttackResultList ar = arList[i];
                        if (ar != null && ar.m_type == 2)
                        {
                            oldHp = (int)ar.m_value;
                        }
                        else if (ar != null && ar.m_type == 1)
                        {
                            damageHp = (int)ar.m_value;
                        }
                    }

                    if (user.props != null)
                    {
                        int newHp = 0;
                        int realValue = 0;
                        // The difference damageHp - oldHp is passed in, so entries 120 and 100
                        // give 20; ReCorrectHpChange returns the corrected change and the new HP,
                        // which go into the handled message and the attacker's Hp. This only runs
                        // when an arList was sent.
                        user.props.ReCorrectHpChange(damageHp - oldHp, out realValue, out newHp);
                        handled.m_attackHpChange = realValue;
                        user.props.SetBaseProp(RolebaseAttribute.Hp, newHp);
                    }
                }

                // Target HP is predicted only for skills whose damage type is neither Cure nor
                // CureByHpPer, and only when a target was found.
                SkillProtoClient theSkill = Singleton<SkillManager>.Instance.GetSkillProto(msg.m_skillId);
                if ((theSkill != null) && (theSkill.m_damageType != DamageType.Cure) && (theSkill.m_damageType != DamageType.CureByHpPer) && (target != null))
                {
                    // The damage entries are added to the target's current Hp, so they are
                    // negative for damage; Hp 100 with hits [-30, -40] gives 30, and the list is
                    // kept as sent.
                    int hhp = target.props.GetBaseProp<int>(RolebaseAttribute.Hp);
                    if (msg.m_damageHp != null)
                    {
                        for (int i = 0; i < msg.m_damageHp.Count; ++i)
                        {
                            hhp += msg.m_damageHp[i];
                        }
                    }
                    if (hhp >= 0)
                    {
                        handled.m_realDamageHp = msg.m_damageHp;
                    }
                    else
                    {
                        // When the hits overshoot below zero, the current HP is split evenly over
                        // the hits so they sum to exactly -curHp; curHp 100 with 3 hits gives -33,
                        // -33, then 33*2-100 = -34.
                        if (msg.m_damageHp != null && msg.m_damageHp.Count > 0)
                        {
                            int curHp = target.props.GetBaseProp<int>(RolebaseAttribute.Hp);
                            int avgAttacHp = curHp / msg.m_damageHp.Count;
                            for (int i = 0; i < msg.m_damageHp.Count - 1; ++i)
                            {
                                handled.m_realDamageHp.Add(-avgAttacHp);
                            }
                            handled.m_realDamageHp.Add(avgAttacHp * (msg.m_damageHp.Count - 1) - curHp);
                        }
                    }
                    // The target's Hp is set to the raw sum, even when the overkill case made it
                    // negative.
                    target.props.SetBaseProp(RolebaseAttribute.Hp, hhp);
                }

                // The derived message is queued against the attacker, not the target.
                CacheMessage_PreFrame(user, handled);
            }
        }

        /**  
         *  @brief GS2U_TriggerSkil消息处理 
         *  @param msg 消息
        */
        private void OnNetMessage(GS2U_TriggerSkill msg)
        {
            if (msg != null)
            {
                // An unknown user is ignored, and no query is sent for it, unlike
                // GS2U_UseSkillToObject.
                Character user = Find<Character>(msg.m_userCode);
                if (user != null)
                {
                    CombatUtil.SendTriggerSkill(user, msg.m_skillId, msg.m_targetCode);
                }
            }
        }

        /**  
         *  @brief GS2U_AttackOffsetEffect消息处理 
         *  @param msg 消息
        */
        private void OnNetMessage(GS2U_AttackOffsetEffect msg)
        {
            // Applied later under the Character found for m_code; this handler does no lookup of
            // its own.
            CacheMessage_PreFrame<Character>(msg.m_code, msg);
        }

        /**  
         *  @brief GS2U_CarrierUseSkillToObject消息处理
         *  @param msg 消息
        */
        private void OnNetMessage(GS2U_CarrierUseSkillToObject msg)
        {
            // Dead carriers are skipped, and the skill is applied at once instead of being cached.
            Carrier user = Find<Carrier>(msg.m_userCode);
            if (user != null && !user.IsDead())
            {
                user.UseSkillToObject(msg);
            }
        }

        /**  
         *  @brief GS2U_UseSkillToObject消息处理
         *  @param msg 消息
        */
        private void OnNetMessage(GS2U_UseSkillToObject msg)
        {
            Character user = Find<Character>(msg.m_userCode);
            if (user != null)
            {
                SkillProtoClient skill = Singleton<SkillManager>.Instance.GetSkillProto(msg.m_skillId);
                if (skill != null)
                {
                    // For non-local users, trigger skills and BuffCall skills go straight to
                    // CombatUtil; every other case, including all local-player skills, updates
                    // skill status now and caches the message for later.
                    if (!user.IsLocal() && (Singleton<SkillManager>.Instance.IsTriggerSkill(skill) || skill.m_skillType == SkillType.BuffCall)
                        )
                    {
                        CombatUtil.HandleTriggerAndCallSkillNotLocal(msg, user);
                    }
                    else
                    {
                        user.UpdateSkillStatus(msg.m_skillId);
                        CacheMessage_PreFrame<Character>(msg.m_userCode, msg);
                    }
                }
            }
            else
            {
                // An unknown user makes the client ask the server for that object; the skill
                // message itself is dropped.
                U2GS_QueryTargetObject msgT = new U2GS_QueryTargetObject();
                msgT.m_targetCode = msg.m_userCode;
                Network.Networker.Instance.SendMessage(msgT);
            }
        }

        /**  
         *  @brief GS2U_UseSkillToPos消息处理
         *  @param msg 消息
        */
        private void OnNetMessage(GS2U_UseSkillToPos msg)
        {
            // Cached by code with no check here that the user exists.
            CacheMessage_PreFrame<Character>(msg.m_userCode, msg);
        }

        /**  
         *  @brief GS2U_MoveInfo消息处理
         *  @param msg 消息
        */
        private void OnNetMessage(GS2U_MoveInfo msg)
        {
            //local player does not use data replication
            if (SkipLocalPlayerMsg(msg.m_code, msg))
                return;

            // Only remote characters reach this point, since the local player's moves are filtered
            // out above.
            CacheMessage_PreFrame<Character>(msg.m_code, msg);
        }

        /**  
         *  @brief GS2U_StopMove消息处理
         *  @param msg 消息
        */
        private void OnNetMessage(GS2U_StopMove msg)
        {
            //local player does not use data replication
            if (SkipLocalPlayerMsg(msg.m_code, msg))
                return;

            // The latest server stand position is updated right away, ahead of the cached stop
            // message being applied.
            Character target = Find<Character>(msg.m_code);
            if (target != null)
            {
                target.UpdateLatestServerStandPosition(new Vector2(msg.m_posX, msg.m_posY));
                CacheMessage_PreFrame(target, msg);
            }
        }

        /**  
         *  @brief GS2U_BreakSkill消息处理
         *  @param msg 消息
        */
        private void OnNetMessage(GS2U_BreakSkill msg)
        {
            CacheMessage_PreFrame<Character>(msg.m_userCode, msg);
        }

        /**  
         *  @brief GS2U_NpcMomentMove消息处理
         *  @param msg 消息
        */
        private void OnNetMessage(GS2U_NpcMomentMove msg)
        {
            // The NPC is moved at once through RayCastToGroundXOZ with the message's 2D target,
            // and no message is cached.
            Npc npc = Find<Npc>(msg.m_npcCode);
            if (npc != null)
            {
                npc.RayCastToGroundXOZ(new Vector2(msg.m_tX, msg.m_tY));
            }
        }

        #region 远程角色同屏上限

        /// <summary>
        /// Limit on shown non-remote-player entities, used by ReflushSelfLODLevel and
        /// GetNRPRoleInitLOD; the setter clamps to 0..100, so 150 is stored as 100. Setting it does
        /// not re-run the LOD pass.
        /// </summary>
        public static int maxNoneRemotePlayerNum
        {
            get
            {
                return _maxNoneRemotePlayerNum;
            }
            set
            {
                _maxNoneRemotePlayerNum = Mathf.Clamp(value, 0, 100);
            }
        }

        /// <summary>
        /// Limit on shown remote players and pets, clamped to 0..100 and read by
        /// ReflushSelfLODLevel, GetRPRoleInitLOD and GetPetInitLOD.
        /// </summary>
        public static int maxRemotePlayerNum
        {
            get
            {
                return _maxRemotePlayerNum;
            }
            set
            {
                _maxRemotePlayerNum = Mathf.Clamp(value, 0, 100);
            }
        }
        #endregion

        #region scene vfx lod
        /// <summary>
        /// 设置当前场景的vfx lod
        /// </summary>
        /// <param name="lod"></param>
        /// <returns></returns>
        public static bool SetCurrentSceneVFXLOD(int lod)
        {
            // With no active scene, the level is only stored in the static sceneVFXLOD and false
            // is returned.
            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                return scene.SetSceneVFXLOD(lod);
            }
            else
            {// only affect next loading scene
                sceneVFXLOD = lod;
                return false;
            }
        }

        /// <summary>
        /// setting of temporary config
        /// </summary>
        static private int sceneVFXLOD
        {
            // Static, so the value is shared across scenes and is what SetSceneVFXLOD compares
            // against.
            get
            {
                return _sceneVFXLOD;
            }
            set
            {
                // Clamped to 1..3; 0 becomes 1 and 5 becomes 3.
                _sceneVFXLOD = Mathf.Clamp(value, 1, 3);
            }
        }
        #endregion

        #region AmbitentAndMusic
        public void LoadMusicAndAmbient(bool force = true)
        {
            // With the music switch off, both music and ambient are skipped.
            if (!Singleton<GameSettingData>.Instance.GetMusicSwitchData())
            {
                return;
            }
            Mapsetting setting = Mapsetting.Get(mapId);
            if (setting != null)
            {
                UniSoundSystem sys = UniSoundSystem.sharedInstance;
                // When force is false, an empty music name leaves the current music alone.
                if (force ||
                    !string.IsNullOrEmpty(setting.music))
                {
                    int musicId = sys.GetMusicHandle();
                    UniSound.SoundFXInstance oldInst = sys.FindInstInfo(musicId);
                    // If the same music is already playing and not fading out, the method returns,
                    // which also skips the ambient step below.
                    if (oldInst != null)
                    {
                        UniSound.UniSoundFX sfxInfo = sys.GetSFXInfo(oldInst.m_soundFXId);
                        if (sfxInfo != null &&
                            !sys.IsMusicFadeOut() &&
                            sfxInfo.sfxName == setting.music)
                            return;
                    }
                    // Music cross-fades with 1f and ambient with 0.3f as the second argument.
                    sys.CrossFadeMusic(setting.music, 1f, true);
                }
                if (force ||
                    !string.IsNullOrEmpty(setting.ambient))
                {
                    int ambiId = sys.GetAmbientHandle();
                    UniSound.SoundFXInstance oldInst = sys.FindInstInfo(ambiId);
                    if (oldInst != null)
                    {
                        UniSound.UniSoundFX sfxInfo = sys.GetSFXInfo(oldInst.m_soundFXId);
                        if (sfxInfo != null &&
                            !sys.IsAmbientFadeOut() &&
                            sfxInfo.sfxName == setting.ambient)
                            return;
                    }
                    // The same-name check above makes this a no-op when the requested ambient is
                    // already playing and not fading.
                    sys.CrossFadeAmbient(setting.ambient, 0.3f, true);
                }
            }
        }
        #endregion

        #region static

        public static CameraControl GetCameraControl()
        {
            // Uses Camera.main, so it returns null when there is no main camera.
            return GetCameraControl(Camera.main);
        }

        /// <summary>
        /// Gets the camera control.
        /// </summary>
        /// <returns>The camera control.</returns>
        /// <param name="camera">Camera.</param>
        public static CameraControl GetCameraControl(UnityEngine.Camera camera)
        {
            CameraControl cc = null;

            if (camera != null)
            {
                // The CameraControl is looked for on the camera's parent transform, not on the
                // camera; a null camera, no parent or no component all give null.
                Transform pt = camera.transform.parent;
                if (pt != null)
                {
                    cc = pt.GetComponent<CameraControl>();
                }
            }

            return cc;
        }
        #endregion

        #region cutscene

        private bool LoadCutscene()
        {
            // The cutscene root is created once under m_root, and later calls reuse it; the result
            // tells whether a controller exists.
            if (m_curSceneRoot == null)
            {
                GameObject goRoot = new GameObject(CutsceneRootName);
                if (goRoot != null)
                {
                    m_curSceneRoot = goRoot.transform;
                    m_cutsceneController = UnityUtils.RequireComponent<CutsceneController>(goRoot);
                    m_cutsceneController.Initialize(this);
                    m_curSceneRoot.parent = m_root;
                }
            }
            return m_cutsceneController != null;
        }

        private bool LoadTurnBasedMultiplayer()//回合制
        {
            // Same create-once pattern as LoadCutscene, but this controller gets no Initialize
            // call here.
            if (m_turnbasedmultiSceneRoot == null)
            {
                GameObject goRoot = new GameObject(TurnbasedMultisRootName);
                if (goRoot != null)
                {
                    m_turnbasedmultiSceneRoot = goRoot.transform;
                    m_turnbasedmultiplayerController = UnityUtils.RequireComponent<TurnBasedMultiplayerController>(goRoot);
                    m_turnbasedmultiSceneRoot.parent = m_root;
                }
            }
            return m_turnbasedmultiplayerController != null;
        }

        #endregion

        #region public methods
        public bool SetSceneVFXLOD(int lod)
        {
            // The old value is read before the clamped write, so a request that clamps to the
            // current level is a no-op; at level 3, passing 5 returns false.
            int oldfx = sceneVFXLOD;
            sceneVFXLOD = lod;
            if (oldfx != sceneVFXLOD &&
                m_sceneVFXRoot != null)
            {
                m_sceneVFXRoot.SetLOD(lod);
                return true;
            }
            return false;
        }

        public bool SetSceneVFXDensity(float density)
        {
            // The density is also stored on ModelInfoCache, so it holds even without a VFX root;
            // true means the live root was updated.
            ModelInfoCache.particleDensity = density;
            if (m_sceneVFXRoot != null)
            {
                m_sceneVFXRoot.particleDensity = density;
                return true;
            }
            return false;
        }

        public float GetSceneVFXDensity()
        {
            // Returns 0 when no VFX root exists, which ReflushVFXLODLevel then uses as a fade
            // start.
            return m_sceneVFXRoot == null ? 0 : m_sceneVFXRoot.particleDensity;
        }

        public void EnableCamera(bool enable)
        {
            if (camera != null)
            {
                // Enabling renders every layer except UI and UIRole; disabling sets the mask to 0
                // so the camera draws nothing.
                if (enable)
                    camera.cullingMask = ~(LayerUtils.LayerToMask(LayerUtils.UI) | LayerUtils.LayerToMask(LayerUtils.UIRole));
                else
                    camera.cullingMask = 0;
            }
        }

        public void ShowLocalPlayer(bool show)
        {
            LocalPlayerRoot.root.gameObject.SetActive(show);
        }

        public void ShowEntities(bool show)
        {
            entities.root.gameObject.SetActive(show);
        }

        public void CreatePuppet()
        {
            // Random codes from 1 up are drawn until one is unused in the entity set; this retries
            // with no limit.
            uint code = 1;
            do
            {
                code = (uint)UnityEngine.Random.Range(1, int.MaxValue);
            }
            while (entities.Contains(code));

            Vector3 pos = Vector3.zero;
            do
            {
                // A random offset of 1, 2 or 3 times MathLib.RandomVector3 is tried around the
                // local player until the navigator reports it as not blocked, also with no retry
                // limit.
                pos = entities.localPlayer.position + MathLib.RandomVector3() * UnityEngine.Random.Range(1, 4);
            }
            while (navigator.IsBlocked(ref pos));

            RoleLoader.PlayerInitInfo info = new RoleLoader.PlayerInitInfo();
            info.m_code = code;
            info.m_roleID = 0;
            info.m_name = string.Format("[Puppet_{0}]", code);
            info.m_x = pos.x;
            info.m_z = pos.z;
            // The career is drawn from 1..3; the puppet is then loaded through the normal
            // remote-player path.
            info.m_career = (sbyte)UnityEngine.Random.Range(1, 4);
            info.m_speed = 5;
            LoadRemotePlayer(info);
        }

        public void PlayObjectAnimation(string objectPath, string name)
        {
            Trigger_PlayAnimation(objectPath, name);
        }
        #endregion

        #region protected methods
        protected bool Trigger_PlayAnimation(string objectPath, string name)
        {
            // do/while(false) acts as a block that break can leave, with every break ending in the
            // false return.
            do
            {
                GameObject go = GameObject.Find(objectPath);
                if (go == null)
                    break;

                Animation anim = go.GetComponentInChildren<Animation>();
                Animator anim2;
                // A legacy Animation component takes priority; an Animator is used only when there
                // is none, and then true is returned without checking that a state with that name
                // exists.
                if (anim == null)
                {
                    anim2 = go.GetComponentInChildren<Animator>();
                    if (anim2 != null)
                    {
                        anim2.Play(name);
                        return true;
                    }
                    else
                        break;
                }

                // For a legacy Animation, the clip must exist, and the result of Play is returned.
                AnimationClip clip = anim.GetClip(name);
                if (clip == null)
                    break;

                return anim.Play(name, PlayMode.StopSameLayer);
            }
            while (false);

            return false;
        }

        /// <summary>
        /// 执行脚本
        /// </summary>
        /// <param name="fileName">脚本文件名</param>
        public void PostRunScript(string fileName)
        {
            // A LaunchScript message is posted and the file name is written into it as its
            // payload; nothing happens if posting returns null.
            Message msg = msger.PostMessage(MessageId.LaunchScript, 0);
            if (msg != null)
            {
                if (msg != null)
                {
                    msg.Write<string>(fileName);
                }
            }
        }

        protected void TryRunPerSceneScript()
        {
            // Script return values are not checked here.
            PostRunPerSceneScript();
        }

        protected void PostRunPerSceneScript()
        {
            // The map-named folder script runs first, then the shared "Scene/" script; with no
            // Mapsetting, the first path starts with '/'.
            StringBuilder sb = StringUtils.newStringBuilder;

            Mapsetting setting = Mapsetting.Get(mapId);
            sb.Append(setting != null ? setting.name : string.Empty);
            sb.Append('/');
            sb.Append(SceneScriptFileName);
            RunScript(sb.ToString());

            sb.Length = 0;
            sb.Append("Scene/");
            sb.Append(SceneScriptFileName);
            RunScript(sb.ToString());
        }

        /// <summary>
        /// 运行场景中的脚本文件
        /// </summary>
        /// <returns>是否存在这样命名的脚本文件</returns>
        protected bool RunPerSceneScript()
        {
            // Same two scripts in the same order as PostRunPerSceneScript, but the results are
            // combined.
            StringBuilder sb = StringUtils.newStringBuilder;

            Mapsetting setting = Mapsetting.Get(mapId);
            sb.Append(setting != null ? setting.name : string.Empty);
            sb.Append('/');
            sb.Append(SceneScriptFileName);
            int mapScriptResult = RunScript(sb.ToString());

            sb.Length = 0;
            sb.Append("Scene/");
            sb.Append(SceneScriptFileName);
            int sceneScriptResult = RunScript(sb.ToString());

            // True when either script returned nonzero; since RunScript gives 0 for a missing
            // file, a failed run or a script returning 0, a script that ran and returned 0 counts
            // as absent.
            return mapScriptResult != 0 || sceneScriptResult != 0;
        }

        /// <summary>
        /// 运行脚本 不推荐使用
        /// </summary>
        /// <param name="filePath">脚本文件名</param>
        public int RunScript(string filePath)
        {
            // A null or empty path returns 0 without touching Lua.
            if (string.IsNullOrEmpty(filePath))
                return 0;

            int ret_value = 0;

            bool tIsExtension = false;
            // The name is resolved first; an empty result means there is nothing to run, and 0 is
            // returned.
            string sourceFile = LuaTinker.FixSourceFileName(filePath, out tIsExtension, null);
            if (!string.IsNullOrEmpty(sourceFile))
            {
                // Runs with this scene's m_scriptBank and returns the script's value only on
                // NoError; every other result code gives 0.
                LuaTasker.ResultCode retCode = LuaTasker.RunFile(sourceFile, ref ret_value, null, null, m_scriptBank);
                if (retCode == LuaTasker.ResultCode.NoError)
                {
                    return ret_value;
                }
            }
            return 0;
        }
        #endregion

        #region camera shaker

        /// <summary>
        /// 进行摄像机震动
        /// </summary>
        /// <param name="id">震动配置表ID</param>
        public int DoCameraShake(int id)
        {
            // The id is resolved through the CameraShake table before the shake starts.
            CameraShake shake = CameraShake.Get(id);
            return DoCameraShake(shake);
        }

        /// <summary>
        /// 停止震动
        /// </summary>
        /// <param name="instId">震动实例ID</param>
        /// <returns>是否成功</returns>
        public bool FinishShake(int instId)
        {
            // False when the scene has no shaker; otherwise the shaker reports whether the
            // instance was finished.
            return m_cameraShaker != null && m_cameraShaker.Finish(instId);
        }

        public int DoCameraShake(CameraShake shakeParam)
        {
            if (m_cameraShaker != null)
            {
                // The wave curve is chosen by use_wave; with no shaker or no curve, 0 is returned
                // and no task is added.
                AnimationCurve curve = UniSingleton<UGameConfig>.Instance.GetCurve(shakeParam.use_wave);
                if (curve != null)
                {
                    VFXCameraShaker.ShakeTask task = new VFXCameraShaker.ShakeTask(m_cameraShaker);
                    task.curve = curve;
                    task.curveTime = UniSingleton<UGameConfig>.Instance.GetCurveTime(shakeParam.use_wave);
                    task.totalTime = shakeParam.shake_time;
                    task.type = (VFXCameraShaker.Type)shakeParam.shake_type;
                    task.time = 0f;
                    // Each shake's power is multiplied by cameraShakeGlobalPowerScale, so one
                    // factor scales all shakes.
                    task.power = (shakeParam.shake_power * cameraShakeGlobalPowerScale);
                    // The id returned by AddTask is the instance id that FinishShake takes.
                    return m_cameraShaker.AddTask(task);
                }
            }
            return 0;
        }
        #endregion

        #region dynamic lod control
        /// <summary>
        /// 判断目标和自己是否有关系
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool IsRelateToPlayer(ulong code)
        {
            LocalPlayer self = GetLocalPlayer();
            // Every check needs the local player with props, hate list and transform; if any is
            // missing the result is false, even for teammates.
            if (self != null && self.props != null && self.props.hatelistProp != null && self.transform != null)
            {
                if (code == self.code)
                    return true;

                TeamManager team = Singleton<TeamManager>.Instance;
                if (team.IsTeamMate(code))
                    return true;

                List<ulong> list = self.props.hatelistProp;
                if (list.Contains(code))
                    return true;

                // The checks run in order: self, teammate, hate list, then the local player's own
                // pet.
                if (self.IsMyPet(code))
                    return true;
            }
            return false;
        }

        public ModelLODLevel GetNRPRoleInitLOD(ulong code, Vector2 pos)
        {
            // The code and position are unused; the entity starts hidden once the count from the
            // last ReflushSelfLODLevel has reached the limit.
            return (ModelLODLevel)(int)(m_curNRPRoleCount >= _maxNoneRemotePlayerNum ? ModelLODLevel.Hide : ModelLODLevel.Default);
        }

        public ModelLODLevel GetRPRoleInitLOD(ulong code, Vector2 pos)
        {
            LocalPlayer self = GetLocalPlayer();
            if (self != null)
            {
                TeamManager team = Singleton<TeamManager>.Instance;
                // Teammates always start at Default, regardless of the count.
                if (team.IsTeamMate(code))
                    return ModelLODLevel.Default;
            }

            // Others follow the remote-player count from the last LOD pass.
            return (ModelLODLevel)(int)(m_curRPRoleCount >= _maxRemotePlayerNum ? ModelLODLevel.Hide : ModelLODLevel.Default);
        }

        public ModelLODLevel GetPetInitLOD(ulong code, ulong ownerCode, Vector2 pos)
        {
            LocalPlayer self = GetLocalPlayer();
            bool isHost = false;
            if (self != null)
            {
                TeamManager team = Singleton<TeamManager>.Instance;
                // Pets owned by the local player or a teammate start at Default; other pets share
                // the remote-player limit.
                isHost = self.code == ownerCode;
                if (isHost || team.IsTeamMate(ownerCode))
                    return ModelLODLevel.Default;
            }

            return (ModelLODLevel)(int)(m_curRPRoleCount >= _maxRemotePlayerNum ? ModelLODLevel.Hide : ModelLODLevel.Default);
        }

        public void SetEntityLODColddown(ulong code)
        {
            // Sorting first keeps BinarySearch valid; a missing entry is inserted at ~idx to keep
            // the order, and an existing one is replaced with a fresh info, which resets its time.
            _EnsureEntityLODColddownSorted();

            LODUpdateColddownInfo info = new LODUpdateColddownInfo(code);
            int idx = m_roleLODUpdateColddownInfo.BinarySearch(info);
            if (idx < 0)
            {
                m_roleLODUpdateColddownInfo.Insert(~idx, info);
            }
            else
            {
                m_roleLODUpdateColddownInfo[idx] = info;
            }
        }

        void _EnsureEntityLODColddownSorted()
        {
            // The dirty flag is set after swap-removals, so sorting happens only when order may be
            // broken.
            if (m_roleLODUpdateColddownInfoDirty)
            {
                m_roleLODUpdateColddownInfoDirty = false;
                m_roleLODUpdateColddownInfo.Sort();
            }
        }

        public void UpdateEntityLODColddown(float dt)
        {
            if (m_roleLODUpdateColddownInfo != null && m_roleLODUpdateColddownInfo.Count > 0)
            {
                // Expired entries are swapped with the current tail and the live count shrinks, so
                // everything at or after leftCount is dropped in one RemoveRange.
                int leftCount = m_roleLODUpdateColddownInfo.Count;
                for (int i = 0; i < leftCount; ++i)
                {
                    LODUpdateColddownInfo info = m_roleLODUpdateColddownInfo[i];
                    if (info.time <= 0)
                    {
                        int tail = leftCount - 1;
                        if (i != tail)
                        {
                            m_roleLODUpdateColddownInfo[i] = m_roleLODUpdateColddownInfo[tail];
                        }
                        leftCount--;
                    }
                    else
                    {
                        // Live entries count down by dt; an entry with time 3 and dt 2 goes to 1,
                        // then -1, and is removed on the next pass.
                        info = new LODUpdateColddownInfo(info.code, info.time - dt);
                        m_roleLODUpdateColddownInfo[i] = info;
                    }
                }

                int rmCount = m_roleLODUpdateColddownInfo.Count - leftCount;
                if (rmCount > 0)
                {
                    m_roleLODUpdateColddownInfo.RemoveRange(leftCount, rmCount);
                    // Removal breaks the sorted order, so the list is marked for re-sorting.
                    m_roleLODUpdateColddownInfoDirty = true;
                }
            }

            _EnsureEntityLODColddownSorted();
        }

        public bool IsEntityLODColddowning(ulong code)
        {
            _EnsureEntityLODColddownSorted();

            LODUpdateColddownInfo info = new LODUpdateColddownInfo(code);
            int idx = m_roleLODUpdateColddownInfo.BinarySearch(info);
            // Only presence is checked; an entry whose time has reached zero still counts until
            // the next UpdateEntityLODColddown removes it.
            if (idx >= 0)
            {
                return true;
            }
            return false;
        }

        private static bool _RefreshBuffVFX(Entity entity)
        {
            // Buffs are refreshed only for Characters whose skin exists and is not loading; true
            // means the refresh ran.
            EntitySkin skin = entity.skin;
            if (skin != null)
            {
                Character character = entity as Character;
                if (character != null)
                {
                    if (!skin.isLoading)
                    {
                        character.buffCache.ReflushBuffs(character);
                        return true;
                    }
                }
            }
            return false;
        }

        public void ReflushSelfLODLevel(bool force = false)
        {
            float thisTime = Time.time;
            float deltaTime = thisTime - _lastCheckTime;
            // Runs at most every 2 seconds unless forced, and the real elapsed time is passed to
            // the cooldown countdown.
            if (!force && deltaTime < 2f)
                return;

            _lastCheckTime = Time.time;

            UpdateEntityLODColddown(deltaTime);

            LocalPlayer self = GetLocalPlayer();
            if (self != null && self.props != null && self.props.hatelistProp != null && self.transform != null)
            {
                List<ulong> list = self.props.hatelistProp;
                // The player's hate list is sorted in place so the BinarySearch calls below work.
                list.Sort();
                Vector2 lpPos = self.position2d;
                TeamManager team = Singleton<TeamManager>.Instance;
                try
                {
                    // Each non-local entity with self-LOD enabled gets a score: bit 0 if it is in
                    // the hate list, bit 1 if it is a teammate or a teammate's pet.
                    entities.ForEach((ulong code, Entity e) =>
                    {
                        if (!e.IsLocal() && e.SelfLODUpdateEnabled())
                        {
                            uint weight = 0;
                            if (list.BinarySearch(e.code) >= 0)
                            {
                                weight |= 1u;
                            }
                            Pet pet = e as Pet;
                            if (pet != null)
                            {
                                if (team.IsTeamMate(pet.hostCode))
                                    weight |= 2u;
                            }
                            else if (team.IsTeamMate(e.code))
                            {
                                weight |= 2u;
                            }
                            uint wd = 0;
                            float sqrDist = e.GetSqrDistance2d(ref lpPos);
                            if (sqrDist < _lodRangeSq)
                            {
                                //sqrDist越小越优先，可调到最优先优先级为16
                                uint dw = 16u - (uint)(MathLib.FastSqrt2(sqrDist) * 2f);
                                wd = wd + (uint)Mathf.Clamp((float)dw, 0f, 16f);
                            }

                            // Relation bits sit in the top byte so they outrank any distance
                            // score; a hated teammate at distance 3 gives 3<<24 | 10 = 0x0300000A.
                            e.lodWeight = weight << 24 | wd & 0x00FFFFFF;

                            // Zero-score entities are in neither buffer, so this pass neither
                            // shows, hides nor counts them.
                            if (e.lodWeight > 0u)
                            {
                                if (pet != null || e is RemotePlayer)
                                {
                                    _sortingBuffer_rp.Add(e);
                                }
                                else
                                {
                                    _sortingBuffer_nrp.Add(e);
                                }
                            }
                        }
                    }
                    );

                    // The sort is descending by score, so the highest-priority entities come
                    // first.
                    _sortingBuffer_rp.Sort((Entity left, Entity right) =>
                    {
                        return right.lodWeight.CompareTo(left.lodWeight);
                    });

                    int vfxUpdateCount = 0;
                    int selfUpdateCount = 0;
                    int selfUpdateRP = 0;
                    // This count is what GetRPRoleInitLOD and GetPetInitLOD compare against the
                    // limit.
                    m_curRPRoleCount = _sortingBuffer_rp.Count;
                    // The loop also stops once _maxRPLODUpdateCount shown entities with dirty
                    // skins have been handled, and later entries keep their old LOD.
                    for (int i = 0; i < m_curRPRoleCount && selfUpdateRP < _maxRPLODUpdateCount; ++i)
                    {
                        bool bTouched = false;
                        Entity e = _sortingBuffer_rp[i];
                        VFXLODLevel oldVFXLOD = e.vfxLOD;
                        // The first _maxRemotePlayerNum entries are shown; the rest are hidden
                        // unless they are still cooling down, in which case they stay as they
                        // were.
                        if (i < _maxRemotePlayerNum)
                        {
                            e.vfxLOD = VFXLODLevel.ShowIfYouCan;
                            e.selfLOD = ModelLODLevel.Default;
                            selfUpdateCount++;
                            bTouched = true;
                        }
                        else if (!IsEntityLODColddowning(e.code))
                        {
                            e.vfxLOD = VFXLODLevel.Hide;
                            e.selfLOD = ModelLODLevel.Hide;
                            bTouched = true;
                        }
                        if (bTouched)
                        {
                            bool bSkip = false;
                            if (e.selfLOD == ModelLODLevel.Default)
                            {
                                // A hated entity whose VFX just became visible gets its buffs
                                // reapplied; a successful refresh skips recording a cooldown for
                                // it.
                                if (oldVFXLOD != e.vfxLOD && e.vfxLOD != VFXLODLevel.Hide && list.BinarySearch(e.code) >= 0)
                                {
                                    if (_RefreshBuffVFX(e))
                                        bSkip = true;
                                }
                            }

                            // A cooldown is recorded only when the entity's skin is dirty.
                            if (e.skinDirty)
                            {
                                if (e.selfLOD == ModelLODLevel.Default)
                                {
                                    selfUpdateRP++;
                                }

                                if (!bSkip)
                                    SetEntityLODColddown(e.code);
                                vfxUpdateCount++;
                            }
                        }
                    }

                    selfUpdateCount = 0; // reset

                    _sortingBuffer_nrp.Sort((Entity left, Entity right) =>
                    {
                        return right.lodWeight.CompareTo(left.lodWeight);
                    });

                    vfxUpdateCount = 0;

                    m_curNRPRoleCount = _sortingBuffer_nrp.Count;
                    // Non-remote entities follow the same rules with their own limit, but with no
                    // per-pass update cap.
                    for (int i = 0; i < m_curNRPRoleCount; ++i)
                    {
                        bool bTouched = false;
                        Entity e = _sortingBuffer_nrp[i];
                        VFXLODLevel oldVFXLOD = e.vfxLOD;
                        if (i < _maxNoneRemotePlayerNum)
                        {
                            e.vfxLOD = VFXLODLevel.ShowIfYouCan;
                            e.selfLOD = ModelLODLevel.Default;
                            selfUpdateCount++;
                            bTouched = true;
                        }
                        else if (!IsEntityLODColddowning(e.code))
                        {
                            e.vfxLOD = VFXLODLevel.Hide;
                            e.selfLOD = ModelLODLevel.Hide;
                            bTouched = true;
                        }
                        if (bTouched)
                        {
                            bool bSkip = false;
                            if (e.selfLOD == ModelLODLevel.Default)
                            {
                                if (oldVFXLOD != e.vfxLOD && e.vfxLOD != VFXLODLevel.Hide && list.BinarySearch(e.code) >= 0)
                                {
                                    if (_RefreshBuffVFX(e))
                                        bSkip = true;
                                }
                            }

                            if (e.skinDirty)
                            {
                                if (!bSkip)
                                    SetEntityLODColddown(e.code);
                                vfxUpdateCount++;
                            }
                        }
                    }
                }
                finally
                {
                    // The shared buffers are cleared even if the pass throws, so the next pass
                    // starts empty.
                    _sortingBuffer_rp.Clear();
                    _sortingBuffer_nrp.Clear();
                }
            }
        }

        private void ReflushVFXLODLevel()
        {
            if (m_sceneVFXRoot == null)
                return;

            // FPS is smoothed 70/30; a smoothed 40 and a current 20 give 34.
            m_smoothedFPS = 0.7f * m_smoothedFPS + 0.3f * FPSCounter.fps;
            if (m_curVFXLODFadeTime > 0)
            {
                // Fade progress goes from 0 to 1 as the remaining time runs down; density is
                // pushed only when it moves by at least 0.1, then set exactly to the end value
                // when time runs out.
                float f = Mathf.Clamp01(1 - m_curVFXLODFadeTime / m_curVFXLODFadeTotalTime);
                float oldFade = GetSceneVFXDensity();
                float curFade = Mathf.Lerp(m_beginVFXLODDensity, m_endVFXLODDensity, f);
                if (Mathf.Abs(curFade - oldFade) >= 0.1f)
                {
                    SetSceneVFXDensity(curFade);
                }
                m_curVFXLODFadeTime -= Time.deltaTime;
                if (m_curVFXLODFadeTime <= 0)
                {
                    SetSceneVFXDensity(m_endVFXLODDensity);
                    m_curVFXLODFadeTime = 0;
                }
            }
            else
            {
                // A new fade can start only 5 seconds after the last one began: low FPS targets
                // 0.5 and high FPS targets 1.
                float sinceTime = Time.time - m_lastVFXLODFadeTime;
                if (sinceTime > 5f)
                {
                    bool bValid = false;
                    if (m_smoothedFPS < MinVFXLODDownTriggerFPS)
                    {
                        bValid = true;
                        m_endVFXLODDensity = 0.5f;
                    }
                    else if (m_smoothedFPS >= MaxVFXLODUpTriggerFPS)
                    {
                        bValid = true;
                        m_endVFXLODDensity = 1f;
                    }

                    if (bValid)
                    {
                        m_beginVFXLODDensity = GetSceneVFXDensity();
                        m_lastVFXLODFadeTime = Time.time;
                        // The duration is four times the density gap, so 1 to 0.5 takes 2; a zero
                        // gap gives 0, which never enters the fade branch, so no divide by zero.
                        m_curVFXLODFadeTime = Mathf.Abs(m_beginVFXLODDensity - m_endVFXLODDensity) * 4f;
                        m_curVFXLODFadeTotalTime = m_curVFXLODFadeTime;
                    }
                }
            }
        }

        private void DeadZoneCheck()
        {
            // Once the prompt has been shown, checks stop until the cancel button clears the flag;
            // the confirm button leaves it set.
            if (m_deadZoneCheckTriggered)
                return;

            if (m_lastDeadZoneCheckTime <= 0)
            {
                // The cell check runs about once per unit of elapsed deltaTime, and the timer
                // counts down in the else branch.
                m_lastDeadZoneCheckTime = 1;

                Navigator nav = navigator;
                LocalPlayer player = GetLocalPlayer();
                if (nav != null && player != null)
                {
                    int curCell = nav.GetCellIndex(player.position2d);
                    try
                    {
                        // Entering a new nav cell sets the timer to 3, and each later check in the
                        // same cell lowers it; the dead-zone test runs on the fifth check, after
                        // which -1 stops repeats until the cell changes.
                        if (m_lastDeadZoneCheckCell != curCell)
                        {
                            m_deadZoneCheckTimer = 3;
                            m_lastDeadZoneCheckCell = curCell;
                        }
                        else
                        {
                            if (m_deadZoneCheckTimer == 0)
                            {
                                m_deadZoneCheckTimer = -1;
                                if (!player.IsDeadOrSleep() && player.IsInDeadZone())
                                {
                                    try
                                    {
                                        ButtonInformation b1 = new ButtonInformation();
                                        b1.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.SKILLLOCKED_OK);
                                        b1.buttonDelegate = delegate (GameObject go)
                                        {
                                            player.QueryEscapeFromDeadZone();
                                        };

                                        ButtonInformation b2 = new ButtonInformation();
                                        b2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                                        b2.buttonDelegate = delegate (GameObject go)
                                        {
                                            m_deadZoneCheckTriggered = false;
                                        };

                                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Singleton<TextManager>.Instance.GetText(TextDef.NPC_SHOP_425), b1, b2, 0, MsgPriority.Highest, true);
                                    }
                                    finally
                                    {
                                        // The triggered flag is set even if building the panel
                                        // throws.
                                        m_deadZoneCheckTriggered = true;
                                    }
                                }
                            }
                            else if (m_deadZoneCheckTimer > 0)
                            {
                                m_deadZoneCheckTimer--;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                m_lastDeadZoneCheckTime -= Time.deltaTime;
            }
        }
        #endregion
    }
}
