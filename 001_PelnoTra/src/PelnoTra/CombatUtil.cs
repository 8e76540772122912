using Database;
using Goods;
using Locale;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using PelroTo;
using UnityEngine;

namespace PelnoTra
{
    public static class CombatUtil
    {
        #region attack result flag / types

        public enum AttackResultType
        {
            _Begin,
            Invincible = 0,
            Parry,
            Dodge,
            Crit,
            Hit,
            Block,
            PKProctect,
            Treatment,
            _End
        }

        public enum AttackResultMask
        {
            Invincible = 1 << (int)AttackResultType.Invincible,
            Parry = 1 << (int)AttackResultType.Parry,
            Dodge = 1 << (int)AttackResultType.Dodge,
            Crit = 1 << (int)AttackResultType.Crit,
            Hit = 1 << (int)AttackResultType.Hit,
            Block = 1 << (int)AttackResultType.Block,
        }
        #endregion
        #region 搜索半径
        private static float m_searchRadiusOfMonster = 10f;//怪的视野搜索半径，作为普通攻击的范围
        private static float m_searchRadiusOfHatred = 2f; //仇恨怪物的视野搜索半径
        private static float m_searchRadiusSqOfMonster = m_searchRadiusOfMonster * m_searchRadiusOfMonster;//半径的平方 
        private static float m_searchRadiusSqOfHatred = m_searchRadiusOfHatred * m_searchRadiusOfHatred; //半径的平方 
        private static float m_searchDirRadius = 5f;
        private static float m_searchDirHalfAngleRad = 30f;
        
        //屏幕中系统提示的异常类型
        private static string m_sysCheckMsg = string.Empty;
        #endregion

        private static List<SearchTargetInfo> _SearchCache = new List<SearchTargetInfo>(32);

        static CombatUtil()
        {
            Database.GlobalSetup searchRadius = Database.GlobalSetup.Get("search_radius");
            if (searchRadius != null)
            {
                m_searchRadiusOfMonster = searchRadius.setpara.Get<float>(0);
                m_searchRadiusSqOfMonster = m_searchRadiusOfMonster * m_searchRadiusOfMonster;
            }
        }

        //目标搜索半径
        public static float searchRadiusOfMonster
        {
            get { return m_searchRadiusOfMonster; }
        }

        public static float searchRadiusSqOfMonster
        {
            get { return m_searchRadiusSqOfMonster; }
        }

        public static string sysCheckMsg
        {
            get { return m_sysCheckMsg; }
        }

        /// <summary>
        /// 玩家召唤物的归属为玩家
        /// </summary>
        /// <param name="center"></param>
        /// <param name="skillProto"></param>
        /// <param name="monstertype">0为不限制</param>
        /// <returns></returns>
        public static Character GetNearestAttackTarget(Character center, SkillProtoClient skillProto = null, int monstertype = 0, bool targetForMission = false, float radius = float.MaxValue, bool chooseNearest = true)
        {
            Character targetCharacter = null;
            m_sysCheckMsg = string.Empty;
            if (center != null)
            {
                if (skillProto != null)
                {
                    if (Singleton<SkillManager>.Instance.IsAssistantSkill(skillProto.m_skillID) || !Singleton<SkillManager>.Instance.IsSkillNeedMainlyTarget(skillProto.m_skillID))
                    {
                        targetCharacter = ResetAssistantSkillTarget(skillProto, center);
                        return targetCharacter;
                    }
                }

                if (radius == float.MaxValue)
                {
                    Database.GlobalSetup searchRadius = Database.GlobalSetup.Get("search_radius");
                    if (searchRadius != null)
                    {
                        radius = searchRadius.setpara.Get<float>(0);
                    }
                }
                bool playerPriority = LPersistentData.backboard.attackPlayerPriority;
                if (playerPriority && targetForMission == false)
                {
                    if (chooseNearest)
                    {
                        targetCharacter = GetNearestAttackTarget<Player>(center, skillProto, 0, radius);
                    }
                    else
                    {
                        targetCharacter = GetRandomAttackTarget<Player>(center, skillProto, 0, radius);
                    }
                }
                if (targetCharacter == null && center.props != null)
                {
                    if (chooseNearest)
                    {
                        targetCharacter = GetNearestAttackTarget<Monster>(center, skillProto, monstertype, radius);
                        if (targetCharacter == null && targetForMission == false)
                        {
                            // do not attack mind bile playert if we can
                            targetCharacter = GetNearestAttackTarget<Player>(center, skillProto, 0, radius);
                        }
                    }
                    else
                    {
                        targetCharacter = GetRandomAttackTarget<Monster>(center, skillProto, monstertype, radius);
                        if (targetCharacter == null && targetForMission == false)
                        {
                            // do not attack mind bile playert if we can
                            targetCharacter = GetRandomAttackTarget<Player>(center, skillProto, 0, radius);
                        }
                    }

                }

            }
            if (targetCharacter == null)
            {
                m_sysCheckMsg = Locale.TextManager.GetText_S(Locale.TextDef.attack_noMonster);
            }

            return targetCharacter;
        }

        private static Character GetNearestAttackTarget<T>(Character center, SkillProtoClient skillProto, int monstertype = 0, float radius = float.MaxValue) where T : Character
        {
            Character targetCharacter = GetNearstAttackTargetFromDirction<T>(center, skillProto, monstertype, radius);
            if (targetCharacter == null)
            {
                targetCharacter = GetNearestAttackTargetFromDistance<T>(center, skillProto, monstertype, radius);
            }
            
            return targetCharacter;
        }

        private static Character GetNearestAttackTargetFromDistance<T>(Character center, SkillProtoClient skillProto, int monstertype = 0, float radius = float.MaxValue ) where T : Character
        {
            if (center == null || center.scene == null || center.transform == null)
                return null;

            Character targetCharacter = null;
            float minDistanceSq = float.MaxValue;
            float searchSqRadius = radius * radius;

            List<T> all = center.scene.FindAll<T>();
            for (int i = 0; i < all.Count; ++i)
            {
                T entity = all[i];
                if (entity.IsLocal())
                    continue;
                {
                    if (IsHangUpMainTarget(center, entity, skillProto))
                    {
                        float dist = entity.GetSqrDistance2d(center.position2d);
                        if (dist < minDistanceSq && dist < searchSqRadius)
                        {
                            Monster monster = entity as Monster;
                            if (monster == null || monstertype == 0 || monster.id == monstertype)
                            {
                                minDistanceSq = dist;
                                targetCharacter = entity;
                            }
                        }
                    }
                }
            }
            return targetCharacter;
        }

        private static Character GetRandomAttackTarget<T>(Character center, SkillProtoClient skillProto, int monstertype = 0, float radius = float.MaxValue) where T : Character
        {
            if (center == null || center.scene == null || center.transform == null)
                return null;

            Character targetCharacter = null;

            List<T> all = center.scene.FindAll<T>();
            float searchSqRadius = radius * radius;

            for (int i = 0; i < all.Count; ++i)           
            {
                T entity = all[i];
                if (entity.IsLocal())
                    continue;
                {
                    if (IsHangUpMainTarget(center, entity, skillProto))
                    {
                        float dist = entity.GetSqrDistance2d(center.position2d);
                        if (dist < searchSqRadius)
                        {
                            Monster monster = entity as Monster;
                            if (monster == null || monstertype == 0 || monster.id == monstertype)
                            {
                                targetCharacter = entity;
                                break;
                            }
                        }
                    }
                }
            }
            return targetCharacter;
        }

