/*
 * Queues animation callbacks for one character and dispatches them later in a batch.
 * Animation-event entry points such as OnHit or OnCommand take an AnimEvent from AnimEventPool,
 * tag it with an id and payload, and append it to m_eventQueue, but only while target is set.
 * HandleEventQueue walks the queue, calls the matching slot delegate first and then the
 * IAnimEventInterface target, and returns each event to the pool. Lua code can subscribe to the
 * slots through paired AddEventHandler and RemoveEventHandler methods, which pass a wrapper object
 * back and forth as the removal token.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace PelroTo
{
	/// <summary>
	/// 动画事件调度器，每个角色对象身上都会有。由客户端开发者定制，场景系统只提供相关机制
	/// 
	/// 调度器先把事件放进Queue，在HandleEventQueue()时统一分发
	/// 为何不可以是这样的，在OnAnimEvent_XXX()的时候立刻分发？
	/// 1.unity在旧版本文档上说，不要在AnimationEvent中反馈相关动画状态。
	/// 因为我们曾经遇到过测试机内存溢出后马上崩溃。
	/// 所以我们安全起见，攻击事件不马上执行。
	/// </summary>
	public class AnimEventDispatcher : MonoBehaviour
	{
		#region Members
		/// <summary>
		/// Pending events in arrival order. Each entry belongs to AnimEventPool and goes back
		/// through AnimEventPool.Destroy, which both HandleEventQueue and OnSpawned do before
		/// clearing the list.
		/// </summary>
		private List<AnimEvent>		m_eventQueue		= new List<AnimEvent>();
		#endregion

		#region SigSlots
		/// <summary>
		/// Each signal pairs a delegate type with a multicast slot field. A slot is null while
		/// nothing is subscribed, which is why every dispatch checks it before calling.
		/// </summary>
		public delegate void OnAnimEvent_ActionBegin();
		public OnAnimEvent_ActionBegin slot_OnAnimEvent_ActionBegin;
		
		public delegate void OnAnimEvent_ActionEnd();
		public OnAnimEvent_ActionEnd slot_OnAnimEvent_ActionEnd;
		
		public delegate void OnAnimEvent_Missile(int index);
		public OnAnimEvent_Missile slot_OnAnimEvent_Missile;

		public delegate void OnAnimEvent_Hit(int index);
		public OnAnimEvent_Hit slot_OnAnimEvent_Hit;
		
		public delegate void OnAnimEvent_BladeBegin();
		public OnAnimEvent_BladeBegin slot_OnAnimEvent_BladeBegin;
		
		public delegate void OnAnimEvent_BladeEnd();
		public OnAnimEvent_BladeEnd slot_OnAnimEvent_BladeEnd;
		
		public delegate void OnAnimEvent_PlaySFX(string name);
		public OnAnimEvent_PlaySFX slot_OnAnimEvent_PlaySFX;
		
		public delegate void OnAnimEvent_FootStep();
		public OnAnimEvent_FootStep slot_OnAnimEvent_FootStep;
		
		public delegate void OnAnimEvent_Command(string cmd);
		public OnAnimEvent_Command slot_OnAnimEvent_Command;
		#endregion

		#region MonoBehaviour
		void OnDestroy()
		{
			OnDespawned();
		}

		/// <summary>
		/// Prepares the dispatcher for reuse: it drops the target, returns any events still queued
		/// to the pool, and then empties the queue.
		/// </summary>
		void OnSpawned()
		{
			target = null;
			
			for (int i = 0; i < m_eventQueue.Count; ++i)
			{
				AnimEventPool.Destroy(m_eventQueue[i]);
			}
			m_eventQueue.Clear();
			// important
			if (m_eventQueue.Capacity > (2 * 5))
			{
				m_eventQueue.Capacity = (2 * 5);
			}
		}
		
		/// <summary>
		/// With target null, the On* methods stop queuing and HandleEventQueue returns at once
		/// until a new target is assigned.
		/// </summary>
		void OnDespawned()
		{
			target = null;
			
			ClearAllSigSlots();
		}
		#endregion

		#region Interface
		/// <summary>
		/// Gates both queuing and dispatch. While it is null, On* calls drop their events and
		/// HandleEventQueue leaves the queue untouched.
		/// </summary>
		public IAnimEventInterface target { get; set; }

		/// <summary>
		/// Formats a Unity AnimationEvent for logging and adds the int, string and float parameters
		/// only when they differ from their defaults. For example, time 1, function OnHit and
		/// intParameter 2 give { time = 1, func = "OnHit", arg_i = 2 }.
		/// </summary>
		public static string ToString(AnimationEvent ae)
		{
			System.Text.StringBuilder builder = Common.StringUtils.newStringBuilder;
			
			builder.Append("{ ");
			
			builder.Append(string.Format("time = {0}, func = \"{1}\"", ae.time, ae.functionName));
			
			if (ae.intParameter != 0)
				builder.Append(string.Format(", arg_i = {0}", ae.intParameter));

			if (!string.IsNullOrEmpty(ae.stringParameter))
				builder.Append(string.Format(", arg_s = \"{0}\"", ae.stringParameter));

			if (ae.floatParameter != 0.0f)
				builder.Append(string.Format(", arg_f = {0}", ae.floatParameter));
			
			builder.Append(" }");
			
			return builder.ToString();
		}

		/// <summary>
		/// Also drops every subscription made through the AddEventHandler methods, since those are
		/// combined into these same fields.
		/// </summary>
		public void ClearAllSigSlots()
		{
			slot_OnAnimEvent_ActionBegin	= null;
			slot_OnAnimEvent_ActionEnd		= null;
			slot_OnAnimEvent_Missile		= null;
			slot_OnAnimEvent_Hit			= null;
			slot_OnAnimEvent_BladeBegin		= null;
			slot_OnAnimEvent_BladeEnd		= null;
			slot_OnAnimEvent_PlaySFX		= null;
			slot_OnAnimEvent_FootStep		= null;
			slot_OnAnimEvent_Command		= null;
		}
		
		/// <summary>
		/// The owner has to call this for queued events to reach any handler, because the On*
		/// receivers only enqueue.
		/// </summary>
		public void HandleEventQueue()
		{
			if (target == null)
			{
				return;
			}

			int eventCount = m_eventQueue.Count;
			
			if (eventCount <= 0)
			{
				return;
			}
			
			// The bound is read again on each pass, so an event that a handler queues during
			// dispatch, such as a handler calling OnHit, is also handled in this call before the
			// final Clear.
			for (int i = 0; i < m_eventQueue.Count; ++i)
			{
				AnimEvent ae = m_eventQueue[i];

				// Exceptions from a slot or from the target are caught and discarded, so one
				// failing handler does not stop the rest of the queue. The finally block returns
				// the event to the pool either way.
				try
				{
					// Each case calls the slot before the target method. Hit and Missile pass
					// intValue, and PlaySFX and Command pass stringValue. An id with no case is
					// still recycled in finally.
					switch (ae.id)
					{
					case AnimEventId.ActionBegin:
						if (slot_OnAnimEvent_ActionBegin != null)
						{
							slot_OnAnimEvent_ActionBegin();
						}
						target.OnAnimEvent_ActionBegin();
						break;
						
					case AnimEventId.ActionEnd:
						if (slot_OnAnimEvent_ActionEnd != null)
						{
							slot_OnAnimEvent_ActionEnd();
						}
						target.OnAnimEvent_ActionEnd();
						break;
						
					case AnimEventId.Hit:
						if (slot_OnAnimEvent_Hit != null)
						{
							slot_OnAnimEvent_Hit(ae.intValue);
						}
						target.OnAnimEvent_Hit(ae.intValue);
						break;
						
					case AnimEventId.Missile:
						if (slot_OnAnimEvent_Missile != null)
						{
							slot_OnAnimEvent_Missile(ae.intValue);
						}
						target.OnAnimEvent_Missile(ae.intValue);
						break;
						
					case AnimEventId.PlaySFX:
						if (slot_OnAnimEvent_PlaySFX != null)
						{
							slot_OnAnimEvent_PlaySFX(ae.stringValue);
						}
						target.OnAnimEvent_PlaySFX(ae.stringValue);
						break;
						
					case AnimEventId.FootStep:
						if (slot_OnAnimEvent_FootStep != null)
						{
							slot_OnAnimEvent_FootStep();
						}
						target.OnAnimEvent_FootStep();
						break;
						
					case AnimEventId.Command:
						if (slot_OnAnimEvent_Command != null)
						{
							slot_OnAnimEvent_Command(ae.stringValue);
						}
						target.OnAnimEvent_Command(ae.stringValue);
						break;
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					AnimEventPool.Destroy(ae);
				}
			}
			
			// Every entry is already back in the pool at this point, so only the references are
			// dropped here.
			m_eventQueue.Clear();
		}
		#endregion
		
		#region AnimEvent Function
		/// <summary>
		/// The On* methods receive animation events and only enqueue. If target is null, or the
		/// pool is exhausted so Create returns null, the event is dropped without notice.
		/// </summary>
		public void OnActionBegin()
		{
			if (target != null)
			{
				AnimEvent ae = AnimEventPool.Create();
				if (ae != null)
				{
					ae.id = AnimEventId.ActionBegin;
					m_eventQueue.Add(ae);
				}
			}
		}
		
		public void OnActionEnd()
		{
			if (target != null)
			{
				AnimEvent ae = AnimEventPool.Create();
				if (ae != null)
				{
					ae.id = AnimEventId.ActionEnd;
					m_eventQueue.Add(ae);
				}
			}
		}
		
		public void OnHit(int index)
		{
			if (target != null)
			{
				AnimEvent ae = AnimEventPool.Create();
				if (ae != null)
				{
					ae.id = AnimEventId.Hit;
					// The index travels in intValue and is read back by the Hit case in
					// HandleEventQueue.
					ae.intValue = index;
					m_eventQueue.Add(ae);
				}
			}
		}
		
		public void OnMissile(int index)
		{
			if (target != null)
			{
				AnimEvent ae = AnimEventPool.Create();
				if (ae != null)
				{
					ae.id = AnimEventId.Missile;
					ae.intValue = index;
					m_eventQueue.Add(ae);
				}
			}
		}
		
		public void OnPlaySFX(string name)
		{
			if (target != null)
			{
				AnimEvent ae = AnimEventPool.Create();
				if (ae != null)
				{
					ae.id = AnimEventId.PlaySFX;
					// The sound name travels in stringValue, the same field that Command uses for
					// its text.
					ae.stringValue = name;
					m_eventQueue.Add(ae);
				}
			}
		}
		
		public void OnFootStep()
		{
			if (target != null)
			{
				AnimEvent ae = AnimEventPool.Create();
				if (ae != null)
				{
					ae.id = AnimEventId.FootStep;
					m_eventQueue.Add(ae);
				}
			}
		}
		
		public void OnCommand(string cmd)
		{
			if (target != null)
			{
				AnimEvent ae = AnimEventPool.Create();
				if (ae != null)
				{
					ae.id = AnimEventId.Command;
					ae.stringValue = cmd;
					m_eventQueue.Add(ae);
				}
			}
		}
		#endregion

		#region Lua EventHandle
		/// <summary>
		/// Wraps a Lua function in a LuaDelegate whose csFunc forwards the call, adds csFunc to the
		/// slot, and returns the wrapper as the token the matching Remove method needs. Every
		/// signal below repeats this pattern.
		/// </summary>
		public object AddEventHandler_ActionBegin(UniLuax.LuaFunctor function)
		{
			var wrapper = new Common.LuaDelegate<OnAnimEvent_ActionBegin>(function, delegate()
			{
				function.Invoke();
			});

			slot_OnAnimEvent_ActionBegin += wrapper.csFunc;

			return wrapper;
		}

		/// <summary>
		/// Accepts only a token of the exact LuaDelegate type for this signal. Any other object
		/// fails the cast, and the method returns false without touching the slot.
		/// </summary>
		public bool RemoveEventHandler_ActionBegin(object function)
		{
			var wrapper = function as Common.LuaDelegate<OnAnimEvent_ActionBegin>;
			if (wrapper != null)
			{
				// Removal works by delegate equality with the csFunc that was added, so the caller
				// has to keep the wrapper object returned by the Add method.
				slot_OnAnimEvent_ActionBegin -= wrapper.csFunc;

				wrapper.Dispose();

				return true;
			}

			return false;
		}

		public object AddEventHandler_ActionEnd(UniLuax.LuaFunctor function)
		{
			var wrapper = new Common.LuaDelegate<OnAnimEvent_ActionEnd>(function, delegate()
			{
				function.Invoke();
			});
			
			slot_OnAnimEvent_ActionEnd += wrapper.csFunc;
			
			return wrapper;
		}

		public bool RemoveEventHandler_ActionEnd(object function)
		{
			var wrapper = function as Common.LuaDelegate<OnAnimEvent_ActionEnd>;
			if (wrapper != null)
			{
				slot_OnAnimEvent_ActionEnd -= wrapper.csFunc;
				
				wrapper.Dispose();
				
				return true;
			}
			
			return false;
		}
		
		public object AddEventHandler_Missile(UniLuax.LuaFunctor function)
		{
			// The int argument from HandleEventQueue goes to the Lua function unchanged, the same
			// as for Hit.
			var wrapper = new Common.LuaDelegate<OnAnimEvent_Missile>(function, delegate(int index)
			{
				function.Invoke(index);
			});
			
			slot_OnAnimEvent_Missile += wrapper.csFunc;
			
			return wrapper;
		}
		
		/// <summary>
		/// Because OnAnimEvent_Hit and OnAnimEvent_Missile are distinct delegate types, passing a
		/// Hit token here fails the cast and returns false.
		/// </summary>
		public bool RemoveEventHandler_Missile(object function)
		{
			var wrapper = function as Common.LuaDelegate<OnAnimEvent_Missile>;
			if (wrapper != null)
			{
				slot_OnAnimEvent_Missile -= wrapper.csFunc;
				
				wrapper.Dispose();
				
				return true;
			}
			
			return false;
		}
		
		public object AddEventHandler_Hit(UniLuax.LuaFunctor function)
		{
			var wrapper = new Common.LuaDelegate<OnAnimEvent_Hit>(function, delegate(int index)
			{
				function.Invoke(index);
			});
			
			slot_OnAnimEvent_Hit += wrapper.csFunc;
			
			return wrapper;
		}
		
		public bool RemoveEventHandler_Hit(object function)
		{
			var wrapper = function as Common.LuaDelegate<OnAnimEvent_Hit>;
			if (wrapper != null)
			{
				slot_OnAnimEvent_Hit -= wrapper.csFunc;
				
				wrapper.Dispose();
				
				return true;
			}
			
			return false;
		}
		
		public object AddEventHandler_BladeBegin(UniLuax.LuaFunctor function)
		{
			var wrapper = new Common.LuaDelegate<OnAnimEvent_BladeBegin>(function, delegate()
			{
				function.Invoke();
			});
			
			slot_OnAnimEvent_BladeBegin += wrapper.csFunc;
			
			return wrapper;
		}
		
		public bool RemoveEventHandler_BladeBegin(object function)
		{
			var wrapper = function as Common.LuaDelegate<OnAnimEvent_BladeBegin>;
			if (wrapper != null)
			{
				slot_OnAnimEvent_BladeBegin -= wrapper.csFunc;
				
				wrapper.Dispose();
				
				return true;
			}
			
			return false;
		}
		
		public object AddEventHandler_BladeEnd(UniLuax.LuaFunctor function)
		{
			var wrapper = new Common.LuaDelegate<OnAnimEvent_BladeEnd>(function, delegate()
			{
				function.Invoke();
			});
			
			slot_OnAnimEvent_BladeEnd += wrapper.csFunc;
			
			return wrapper;
		}
		
		public bool RemoveEventHandler_BladeEnd(object function)
		{
			var wrapper = function as Common.LuaDelegate<OnAnimEvent_BladeEnd>;
			if (wrapper != null)
			{
				slot_OnAnimEvent_BladeEnd -= wrapper.csFunc;
				
				wrapper.Dispose();
				
				return true;
			}
			
			return false;
		}
		
		public object AddEventHandler_PlaySFX(UniLuax.LuaFunctor function)
		{
			// The string from the event's stringValue is forwarded to the Lua function, the same
			// as for Command.
			var wrapper = new Common.LuaDelegate<OnAnimEvent_PlaySFX>(function, delegate(string str)
			{
				function.Invoke(str);
			});
			
			slot_OnAnimEvent_PlaySFX += wrapper.csFunc;
			
			return wrapper;
		}
		
		public bool RemoveEventHandler_PlaySFX(object function)
		{
			var wrapper = function as Common.LuaDelegate<OnAnimEvent_PlaySFX>;
			if (wrapper != null)
			{
				slot_OnAnimEvent_PlaySFX -= wrapper.csFunc;
				
				wrapper.Dispose();
				
				return true;
			}
			
			return false;
		}
		
		public object AddEventHandler_FootStep(UniLuax.LuaFunctor function)
		{
			var wrapper = new Common.LuaDelegate<OnAnimEvent_FootStep>(function, delegate()
			{
				function.Invoke();
			});
			
			slot_OnAnimEvent_FootStep += wrapper.csFunc;
			
			return wrapper;
		}
		
		public bool RemoveEventHandler_FootStep(object function)
		{
			var wrapper = function as Common.LuaDelegate<OnAnimEvent_FootStep>;
			if (wrapper != null)
			{
				slot_OnAnimEvent_FootStep -= wrapper.csFunc;
				
				wrapper.Dispose();
				
				return true;
			}
			
			return false;
		}
		
		public object AddEventHandler_Command(UniLuax.LuaFunctor function)
		{
			var wrapper = new Common.LuaDelegate<OnAnimEvent_Command>(function, delegate(string cmd)
			{
				function.Invoke(cmd);
			});
			
			slot_OnAnimEvent_Command += wrapper.csFunc;
			
			return wrapper;
		}
		
		public bool RemoveEventHandler_Command(object function)
		{
			var wrapper = function as Common.LuaDelegate<OnAnimEvent_Command>;
			if (wrapper != null)
			{
				slot_OnAnimEvent_Command -= wrapper.csFunc;
				
				wrapper.Dispose();
				
				return true;
			}
			
			return false;
		}
		#endregion
	}
}
