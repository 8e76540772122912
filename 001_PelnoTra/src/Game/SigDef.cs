/*
 * Defines the game's signals. For each signal, a public delegate type in the lower region fixes
 * its parameter list, and an internal dummy_handle_ method of the same name above has that exact
 * list, so the dummy can be bound wherever such a delegate is expected. Every dummy ignores its
 * arguments and only passes a literal label to SigLog. SigLog carries Conditional("UNITY_EDITOR"),
 * so calls to it and the evaluation of their arguments are dropped unless that symbol is defined,
 * which leaves the dummies empty outside the editor. In the editor SigLog writes a warning only
 * while the private logEnable flag is true. That flag is the only state here, and no call order is
 * required.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;
using PelnoTra;
using Network.Messages;
using PelroTo;
using Database;
using MountAndPet;

/**
 * 封装游戏逻辑中信号定义
 */
/*******************************/
namespace Game
{
    /// <summary>
    /// The class is static, so nothing can create an instance of it, and both the dummies and the
    /// delegate types are reached through the class name: SigDef.EnterScene is a type and
    /// SigDef.dummy_handle_EnterScene is a method group that converts to it. The class is not
    /// partial, so every member it owns is declared in this one body.
    /// </summary>
    public static class SigDef
    {
        /// <summary>
        /// Private, and set only by this initializer; no member of the class assigns it. While it
        /// is false, SigLog writes nothing even in editor builds. Changing the initializer to true
        /// turns the warning on for every dummy at once, because all of them go through the single
        /// SigLog.
        /// </summary>
        static bool logEnable = false;

        /// <summary>
        /// Each dummy takes exactly the parameters of its same-named delegate, ignores them and
        /// calls SigLog. The label is a literal written by hand in each method and is not derived
        /// from the method name, so the warning prints whatever text is passed here.
        /// </summary>
        internal static void dummy_handle_RequestEnterWorld() { SigLog("SigDef.RequestEnterWorld"); }		
		//进入场景
		internal static void dummy_handle_EnterScene(int mapid) { SigLog("SigDef.dummy_handle_EnterScene"); }		
		//离开场景
		internal static void dummy_handle_ExitScene(int mapid) { SigLog("SigDef.dummy_handle_ExitScene"); }				
		//退出游戏
		internal static void dummy_handle_ExitGame() { SigLog("SigDef.dummy_handle_ExitScene"); }
        //跳转场景（包括副本传送）
        internal static void dummy_handle_RequestChangeMap(string name) { SigLog("SigDef.RequestChangeMap"); }

        #region Goods
        /// <summary>
        /// Goods.ContainerType plus an int index. This differs from the bag signals further down
        /// (dummy_handle_GoodsUpdateOne uses two bytes), so a handler written for one family cannot
        /// be bound to the other's delegate.
        /// </summary>
        internal static void dummy_handle_UpdateItem(Goods.ContainerType type, int index) { SigLog("SigDef.UpdateItem"); }
        /// <summary>
        /// Same container type with no index; its delegate UpdateAllItems differs from UpdateItem
        /// only by the missing int.
        /// </summary>
        internal static void dummy_handle_UpdateAllItems(Goods.ContainerType type) { SigLog("SigDef.UpdateAllItems"); }
        /// <summary>
        /// Same parameter list as dummy_handle_UpdateItem. The AddItem and UpdateItem delegates are
        /// still distinct types, so an instance of one cannot be assigned to a variable of the
        /// other, although a single method group converts to either.
        /// </summary>
        internal static void dummy_handle_AddItem(Goods.ContainerType type, int index) { SigLog("SigDef.AddItem"); }
        /// <summary>
        /// Takes no parameters at all, so the signal itself does not say which item was removed.
        /// </summary>
        internal static void dummy_handle_RemoveItem() { SigLog("SigDef.RemoveItem"); }
        #endregion

        #region 角色生命状态
        //玩家或怪物死亡
        internal static void dummy_handle_RoleDead(PelnoTra.Character owner, PelnoTra.Character.DeadInfo deadMsg) { SigLog("SigDef.OnRoleDead"); }
        //玩家或怪物死亡后消失
        internal static void dummy_handle_Disapear(ulong code) { SigLog("SigDef.Disapear"); }
        #endregion

        #region Controller
        //切换游戏状态
        internal static void dummy_handle_QuitToLogin() { SigLog("SigDef.QuitToLogin"); }
        /// <summary>
        /// Passes the PelnoTra.Scene object itself. The enter and exit scene dummies carry only an
        /// int map id.
        /// </summary>
        internal static void dummy_handle_LeaveWorldState(PelnoTra.Scene scene) { SigLog("SigDef.LeaveWorldState"); }
        #endregion

        //--Character
        /** 挂机时模型切换 */
        internal static void dummy_handle_HangUpModelChange(PelnoTra.Character owner) { SigLog("SigDef.HangUpModelChange"); }

        /** 跳转到选定的地图 */
        internal static void dummy_handle_ChangeMap(Database.Mapsetting map) { SigLog("SigDef.ChangeMap"); }

        /** 创建副本所广播的消息 */
        internal static void dummy_handle_CopyMapResult(Database.Mapsetting map) { SigLog("SigDef.CopyMapResult"); }

        /** 打开Loading界面 */
        internal static void dummy_handle_OpenLoadingPanel() { SigLog("SigDef.OpenLoadingPanel"); }

        /// <summary>
        /// panelName is a plain string that the dummy never reads, so a null or empty name is
        /// accepted with no effect.
        /// </summary>
        internal static void dummy_handle_ClosePanel(string panelName) { SigLog("SigDef.ClosePanel"); }

        //--技能相关信号
        /** 技能cd更新 */
        internal static void dummy_handle_SkillCDUpdate(PelnoTra.Character owner, int index) { SigLog("SigDef.SkillCDUpdate"); }		
		/** 该角色的技能消息已收到 */
		internal static void dummy_handle_InitPassiveSkillSlotInfo(ulong code) { SigLog("SigDef.InitPassiveSkillSlotInfo"); }
		/** 该角色的技能消息已收到 */
		internal static void dummy_handle_InitInitiativeSkillSlotInfo(ulong code) { SigLog("SigDef.InitActiveSkillSlotInfo"); }
		/** 该角色的技能消息已收到 */
		internal static void dummy_handle_InitTransformSkillSlotInfo(ulong code) { SigLog("SigDef.InitTransformSkillSlotInfo"); }
		/** 该角色的技能消息已变更 */
		internal static void dummy_handle_ChangeSInkillSlotInfo(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID) { SigLog("SigDef.ChangeSIkillSlotInfo"); }
		/** 该角色的技能消息已变更 */		
		internal static void dummy_handle_ChangeSPakillSlotInfo(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID) { SigLog("SigDef.ChangeSPIkillSlotInfo"); }
		/** 该角色的技能消息已变更 */
		internal static void dummy_handle_ChangeTransformSkillSlotInfo(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID) { SigLog("SigDef.ChangeTransformSkillSlotInfo"); }