        private static Character GetNearstAttackTargetFromDirction<T>(Character center, SkillProtoClient skillProto, int monstertype = 0, float radius = float.MaxValue) where T : Character
        {
            if (center == null || center.scene == null || center.transform == null)
                return null;

            Character targetCharacter = null;
            float minDistanceSq = float.MaxValue;
            float searchSqRadius = radius * radius;

            List<T> all = center.scene.FindAll<T>();
            Common.Math2d.Sector sector = new Common.Math2d.Sector(center.position2d, m_searchDirRadius, center.GetFacingDirection2d(), m_searchDirHalfAngleRad * Mathf.Deg2Rad); //方向搜索半径5，扇形夹角60
            for (int i = 0; i < all.Count; ++i)
            {
                T entity = all[i];
                if (entity.IsLocal())
                    continue;
                {
                    if (IsHangUpMainTarget(center, entity, skillProto))
                    {
                        //目标距离
                        float dist = entity.GetSqrDistance2d(center.position2d);
                        if (dist < minDistanceSq && dist < searchSqRadius)
                        {
                            Vector2 tempPos = entity.position2d;
                            float radius2 = (entity.logicBodyRadius > 0) ? entity.logicBodyRadius : 1;
                            Common.Math2d.Circle circle = new Common.Math2d.Circle(tempPos, radius2); //用怪物身体半径为搜索半径，没有则为1 
                            if (Common.Math2d.CollisionTest(ref sector, ref circle))
                            {
                                Monster monster = entity as Monster;
                                if (monster == null || monstertype == 0 || monster.id == monstertype)
                                {
                                    minDistanceSq = dist;
                                    targetCharacter = entity;
                                }
                            }
                        }
                    }
                }
            }
            return targetCharacter;
        }
        /// <summary>
        /// 获得挂机攻击施法目标(主目标) 1.取仇恨列表第一个目标 2.取最近搜索目标
        /// </summary>
        /// <param name="user"></param>
        /// <param name="skillID"></param>
        /// <returns></returns>
        public static Character GetAttackableTarget(Character user, uint skillId)
        {
            SkillProtoClient skillDef = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
            return GetAttackableTarget(user, skillDef);
        }
        /// <summary>
        /// 根据skillID来取特定目标对象
        /// </summary>
        /// <param name="user"></param>
        /// <param name="skillID"></param>
        /// <returns></returns>
        public static Character GetAttackableTarget(Character user, SkillProtoClient skillProto = null)
        {
            Character result = null;
            /*仇恨目标成为可攻击目标条件
             * 1.目标激活（已加载到场景)
             * 2.目标没死亡
             * 3.目标在视野搜索半径内
             * 4.阵营允许攻击
             */
            Character target = GetMostHateTarget(user);
            if (target != null && target.transform != null && user.transform != null)
            {
                Vector2 targetPos = target.position2d;
                float distanceSq = (targetPos - user.position2d).sqrMagnitude;
                //判断目标是否在仇恨视野之内 
                if (m_searchRadiusSqOfHatred <= distanceSq)
                { 
					target = null;
                }
                if (target != null)
                {
                    // 2013-9-2 修正搜索目标与技能目标相冲突情况（大部分是服务器代码导致的）
                    if(skillProto!=null && !IsMainTargetValid(target, skillProto, user))
                    { 
                        target = null;
                    }
                    else if (!IsHangUpMainTarget(user, target))
                    {
                        target = null;
                    }
                }

            }

            if (target == null)
            {
                if (skillProto != null && skillProto.m_skillType == SkillType.ReleaseSkillTouch)
                { 
                    target = GetNearestAttackTarget(user, skillProto, 0, false, float.MaxValue, false); //命定之触自动攻击，去掉主动攻击检查
                }
                else
                {
                    target = GetNearestAttackTarget(user, skillProto, 0, false, float.MaxValue, true); //挂机搜索半径，去掉主动攻击检查
                }
            }

            if (target != null)
            { 
                result = target;
            }

            return result;
        }

        /// <summary>
        /// 处理触发攻击技能
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="user"></param>
        public static void HandleTriggerAndCallSkillNotLocal(GS2U_UseSkillToObject msg, Character user)
        {
            if (msg != null && user != null && user.scene != null)
            {
                Skill skill = SkillFactory.Create(msg.m_skillId, msg.m_serial);
                if (skill != null)
                {
                    if (user.skillCache.EnCache(skill, msg.m_targetCodeList, msg.m_time) != 0)
                    {
                        Character mainlyTarget = null;
                        if (msg.m_targetCodeList != null && msg.m_targetCodeList.Count != 0)
                        {
                            ulong targetCode = msg.m_targetCodeList[0];
                            mainlyTarget = user.scene.FindEntity(targetCode) as Character;
                        }

                        skill.BindObject(user, mainlyTarget, true);
                        skill.OnCreate();
                    }
                }
            }
        }
        /// <summary>
        /// 被动技能
        /// </summary>
        /// <param name="user"></param>
        /// <param name="skillId"></param>
        /// <param name="targetcode"></param>
        public static void SendTriggerSkill(Character user, uint skillId, ulong targetcode)
        {
            if (user != null && user.IsLocal() && skillId != 0)
            {
                List<Character> temptargetList = null;
                SkillProtoClient def = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
                Character target = user.scene.Find<Character>(targetcode);
                if (def != null)
                {
                    if (target != null)
                    {
                        if (def.m_triggerTarget != (int)SkillTrigerTarget.Self && def.m_triggerTarget != (int)SkillTrigerTarget.Both)
                        {
                            if (target.model != null && target.IsDeadOrSleep() == false)
                            {
                                temptargetList = MatchSkillTarget(user, target, def);
                            }
                        }                        
                    }
#if !SERVER_LOGIC
                    else
                    {
                        // 没有目标
                        if (def.m_triggerTarget == (int)SkillTrigerTarget.Self || def.m_triggerTarget == (int)SkillTrigerTarget.Both)
                        {
                            Character tempTarget = null;

                            if (!Singleton<SkillManager>.Instance.IsSkillNeedMainlyTarget(def.m_skillID) || Singleton<SkillManager>.Instance.IsAssistantSkill(def))
                            {
                                tempTarget = ResetAssistantSkillTarget(def, user);
                            }
                            else
                            {
                                tempTarget = GetAttackableTarget(user, def);
                            }

                            temptargetList = MatchSkillTarget(user, tempTarget, def);
                        }
                    }
                    if (temptargetList != null && temptargetList.Count > 0 && CombatUtil.CanUserUseSkill(user, temptargetList[0], def))
                    {
                        Skill skill = SkillFactory.Create(skillId);
                        if (skill != null)
                        {
                            List<ulong> codeList = new List<ulong>();
                            for (int i = 0; i < temptargetList.Count; i++)
                            {
                                codeList.Add(temptargetList[i].code);
                            }
                            if (user.skillCache.EnCache(skill, codeList) != 0)
                            {
                                skill.BindObject(user, temptargetList[0]);
                                skill.OnCreate();
                                skill.SendRequest();
                            }
                        }
                    }
#endif
                }
            }
        }
        public static Character GetMostHateTarget(Character user)
        {
            Character target = null;
            if (user != null && user.IsLocal() == true)
            {
                ulong targetCode = user.props.GetTopHatredObject();
                target = user.scene.Find<Character>(targetCode);
            }
            return target;
        }

        /// <summary>
        /// 匹配技能目标
        /// </summary>
        /// <param name="user"></param>
        /// <param name="mainTarget"></param>
        /// <param name="skillDef"></param>
        /// <returns></returns>
        private static List<Character> MatchSecondlyTargetList(Character user, Character mainlyTarget, SkillProtoClient skillDef)
        {
            if ((int)skillDef.m_isAoe != (int)AoeFlags.NoAoe)
            {
                List<Character> entities = user.scene.FindAll<Character>();
                return GetSecondlyTargetList(entities, user, mainlyTarget, skillDef);
            }
            else
            {
                return null;
            }
        }

        public static List<Character> MatchSkillTarget(Character user, Character mainTarget, SkillProtoClient skill)
        {
            if (user == null || mainTarget == null || skill == null)
                return null;

            List<Character> aoeSkillList = null;

            if (Singleton<SkillManager>.Instance.IsAssistantSkill(skill.m_skillID) || !Singleton<SkillManager>.Instance.IsSkillNeedMainlyTarget(skill))
            {
                mainTarget = ResetAssistantSkillTarget(skill, user);
            }
            else if (mainTarget is Npc || mainTarget.IsDeadOrSleep())
            {
                mainTarget = null;
            }

            if (mainTarget != null)
            {
                aoeSkillList = new List<Character>();
                aoeSkillList.Add(mainTarget);

                List<Character> tempTargetList = MatchSecondlyTargetList(user, mainTarget, skill);
                if (tempTargetList != null)
                {  
                    aoeSkillList.AddRange(tempTargetList);
                }
            }

            return aoeSkillList;
        }

