/*
 * Groups eight mission signals, each a dummy-seeded delegate with a slot_ event for subscribing
 * and an emit_ getter for raising it. One signal also accepts Lua callbacks:
 * AddEvent_AddNewAcceptTask wraps a LuaFunctor in a C# delegate, subscribes it and returns a
 * closure token, and RemoveEvent_AddNewAcceptTask takes that token back to unsubscribe the same
 * delegate and dispose the functor. The token is the only reference the caller gets to the wrapper
 * delegate, so it is the only way to undo that subscription.
 */
using System;

using UniLuax;

namespace Game
{
	public class mission_SigGroup{
		
		//r033 从我的任务中接受任务
		private SigDef.AddNewAcceptTask _onAddNewAcceptTask = new SigDef.AddNewAcceptTask(SigDef.dummy_handle_AddNewAcceptTask);
		public event SigDef.AddNewAcceptTask slot_AddNewAcceptTask { 
			add { 
				if(_onAddNewAcceptTask != null)
				_onAddNewAcceptTask += value; 
			} 
			remove { 
				_onAddNewAcceptTask -= value;
				if( _onAddNewAcceptTask == null )
				_onAddNewAcceptTask = new SigDef.AddNewAcceptTask( SigDef.dummy_handle_AddNewAcceptTask );
			} 
		}
		public SigDef.AddNewAcceptTask emit_AddNewAcceptTask{ get { return _onAddNewAcceptTask; } }
		/// <summary>
		/// Returned as object so the caller treats it as an opaque token; pass it to
		/// RemoveEvent_AddNewAcceptTask to undo the subscription.
		/// </summary>
		public object AddEvent_AddNewAcceptTask( LuaFunctor function )
		{
			// The lambda forwards the task id unchanged to the Lua function; a new lambda instance
			// is made on each call, so registering one function twice gives two separate
			// subscribers and two tokens.
			SigDef.AddNewAcceptTask tmp = ( System.Int32  missId ) => 
			{
				function.Invoke< System.Int32  >( missId );
			};
			// The closure keeps the exact delegate instance because a freshly built lambda would
			// not compare equal to it and could not be removed.
			AddNewAcceptTask_LuaClosure closure = new AddNewAcceptTask_LuaClosure();
			closure.luaFunc = function;
			closure.csFunc = tmp;
			// Goes through the event accessor, so the wrapper is appended to the dummy-seeded
			// invocation list like any C# handler.
			slot_AddNewAcceptTask += tmp;
			
			return closure;
		}
		public bool RemoveEvent_AddNewAcceptTask( object function )
		{
			// Any other object, including null, fails the cast and yields false without touching
			// the event or any functor.
			AddNewAcceptTask_LuaClosure obj = function as AddNewAcceptTask_LuaClosure;
			if( obj != null )
			{
				// Unsubscribing before disposing means the functor is no longer reachable from an
				// emit when it is released.
				slot_AddNewAcceptTask -= obj.csFunc;
				obj.luaFunc.Dispose();
				return true;
			}
			return false;
		}
				
		//r034 从我的任务中添加新的完成任务
		private SigDef.AddNewCompleteTask _onAddNewCompleteTask = new SigDef.AddNewCompleteTask(SigDef.dummy_handle_AddNewCompleteTask);
		public event SigDef.AddNewCompleteTask slot_AddNewCompleteTask { 
			add { 
				if(_onAddNewCompleteTask != null)
				_onAddNewCompleteTask += value; 
			} 
			remove { 
				_onAddNewCompleteTask -= value;
				if( _onAddNewCompleteTask == null )
				_onAddNewCompleteTask = new SigDef.AddNewCompleteTask( SigDef.dummy_handle_AddNewCompleteTask );
			} 
		}
		public SigDef.AddNewCompleteTask emit_AddNewCompleteTask{ get { return _onAddNewCompleteTask; } }
				
