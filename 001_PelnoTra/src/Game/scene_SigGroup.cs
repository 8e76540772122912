/*
 * Holds one multicast delegate per scene-level signal, each started with the matching SigDef dummy
 * handler so that no field begins as null. Listeners attach and detach through the slot_ events.
 * Publishers read the current delegate through the matching emit_ property and invoke it without a
 * null check. Removing handlers through a slot_ event puts a dummy back whenever the list would
 * become empty. Clear drops every listener at once by swapping each field for a fresh dummy
 * delegate, so anything subscribed before Clear must subscribe again to be called.
 */
namespace Game
{
	/// <summary>
	/// Every signal here uses the same three parts: a private delegate field, a slot_ event with
	/// custom accessors, and a read-only emit_ property. Adding a signal means adding all three and
	/// one more line in Clear.
	/// </summary>
	public class scene_SigGroup
	{
		//进入场景
		private SigDef.RequestEnterWorld _onRequestEnterWorld = new SigDef.RequestEnterWorld(SigDef.dummy_handle_RequestEnterWorld);
		/// <summary>
		/// The custom accessors keep the dummy in the invocation list. Because the dummy was
		/// combined first, an invocation calls it before the subscribers, which then run in the
		/// order they were added. If a remove leaves the list null, for example when the dummy was
		/// the only entry and is itself removed, a new dummy is assigned so the emit_ property
		/// never hands out null.
		/// </summary>
		public event SigDef.RequestEnterWorld slot_RequestEnterWorld{add { _onRequestEnterWorld+=value; } remove { _onRequestEnterWorld-=value;if(_onRequestEnterWorld==null){_onRequestEnterWorld=new SigDef.RequestEnterWorld(SigDef.dummy_handle_RequestEnterWorld);} }}

		//场景开始
		private SigDef.EnterScene _onEnterScene = new SigDef.EnterScene(SigDef.dummy_handle_EnterScene);
		/// <summary>
		/// Same pattern as slot_RequestEnterWorld. Removing a handler that was never added leaves
		/// the list as it was, as delegate subtraction does.
		/// </summary>
		public event SigDef.EnterScene slot_EnterScene{add { _onEnterScene+=value; } remove { _onEnterScene-=value;if(_onEnterScene==null){_onEnterScene=new SigDef.EnterScene(SigDef.dummy_handle_EnterScene);} }}

		//场景结束
		private SigDef.ExitScene _onExitScene = new SigDef.ExitScene(SigDef.dummy_handle_ExitScene);
		/// <summary>
		/// Subscribing the same handler twice puts it in the list twice, so it runs twice per emit;
		/// one remove takes out only the last copy added.
		/// </summary>
		public event SigDef.ExitScene slot_ExitScene{add { _onExitScene+=value; } remove { _onExitScene-=value;if(_onExitScene==null){_onExitScene=new SigDef.ExitScene(SigDef.dummy_handle_ExitScene);} }}

		
		//退出游戏
		private SigDef.ExitGame _onExitGame = new SigDef.ExitGame(SigDef.dummy_handle_ExitGame);
		/// <summary>
		/// Handlers run on the thread that invokes emit_ExitGame; the accessors take no lock.
		/// </summary>
		public event SigDef.ExitGame slot_ExitGame{add { _onExitGame+=value; } remove { _onExitGame-=value;if(_onExitGame==null){_onExitGame=new SigDef.ExitGame(SigDef.dummy_handle_ExitGame);} }}
		

		/// <summary>
		/// This signal has no descriptive comment, but its field and event follow the same rules as
		/// the others, started with dummy_handle_RequestChangeMap.
		/// </summary>
		private SigDef.RequestChangeMap _onRequestChangeMap = new SigDef.RequestChangeMap(SigDef.dummy_handle_RequestChangeMap);
		/// <summary>
		/// A remove that empties the list restores dummy_handle_RequestChangeMap, so
		/// emit_RequestChangeMap stays non-null.
		/// </summary>
		public event SigDef.RequestChangeMap slot_RequestChangeMap{add { _onRequestChangeMap+=value; } remove { _onRequestChangeMap-=value;if(_onRequestChangeMap==null){_onRequestChangeMap=new SigDef.RequestChangeMap(SigDef.dummy_handle_RequestChangeMap);} }}