        /// <summary>
        /// 重设目标
        /// </summary>
        /// <param name="user"></param>
        /// <param name="attackTarget"></param>
        /// <returns></returns>
        public static Character ResetSkillTargetWithTarget(SkillProtoClient skillProto, Character user, Character attackTarget)
        {
            Character result = null;
            if (!Singleton<SkillManager>.Instance.IsSkillNeedMainlyTarget(skillProto.m_skillID) || Singleton<SkillManager>.Instance.IsAssistantSkill(skillProto))
            {
                result = ResetAssistantSkillTarget(skillProto, user);
            }
            else
            {
                result = attackTarget;
            }
            return result;       
        }

        /// <summary>
        /// 辅助技能与主要目标无关，有些时候有两个对象一个是施法对象，一个是效果对象
        /// </summary>
        /// <param name="skillProto"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public static Character ResetAssistantSkillTarget(SkillProtoClient skillProto, Character user)
        {
            Character result = null;
            if (skillProto != null && user != null && user.IsLocal() && (Singleton<SkillManager>.Instance.IsAssistantSkill(skillProto.m_skillID) || !Singleton<SkillManager>.Instance.IsSkillNeedMainlyTarget(skillProto)))
            {
                if (skillProto.m_targetSearchType == TargetSearchType.Pet && user.IsLocalPlayer() && user.petList != null && user.petList.Count > 0)
                {
                    for (int i = 0; i < user.petList.Count; ++i)
                    {
                        if (user.petList[i].petType == Pet.PetType.SkillPet)
                        {
                            result = user.petList[i];
                            break;
                        }
                    }
                }
                else if (skillProto.m_targetSearchType == TargetSearchType.Master && user as Pet != null)
                {
                    result = user.scene.GetLocalPlayer();
                }
                else
                {
                    result = user;
                }
            }

            return result;
        }

        #region 技能释放目标检测接口 主目标由代码控制

        /// <summary>
        /// 主目标合法性检查
        /// </summary>
        /// <param name="mainTarget"></param>
        /// <param name="skillDef"></param>
        /// <param name="skillUser"></param>
        /// <returns></returns>
        private static bool IsMainTargetValid(Character mainTarget, SkillProtoClient skillDef, Character skillUser)
        {
            bool valid = false;

            if (mainTarget == null || skillDef == null || skillUser == null)
                return valid;

            if (mainTarget is Npc)
                return valid;

            if (Singleton<SkillManager>.Instance.IsAssistantSkill(skillDef.m_skillID))
            {
                mainTarget = ResetAssistantSkillTarget(skillDef, skillUser);
                valid = true;
            }
            else if (mainTarget != null && !mainTarget.IsLocalPlayer() && !Singleton<SkillManager>.Instance.IsAssistantSkill(skillDef.m_skillID))
            {
                valid = IsCanBeAttackMainTarget(skillUser, mainTarget, skillDef);
            }

            if (!Singleton<SkillManager>.Instance.IsSkillNeedMainlyTarget(skillDef.m_skillID))
            {
                valid = true;
            }


            return valid && MainTagertCheckGoDirect(mainTarget, skillDef, skillUser);
        }

        /// <summary>
        /// 挂机主目标合法性检查
        /// </summary>
        /// <param name="mainTarget"></param>
        /// <param name="skillDef"></param>
        /// <param name="skillUser"></param>
        /// <returns></returns>
        private static bool IsHangUpMainTarget(Character user, Character target, SkillProtoClient skillDef = null)
        {
            bool valid = false;

            if (target == null || target.transform == null)
                return valid;

            valid = IsCanBeAttackMainTarget(user, target, skillDef);
           
            return valid && user.scene.navigator != null && user.transform != null;
        }

        /// <summary>
        /// 是否可以被锁为主攻击目标
        /// 切换地图时，用户的scene为null，但目标为服务器端的scene，此时用目标的sence作为用户的scene,解决攻击warning的问题
        /// </summary>
        /// <param name="user"></param>
        /// <param name="target"></param>
        /// <param name="skillDef"></param>
        /// <returns></returns>
        public static bool IsCanBeAttackMainTarget(Character user, Character target, SkillProtoClient skillDef = null)
        {
            bool valid = false;
            if(skillDef == null)
            { 
                 valid = AttackConditionCheck(user, target, null, true);
            }
            else
            { 
                valid = IsTargetValid(user, target, skillDef, true);
            }
            if (user is Pet) //召唤物的施放最大距离
            {
                valid = valid && CheckDistanceValid(user, target, 13f);
            }
            return valid && user != null && user.scene != null && user.scene.navigator != null && user.transform != null
                  && target != null && target.transform != null && (skillDef == null  || MainTagertCheckGoDirect(target, skillDef, user));
        }

        /// <summary>
        /// 对技能本身的合法性检查，不判断主目标，是否存在AOE等所有AOE相关的判断
        /// </summary>
        /// <param name="user"></param>
        /// <param name="target"></param>
        /// <param name="skillDef"></param>
        /// <param name="isMainlyTarget"></param>
        /// <returns></returns>
        private static bool IsSecondTargetValid(Character target, SkillProtoClient skillDef, Character skillUser, Character mainTarget = null)
        {
            return IsTargetValid(skillUser, target, skillDef, false, mainTarget) && CheckGoDirect(target, skillDef, skillUser, mainTarget);
        }


        private static bool MainTagertCheckGoDirect(Character mainTarget, SkillProtoClient skillDef, Character skillUser)
        {
            bool valid = false;
            if (mainTarget != null && skillDef != null && skillUser != null)
            {
                float range = 0f;
                if (CalculationSkillRange(skillDef, mainTarget, 0.8f, out range) && CheckDistanceValid(skillUser, mainTarget, range))
                {
                    valid = CheckGoDirect(mainTarget, skillDef, skillUser);
                }
				// 如果目标超出技能施法距离，也认为当前目标没问题，以支持超出距离目标远程技能攻击 
				else
				{ 
					valid = true;
				}
            }
            return valid;
        }


        public static bool CalculationSkillRange(SkillProtoClient skillDef, Character skillMainlyTarget, float factor, out float reslut)
        {
            bool valid = false;
            reslut = 0;
            if (skillDef != null)
            {
                float range = 0f;
                if (skillDef.m_range == 0) //毫不限制
                {
                    range = float.MaxValue;
                }
                else
                {
                    range = skillDef.m_range * factor;
                    if (skillMainlyTarget != null)
                    {
                        range += skillMainlyTarget.logicBodyRadius;
                    }
                }
                reslut = range;
                valid = true;
            }
            return valid;
        }

        private static bool CheckGoDirect(Character target, SkillProtoClient skillDef, Character skillUser = null, Character mainTarget = null)
        {
            bool valid = false;
            if (target != null && target.transform != null && target.scene != null && skillDef != null)
            {
                uint hitType = Singleton<SkillManager>.Instance.IsHaveCatchOrSprintEffect(skillDef);
                if (hitType != 0)
                {
                    if (hitType == 1 && skillUser != null && skillUser.transform != null)
                    {
                        valid = target.scene.navigator.CanGoDirect(skillUser.position2d, target.position2d);
                    }
                    else if (mainTarget != null && mainTarget.transform != null)
                    {
                        valid = target.scene.navigator.CanGoDirect(mainTarget.position2d, target.position2d);
                    }
                }
                else
                {
                    valid = true;
                }
            }
            return valid;
        }

        /// <summary>
        /// 用户技能目标合法性检查&用户主目标合法性检查
        /// </summary>
        /// <param name="user"></param>
        /// <param name="target"></param>
        /// <param name="skillDef"></param>
        /// <param name="isMainTarget"></param>
        /// <returns></returns>