		/// <summary>
		/// Carries the Character object. dummy_handle_SkillInfo on the next line names its
		/// character by a ulong code instead, so the two delegates fit different subscribers.
		/// </summary>
		internal static void dummy_handle_SkillInfoList(PelnoTra.Character owner) { SigLog("SigDef.SkillInfoList"); }
		/// <summary>
		/// skillID is a uint, so no negative id can be passed here. dummy_handle_SetCD takes its
		/// skillID as an int.
		/// </summary>
		internal static void dummy_handle_SkillInfo(ulong code, uint skillID) { SigLog("SigDef.SkillInfo"); }		
		/** 该角色的技能NCD 无论自己是否可以使用此技能，都要一直循环给自己或者對像设置cd*/
		internal static void dummy_handle_SetCD(ulong code, int skillID) { SigLog("SigDef.SetCD"); }
		//挂机技能
		internal static void dummy_handle_InitiativeHangUpSkillSlot(PelnoTra.Character owner) { SigLog("SigDef.InitiativeHangUpSkillSlot"); }
		/// <summary>
		/// skillSlotIndex is a byte, which limits it to 0–255. The index comes before the owner,
		/// the reverse of the order in dummy_handle_SkillCDUpdate, so a handler for one cannot be
		/// reused for the other.
		/// </summary>
		internal static void dummy_handle_AddHangUpSkillSlot(byte skillSlotIndex, PelnoTra.Character owner) { SigLog("SigDef.AddHangUpSkillSlot"); }
		/// <summary>
		/// Identical parameter list to the add variant above. A subscriber learns which of the two
		/// fired only from the delegate it was attached to.
		/// </summary>
		internal static void dummy_handle_DelHangUpSkillSlot(byte skillSlotIndex, PelnoTra.Character owner) { SigLog("SigDef.DelHangUpSkillSlot"); }

		/// <summary>
		/// skillId as a uint followed by the owner. The cancel signal on the next line and
		/// dummy_handle_SkillSaveNumberChange share this exact list.
		/// </summary>
		internal static void dummy_handle_SetSkillWaitCD(uint skillId, PelnoTra.Character owner) { SigLog("SigDef.SetSkillWaitCD"); }
		/// <summary>
		/// Same list as dummy_handle_SetSkillWaitCD, so one method with this signature could be
		/// attached to both delegates.
		/// </summary>
		internal static void dummy_handle_CancelSkillWaitCD(uint skillId, PelnoTra.Character owner) { SigLog("SigDef.CancelSkillWaitCD"); }

		//技能次数变更，产生的原因是：攻击命中次数越多技能的可使用次数能够更快的恢复/
		internal static void dummy_handle_SkillSaveNumberChange(uint skillId, PelnoTra.Character owner) { SigLog("SigDef.SkillSaveNumberChange"); }

		//--BUFF
		//添加BUFF
		internal static void dummy_handle_AddBuff(PelnoTra.Character owner, ulong uid, int icon, float period, bool isRotate) { SigLog("SigDef.AddBuff"); }
		//移除BUFF
		internal static void dummy_handle_DeleteBuff(PelnoTra.Character owner, ulong uid) { SigLog("SigDef.DeleteBuff"); }
		//更新BUFF
		internal static void dummy_handle_UpdateBuff(PelnoTra.Character owner, ulong uid, int icon, float period, bool isRotate) { SigLog("SigDef.UpdateBuff"); }

		//--角色属性error
		//普通攻击禁止
		internal static void dummy_handle_BanSkillAll(bool isBan) { SigLog("SigDef.BanSkillAll"); }
		//技能攻击子弹攻击禁止
		internal static void dummy_handle_BanSkillMp(bool isBan) { SigLog("SigDef.BanSkillMp"); }
		//技能攻击武器攻击禁止
		internal static void dummy_handle_BanSkillWeapon(bool isBan) { SigLog("SigDef.BanSkillWeapon"); }
		//使用物品禁止
		internal static void dummy_handle_BanUseGoods(bool isBan) { SigLog("SigDef.BanUseGoods"); }
		//不能选择对象
		internal static void dummy_handle_NoSelect(bool isSelect) { SigLog("SigDef.NoSelect"); }		
		//武器系统-技能替换/切换
		internal static void dummy_handle_ExchangeSkill(bool toSubtitude) { SigLog("SigDef.ExchangeSkill"); }
		/** 预加载技能 */	
		internal static void dummy_handle_PreLoadSkill(uint skillID) { SigLog("SigDef.PreLoadSkill"); }

		//--开启技能槽位
        internal static void dummy_handle_OpenSkillSlot(SkillTypeMark type, byte slotIndex, PelnoTra.Character owner) { SigLog("SigDef.OpenSkillSlot"); }

		//--PK保护
		//获得PK保护
		internal static void dummy_handle_GetPKProtectBuff(PelnoTra.Character owner) { SigLog("SigDef.GetPKProtectBuff"); }
		//结束PK保护
		internal static void dummy_handle_EndPKProtectBuff(PelnoTra.Character owner) { SigLog("SigDef.EndPKProtectBuff"); }

		//角色属性
		//全部属性初始化
		internal static void dummy_handle_AllBattlePropInit(PelnoTra.Character owner) { SigLog("SigDef.AllBattlePropInit"); }
		//属性值改变取整整整
		internal static void dummy_handle_AttributeChange_int(PelnoTra.Character owner, RolebaseAttribute type, int value, bool relativeValue) { SigLog("SigDef.AttributeChange_int"); }
		//属性值改变当前无
		internal static void dummy_handle_AttributeChange_str(PelnoTra.Character owner, RolebaseAttribute type, string value) { SigLog("SigDef.AttributeChange_str"); }
		//属性值改变 Double
		internal static void dummy_handle_AttributeChange_dou(PelnoTra.Character owner, RolebaseAttribute type, double value) { SigLog("SigDef.AttributeChange_dou"); }
		//属性值改变 Float
		internal static void dummy_handle_AttributeChange_float(PelnoTra.Character owner, RolebaseAttribute type, float value) { SigLog("SigDef.AttributeChange_float"); }
		//属性值改变 Object
		internal static void dummy_handle_AttributeChange_obj(PelnoTra.Character owner, RolebaseAttribute type, object value) { SigLog("SigDef.AttributeChange_obj"); }
		//属性值改变只UInt64类型
		internal static void dummy_handle_AttributeChange_UInt64(PelnoTra.Character owner, RolebaseAttribute type, ulong value) { SigLog("SigDef.AttributeChange_UInt64"); }

		//战斗属性值改变
		internal static void dummy_handle_BattleProp(PelnoTra.Character owner, AllBattleProp type, float value) { SigLog("SigDef.BattleProp"); }

		//角色属性-仇恨更新
		internal static void dummy_handle_UpdateHateInfo(PelnoTra.Character owner, ulong targetCode, sbyte opreate) { SigLog("SigDef.UpdateHateInfo"); }
		//角色属性-清除仇恨
		internal static void dummy_handle_ClearHateInfo() { SigLog("SigDef.ClearHateInfo"); }

		//--我的角色
		//Me升级
        internal static void dummy_handle_LevelUpTo(int level) { SigLog("SigDef.LevelUpLevel"); }

		//创建单位MODEL
        internal static void dummy_handle_EntityModelChanged(PelroTo.Entity entity) { SigLog("SigDef.EntityModelChanged"); }
		//与NPC对话
        internal static void dummy_handle_NPCTalk(ulong code, int id) { SigLog("SigDef.NPCTalk"); }

		#region Monster
		//怪物创建完成
        internal static void dummy_handle_MonsterEntityInited(PelnoTra.Monster monster) { SigLog("SigDef.MonsterEntityInited"); }
		#endregion

		#region Pet
        /// <summary>
        /// Both mount-state dummies take a single PelnoTra.Pet, so one subscriber method can serve
        /// both entering and leaving.
        /// </summary>
        internal static void dummy_handle_EnterMountState(PelnoTra.Pet pet) { SigLog("SigDef.EnterMountState"); }
        /// <summary>
        /// The exit counterpart; with the same parameter list, only the delegate chosen separates
        /// it from the enter signal.
        /// </summary>
        internal static void dummy_handle_ExitMountState(PelnoTra.Pet pet) { SigLog("SigDef.ExitMountState"); }