		//单格子道具信息
		private SigDef.UpdateItem _onUpdateItem = new SigDef.UpdateItem(SigDef.dummy_handle_UpdateItem);
		/// <summary>
		/// If one subscriber throws, later subscribers in the list are not called for that
		/// invocation, since a multicast delegate stops at the first exception.
		/// </summary>
		public event SigDef.UpdateItem slot_UpdateItem{add { _onUpdateItem+=value; } remove { _onUpdateItem-=value;if(_onUpdateItem==null){_onUpdateItem=new SigDef.UpdateItem(SigDef.dummy_handle_UpdateItem);} }}

		//刷新地图道具
		private SigDef.UpdateAllItems _onUpdateAllItems = new SigDef.UpdateAllItems(SigDef.dummy_handle_UpdateAllItems);
		public event SigDef.UpdateAllItems slot_UpdateAllItems{add { _onUpdateAllItems+=value; } remove { _onUpdateAllItems-=value;if(_onUpdateAllItems==null){_onUpdateAllItems=new SigDef.UpdateAllItems(SigDef.dummy_handle_UpdateAllItems);} }}

		//怪物生成
		private SigDef.AddItem _onAddItem = new SigDef.AddItem(SigDef.dummy_handle_AddItem);
		public event SigDef.AddItem slot_AddItem{add { _onAddItem+=value; } remove { _onAddItem-=value;if(_onAddItem==null){_onAddItem=new SigDef.AddItem(SigDef.dummy_handle_AddItem);} }}

		//怪物消失
		private SigDef.RemoveItem _onRemoveItem = new SigDef.RemoveItem(SigDef.dummy_handle_RemoveItem);
		/// <summary>
		/// Same non-null rule: after the last removal the field again holds only the dummy handler.
		/// </summary>
		public event SigDef.RemoveItem slot_RemoveItem{add { _onRemoveItem+=value; } remove { _onRemoveItem-=value;if(_onRemoveItem==null){_onRemoveItem=new SigDef.RemoveItem(SigDef.dummy_handle_RemoveItem);} }}
		
        //我的角色死了
        private SigDef.RoleDead _onRoleDead = new SigDef.RoleDead(SigDef.dummy_handle_RoleDead);
        /// <summary>
        /// Written in a different indentation style, but it behaves exactly like the events above
        /// it.
        /// </summary>
        public event SigDef.RoleDead slot_RoleDead { add { _onRoleDead += value; } remove { _onRoleDead -= value; if (_onRoleDead == null) { _onRoleDead = new SigDef.RoleDead(SigDef.dummy_handle_RoleDead); } } }

        //物件消失
        private SigDef.Disapear _onDisapear = new SigDef.Disapear(SigDef.dummy_handle_Disapear);
        public event SigDef.Disapear slot_Disapear { add { _onDisapear += value; } remove { _onDisapear -= value; if (_onDisapear == null) { _onDisapear = new SigDef.Disapear(SigDef.dummy_handle_Disapear); } } }

        //退出到登录界面
        private SigDef.QuitToLogin _onQuitToLogin = new SigDef.QuitToLogin(SigDef.dummy_handle_QuitToLogin);
        public event SigDef.QuitToLogin slot_QuitToLogin { add { _onQuitToLogin += value; } remove { _onQuitToLogin -= value; if (_onQuitToLogin == null) { _onQuitToLogin = new SigDef.QuitToLogin(SigDef.dummy_handle_QuitToLogin); } } }