        private static bool IsTargetValid(Character user, Character target, SkillProtoClient skillDef, bool isMainTarget, Character CannotRepeatCharacter = null)
        {
            bool valid = false;
            if (user == null || target == null || skillDef == null)
                return valid;
            if (target.scene == null)
                return valid;
            LocalPlayer lp = target.scene.GetLocalPlayer();
            if (lp != null && !(target is Npc) )//如果当前可以判断有玩家在场景
            {
                if (Singleton<SkillManager>.Instance.IsAssistantSkill(skillDef.m_skillID)) //辅助技能, 指定切换
                {
                    valid = assientAoeSkillConditionCheck(user, target, skillDef, CannotRepeatCharacter);
                } //非辅助技能, 按势力切换
                else
                {
                    if ((skillDef.m_targetType == TargetType.Player && target is Player == false) //技能目标为玩家（主动），则目标为除了Player以外的对象
                        || (skillDef.m_targetType == TargetType.Monster && target is Monster == false)) //技能目标为怪物（被动），则目标为除了Monster以外的对象
                    {
                        return valid;
                    }
                    if (AttackConditionCheck(user, target, CannotRepeatCharacter, isMainTarget))
                    {
                        valid = true;
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// 辅助技能类型接口
        /// </summary>
        /// <param name="user"></param>
        /// <param name="target"></param>
        /// <param name="skillDef"></param>
        /// <returns></returns>
        private static bool assientAoeSkillConditionCheck(Character user, Character target, SkillProtoClient skillDef, Character CannotRepeatCharacter)
        {
            bool valid = false;
            if (!target.IsDeadOrSleep() && target != CannotRepeatCharacter)
            {
                if (skillDef.m_targetSearchType == TargetSearchType.Self && target.IsLocal())
                {
                    valid = true;
                }
                else if (skillDef.m_targetSearchType == TargetSearchType.Friend)
                {
                    if (target.IsLocal() || ((CheckIsTeammate(target) ||
                        CheckAssientAoeSkillCamp(target.scene.GetLocalPlayer(), target) ||
                        CheckAssientAssociationInPanles(user, target)) &&
                        CheckDuelPanles(user, target)))
                    {
                        valid = true;
                    }
                }
                else if (skillDef.m_targetSearchType == TargetSearchType.Pet && target.IsLocal())
                {
                    Pet pet = target as Pet;
                    if (pet != null && pet.petType == Pet.PetType.SkillPet)
                    {
                        valid = true;
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// 辅助技能，判断是否能切换到所选取的目标
        /// </summary>
        /// <param name="user"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private static bool CheckDuelPanles(Character user, Character target)
        {
            return user != null && target != null && target.props != null && user.props != null &&
                (!target.props.IsInDuel || target.props.GetBaseProp<int>(RolebaseAttribute.Camp) == user.props.GetBaseProp<int>(RolebaseAttribute.Camp));
        }

        /// <summary>
        /// 辅助技能，判断是否能切换到所选取的目标     检查目标，是否属于所选为兽魂的公会
        /// </summary>
        /// <param name="user"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private static bool CheckAssientAssociationInPanles(Character user, Character target)
        {
            bool valid = false;
            if (user != null && user.props != null)
            {
                PKFlag pkFlag = (PKFlag)user.props.GetBaseProp<int>(RolebaseAttribute.PKMode);
                valid = pkFlag == PKFlag.BeastMode &&IsInAssociation(user, target) && user.props.IsInGuildPVP;
            }

            return valid;
        }

        private static bool AttackConditionCheck(Character user, Character target, Character CannotRepeatCharacter, bool isMainTarget = false)
        {
            bool valid = false;
            if (target != null && target.scene != null) //不是自己
            {
                valid = (attackPlayerBaseConditionCheck(target) //判断目标是否存活并且存在，判断目标是否是一个可以攻击的目标
                     && target != CannotRepeatCharacter && CheckCampKill(user, target)); //判断目标和自己阵营，判断对目标是否允许释放技能
                if (isMainTarget) //只有选择主目标需要判断
                {
                    if (valid == true)
                    {
                        bool targetEteelShield = target.pfsm.IsExistState((uint)PlayerState.PLAYER_STEEL_SHIELD_STATE);
                        if (targetEteelShield)
                        {
                            m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_pkProtectShow);
                        }
                        valid = valid && !targetEteelShield; //玩家在金钟罩状态，不属于可攻击对象
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// 检查对象的存活状态
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private static bool attackPlayerBaseConditionCheck(Character target)
        {
            if (target != null
                && target.model != null
                && target.IsDeadOrSleep() == false
                && target.fsm != null)
            {
                bool targetHide = target.pfsm.IsExistState((uint)PlayerState.PLAYER_HIDE_STATE);
                if (targetHide) //目标处于隐藏状态，不能攻击
                {
                    m_sysCheckMsg = TextManager.GetText_S(TextDef.attack_blur);
                }
                return (!targetHide && target is Npc == false && target.IsLocal() == false);
             }
            return false;
        }
#endregion
        // 是否同一个公会的人
        public static bool IsInAssociation(Character owner, Character target)
        {
            ulong ownerCode = target.code;
            ulong targetCode = owner.code;
            Pet petTarget = target as Pet;
            if (null != petTarget) ownerCode = petTarget.hostCode;
            Pet petOwner = owner as Pet;
            if (null != petOwner) targetCode = petOwner.hostCode;
            return Singleton<Guild.GuildManager>.Instance.IsInSameGuild(targetCode, ownerCode);
        }

        /// <summary>
        /// 辅助技能，判断是否能切换到阵营拥有者
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="targetCamp"></param>
        /// <returns></returns>
        private static bool CheckAssientAoeSkillCamp(LocalPlayer owner, Character target)
        {
            bool valid = false;
            if (null != owner && null != target && !(target is Npc) )
            {
                Pet pet = target as Pet;
                if (pet != null)
                {
                    if (pet.hostEntity != null)
                        target = pet.hostEntity;
                    else
                    {
                        return valid;
                    }
                }
                Camp ownerCamp = (Camp)owner.props.GetBaseProp<int>(RolebaseAttribute.Camp);
                Camp targetCamp = (Camp)target.props.GetBaseProp<int>(RolebaseAttribute.Camp);

                if (ownerCamp == Camp.CampRedBattle)
                {
                    if (targetCamp == Camp.CampRedBattle)
                    {
                        valid = true;
                    }
                }
                else if (ownerCamp == Camp.CampBlueBattle)
                {
                    if (targetCamp == Camp.CampBlueBattle)
                    {
                        valid = true;
                    }
                }
            }

            return valid;
        }

        public static bool CheckCampKill(Character owner, Character target)
        {
            bool valid = false;
            if (owner != null && owner.props != null && target != null && !(target is Npc) )
            {
                Camp ownerCamp = (Camp)owner.props.GetBaseProp<int>(RolebaseAttribute.Camp);
                Camp targetCamp = (Camp)target.props.GetBaseProp<int>(RolebaseAttribute.Camp);

                if (ownerCamp == Camp.CampRedBattle) // 阵营pk红方阵营攻击
                {
                    if (targetCamp == Camp.CampBlueBattle || targetCamp == Camp.CampMonsterEnemies)
                    {
                        valid = true;
                    }
                    else
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.attack_campWrong);
                    }
                }
                else if (ownerCamp == Camp.CampBlueBattle) // 阵营pk蓝方阵营攻击
                {
                    if (targetCamp == Camp.CampRedBattle || targetCamp == Camp.CampMonsterEnemies)
                    {
                        valid = true;
                    }
                    else
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.attack_campWrong);
                    }
                }
                else if (owner.props.IsInDuelPanles()) // 只能对比武对象使用战斗技能
                {
                    m_sysCheckMsg = string.Empty;
                }
                else if (target is RemotePlayer || target is Pet) 
                {
                    // 不能对队友攻击
                    if (!CheckIsTeammate(target))
                    {
                        if (IsMapCanKill())
                        {
                            if (IsInCounterAttack(owner, target)) 
                                return true;
                            else if (IsRedName(target) && !IsInAssociation(owner, target))
                            {
                                return true;
                            }
                            
                            PKFlag ownerPKFlag = (PKFlag)owner.props.GetBaseProp<int>(RolebaseAttribute.PKMode);
                            if (ownerPKFlag == PKFlag.SoleMode)
                            {
                                valid = true;
                            }
                            else if (ownerPKFlag == PKFlag.BeastMode)
                            {
                                if (!IsInAssociation(owner, target))
                                {
                                    valid = true;
                                }
                                else
                                {
                                    m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_teamKillUnValid);
                                }
                            }
                            else
                            {
                                m_sysCheckMsg = TextManager.GetText_S(TextDef.attack_NotAllowedNotMatchState); 
                            }
                        }
                    }
                    else
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_attackFriend); 
                    }
                }
                else if (target is Monster) 
                {
                    if (targetCamp == Camp.CampMonsterEnemies && !IsInAssociation(owner, target))
                    {
                        valid = true;
                    }
                    else
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.attack_campFriendly);
                    }
                }
            }

            return valid;
        }
        private static bool IsInCounterAttack(Character user, Character target)
        {
            if (user != null && target != null)
            {
                Character userHost = user;
                Character targetHost = target;
                Pet user_pet = user as Pet;
                if (user_pet != null)
                {
                    userHost = user_pet.hostEntity;
                }
                Pet target_pet = target as Pet;
                if (target_pet != null)
                {
                    targetHost = target_pet.hostEntity;
                }
                if (userHost != null && targetHost != null)
                {
                    return userHost.props.IsInCounterAttack(targetHost);
                }
            }
            return false;
        }

        private static bool IsMapCanKill()
        {
            bool valid = false;
            Scene activeScene = WorldState.activeScene;
            if (activeScene != null)
            {
                Database.Mapsetting mapSetting = Database.Mapsetting.Get(activeScene.mapId);
                if (mapSetting != null && (mapSetting.pkflag & 2) == 2) // 2表示可允许PK
                {
                    valid = true;
                }
            }
            return valid;
        }

        /// <summary>
        /// 请求一对一比武
        /// </summary>
        /// <param name="initiator"></param>
        /// <param name="target"></param>
        public static bool IsCanDuel(Character initiator, Character target)
        {
            bool valid = false;
            string msg = null;

            if (initiator != null && initiator.transform != null && initiator.scene != null && initiator.props != null)
            {
                valid = CheckDuelInitiator(initiator, out msg) && CheckDuelTarget(target, out msg);
            }

            if (!string.IsNullOrEmpty(msg))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, msg);
            }

            return valid;
        }