        /// <summary>
        /// The sleep pair repeats the single-Pet signature of the mount pair above it.
        /// </summary>
        internal static void dummy_handle_EnterSleepState(PelnoTra.Pet pet) { SigLog("SigDef.EnterSleepState"); }
        /// <summary>
        /// Exit counterpart of the sleep signal, with the same single PelnoTra.Pet argument.
        /// </summary>
        internal static void dummy_handle_ExitSleepState(PelnoTra.Pet pet) { SigLog("SigDef.ExitSleepState"); }
		/** 初始化系统宠物 */
        internal static void dummy_handle_InitSystemPet(PelnoTra.Pet pet) { SigLog("SigDef.InitSystemPet"); }
		/** 收回宠物 */
        internal static void dummy_handle_PetCallBack(PelnoTra.Pet pet) { SigLog("SigDef.PetCallBack"); }
		//宠物创建完成
        internal static void dummy_handle_PetEntityInited(PelnoTra.Pet pet) { SigLog("SigDef.PetEntityInited"); }
		#endregion

		#region Player
		//角色创建完成
        internal static void dummy_handle_PlayerEntityInited(PelnoTra.Player player) { SigLog("SigDef.PlayerEntityInited"); }
		//目标改变PelnoTra.Player
        internal static void dummy_handle_PlayerTargetChanged(ulong targetCode) { SigLog("SigDef.PlayerTargetChanged"); }
		//角色复活
        internal static void dummy_handle_PlayerRevived(PelnoTra.Player player) { SigLog("SigDef.PlayerRevived"); }
		//玩家角色死亡
        internal static void dummy_handle_PlayerDead(PelnoTra.Player player) { SigLog("SigDef.PlayerDead"); }
		//玩家角色复活后，无法获取实体
        internal static void dummy_handle_PlayerRevived_NoEntity(GS2U_BroadcastTeamRevive msg) { SigLog("SigDef.PlayerRevived_NoEntity"); }
		//玩家角色死亡后，无法获取实体
        internal static void dummy_handle_PlayerDead_NoEntity(GS2U_DeadToTeam msg) { SigLog("SigDef.PlayerDead_NoEntity"); }

		//玩家红名警告
        internal static void dummy_handle_PlayerPrompt(TMenuType type, bool value) { SigLog("SigDef.PlayerPrompt"); }
		#endregion

		//--转生系统
		//--转生系统-转阶变更
		/** 转阶变更 */
        internal static void dummy_handle_TransformInfoChanged() { SigLog("SigDef.TransformInfoChanged"); }
		/** 转阶变更 */
        internal static void dummy_handle_TransformLevelChanged(int from, int to, bool isInit) { SigLog("SigDef.TransformLevelChanged"); }

		//--领取等级奖励通知
        internal static void dummy_handle_LevelReward(List<byte> ary) { SigLog("SigDef.LevelReward"); }

		//--领取在线奖励通知
        internal static void dummy_handle_OnlineReward(List<UInt32> ary) { SigLog("SigDef.OnlineReward"); }

		//--同步清剿副本剩余次数信息
        internal static void dummy_handle_RefindRes(List<RefindResInfo> ary) { SigLog("SigDef.RefindRes"); }
		//--TalkingData
		//玩家角色死亡
        internal static void dummy_handle_PlayerDead_TalkingData(string type, string jsonData) { SigLog("SigDef.PlayerDead_TalkingData"); }
        /// <summary>
        /// Like the PlayerDead_TalkingData dummy above, it takes a type string and a jsonData
        /// string. Neither dummy parses the text, so malformed or empty JSON is accepted and
        /// dropped.
        /// </summary>
        internal static void dummy_handle_Currency_Statistics(string type, string jsonData) { SigLog("SigDef.Currency_Statistics"); }
        #region 任务系统
        //添加副本任务到已接任务
        internal static void dummy_handle_AddNewAcceptTask(int missId) { SigLog("SigDef.AddNewAcceptTask"); }
        //副本任务完成， 添加新的完成副本任务到完成任务
        internal static void dummy_handle_AddNewCompleteTask(int missId) { SigLog("SigDef.AddNewCompleteTask"); }
        //副本任务进度更新 更新已接副本任务
        internal static void dummy_handle_UpdateAcceptTask(acceptedBaseTask acceptTaskInfo) { SigLog("SigDef.UpdateAcceptTask"); }
        /** 进入副本 */
        internal static void dummy_handle_EnterPlanesInstance() { SigLog("SigDef.EnterPlanesInstance"); }
        /** 通过协议与服务器同步任务数据 */
        internal static void dummy_handle_SyncTaskWithServer() { SigLog("SigDef.SyncTaskWithServer"); }
        /** 任务完成 */
        internal static void dummy_handle_MissionCompleted() { SigLog("SigDef.MissionCompleted"); }
        /// <summary>
        /// Takes no arguments, unlike dummy_handle_AddNewAcceptTask, which carries an int missId.
        /// </summary>
        internal static void dummy_handle_NewTaskAccepted() { SigLog("SigDef.NewTaskAccepted"); }
        /// <summary>
        /// int id with no range check. Any value, including a negative one, is accepted and
        /// ignored.
        /// </summary>
        internal static void dummy_handle_ClearCornerMark(int id) { SigLog("SigDef.ClearCornerMark"); }
        #endregion
        
		//--背包系统
		//物品--GridInfo背包更新
        internal static void dummy_handle_GoodsUpdateOne(byte bagType, byte index) { SigLog("SigDef.GoodsUpdateOne"); }
		/// <summary>
		/// bagType is a byte here, as in the other bag signals around it, so the values are limited
		/// to 0–255.
		/// </summary>
		internal static void dummy_handle_GoodsUpdateAll(byte bagType) { SigLog("SigDef.GoodsUpdateAll"); }
		/// <summary>
		/// Identifies the goods by a ulong uid rather than by bagType and index.
		/// </summary>
		internal static void dummy_handle_GoodsDelete(ulong uid) { SigLog("SigDef.GoodsDelete"); }
		/// <summary>
		/// openNum is a byte, so one signal can report at most 255.
		/// </summary>
		internal static void dummy_handle_AddBagSlot(byte bagType, byte openNum) { SigLog("SigDef.AddBagSlot"); }
		/// <summary>
		/// The bool travels with the bag type. False is a normal value here and is passed the same
		/// way as true.
		/// </summary>
		internal static void dummy_handle_BagPrompt(byte bagType, bool needPrompt) { SigLog("SigDef.BagPrompt"); }
		/// <summary>
		/// itemType is a ushort (0–65535), a wider type than the byte bagType that precedes it.
		/// </summary>
		internal static void dummy_handle_ItemCD(byte bagType, ushort itemType) { SigLog("SigDef.ItemCD"); }

		/** 交易系统 */
        internal static void dummy_handle_QueryTradeList(GS2U_QueryTrade msg) { SigLog("SigDef.QueryTradeList"); }
        /// <summary>
        /// The trade dummies take the whole GS2U_ message object and never dereference it, so a
        /// null message reaches them without error.
        /// </summary>
        internal static void dummy_handle_QueryTradeInfo(GS2U_QueryTradeInfo msg) { SigLog("SigDef.QueryTradeInfo"); }
        /// <summary>
        /// Same pattern as the two trade signals above: the full GS2U_OpTradeResult is passed as it
        /// is.
        /// </summary>
        internal static void dummy_handle_OpTradeResult(GS2U_OpTradeResult msg) { SigLog("SigDef.OpTradeResult"); }