		//r035 从我的任务中更新接受的任务阶段
		private SigDef.UpdateAcceptTask _onUpdateAcceptTask = new SigDef.UpdateAcceptTask(SigDef.dummy_handle_UpdateAcceptTask);
		public event SigDef.UpdateAcceptTask slot_UpdateAcceptTask { 
			add { 
				if(_onUpdateAcceptTask != null)
				_onUpdateAcceptTask += value; 
			} 
			remove { 
				_onUpdateAcceptTask -= value;
				if( _onUpdateAcceptTask == null )
				_onUpdateAcceptTask = new SigDef.UpdateAcceptTask( SigDef.dummy_handle_UpdateAcceptTask );
			} 
		}
		public SigDef.UpdateAcceptTask emit_UpdateAcceptTask{ get { return _onUpdateAcceptTask; } }
		//r097i0 请求进入副本
		private SigDef.EnterPlanesInstance _onEnterPlanesInstance = new SigDef.EnterPlanesInstance(SigDef.dummy_handle_EnterPlanesInstance);
		public event SigDef.EnterPlanesInstance slot_EnterPlanesInstance { 
			add { 
				if(_onEnterPlanesInstance != null)
				_onEnterPlanesInstance += value; 
			} 
			remove { 
				_onEnterPlanesInstance -= value;
				if( _onEnterPlanesInstance == null )
				_onEnterPlanesInstance = new SigDef.EnterPlanesInstance( SigDef.dummy_handle_EnterPlanesInstance );
			} 
		}
		public SigDef.EnterPlanesInstance emit_EnterPlanesInstance{ get { return _onEnterPlanesInstance; } }
		//r071c 任务同步
		private SigDef.SyncTaskWithServer _onSyncTaskWithServer = new SigDef.SyncTaskWithServer(SigDef.dummy_handle_SyncTaskWithServer);
		public event SigDef.SyncTaskWithServer slot_SyncTaskWithServer { 
			add { 
				if(_onSyncTaskWithServer != null)
				_onSyncTaskWithServer += value; 
			} 
			remove { 
				_onSyncTaskWithServer -= value;
				if( _onSyncTaskWithServer == null )
				_onSyncTaskWithServer = new SigDef.SyncTaskWithServer( SigDef.dummy_handle_SyncTaskWithServer );
			} 
		}
		public SigDef.SyncTaskWithServer emit_SyncTaskWithServer{ get { return _onSyncTaskWithServer; } }
		//r032 任务已经完成
		private SigDef.MissionCompleted _onMissionCompleted = new SigDef.MissionCompleted(SigDef.dummy_handle_MissionCompleted);
		public event SigDef.MissionCompleted slot_MissionCompleted { 
			add { 
				if(_onMissionCompleted != null)
				_onMissionCompleted += value; 
			} 
			remove { 
				_onMissionCompleted -= value;
				if( _onMissionCompleted == null )
				_onMissionCompleted = new SigDef.MissionCompleted( SigDef.dummy_handle_MissionCompleted );
			} 
		}
		public SigDef.MissionCompleted emit_MissionCompleted{ get { return _onMissionCompleted; } }
		//r130 新任务被接受
		private SigDef.NewTaskAccepted _onNewTaskAccepted = new SigDef.NewTaskAccepted(SigDef.dummy_handle_NewTaskAccepted);
		public event SigDef.NewTaskAccepted slot_NewTaskAccepted { 
			add { 
				if(_onNewTaskAccepted != null)
				_onNewTaskAccepted += value; 
			} 
			remove { 
				_onNewTaskAccepted -= value;
				if( _onNewTaskAccepted == null )
				_onNewTaskAccepted = new SigDef.NewTaskAccepted( SigDef.dummy_handle_NewTaskAccepted );
			} 
		}
		public SigDef.NewTaskAccepted emit_NewTaskAccepted{ get { return _onNewTaskAccepted; } }
		//r204 清除角标
		private SigDef.ClearCornerMark _onClearCornerMark = new SigDef.ClearCornerMark(SigDef.dummy_handle_ClearCornerMark);
		public event SigDef.ClearCornerMark slot_ClearCornerMark { 
			add { 
				if(_onClearCornerMark != null)
				_onClearCornerMark += value; 
			} 
			remove { 
				_onClearCornerMark -= value;
				if( _onClearCornerMark == null )
				_onClearCornerMark = new SigDef.ClearCornerMark( SigDef.dummy_handle_ClearCornerMark );
			} 
		}
		public SigDef.ClearCornerMark emit_ClearCornerMark{ get { return _onClearCornerMark; } }
		/// <summary>
		/// Reseeding drops the Lua wrapper delegates too, but their LuaFunctors are disposed only
		/// through RemoveEvent_AddNewAcceptTask; a token kept after Clear can still be passed
		/// there, where the removal finds nothing and the functor is disposed.
		/// </summary>
		public void Clear()
		{
			_onAddNewAcceptTask = new SigDef.AddNewAcceptTask( SigDef.dummy_handle_AddNewAcceptTask );
			_onAddNewCompleteTask = new SigDef.AddNewCompleteTask( SigDef.dummy_handle_AddNewCompleteTask );
			_onUpdateAcceptTask = new SigDef.UpdateAcceptTask( SigDef.dummy_handle_UpdateAcceptTask );
			_onEnterPlanesInstance = new SigDef.EnterPlanesInstance( SigDef.dummy_handle_EnterPlanesInstance );
			_onSyncTaskWithServer = new SigDef.SyncTaskWithServer( SigDef.dummy_handle_SyncTaskWithServer );
			_onMissionCompleted = new SigDef.MissionCompleted( SigDef.dummy_handle_MissionCompleted );
			_onNewTaskAccepted = new SigDef.NewTaskAccepted( SigDef.dummy_handle_NewTaskAccepted );
			_onClearCornerMark = new SigDef.ClearCornerMark( SigDef.dummy_handle_ClearCornerMark );
		}
		
		
		
		/// <summary>
		/// Pairs the Lua function with the C# delegate that wraps it; the fields are internal, so
		/// outside the assembly the returned token can only be handed back, not read.
		/// </summary>
		internal class AddNewAcceptTask_LuaClosure
		{
			internal SigDef.AddNewAcceptTask csFunc;
			internal LuaFunctor luaFunc;
		}

	}

}