        private static bool CheckDuelInitiator(Character initiator, out string msg)
        {
            return CheckDuelInitiatorDead(initiator, out msg)
                && CheckDuelInitiatorInDuel(initiator, out msg)
                && CheckDuelInitiatorInRequestDuelInterval(initiator, out msg)
                && CheckMapCanNotDuel(initiator, out msg)
                && CheckInitiatorDuelLevel(initiator, out msg);
        }

        private static bool CheckDuelTarget(Character target, out string msg)
        {
            return CheckDuelDistanceFar(target, out msg)
                && CheckDuelTargetIsPlayer(target, out msg)
                && CheckDuelTargetDead(target, out msg)
                && CheckTargetInDuel(target, out msg)
                && CheckInBlack(target, out msg)
                && CheckDuelTargetLevel(target, out msg);
        }

        private static bool CheckDuelInitiatorDead(Character initiator, out string msg)
        {
            msg = string.Empty;
            if (!initiator.IsDeadOrSleep())
                return true;

            msg = TextManager.GetText_S(TextDef.duel_targetDead);
            return false;
        }

        private static bool CheckDuelInitiatorInDuel(Character initiator, out string msg)
        {
            msg = string.Empty;

            int planeId = initiator.props.GetBaseProp<int>(RolebaseAttribute.PlaneID);
            Mapsetting mapsetting = Mapsetting.Get(planeId);

            if (mapsetting == null || !MapUtil.MapIsDuelPlanes(mapsetting))
                return true;

            msg = TextManager.GetText_S(TextDef.duel_hostDueling);
            return false;
        }

        private static bool CheckDuelInitiatorInRequestDuelInterval(Character initiator, out string msg)
        {
            msg = string.Empty;

            if (!initiator.props.IsInRequestDuelInterval)
                return true;

            msg = TextManager.GetText_S(TextDef.duel_timeInveterl);
            return false;
        }

        private static bool CheckDuelDistanceFar(Character target, out string msg)
        {
            msg = string.Empty;

            if (target != null && target.transform != null && target.props != null)
                return true;

            msg = TextManager.GetText_S(TextDef.duel_distanceFar);
            return false;
        }

        private static bool CheckDuelTargetIsPlayer(Character target, out string msg)
        {
            msg = string.Empty;

            if (target is RemotePlayer)
                return true;

            return false;
        }

        private static bool CheckDuelTargetDead(Character target, out string msg)
        {
            msg = string.Empty;
            if(!target.IsDeadOrSleep())
                return true;
            msg = TextManager.GetText_S(TextDef.duel_targetDead);
            return false;
        }

        private static bool CheckMapCanNotDuel(Character initiator, out string msg)
        {
            msg = string.Empty;
            Mapsetting mapset = Mapsetting.Get(initiator.scene.mapId);
            if (mapset != null)
            {
                if (mapset.pkflag == 1 || mapset.pkflag == 3)
                    return true;

                msg = TextManager.GetText_S(TextDef.duel_mapCantDuel);
            }
            else
                msg = TextManager.GetText_S(TextDef.duel_mapWrong);
            return false;
        }

        private static bool CheckInitiatorDuelLevel(Character initiator, out string msg)
        {
            msg = string.Empty;
            if (initiator.props.GetBaseProp<int>(RolebaseAttribute.Level) >= 30)
                return true;

            msg = TextManager.GetText_S(TextDef.duel_hostLevelLow);
            return false;
        }

        private static bool CheckDuelTargetLevel(Character target, out string msg)
        {
            msg = string.Empty;
            if (target.props.GetBaseProp<int>(RolebaseAttribute.Level) >= 30)
                return true;
            msg = TextManager.GetText_S(TextDef.duel_targetLevelLow);
            return false;
        }

        private static bool CheckInBlack(Character target, out string msg)
        {
            msg = string.Empty;
            if (!Singleton<FriendsManager>.Instance.IsInBlack(target.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID)))
                return true;

            msg = TextManager.GetText_S(TextDef.duel_targetInBlack);
            return false;
        }

        private static bool CheckTargetInDuel(Character target, out string msg)
        {
            msg = string.Empty;
            int planeId = target.props.GetBaseProp<int>(RolebaseAttribute.PlaneID);
            Mapsetting mapsetting = Mapsetting.Get(planeId);
            if (mapsetting == null || !MapUtil.MapIsDuelPlanes(mapsetting))
                return true;

            msg = TextManager.GetText_S(TextDef.duel_targetDueling);
            return false;
        }