        /** 更新一个格子 */
        internal static void dummy_handle_UpdateSlotOne(int index) { SigLog("SigDef.UpdateSlotOne"); }
        //Cmd
        internal static void dummy_handle_MergeResult(ulong uid){ SigLog("SigDef.MergeResult"); }
        /// <summary>
        /// Carries nothing, while dummy_handle_MergeResult on the line above carries the ulong uid.
        /// </summary>
        internal static void dummy_handle_MergeFail() { SigLog("SigDef.MergeFail"); }
        /// <summary>
        /// param is a single string. Any splitting or parsing of it is left to subscribers.
        /// </summary>
        internal static void dummy_handle_Command(string param) { SigLog("SigDef.Command"); }
        /// <summary>
        /// percent is a float with no clamping here, so any value, including negatives or NaN,
        /// passes through.
        /// </summary>
        internal static void dummy_handle_ProcessChanged(float percent) { SigLog("SigDef.ProcessChanged"); }

		/// <summary>
		/// Two ints, id then score. Both have the same type, so a call with the arguments swapped
		/// still compiles.
		/// </summary>
		internal static void dummy_handle_HightestScoreChanged(int id, int score) { SigLog("SigDef.HightestScoreChanged"); }

        /** 好友上线 */
        internal static void dummy_handle_OnFriendOnline(ulong friendID) { SigLog("SigDef.OnFriendOnline"); }
        /** 好友下线 */
        internal static void dummy_handle_OnFriendOffline(ulong friendID) { SigLog("SigDef.OnFriendOffline"); }
        /** 好友信息 变化(如改名等)*/
        internal static void dummy_handle_OnFriendInfoChanged(ulong friendID) { SigLog("SigDef.OnFriendInfoChanged"); }
        /** 增加友*/
        internal static void dummy_handle_AddFriend(ulong friendID, TFriendType type) { SigLog("SigDef.AddFriend"); }
        /** 删除友*/
        internal static void dummy_handle_DelFriend(ulong friendID, TFriendType type) { SigLog("SigDef.DelFriend"); }

        /** 斩击成功 从0开始计数 */
        internal static void dummy_handle_OnSlashSucc(Vector2 fingerDir) { SigLog("SigDef.OnSlashSucc"); }
        //休闲模式斩击成功
        internal static void dummy_handle_OnSlashSuccExpert(Vector2 startPos, Vector2 endPos) { SigLog("SigDef.OnSlashSuccExpert"); }

        /* 角色信息发生变化 */
        internal static void dummy_handle_InfoChanged() { SigLog("SigDef.InfoChanged"); }
        /* 角色模型发生变化 */
        internal static void dummy_handle_ModelChanged(int modelID) { SigLog("SigDef.ModelChanged"); }
        /** 获得新的模型 */
        internal static void dummy_handle_GetNewModel(int modelID) { SigLog("SigDef.GetNewModel"); }

        /** socket连接状态发生变化 */
        internal static void dummy_handle_NetConditionChanged(SocketClient.Status condition) { SigLog("SigDef.NetConditionChanged"); }
        /** 取消网络断开状态 */
        internal static void dummy_handle_CancelDisconnectedState() { SigLog("SigDef.CancelDisconnectedState"); }

		/** 内存警告 */
		internal static void dummy_handle_MemoryWarning() { SigLog("SigDef.MemoryWarning"); }

		/** 网络从后台切入前台 */	
		internal static void dummy_handle_AppBecomeActiveFromBackground() { SigLog("SigDef.AppBecomeActiveFromBackground"); }
		
        /** 播放音效 */
		internal static void dummy_handle_PlaySound(string sound) { SigLog("SigDef.PlaySound"); }

        /** 玩家移动到服务器指定的一组路径点 */
        internal static void dummy_handle_PlayerMoveToWayPointInfo(ulong code, List<Vector2> ptlist) { SigLog("SigDef.PlayerMoveToWayPointInfo"); }

        /** 窗口状态变化 用于快速切出去 */
        internal static void dummy_handle_WindowChanged(int type) { SigLog("SigDef.WindowChanged"); }

		//复活
		//--Character
		/** 自由复活 */		
		internal static void dummy_handle_DeadResponse(PelnoTra.Player pl) { SigLog("SigDef.DeadResponse"); }						

		//--GameSetting
		internal static void dummy_handle_RecvSettingInfo() { SigLog("SigDef.RecvSettingInfo"); }
		/// <summary>
		/// Adds a GameSettingData.GameSettingType parameter, whereas dummy_handle_RecvSettingInfo
		/// above takes none.
		/// </summary>
		internal static void dummy_handle_RecvSettingInfoEX(GameSettingData.GameSettingType type) { SigLog("SigDef.RecvSettingInfoEX"); }

        /* 加载进度变更 */
        internal static void dummy_handle_ProgressChanged(float percent) { SigLog("SigDef.ProgressChanged"); }

        //--社会系统
        //公会
        /** 单条请求返回 */
        internal static void dummy_handle_OnGuildDetailInfo(GS2U_OpenGuildForm info) { SigLog("SigDef.OnGuildDetailInfo"); }
        /** 请求查看会员列表返回 */
        internal static void dummy_handle_OnGuildMemberInfo(GS2U_RequestLookMemberList info) { SigLog("SigDef.OnGuildMemberInfo"); }
        /** 公会修改公告 */
        internal static void dummy_handle_OnModifyNotice(string content) { SigLog("SigDef.OnModifyNotice"); }
        /** 更新申请人数 */
        internal static void dummy_handle_UpdateApplyCount() { SigLog("SigDef.UpdateApplyCount"); }
        /** 主动退出公会 */
        internal static void dummy_handle_OnQuitGuild() { SigLog("SigDef.OnQuitGuild"); }
        /** 属性更新 */
        internal static void dummy_handle_UpdateAttribute() { SigLog("SigDef.UpdateAttribute"); }
        /** 拉取商店列表 */
        internal static void dummy_handle_OnShopList() { SigLog("SigDef.OnShopList"); }
        /** 商店更新一条物品 */
        internal static void dummy_handle_OnShopListOne(int index, LookInfoItem info) { SigLog("SigDef.OnShopListOne"); }
        /** 更新今日捐献次数 */
        internal static void dummy_handle_OnDonateCount(GS2U_ReturnDonateTimes info) { SigLog("SigDef.OnDonateCount"); }