        //退出到选择角色界面
        private SigDef.LeaveWorldState _onLeaveWorldState = new SigDef.LeaveWorldState(SigDef.dummy_handle_LeaveWorldState);
        /// <summary>
        /// A subscriber can remove itself while the signal is running; the running invocation still
        /// finishes over the list it started with.
        /// </summary>
        public event SigDef.LeaveWorldState slot_LeaveWorldState { add { _onLeaveWorldState += value; } remove { _onLeaveWorldState -= value; if (_onLeaveWorldState == null) { _onLeaveWorldState = new SigDef.LeaveWorldState(SigDef.dummy_handle_LeaveWorldState); } } }

        //设置挂机模型变化
        private SigDef.HangUpModelChange _onHangUpModelChange = new SigDef.HangUpModelChange(SigDef.dummy_handle_HangUpModelChange);
        public event SigDef.HangUpModelChange slot_HangUpModelChange { add { _onHangUpModelChange += value; } remove { _onHangUpModelChange -= value; if (_onHangUpModelChange == null) { _onHangUpModelChange = new SigDef.HangUpModelChange(SigDef.dummy_handle_HangUpModelChange); } } }

        //切换地图
        private SigDef.ChangeMap _onChangeMap = new SigDef.ChangeMap(SigDef.dummy_handle_ChangeMap);
        /// <summary>
        /// The event only manages who is listening; when and with what arguments ChangeMap fires is
        /// up to whoever invokes emit_ChangeMap.
        /// </summary>
        public event SigDef.ChangeMap slot_ChangeMap { add { _onChangeMap += value; } remove { _onChangeMap -= value; if (_onChangeMap == null) { _onChangeMap = new SigDef.ChangeMap(SigDef.dummy_handle_ChangeMap); } } }

        //地图信息
        private SigDef.CopyMapResult _onCopyMapResult = new SigDef.CopyMapResult(SigDef.dummy_handle_CopyMapResult);
        public event SigDef.CopyMapResult slot_CopyMapResult { add { _onCopyMapResult += value; } remove { _onCopyMapResult -= value; if (_onCopyMapResult == null) { _onCopyMapResult = new SigDef.CopyMapResult(SigDef.dummy_handle_CopyMapResult); } } }

        //打开加载面板
        private SigDef.OpenLoadingPanel _onOpenLoadingPanel = new SigDef.OpenLoadingPanel(SigDef.dummy_handle_OpenLoadingPanel);
        public event SigDef.OpenLoadingPanel slot_OpenLoadingPanel { add { _onOpenLoadingPanel += value; } remove { _onOpenLoadingPanel -= value; if (_onOpenLoadingPanel == null) { _onOpenLoadingPanel = new SigDef.OpenLoadingPanel(SigDef.dummy_handle_OpenLoadingPanel); } } }

        //关闭面板
        private SigDef.ClosePanel _onClosePanel = new SigDef.ClosePanel(SigDef.dummy_handle_ClosePanel);
        /// <summary>
        /// Last of the signals; a new one added below must also be reset in Clear.
        /// </summary>
        public event SigDef.ClosePanel slot_ClosePanel { add { _onClosePanel += value; } remove { _onClosePanel -= value; if (_onClosePanel == null) { _onClosePanel = new SigDef.ClosePanel(SigDef.dummy_handle_ClosePanel); } } }



        //进入场景
        public SigDef.RequestEnterWorld emit_RequestEnterWorld { get { return _onRequestEnterWorld; } }
        //场景开始
        public SigDef.EnterScene emit_EnterScene { get { return _onEnterScene; } }
        //场景结束
        public SigDef.ExitScene emit_ExitScene { get { return _onExitScene; } }

        
        //退出游戏
        public SigDef.ExitGame emit_ExitGame { get { return _onExitGame; } }
        

		/// <summary>
		/// Delegates are immutable, so the value returned is a snapshot. A handler added after this
		/// getter runs is not called through a delegate fetched earlier, and a handler removed
		/// later still is.
		/// </summary>
		public SigDef.RequestChangeMap emit_RequestChangeMap{ get {return _onRequestChangeMap;} }
        //单格子道具信息
        public SigDef.UpdateItem emit_UpdateItem { get { return _onUpdateItem; } }
        //刷新地图道具
        public SigDef.UpdateAllItems emit_UpdateAllItems { get { return _onUpdateAllItems; } }
        //怪物生成
        public SigDef.AddItem emit_AddItem { get { return _onAddItem; } }
        //怪物消失
        public SigDef.RemoveItem emit_RemoveItem { get { return _onRemoveItem; } }

