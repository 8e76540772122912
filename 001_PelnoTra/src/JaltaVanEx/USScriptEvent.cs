/*
 * Sequencer event that, when it fires, calls a named method on a LuaBehaviour and passes up to
 * three arguments parsed from the m_args and m_types strings. The static constructor registers a
 * deserializer that fills these fields from a Lua table.
 */
using System;
using UnityEngine;
using JaltaVan;
using Common;
using PelnoTra;
using PelroTo;
using UniSound;
using Database;

namespace JaltaVanEx
{
	[USequencerFriendlyName("USScriptEvent")]
	[USequencerEvent("Script/Call")]
    public class USScriptEvent : USEventBase
	{
		public string m_methodName = string.Empty;
		public string m_types = string.Empty;
		public string m_args = string.Empty;
		public LuaBehaviour m_target;

		public USScriptEvent()
		{
		}

        static Action<UniLuax.LuaTinker.Table, USScriptEvent> s_onSerialize;

		static USScriptEvent()
		{
			if (s_onSerialize == null)
			{
				s_onSerialize = delegate(UniLuax.LuaTinker.Table table, USScriptEvent data)
				{
					// Reads the base event fields first; missing keys leave empty strings, and
					// m_target is only set when the target transform is found.
					USEventExtensions.USEventBase_FromTable(table, data);

					data.m_methodName = table.Get("methodName", string.Empty);
					data.m_types = table.Get("types", string.Empty);
					data.m_args = table.Get("args", string.Empty);
					var target = LuaSerializer.ReadTableValue<Transform>(table, "target", -1);
					if (target != null)
					{
						data.m_target = target.GetComponent<LuaBehaviour>();
					}
				};
			}
            USEventExtensions.RegisterDeserializer(s_onSerialize);
		}
		
		public override void FireEvent()
		{
			if (m_target != null && !string.IsNullOrEmpty(m_methodName))
			{
				var ps = new Message.Params();
				Message.ParseParams(ref ps, m_args, m_types);

				// A count above three matches no case, so no call is made.
				switch (ps.Count)
				{
					case 0:
						m_target.Call(m_methodName);
						break;
					case 1:
						m_target.Call<object>(m_methodName, ps[0].Value);
						break;
					case 2:
						m_target.Call<object, object>(m_methodName, ps[0].Value, ps[1].Value);
						break;
					case 3:
						m_target.Call<object, object, object>(m_methodName, ps[0].Value, ps[1].Value, ps[2].Value);
						break;
				}
			}
		}
		
		public override void ProcessEvent(float deltaTime)
		{
		}
		
		public override void StopEvent()
		{
		}
		
		public override void EndEvent()
        {
            // Ending only delegates to StopEvent, which has nothing to undo because the call is
            // made once, in FireEvent.
            this.StopEvent();
        }
	}
}