		//--宠物
		/** 更新一个宠物节点 */
        internal static void dummy_handle_OnUpdateOne(MAPNode info) { SigLog("SigDef.OnUpdateOne"); }
        /** 切换宠物 */
        internal static void dummy_handle_ChangePet(MAPNode to) { SigLog("SigDef.ChangePet"); }
		/** 更新宠物技能 */
		internal static void dummy_handle_OnUpdateSkill(UInt16 petID, UInt16 skillID, bool isAdd) { SigLog("SigDef.OnUpdateSkill"); }
		/** 宠物领悟结果 */
		internal static void dummy_handle_RecvPetSkillCast(GS2U_PetSkillCastResult data) { SigLog("SigDef.RecvPetSkillCast"); }
		/** 替换学习宠物技能 */
		internal static void dummy_handle_RecvPetSkillReplace(PetSkillReplace data) { SigLog("SigDef.RecvPetSkillReplace"); }
		/** 更新一个出战宠物属性 */
		internal static void dummy_handle_UpdateBattlePetProp(MAPNode info) { SigLog("SigDef.UpdateBattlePetProp"); }
		/** 改变一个出战宠物战力 */
		internal static void dummy_handle_OnForceChanged(int petid, int force) { SigLog("SigDef.OnForceChanged"); }
		/** 培养结果 */
		internal static void dummy_handle_PetStrAck(int index) { SigLog("SigDef.PetStrAck"); }
		/** 宠物状态发生变化 */
		internal static void dummy_handle_PetStateChanged(int id) { SigLog("SigDef.PetStateChanged"); }
		/** 宠物重生 */
		internal static void dummy_handle_PetReborn(MAPNode info) { SigLog("SigDef.PetReborn"); }
		/** 同步目录宠物 */
		internal static void dummy_handle_SynCatalog(List<CatalogInfo> ary) { SigLog("SigDef.SynCatalog"); }
		/** 同步奖励等级 */
		internal static void dummy_handle_SynRewardLevel(byte level) { SigLog("SigDef.SynRewardLevel"); }
		/** 同步站位排序 */
		internal static void dummy_handle_SynStandSort(List<ushort> ary) { SigLog("SigDef.SynStandSort"); }
		/** 同步体力值 */
		internal static void dummy_handle_SynPower(int power) { SigLog("SigDef.SynPower"); }
		/** 购买体力值信息 */
		internal static void dummy_handle_NoticeBuyPower(GS2U_BuyPowerInfo info) { SigLog("SigDef.NoticeBuyPower"); }
		/** 出战宠物提升 */
		internal static void dummy_handle_NoticeUpProps(MAPNode info) { SigLog("SigDef.NoticeUpProps"); }
		/** 培育宠物提升 */
		internal static void dummy_handle_NoticeSaveUpProps(MAPNode info) { SigLog("SigDef.NoticeSaveUpProps"); }
		/** 更新剩余宠物空间 */
		internal static void dummy_handle_NoticeSackNum(int num) { SigLog("SigDef.NoticeSackNum"); }
		/** 战报信息*/
		internal static void dummy_handle_NoticeBattleReport(List<PvpBattleReportInfo> ary) { SigLog("SigDef.NoticeBattleReport"); }
		/** 占领的城池信息列表*/
		internal static void dummy_handle_NoticeCityList(List<CityInfo> ary) { SigLog("SigDef.NoticeCityList"); }
		/** 更新占领的单个城池信息*/
		internal static void dummy_handle_NoticeCityOne(CityInfo info) { SigLog("SigDef.NoticeCityOne"); }
		/** 抢城位置更新*/
		internal static void dummy_handle_NoticePosition() { SigLog("SigDef.NoticePosition"); }
		/** 宠物元神血量 */
		internal static void dummy_handle_PetSpirite() { SigLog("SigDef.PetSpirite"); }

        //--角色榜振旅
        //榜_收到服务器返回的榜单
        internal static void dummy_handle_OnRecvRankInfo(byte type) { SigLog("SigDef.OnRecvRankInfo"); }
        //角色榜单_收到服务器返回的人物信息
        internal static void dummy_handle_OnRecvRankProp(UInt64 playerID) { SigLog("SigDef.OnRecvRankProp"); }

		/** 计时器事件 */
		internal static void dummy_handle_TimeInterval(int counterHashCode, ulong time) { SigLog("SigDef.TimeInterval"); }
		///更新时装数据
		internal static void dummy_handle_UpdateFashion(Fashion.FashionData data) { SigLog("SigDef.UpdateFashion"); }
		/** 改变时装 */
		internal static void dummy_handle_ChangeFashion(PelnoTra.Character owner, RolebaseAttribute type, int value) { SigLog("SigDef.ChangeFashion"); }

		/** 充值钻石 */
		internal static void dummy_handle_DiamondChanged(PelnoTra.Character owner, RolebaseAttribute type, int value, ushort reason) { SigLog("SigDef.DiamondChanged"); }

        /** 本地持久化数据已清除 */
        internal static void dummy_handle_LPersistentData_Cleared() { SigLog("SigDef.LPersistentData_Cleared"); }

        /// <summary>
        /// A TeamManager.TeamInfo plus a ulong id. The position variant on the next line drops the
        /// id.
        /// </summary>
        internal static void dummy_handle_TeamMemberChanged(TeamManager.TeamInfo data, ulong id) { SigLog("SigDef.TeamMemberChanged"); }
        /// <summary>
        /// Only the TeamInfo is passed, so a subscriber cannot tell from the arguments which
        /// member's position changed.
        /// </summary>
        internal static void dummy_handle_TeamMemberPosChanged(TeamManager.TeamInfo data) { SigLog("SigDef.TeamMemberPosChanged"); }
        //进入副本倒计时
        internal static void dummy_handle_PrepareEnterCopy(int time) { SigLog("SigDef.PrepareEnterCopy"); }
        //抽题组队推荐挑战玩法
        internal static void dummy_handle_SampleTeamApplySuccess() { SigLog("SigDef.SampleTeamApplySuccess"); }
        //收到服务器抽题通知
        internal static void dummy_handle_OnRecvQuestion() { SigLog("SigDef.OnRecvQuestion"); }
        //答题最终结果
        internal static void dummy_handle_OnRecvLastResult() { SigLog("SigDef.OnRecvLastResult"); }
        //座有玩家答题信息
        internal static void dummy_handle_OnRecvAnswerResult(GS2U_PlayerAnswerResult msg) { SigLog("SigDef.OnRecvAnswerResult"); }
        //答题玩家信息
        internal static void dummy_handle_OnRecvAnswerInfo(GS2U_PlayerAnswerInfo msg) { SigLog("SigDef.OnRecvAnswerInfo"); }

        //宠物战斗播放序列
        internal static void dummy_handle_PetBattleSequence(List<RoundBattleSequence> petDataList) { SigLog("SigDef.PetBattleSequence"); }
        //宠物战斗回调出手的宠物
        internal static void dummy_handle_BeAttackPets(List<UInt64> beAttackCodeList) { SigLog("SigDef.BeAttackPets"); }
        //宠物走位
        internal static void dummy_handle_PetMove(UInt64 ownerCode) { SigLog("SigDef.PetMove"); }
        //宠物使用技能
        internal static void dummy_handle_PetUseSkill(UInt64 ownerCode, Int32 skillId) { SigLog("SigDef.PetUseSkill"); }
        //宠物回合变化
        internal static void dummy_handle_PetBattleTurn(Int32 nowTurn) { SigLog("SigDef.PetBattleTurn"); }
        //宠物被攻击
        internal static void dummy_handle_PetBeAttack(List<RoundBattleResultHp> petResultList) { SigLog("SigDef.PetBeAttack"); }
        //宠物战斗结束
        internal static void dummy_handle_PetBattleOver() { SigLog("SigDef.PetBattleOver"); }
        //退出宠物战斗回到主场景
        internal static void dummy_handle_PetBattleSceneQuit() { SigLog("SigDef.PetBattleSceneQuit"); }
        //活动信息
        internal static void dummy_handle_OnRecvActivity(int type) { SigLog("SigDef.OnRecvActivity"); }
        //领取奖励返回
        internal static void dummy_handle_OnRecvGetRewardAck(int type, int id) { SigLog("SigDef.OnRecvGetRewardAck"); }
        //活动开启变化
        internal static void dummy_handle_OnActStateChanged(int type, bool isOpen) { SigLog("SigDef.OnActStateChanged"); }
        //输入优先级变化
        internal static void dummy_handle_InputPriorityChange(int preType,int nowType) { SigLog("SigDef.InputPriorityChange"); }

		//接收服务器心跳包后的回调(服务器0709协议)
		internal static void dummy_handle_HeartBeatSent() { SigLog("SigDef.HeartBeatSent"); }
		//发送心跳包后接收到服务器的0810协议
		internal static void dummy_handle_HeartBeatReceived() { SigLog("SigDef.HeartBeatReceived"); }

        //--接收商城商品
        internal static void dummy_handle_OnGetMallData(List<MallInfo> infos) { SigLog("SigDef.OnGetMallData"); }

        //--信号调试日志
		[System.Diagnostics.Conditional("UNITY_EDITOR")]
		internal static void SigLog(string name, params object[] args)
		{
			// In editor builds this test runs on every dummy call. While the flag is false, the
			// call costs only this branch.
			if(logEnable)
			{
                // Appends a fixed suffix to the label. For example, SigLog("SigDef.AddItem") with
                // the flag on writes the warning "SigDef.AddItem has no delegated funs!!!" through
                // the shared ULogFile instance.
                Common.ULogFile.sharedInstance.LogWarning(name + " has no delegated funs!!!");
			}
		}