        //我的角色死了
        public SigDef.RoleDead emit_RoleDead { get { return _onRoleDead; } }

        //物件消失
        public SigDef.Disapear emit_Disapear { get { return _onDisapear; } }

        //退出到登录界面
        public SigDef.QuitToLogin emit_QuitToLogin { get { return _onQuitToLogin; } }

        //退出到选择角色界面
        public SigDef.LeaveWorldState emit_LeaveWorldState { get { return _onLeaveWorldState; } }

        //设置挂机模型变化
        public SigDef.HangUpModelChange emit_HangUpModelChange { get { return _onHangUpModelChange; } }

        //切换地图
        public SigDef.ChangeMap emit_ChangeMap { get { return _onChangeMap; } }

        //地图信息
        public SigDef.CopyMapResult emit_CopyMapResult { get { return _onCopyMapResult; } }

        //打开加载面板
        public SigDef.OpenLoadingPanel emit_OpenLoadingPanel { get { return _onOpenLoadingPanel; } }

        //关闭面板
        public SigDef.ClosePanel emit_ClosePanel { get { return _onClosePanel; } }



        #region Clear
        /// <summary>
        /// Assigning new dummy delegates, instead of subtracting handlers one at a time, removes
        /// every subscriber in one step. A delegate fetched from an emit_ property before Clear
        /// still reaches the old subscribers.
        /// </summary>
        public void Clear()
		{
			// Each field gets a new delegate of its own type, which restores the same non-null
			// state the field initializers set up.
			_onRequestEnterWorld = new SigDef.RequestEnterWorld(SigDef.dummy_handle_RequestEnterWorld);
			_onEnterScene = new SigDef.EnterScene(SigDef.dummy_handle_EnterScene);
			_onExitScene = new SigDef.ExitScene(SigDef.dummy_handle_ExitScene);
			_onExitGame = new SigDef.ExitGame(SigDef.dummy_handle_ExitGame);
			_onRequestChangeMap = new SigDef.RequestChangeMap(SigDef.dummy_handle_RequestChangeMap);
			_onUpdateItem = new SigDef.UpdateItem(SigDef.dummy_handle_UpdateItem);
			_onUpdateAllItems = new SigDef.UpdateAllItems(SigDef.dummy_handle_UpdateAllItems);
			_onAddItem = new SigDef.AddItem(SigDef.dummy_handle_AddItem);
			_onRemoveItem = new SigDef.RemoveItem(SigDef.dummy_handle_RemoveItem);
            // The fields from here down are reset in the same order they are declared, which makes
            // a missing entry easier to spot.
            _onRoleDead = new SigDef.RoleDead(SigDef.dummy_handle_RoleDead);
            _onDisapear = new SigDef.Disapear(SigDef.dummy_handle_Disapear);
            _onQuitToLogin = new SigDef.QuitToLogin(SigDef.dummy_handle_QuitToLogin);
            _onLeaveWorldState = new SigDef.LeaveWorldState(SigDef.dummy_handle_LeaveWorldState);
            _onHangUpModelChange = new SigDef.HangUpModelChange(SigDef.dummy_handle_HangUpModelChange);
            _onChangeMap = new SigDef.ChangeMap(SigDef.dummy_handle_ChangeMap);
            _onCopyMapResult = new SigDef.CopyMapResult(SigDef.dummy_handle_CopyMapResult);
            _onOpenLoadingPanel = new SigDef.OpenLoadingPanel(SigDef.dummy_handle_OpenLoadingPanel);
            // Clear has to name every field. A signal left out of this list keeps its listeners
            // after Clear.
            _onClosePanel = new SigDef.ClosePanel(SigDef.dummy_handle_ClosePanel);
        }
		#endregion
	}
}