        public static void ReceiveDuelRequest(GS2U_BattleLearnRequest msg)
        {
#if !SERVER_LOGIC
            ButtonInformation agreeButton = new ButtonInformation();
            ButtonInformation refuseButton = new ButtonInformation();
            agreeButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            agreeButton.buttonDelegate = delegate(GameObject go)
            {
                U2GS_BattleLearnAck req = new U2GS_BattleLearnAck();
                req.m_code = msg.m_code;
                req.m_result = 1;
                Networker.Instance.SendMessage(req);
            };
            refuseButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            refuseButton.buttonDelegate = delegate(GameObject go)
            {
                U2GS_BattleLearnAck req = new U2GS_BattleLearnAck();
                req.m_code = msg.m_code;
                req.m_result = 0;
                Networker.Instance.SendMessage(req);
            };

            string content = string.Format(TextManager.GetText_S(TextDef.duel_invitation), msg.m_name);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.PK, content, agreeButton, refuseButton);
#endif
        }

        #region get secondly target by target

        /// <summary>
        /// 搜索目标是否满足基本要求
        /// </summary>
        private static void targetSearching(List<Character> input, ref List<SearchTargetInfo> output, SkillProtoClient skillDef, Character user, Character mainlyTarget)
        {
            switch (skillDef.m_targetSearchType)
            {
                case TargetSearchType.EnemyCircleAOE:
                case TargetSearchType.EnemyPosCircleAOE:
                {
                    if (user == null || user.transform == null || mainlyTarget == null || mainlyTarget.transform == null)
                        return;
                    Common.Math2d.Circle screenRound = new Common.Math2d.Circle(mainlyTarget.position2d, skillDef.m_aoeRange);
                    for (int i = 0; i < input.Count; ++i)
                    {
                        Character target = input[i];
                        if (IsSecondTargetValid(target, skillDef, user, mainlyTarget) == true)
                        { 
                            Common.Math2d.Circle targetRound = new Common.Math2d.Circle(target.position2d, target.logicBodyRadius);
                            if (Common.Math2d.CollisionTest(ref screenRound, ref targetRound) == true)
                            {
                                float sqrDist = mainlyTarget.GetSqrDistance2d(target.position2d);

                                output.Add(new SearchTargetInfo(target, sqrDist));
                            }
                        }
                    }
                    return;
                }

                case TargetSearchType.Pet:
                case TargetSearchType.SelfPosEnemy:
                case TargetSearchType.Friend:
                {
                    if (user == null || user.transform == null)
                        return;
                    Common.Math2d.Circle screenRound = new Common.Math2d.Circle(user.position2d, skillDef.m_aoeRange);
                    for (int i = 0; i < input.Count; ++i)
                    {
                        Character target = input[i];
                        if (IsSecondTargetValid(target, skillDef, user, mainlyTarget) == true)
                        {
                            Common.Math2d.Circle targetRound = new Common.Math2d.Circle(target.position2d, target.logicBodyRadius);
                            if (Common.Math2d.CollisionTest(ref screenRound, ref targetRound) == true)
                            {
                                float sqrDist = user.GetSqrDistance2d(target.position2d);

                                output.Add(new SearchTargetInfo(target, sqrDist));
                            }
                        }
                    }
                    return;
                }

                case TargetSearchType.EnemySectorAOE:
                {
                    if (user == null || user.transform == null)
                        return;
                    Common.Math2d.Sector screenRound = new Common.Math2d.Sector(user.position2d, skillDef.m_range + skillDef.m_aoeRange, 
                        user.GetFacingDirection2d(), skillDef.m_aoeAngle * Mathf.Deg2Rad * 0.5f);
                    for (int i = 0; i < input.Count; ++i)
                    {
                        Character target = input[i];
						if (IsSecondTargetValid(target, skillDef, user, mainlyTarget) == true)
						{
							Common.Math2d.Circle targetRound = new Common.Math2d.Circle(target.position2d, target.logicBodyRadius);
							if (Common.Math2d.CollisionTest(ref screenRound, ref targetRound) == true)
							{
							    float distanceSq = user.GetSqrDistance2d(target.position2d);

								output.Add(new SearchTargetInfo(target, distanceSq));
							}
						}
                    }
                    return;
                }

                case TargetSearchType.EnemyLineSectorAOE:
                case TargetSearchType.EnemyPosLineSectorAOE:
                {
                    if (user == null || user.transform == null || mainlyTarget == null || mainlyTarget.transform == null)
                        return;
                    Common.Math2d.Sector screenRound = new Common.Math2d.Sector(user.position2d, skillDef.m_range + skillDef.m_aoeRange,
                        MathLib.GetDirection(user.position2d, mainlyTarget.position2d), skillDef.m_aoeAngle * Mathf.Deg2Rad * 0.5f);
                    for (int i = 0; i < input.Count; ++i)
                    {
                        Character target = input[i];
                        if (IsSecondTargetValid(target, skillDef, user, mainlyTarget) == true)
                        {
                            Common.Math2d.Circle targetRound = new Common.Math2d.Circle(target.position2d, target.logicBodyRadius);
                            if (Common.Math2d.CollisionTest(ref screenRound, ref targetRound) == true)
                            {
                                float distanceSq = user.GetSqrDistance2d(target.position2d);

                                output.Add(new SearchTargetInfo(target, distanceSq));
                            }
                        }
                    }
                    return;
                }

                case TargetSearchType.EnemyRectangleAOE:
                {
                    if (user == null || user.transform == null)
                        return;
                    Common.Math2d.Obb screenRound = new Common.Math2d.Obb(user.position2d, user.GetFacingDirection2d(), skillDef.m_aoeAngle * 0.5f, skillDef.m_range + skillDef.m_aoeRange, 0);
                    for (int i = 0; i < input.Count; ++i)
                    {
                        Character target = input[i];
                        if (IsSecondTargetValid(target, skillDef, user, mainlyTarget) == true)
                        {
                            Common.Math2d.Circle targetRound = new Common.Math2d.Circle(target.position2d, target.logicBodyRadius);
                            if (Common.Math2d.CollisionTest(screenRound, targetRound) == true)
                            {
                                float distanceSq = user.GetSqrDistance2d(target.position2d);

                                output.Add(new SearchTargetInfo(target, distanceSq));
                            }
                        }
                    }
                    return;
                }

                case TargetSearchType.EnemyLineRectangleAOE:
                {
                    if (user == null || user.transform == null || mainlyTarget == null || mainlyTarget.transform == null)
                        return;
                    Common.Math2d.Obb screenRound = new Common.Math2d.Obb(user.position2d, MathLib.GetDirection(user.position2d, mainlyTarget.position2d),
                        skillDef.m_aoeAngle * 0.5f, skillDef.m_range + skillDef.m_aoeRange, 0);
                    for (int i = 0; i < input.Count; ++i)
                    {
                        Character target = input[i];
                        if (IsSecondTargetValid(target, skillDef, user, mainlyTarget) == true)
                        {
                            Common.Math2d.Circle targetRound = new Common.Math2d.Circle(target.position2d, target.logicBodyRadius);
                            if (Common.Math2d.CollisionTest(screenRound, targetRound) == true)
                            {
                                float distanceSq = user.GetSqrDistance2d(target.position2d);

                                output.Add(new SearchTargetInfo(target, distanceSq));
                            }
                        }
                    }
                    return;
                }
                default:
                    break;
            }
        }

        private static int SecondlyMaxNum(SkillProtoClient skillDef)
        {
            if (skillDef != null)
            {
                if (Singleton<SkillManager>.Instance.IsSkillSearchTargetEffectMaxSelectNum(skillDef))
                {
                    return skillDef.m_aoeMaxAffect - 1;
                }
                return skillDef.m_aoeMaxAffect;
            }
            return 0;
        }


        private static List<Character> GetSecondlyTargetList(List<Character> entities, Character skillUser, Character mainlyTarget, SkillProtoClient skillDef)
        {
            _SearchCache.Clear();
            List<Character> ret = new List<Character>();
            if (entities == null || skillDef == null)
                return ret;

            targetSearching(entities, ref _SearchCache, skillDef, skillUser, mainlyTarget);
            
            _SearchCache.Sort((left, right) =>
            {
                return left.distanceSq.CompareTo(right.distanceSq);
            });

            for (int m = SecondlyMaxNum(skillDef), iMax = Math.Min(m, _SearchCache.Count), i = 0; i < iMax; ++i)
                ret.Add(_SearchCache[i].target);

            _SearchCache.Clear();

            return ret;
        }
        #endregion

        #region 通用接口
        /// <summary>
        /// 根据玩家当前状态，匹配技能ID
        /// </summary>
        /// <param name="user"></param>
        /// <param name="skillTarget"></param>
        /// <returns></returns>
        public static uint MatchSkillID(LocalPlayer user, Character skillTarget = null)
        {
            uint skillID = 0;
            if (user != null)
            {
                PlayerController playerController = user.actionCmdController as PlayerController;
                if (playerController != null && playerController.blackboard != null)
                {
                    if (playerController.blackboard.cacheSkillID != 0)
                    {
                        if (IsSkillFitTarget(playerController.blackboard.cacheSkillID, skillTarget, user)
                            && CheckSkillValid(user, playerController.blackboard.cacheSkillID))
                        {
                            skillID = user.skills.CheckComboSkill(playerController.blackboard.cacheSkillID);
                            if (skillID == 0)
                            {
                                playerController.blackboard.Erase_CacheSkillID();
                            }
                        }
                        else
                        {
                            playerController.blackboard.Erase_CacheSkillID();
                        }
                    }
                }
                if (skillID == 0 && user.skills != null)
                    skillID = user.skills.GetUsableSkillFromAutoList(skillTarget); //在自动技能池中找到一个可用的技能
            }
            return skillID;
        }

        public static uint MatchSkillID(Pet user, Character skillTarget = null)
        {
            if (user != null && user.skills != null)
                return user.skills.GetUsableSkillFromAutoList(skillTarget);
            return 0;
        }

        public static bool IsSkillFitTarget(uint skillId, Character skillTarget, Character user)
        {
            SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
            return IsSkillFitTarget(skillProto, skillTarget, user);
        }

        private static bool IsSkillFitTarget(SkillProtoClient skillProto, Character skillTarget, Character user)
        {
            bool valid = false;
            if (skillProto == null)
                return valid;
            if (skillTarget == null)
            {
                valid = true;
            }
            else
            {
                valid = IsMainTargetValid(skillTarget, skillProto, user);
            }
            return valid;
        }

        /// <summary>
        /// 普通攻击技能
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public static uint MatchGeneralSkillID(Character user)
        {
            uint skillID = 0;
            if (user != null && user.GetSkillCompent() != null)
            {
                //拿随机的技能ID
                skillID = user.GetSkillCompent().randomGeneralSkillId;
            }
            return skillID;
        }
        #endregion

        #region 辅助技能执行前置条件
        public static bool CheckIsTeammate(Character entity)
        {
            ulong code = entity.code;
            Pet pet = entity as Pet;
            if (pet != null)
                code = pet.hostCode;
            return Singleton<TeamManager>.Instance.IsTeamMate(code);
        }
        #endregion

        #region ===  LocalPlayer/Pet 释放技能执行前置条件
        public static bool CanUserUseSkill(Character user, Character target, SkillProtoClient skill)
        {
            bool valid = false;
            if (user != null && target != null && skill != null)
            {
                m_sysCheckMsg = string.Empty;


                bool ret = CheckUserValid(user, skill)//使用者合法性判断
                        && CheckTargetValidWithSkill(user, target, skill)//技能目标合法性判断
                        && CheckSkillValid(user, skill)//SP够不够，有没有武器限制，CD,如何有范围查找 再判断搜索范围是否在条件之内。
                        && CheckStateValid(user, skill);//状态判断 处于EFI_SILENCE_STATE沉默状态则不能使用技能等
                valid = ret;

            }
            return valid;
        }

        private static bool CheckUserValid(Character entity, SkillProtoClient skill)
        {
            bool valid = false;
            if (entity != null && entity.IsLocal() && entity.fsm != null)
            {
                EntityFState state = entity.fsm.GetCurrentState();
                if (state != null && state.GetId() != (uint)EntityState.Dead)
                {
                    valid = true;
                }
                else
                {
                    m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_hostDead);
                }
            }
            else
            {
                m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_hostNoLead);
            }
            return valid;
        }

        public static bool CheckTargetValidWithSkill(Character user, Character entity, uint id)
        {
            bool valid = false;
            SkillProtoClient def = Singleton<SkillManager>.Instance.GetSkillProto(id);
            if (def != null)
            {
                valid = CombatUtil.CheckTargetValidWithSkill(user, entity, def);
            }
            return valid;
        }

        public static bool CheckTargetValidWithSkill(Character user, Character entity, SkillProtoClient skill)
        {
            bool valid = false;
            if (entity != null)
            {
                valid = IsMainTargetValid(entity, skill, user);
            }
            return valid;
        }

        public static bool CheckCopyMapType(int mapId)
        {
            Mapsetting mapsetting = Mapsetting.Get(mapId);
            if (mapsetting != null && mapsetting.type == 1)
            {
                return true;
            }
            return false;
        }

        public static void ClearCombatMsg()
        {
            m_sysCheckMsg =  string.Empty;
        }
        public static void SendCombatMsg(string msg, Character user)
        {
            if (!string.IsNullOrEmpty(msg))
            {
                if(string.Equals(msg, TextManager.GetText_S(TextDef.skill_noEnoughSP)) ||
                    string.Equals(msg, TextManager.GetText_S(TextDef.skill_cding)) ||
                    string.Equals(msg, TextManager.GetText_S(TextDef.skill_noUserNumber)) )
                {
                    return;
                }
                if(string.Equals(msg,TextManager.GetText_S(TextDef.attack_noMonster)))
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,msg);
                }
                else
                {
                    ChatPanel.SystemMsg(msg);
                }

                m_sysCheckMsg =  string.Empty;
            }
        }

        /// <summary>
        /// 对象战斗技能合法性验证
        /// </summary>
        /// <param name="user"></param>
        /// <param name="skill"></param>
        /// <returns></returns>
        public static bool CheckSkillValid(Character user, SkillProtoClient skill)
        {
            bool valid = false;
            if (user != null && skill != null && user.IsLocal())
            {
                SkillComponent component = user.GetSkillCompent(); //技能组件
                if (component != null)
                {
                    bool IsCD = component.IsSkillInCD((int)skill.m_skillID); //技能还处于冷却
                    bool IsHaveNumber = component.IsSkillHaveUsabelNumber(skill.m_skillID); //技能是否有可用次数
                    var ret = CheckEnergyValid(user, skill)    //能量检测
                            && CheckWeaponValid(user, skill)    //武器检测
                            && CheckSkillNumber(user, skill) && CheckSkillCoursge(user, skill); //技能检测

                    valid = IsCD || !IsHaveNumber ? false : ret;
                    if (IsCD)
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_cding);
                    }
                    else if (!IsHaveNumber)
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_noUserNumber);
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// 技能勇气值检测
        /// <param name="user"></param>
        /// <param name="skill"></param>
        /// <returns></returns>
        private static bool CheckSkillCoursge(Character user, SkillProtoClient skill)
        {
            bool bHasCou = true;
            if (user.props != null && skill.m_courageCost != 0 )
            {
                if(user.props.GetBaseProp<int>(RolebaseAttribute.CurCourage) < user.props.GetBaseProp<int>(RolebaseAttribute.MaxCourage))
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.skill_noEnoughCourage));
                    bHasCou = false;
                }
            }

            return bHasCou;
        }
        /// <summary>
        /// 技能检测
        /// <param name="user"></param>
        /// <param name="skill"></param>
        private static bool CheckSkillNumber(Character user, SkillProtoClient skill)
        {
            bool valid = CheckSkillNumber(user, skill.m_skillID);
            return valid;
        }
        public static bool CheckSkillNumber(Character user, uint id)
        {
            bool valid = false;
            if (user != null && user.IsLocal())
            {
                SkillComponent component = user.GetSkillCompent(); //技能组件
                if (component != null)
                {
                    valid = component.IsSkillHaveUsabelNumber(id);
                    if (!valid)
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_noUserNumber);
                    }
                }
            }
            return valid;

        }
        public static bool CheckSkillValid(Character user, uint id)
        {
            return CheckSkillValid(user, Singleton<SkillManager>.Instance.GetSkillProto(id));
        }

        /// <summary>
        ///距离合法性判断
        /// </summary>
        /// <param name="user"></param>
        /// <param name="target"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static bool CheckDistanceValid(Character user, Character target, float length)
        {
            bool valid = false;
            float error = 0.01f;
            if (user != null && target != null && user.transform != null && target.transform != null)
            {
                float distance = 0;
                distance = (user.GetDistance2d(target.position2d) - error);
                if ((distance) <= length)
                {
                    valid = true;
                }
            }
            return valid;
        }



        public static bool CheckEnergyValid(Character user, SkillProtoClient skillProto)
        {
            bool valid = false;
            if (user != null && user.IsLocal() && user.props != null)
            {
                float usersp = user.props.GetBaseProp<int>(RolebaseAttribute.Sp);
                float costSP = CostActualEnergy(user, skillProto); //消耗的SP

                if (usersp >= costSP)
                {
                    valid = true;
                }
                else
                {
                    m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_noEnoughSP);
                }
            }
            return valid;
        }

        public static float GetEnergy(Character user, SkillProtoClient skillProto)
        {
            float costSP = 0;
            if (skillProto != null && user != null && user.props != null && skillProto.m_energyCost > 0)
            {
                int producedFactor = 1;
                if (skillProto.m_skillType == SkillType.Guide) //引导技能
                {
                    producedFactor = skillProto.m_durationTimes + 1;
                }
                costSP = skillProto.m_energyCost * producedFactor;
            }

            return costSP;
        }

        /// <summary>
        /// 消耗SP的数量
        /// </summary>
        /// <param name="user"></param>
        /// <param name="skillDef"></param>
        /// <returns></returns>
        public static float CostActualEnergy(Character user, SkillProtoClient skillProto)
        {
            float costSP = 0;
            if (skillProto != null && user != null && user.props != null)
            {
                int producedFactor = 1;
                if (skillProto.m_skillType == SkillType.Guide) //引导技能
                {
                    producedFactor = skillProto.m_durationTimes + 1;
                }
                float singleEnergyCost = skillProto.m_energyCost < 0 ? System.Math.Abs(skillProto.m_energyCost) : 0;
                costSP = singleEnergyCost * producedFactor;
                Database.GlobalSetup gbConfig = Database.GlobalSetup.Get("engsavefactor");
                float engcostlimit = gbConfig.setpara.Get<float>(0);
                costSP = costSP / (1.0f + user.props.GetBattleProp(AllBattleProp.EnergySave) * engcostlimit);
                if (skillProto.m_costFactor != 0)
                {
                    costSP = costSP * (1f - user.props.GetBattleProp((AllBattleProp)skillProto.m_costFactor));
                }

            }
            return costSP;
        }

        /// <summary>
        /// 技能和自身状态的逻辑判断
        /// </summary>
        /// <param name="user"></param>
        /// <param name="skillId"></param>
        /// <returns></returns>
        private static bool CheckStateValid(Character user, uint skillId)
        {
            return CheckStateValid(user, Singleton<SkillManager>.Instance.GetSkillProto(skillId));
        }

        public static bool CheckStateValid(Character user, SkillProtoClient skillProto)
        {
            bool valid = false;
            if (user != null && user.model != null && user.pfsm != null && skillProto != null && user.IsDeadOrSleep() == false)
            {
                valid = true;

                //---禁魔状态---
                if (user.pfsm.IsExistState((uint)PlayerState.PLAYER_SILENCE_STATE)
                    && skillProto.m_school == SkillSchool.Magic)
                {
                    m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_silence);
                    valid = false;
                }

                //---武器无效状态---
                if (user.pfsm.IsExistState((uint)PlayerState.PLAYER_INVALID_WEAPON_STATE)
                    && Singleton<SkillManager>.Instance.IsActiveSkill(skillProto.m_skillType)
                    && Singleton<SkillManager>.Instance.IsNeedMainWeapon(skillProto))
                {
                    m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_disarm);
                    valid = false;
                }

                //检查坐骑状态以及坐骑技能
                if (user.pfsm.IsExistState((uint)PlayerState.PLAYER_MOUNT_STATE) || user.pfsm.IsExistState((uint)PlayerState.PLAYER_CARRIER_STATE))
                {
                    if (Singleton<SkillManager>.Instance.IsActiveSkill(skillProto.m_skillType))
                    {
                        valid = false;
                    }
                }

                //---免死/移动状态---
                if (user.pfsm.IsExistState((uint)PlayerState.PLAYER_OVER_STATE,
                    (uint)PlayerState.PLAYER_TITUM_STATE,
                    (uint)PlayerState.PLAYER_NO_ANIMATION_STATE)
                    && skillProto.m_useSpec == 0)
                {
                    if (user.pfsm.IsExistState((uint)PlayerState.PLAYER_OVER_STATE))
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_dizzy);
                    }
                    if (user.pfsm.IsExistState((uint)PlayerState.PLAYER_TITUM_STATE))
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_freeze);
                    }
                    if (user.pfsm.IsExistState((uint)PlayerState.PLAYER_NO_ANIMATION_STATE))
                    {
                        m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_deform);
                    }
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// 武器类判断技能合法性
        /// </summary>
        /// <param name="user"></param>
        /// <param name="skill"></param>
        /// <returns></returns>
        private static bool CheckWeaponValid(Character user, SkillProtoClient skill)
        {
            bool valid = false;
            if (user != null && skill != null && user.IsLocal())
            {
                if (skill.m_weaponNeed != 0)
                {
                    GoodsInfoBase headGoodsInfo = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, (int)EquipmentDefine.EquipmentType.Weapon);
                    if (headGoodsInfo != null)
                    {
                        Database.Equipment dbEquipment = Database.Equipment.Get((int)headGoodsInfo.m_id);
                        if (dbEquipment != null && dbEquipment.SubType == skill.m_weaponNeed)
                        {
                            valid = true;
                        }
                    }

                    headGoodsInfo = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, (int)EquipmentDefine.EquipmentType.Offhand);

                    if (headGoodsInfo != null)
                    {
                        Database.Equipment dbEquipment = Database.Equipment.Get((int)headGoodsInfo.m_id);
                        if (dbEquipment != null && dbEquipment.SubType == skill.m_weaponNeed)
                        {
                            valid = true;
                        }
                    }
                }
                else
                {
                    valid = true;
                }

            }
            if (!valid)
            {
                m_sysCheckMsg = TextManager.GetText_S(TextDef.skill_noMatchArms);
            }
            return valid;
        }

        public static bool CheckAttackResultMask(uint flags, uint mask)
        {
            return (flags & mask) != 0;
        }

        public static bool HasAttackResultFlag(uint flags, AttackResultType type)
        {
            return ((flags & (1 << (int)type)) != 0);
        }

        public static bool[] ParseAttackResultFlags(uint flags)
        {
            var v = new bool[(int)AttackResultType._End];
            for (var i = 0; i < (int)AttackResultType._End; ++i)
                v[i] = ((flags & (1 << i)) != 0);
            return v;
        }

        public static void ClearLPLockAttackFlag(Character target)
        {
            if (target != null)
            {
                LocalPlayer lp = target.scene.GetLocalPlayer();
                if (lp != null)
                {
                    PlayerController playerController = lp.actionCmdController as PlayerController;
                    if (playerController != null && playerController.blackboard != null)
                    {
                        Character anotherTarget = playerController.blackboard.lockedTarget;
                        if (anotherTarget != null && anotherTarget == target)
                        {
                            playerController.blackboard.Erase_LockedTarget();
                        }
                    }
                }
            }
        }

        public static void ClearLPLockAttackFlag(PelnoTra.PlayerBT.Blackboard bd)
        {
           
        }

        public static void StopLPCombat(PelnoTra.PlayerBT.Blackboard bd)
        {
            if (bd != null)
                bd.EraseCombat();
        }
        
        public static bool IsRedName(Character entity)
        {
            return entity != null
                && entity.model != null
                && !entity.IsDeadOrSleep()
                && entity.pfsm != null
                && entity.pfsm.IsExistState((uint)PlayerState.PLAYER_REDNAME_STATE);

        }

        public static bool CanUseSkill(LocalPlayer lp, PelnoTra.PlayerBT.Blackboard bd)
        {
            bool inGlobalCD = lp != null  && lp.skills.IsNotInGlobalCD() && !lp.mounted;
            bool mountWhenAutoAttack = lp != null && lp.mounted && bd!=null && bd.autoAttack;
            if( mountWhenAutoAttack )
            {
#if !SERVER_LOGIC
                lp.RequestMountDownImediately();
#endif
            }
            return inGlobalCD;
        }

        public static bool CanUseSkill(Pet pet)
        {
            return pet != null && pet.skills.IsNotInGlobalCD();
        }

        public static bool CheckUseSkillFsm(Character entity)
        {
            return entity!=null 
                && entity.IsTransAble((uint)EntityState.UseSkill);
        }

        /// <summary>
        /// 冲刺监测
        /// </summary>
        /// <param name="player"></param>
        public static void CostSP(Character character, int dashCost)
        {
            if (character != null && character.props != null)
            {
                int sp = character.props.GetBaseProp<int>(RolebaseAttribute.Sp);
                int remainSp = Mathf.Max(0, sp - dashCost);
                character.props.SetBaseProp(RolebaseAttribute.Sp, remainSp);
            }
        }


        public static void CostEnergy(Character character, int dashCost)
        {
            if (character != null && character.props != null)
            {
                int energy = character.props.GetBaseProp<int>(RolebaseAttribute.CurEnergy);
                int leftEnergy = Mathf.Max(0, energy - dashCost);
                character.props.SetBaseProp(RolebaseAttribute.CurEnergy, leftEnergy);
            }
        }
        #endregion
        private struct SearchTargetInfo
        {
            public Character target;     //目标
            public float     distanceSq; //距离大小。
            public SearchTargetInfo(Character target, float distanceSq) { this.target = target; this.distanceSq = distanceSq; }
        }
    }
}