        #region 信号委托
        /// <summary>
        /// Each delegate below repeats the parameter list of the dummy_handle_ method with the same
        /// name, which is what lets that dummy convert to it. Changing a delegate's parameters
        /// without changing its dummy breaks that conversion at compile time.
        /// </summary>
        public delegate void RequestEnterWorld();
        /// <summary>
        /// EnterScene and ExitScene have the same signature (int mapid) but are distinct types, so
        /// an instance of one cannot be stored in a variable of the other.
        /// </summary>
        public delegate void EnterScene(int mapid);
        public delegate void ExitScene(int mapid);
        public delegate void ExitGame();
        /// <summary>
        /// RequestChangeMap takes a string, while ChangeMap further down takes a
        /// Database.Mapsetting. The two do not accept each other's handlers.
        /// </summary>
        public delegate void RequestChangeMap(string name);

        /// <summary>
        /// All three Goods delegates start with Goods.ContainerType. UpdateItem and AddItem also
        /// share the trailing int index.
        /// </summary>
        public delegate void UpdateItem(Goods.ContainerType type, int index);
        public delegate void UpdateAllItems(Goods.ContainerType type);
        public delegate void AddItem(Goods.ContainerType type, int index);
        public delegate void RemoveItem();

        /// <summary>
        /// RoleDead carries both the Character and its Character.DeadInfo, while Disapear
        /// identifies its subject only by a ulong code.
        /// </summary>
        public delegate void RoleDead(PelnoTra.Character owner, PelnoTra.Character.DeadInfo deadMsg);
        public delegate void Disapear(ulong code);

        public delegate void QuitToLogin();
        /// <summary>
        /// Takes a PelnoTra.Scene. QuitToLogin above takes nothing.
        /// </summary>
        public delegate void LeaveWorldState(PelnoTra.Scene scene);

        public delegate void HangUpModelChange(PelnoTra.Character owner);
        /// <summary>
        /// ChangeMap and CopyMapResult both take a Database.Mapsetting but are separate delegate
        /// types.
        /// </summary>
        public delegate void ChangeMap(Database.Mapsetting map);
        public delegate void CopyMapResult(Database.Mapsetting map);
        public delegate void OpenLoadingPanel();
        public delegate void ClosePanel(string panelName);

        /// <summary>
        /// Skill signals. Characters are named either by a PelnoTra.Character object or by a ulong
        /// code, depending on the signal.
        /// </summary>
        public delegate void SkillCDUpdate(PelnoTra.Character owner, int index);
        /// <summary>
        /// The three Init…SlotInfo delegates carry only the ulong code and no slot data.
        /// </summary>
        public delegate void InitPassiveSkillSlotInfo(ulong code);
        public delegate void InitInitiativeSkillSlotInfo(ulong code);
        public delegate void InitTransformSkillSlotInfo(ulong code);
        /// <summary>
        /// The character is named by code, then five uints follow in the order index, mark,
        /// oldIndex, oldID, skillID. All are unsigned, so none can be negative, and because the
        /// five share one type, a misordered call compiles silently.
        /// </summary>
        public delegate void ChangeSInkillSlotInfo(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID);
        /// <summary>
        /// Identical list to ChangeSInkillSlotInfo. Which kind of slot changed is told only by
        /// which delegate is invoked.
        /// </summary>
        public delegate void ChangeSPakillSlotInfo(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID);
        /// <summary>
        /// Third delegate with the same six-parameter list as the two above it.
        /// </summary>
        public delegate void ChangeTransformSkillSlotInfo(ulong code, uint index, uint mark, uint oldIndex, uint oldID, uint skillID);
        public delegate void SkillInfoList(PelnoTra.Character owner);
        public delegate void SkillInfo(ulong code, uint skillID);
        /// <summary>
        /// SetCD's skillID is an int, unlike the uint skill ids of SkillInfo and SetSkillWaitCD, so
        /// a subscriber shared with those needs a conversion.
        /// </summary>
        public delegate void SetCD(ulong code, int skillID);
        public delegate void InitiativeHangUpSkillSlot(PelnoTra.Character owner);
        public delegate void AddHangUpSkillSlot(byte skillSlotIndex, PelnoTra.Character owner);
        public delegate void DelHangUpSkillSlot(byte skillSlotIndex, PelnoTra.Character owner);
        public delegate void SetSkillWaitCD(uint skillId, PelnoTra.Character owner);
        public delegate void CancelSkillWaitCD(uint skillId, PelnoTra.Character owner);
        /// <summary>
        /// Same (uint, Character) list as SetSkillWaitCD and CancelSkillWaitCD.
        /// </summary>
        public delegate void SkillSaveNumberChange(uint skillId, PelnoTra.Character owner);

        /// <summary>
        /// AddBuff and UpdateBuff share the five parameters owner, uid, icon, period and isRotate.
        /// DeleteBuff keeps only owner and the ulong uid.
        /// </summary>
        public delegate void AddBuff(PelnoTra.Character owner, ulong uid, int icon, float period, bool isRotate);
        public delegate void DeleteBuff(PelnoTra.Character owner, ulong uid);
        public delegate void UpdateBuff(PelnoTra.Character owner, ulong uid, int icon, float period, bool isRotate);

        /// <summary>
        /// Each ban delegate passes one bool, so a single signal type can both set and clear its
        /// state.
        /// </summary>
        public delegate void BanSkillAll(bool isBan);
        public delegate void BanSkillMp(bool isBan);
        public delegate void BanSkillWeapon(bool isBan);
        public delegate void BanUseGoods(bool isBan);
        /// <summary>
        /// The bool here is named isSelect, not isBan as in the four delegates above.
        /// </summary>
        public delegate void NoSelect(bool isSelect);
        public delegate void ExchangeSkill(bool toSubtitude);
        public delegate void PreLoadSkill(uint skillID);
        /// <summary>
        /// SkillTypeMark and a byte slotIndex (0–255) come before the owner.
        /// </summary>
        public delegate void OpenSkillSlot(SkillTypeMark type, byte slotIndex, PelnoTra.Character owner);
        /// <summary>
        /// The PK protect pair both take just the owner Character.
        /// </summary>
        public delegate void GetPKProtectBuff(PelnoTra.Character owner);
        public delegate void EndPKProtectBuff(PelnoTra.Character owner);

        /// <summary>
        /// Takes only the owner. The AttributeChange_ family below reports single RolebaseAttribute
        /// values, with one delegate per value type.
        /// </summary>
        public delegate void AllBattlePropInit(PelnoTra.Character owner);
        /// <summary>
        /// Only the int variant carries the relativeValue flag. The other value types have no such
        /// parameter.
        /// </summary>
        public delegate void AttributeChange_int(PelnoTra.Character owner, RolebaseAttribute type, int value, bool relativeValue);
        public delegate void AttributeChange_str(PelnoTra.Character owner, RolebaseAttribute type, string value);
        /// <summary>
        /// There are separate double and float variants. A float-taking method cannot bind to the
        /// double delegate, because value-type parameters must match exactly in delegate
        /// conversion.
        /// </summary>
        public delegate void AttributeChange_dou(PelnoTra.Character owner, RolebaseAttribute type, double value);
        public delegate void AttributeChange_float(PelnoTra.Character owner, RolebaseAttribute type, float value);
        /// <summary>
        /// object accepts any value, including boxed numbers, so subscribers must cast or test the
        /// type themselves.
        /// </summary>
        public delegate void AttributeChange_obj(PelnoTra.Character owner, RolebaseAttribute type, object value);
        /// <summary>
        /// The ulong variant holds 0 to 2^64−1, a range no other variant in this family covers
        /// without loss.
        /// </summary>
        public delegate void AttributeChange_UInt64(PelnoTra.Character owner, RolebaseAttribute type, ulong value);
        /// <summary>
        /// Uses the AllBattleProp enum rather than RolebaseAttribute, so its handlers are not
        /// interchangeable with the AttributeChange_float ones despite the matching float.
        /// </summary>
        public delegate void BattleProp(PelnoTra.Character owner, AllBattleProp type, float value);
        /// <summary>
        /// opreate is an sbyte, range −128 to 127, passed after the target's ulong code.
        /// </summary>
        public delegate void UpdateHateInfo(PelnoTra.Character owner, ulong targetCode, sbyte opreate);
        /// <summary>
        /// Takes no parameters, so it cannot name whose hate list is cleared.
        /// </summary>
        public delegate void ClearHateInfo();

        public delegate void LevelUpTo(int level);
        /// <summary>
        /// Takes a PelroTo.Entity, a different type from the PelnoTra characters that most other
        /// delegates carry.
        /// </summary>
        public delegate void EntityModelChanged(PelroTo.Entity entity);
        /// <summary>
        /// NPCTalk pairs a ulong code with an int id.
        /// </summary>
        public delegate void NPCTalk(ulong code, int id);
        public delegate void MonsterEntityInited(PelnoTra.Monster monster);

        /// <summary>
        /// Pet state signals, all taking the PelnoTra.Pet itself.
        /// </summary>
        public delegate void EnterMountState(PelnoTra.Pet pet);
        /// <summary>
        /// Mirrors EnterMountState; a single method taking a Pet can be bound to any of these seven
        /// delegates.
        /// </summary>
        public delegate void ExitMountState(PelnoTra.Pet pet);
        public delegate void EnterSleepState(PelnoTra.Pet pet);
        public delegate void ExitSleepState(PelnoTra.Pet pet);
        public delegate void InitSystemPet(PelnoTra.Pet pet);
        public delegate void PetCallBack(PelnoTra.Pet pet);
        /// <summary>
        /// Last of the Pet-only delegates; MonsterEntityInited and PlayerEntityInited are the
        /// matching Monster and Player forms.
        /// </summary>
        public delegate void PetEntityInited(PelnoTra.Pet pet);

        /// <summary>
        /// The Player delegates take a PelnoTra.Player. The two _NoEntity variants take network
        /// message objects instead.
        /// </summary>
        public delegate void PlayerEntityInited(PelnoTra.Player player);
        public delegate void PlayerTargetChanged(ulong targetCode);
        public delegate void PlayerRevived(PelnoTra.Player player);
        public delegate void PlayerDead(PelnoTra.Player player);
        /// <summary>
        /// The argument is a GS2U_BroadcastTeamRevive message rather than a Player.
        /// </summary>
        public delegate void PlayerRevived_NoEntity(GS2U_BroadcastTeamRevive msg);
        /// <summary>
        /// The argument is a GS2U_DeadToTeam message rather than a Player.
        /// </summary>
        public delegate void PlayerDead_NoEntity(GS2U_DeadToTeam msg);
        /// <summary>
        /// A TMenuType with a bool value.
        /// </summary>
        public delegate void PlayerPrompt(TMenuType type, bool value);

        public delegate void TransformInfoChanged();
        /// <summary>
        /// from and to are both ints, so a swapped call compiles. isInit is a separate bool flag.
        /// </summary>
        public delegate void TransformLevelChanged(int from, int to, bool isInit);
        /// <summary>
        /// Lists are reference types, so every subscriber in one multicast invocation receives the
        /// same List object, and a change made by one subscriber is seen by those called after it.
        /// </summary>
        public delegate void LevelReward(List<byte> ary);
        public delegate void OnlineReward(List<UInt32> ary);
        /// <summary>
        /// Same list-sharing behaviour as the two reward delegates above, for a List of
        /// RefindResInfo.
        /// </summary>
        public delegate void RefindRes(List<RefindResInfo> ary);
        public delegate void PlayerDead_TalkingData(string type, string jsonData);
        /// <summary>
        /// Same (string type, string jsonData) signature as PlayerDead_TalkingData, but a distinct
        /// type.
        /// </summary>
        public delegate void Currency_Statistics(string type, string jsonData);

        public delegate void AddNewAcceptTask(int missId);
        public delegate void AddNewCompleteTask(int missId);
        /// <summary>
        /// Carries an acceptedBaseTask object, while the two delegates above carry only an int
        /// missId.
        /// </summary>
        public delegate void UpdateAcceptTask(acceptedBaseTask acceptTaskInfo);
        public delegate void EnterPlanesInstance();
        public delegate void SyncTaskWithServer();
        public delegate void MissionCompleted();
        public delegate void NewTaskAccepted();
        /// <summary>
        /// A single int id.
        /// </summary>
        public delegate void ClearCornerMark(int id);

        /// <summary>
        /// The bag delegates use byte bagType throughout. GoodsUpdateOne adds a byte index, so both
        /// values are limited to 0–255.
        /// </summary>
        public delegate void GoodsUpdateOne(byte bagType, byte index);
        public delegate void GoodsUpdateAll(byte bagType);
        /// <summary>
        /// Keyed by the ulong uid instead of bag position.
        /// </summary>
        public delegate void GoodsDelete(ulong uid);
        public delegate void AddBagSlot(byte bagType, byte openNum);
        public delegate void BagPrompt(byte bagType, bool needPrompt);
        /// <summary>
        /// bagType is a byte, but itemType is a ushort.
        /// </summary>
        public delegate void ItemCD(byte bagType, ushort itemType);

        /// <summary>
        /// Each trade delegate takes its own GS2U_ message type, so the three cannot share a
        /// handler method.
        /// </summary>
        public delegate void QueryTradeList(GS2U_QueryTrade msg);
        public delegate void QueryTradeInfo(GS2U_QueryTradeInfo msg);
        public delegate void OpTradeResult(GS2U_OpTradeResult msg);

        public delegate void UpdateSlotOne(int index);
        /// <summary>
        /// MergeResult and GoodsDelete both take one ulong uid but are distinct delegate types.
        /// </summary>
        public delegate void MergeResult(ulong uid);
        public delegate void MergeFail();
        public delegate void Command(string param);
        /// <summary>
        /// ProcessChanged and ProgressChanged further down both take one float percent and are
        /// separate types.
        /// </summary>
        public delegate void ProcessChanged(float percent);
        /// <summary>
        /// Two ints in id, score order.
        /// </summary>
        public delegate void HightestScoreChanged(int id, int score);

        /// <summary>
        /// The three presence delegates carry only a ulong friendID. AddFriend and DelFriend add a
        /// TFriendType.
        /// </summary>
        public delegate void OnFriendOnline(ulong friendID);
        public delegate void OnFriendOffline(ulong friendID);
        public delegate void OnFriendInfoChanged(ulong friendID);
        public delegate void AddFriend(ulong friendID, TFriendType type);
        public delegate void DelFriend(ulong friendID, TFriendType type);

        /// <summary>
        /// Vector2 is a Unity struct and is copied into each call, so a subscriber changing its
        /// parameter does not affect the caller or other subscribers.
        /// </summary>
        public delegate void OnSlashSucc(Vector2 fingerDir);
        /// <summary>
        /// Two Vector2 values, start then end. Swapping them compiles but reverses the direction.
        /// </summary>
        public delegate void OnSlashSuccExpert(Vector2 startPos, Vector2 endPos);
        public delegate void InfoChanged();
        public delegate void ModelChanged(int modelID);
        public delegate void GetNewModel(int modelID);
        /// <summary>
        /// Passes a SocketClient.Status value. CancelDisconnectedState on the next line takes
        /// nothing.
        /// </summary>
        public delegate void NetConditionChanged(SocketClient.Status condition);
        public delegate void CancelDisconnectedState();
        public delegate void MemoryWarning();
        public delegate void AppBecomeActiveFromBackground();
        public delegate void PlaySound(string sound);
        /// <summary>
        /// A ulong code plus a List&lt;Vector2&gt;. The list is shared by reference among
        /// subscribers, though each Vector2 read from it is a copy.
        /// </summary>
        public delegate void PlayerMoveToWayPointInfo(ulong code, List<Vector2> ptlist);
        public delegate void WindowChanged(int type);
        /// <summary>
        /// DeadResponse takes the Player, named pl here.
        /// </summary>
        public delegate void DeadResponse(PelnoTra.Player pl);
        public delegate void RecvSettingInfo();
        /// <summary>
        /// Same GameSettingData.GameSettingType parameter as its dummy above.
        /// </summary>
        public delegate void RecvSettingInfoEX(GameSettingData.GameSettingType type);
        public delegate void ProgressChanged(float percent);

        /// <summary>
        /// Guild delegates either pass a full GS2U_ message, carry a single value (a string notice,
        /// or an int index with a LookInfoItem), or take nothing at all.
        /// </summary>
        public delegate void OnGuildDetailInfo(GS2U_OpenGuildForm info);
        public delegate void OnGuildMemberInfo(GS2U_RequestLookMemberList info);
        public delegate void OnModifyNotice(string content);
        public delegate void UpdateApplyCount();
        public delegate void OnQuitGuild();
        public delegate void UpdateAttribute();
        public delegate void OnShopList();
        /// <summary>
        /// The int index comes first, then the LookInfoItem for that entry.
        /// </summary>
        public delegate void OnShopListOne(int index, LookInfoItem info);
        public delegate void OnDonateCount(GS2U_ReturnDonateTimes info);

        /// <summary>
        /// Several pet delegates (OnUpdateOne, ChangePet, UpdateBattlePetProp, PetReborn,
        /// NoticeUpProps, NoticeSaveUpProps) share the single MAPNode signature but remain distinct
        /// types.
        /// </summary>
        public delegate void OnUpdateOne(MAPNode info);
        public delegate void ChangePet(MAPNode to);
        /// <summary>
        /// petID and skillID are UInt16 (0–65535), followed by the bool isAdd.
        /// </summary>
        public delegate void OnUpdateSkill(UInt16 petID, UInt16 skillID, bool isAdd);
        public delegate void RecvPetSkillCast(GS2U_PetSkillCastResult data);
        public delegate void RecvPetSkillReplace(PetSkillReplace data);
        public delegate void UpdateBattlePetProp(MAPNode info);
        /// <summary>
        /// Two ints, petid then force. Order is not checked by the compiler.
        /// </summary>
        public delegate void OnForceChanged(int petid, int force);
        public delegate void PetStrAck(int index);
        public delegate void PetStateChanged(int id);
        public delegate void PetReborn(MAPNode info);
        public delegate void SynCatalog(List<CatalogInfo> ary);
        /// <summary>
        /// byte level, so 0–255.
        /// </summary>
        public delegate void SynRewardLevel(byte level);
        /// <summary>
        /// A List&lt;ushort&gt;, shared by reference across subscribers.
        /// </summary>
        public delegate void SynStandSort(List<ushort> ary);
        public delegate void SynPower(int power);
        public delegate void NoticeBuyPower(GS2U_BuyPowerInfo info);
        public delegate void NoticeUpProps(MAPNode info);
        public delegate void NoticeSaveUpProps(MAPNode info);
        public delegate void NoticeSackNum(int num);
        /// <summary>
        /// NoticeBattleReport and NoticeCityList each pass a List; NoticeCityOne passes a single
        /// CityInfo.
        /// </summary>
        public delegate void NoticeBattleReport(List<PvpBattleReportInfo> ary);
        public delegate void NoticeCityList(List<CityInfo> ary);
        public delegate void NoticeCityOne(CityInfo info);
        public delegate void NoticePosition();
        /// <summary>
        /// Takes nothing, like NoticePosition above.
        /// </summary>
        public delegate void PetSpirite();

        /// <summary>
        /// Takes a byte type. OnRecvRankProp takes a UInt64 playerID.
        /// </summary>
        public delegate void OnRecvRankInfo(byte type);
        public delegate void OnRecvRankProp(UInt64 playerID);
        /// <summary>
        /// An int counterHashCode paired with a ulong time.
        /// </summary>
        public delegate void TimeInterval(int counterHashCode, ulong time);
        public delegate void UpdateFashion(Fashion.FashionData data);
        public delegate void ChangeFashion(PelnoTra.Character owner, RolebaseAttribute type, int value);
        /// <summary>
        /// The same owner, RolebaseAttribute and int value as ChangeFashion, plus a trailing ushort
        /// reason (0–65535).
        /// </summary>
        public delegate void DiamondChanged(PelnoTra.Character owner, RolebaseAttribute type, int value, ushort reason);
        public delegate void LPersistentData_Cleared();
        /// <summary>
        /// TeamMemberChanged adds a ulong id after the TeamInfo. TeamMemberPosChanged has only the
        /// TeamInfo.
        /// </summary>
        public delegate void TeamMemberChanged(TeamManager.TeamInfo data, ulong id);
        public delegate void TeamMemberPosChanged(TeamManager.TeamInfo data);
        /// <summary>
        /// A single int time.
        /// </summary>
        public delegate void PrepareEnterCopy(int time);
        public delegate void SampleTeamApplySuccess();
        public delegate void OnRecvQuestion();
        public delegate void OnRecvLastResult();
        /// <summary>
        /// The two answer delegates each take their own GS2U_ message type.
        /// </summary>
        public delegate void OnRecvAnswerResult(GS2U_PlayerAnswerResult msg);
        public delegate void OnRecvAnswerInfo(GS2U_PlayerAnswerInfo msg);

        /// <summary>
        /// PetBattleSequence and PetBeAttack pass lists of round data. BeAttackPets passes a
        /// List&lt;UInt64&gt; of codes.
        /// </summary>
        public delegate void PetBattleSequence(List<RoundBattleSequence> petDataList);
        public delegate void BeAttackPets(List<UInt64> beAttackCodeList);
        public delegate void PetMove(UInt64 ownerCode);
        /// <summary>
        /// A UInt64 ownerCode then an Int32 skillId, whereas PetMove takes only the code.
        /// </summary>
        public delegate void PetUseSkill(UInt64 ownerCode, Int32 skillId);
        /// <summary>
        /// A single Int32 nowTurn.
        /// </summary>
        public delegate void PetBattleTurn(Int32 nowTurn);
        public delegate void PetBeAttack(List<RoundBattleResultHp> petResultList);
        public delegate void PetBattleOver();
        public delegate void PetBattleSceneQuit();
        public delegate void OnRecvActivity(int type);
        /// <summary>
        /// Two ints, type then id. OnActStateChanged on the next line pairs an int type with a
        /// bool.
        /// </summary>
        public delegate void OnRecvGetRewardAck(int type, int id);
        public delegate void OnActStateChanged(int type, bool isOpen);
        /// <summary>
        /// preType and nowType are both int, so swapped arguments compile unnoticed.
        /// </summary>
        public delegate void InputPriorityChange(int preType, int nowType);
        /// <summary>
        /// The two heartbeat delegates take no parameters and differ only by type.
        /// </summary>
        public delegate void HeartBeatSent();
        public delegate void HeartBeatReceived();
        /// <summary>
        /// A List&lt;MallInfo&gt;, which every subscriber in one invocation receives as the same
        /// list object.
        /// </summary>
        public delegate void OnGetMallData(List<MallInfo> infos);
        #endregion
    }
}
