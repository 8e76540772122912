/*
 * Registers Lua-table deserializers for two sequencer event types, USPlaySlotVFX and USSoundEvent,
 * so event data read from Lua fills their fields. Each deserializer first lets
 * USEventBase_FromTable read the shared base fields, then reads its own keys, using defaults for
 * missing ones.
 */
using JaltaVan;
using UnityEngine;
using static UniLuax.LuaTinker;
using PelroTo;
using static PelroTo.SlotTool;
using PelnoTra;
using Common;

namespace JaltaVanEx
{
    internal static class Extension
    {
        /// <summary>
        /// Must run before either event is read from Lua; the USSeqActorRoot static constructor
        /// calls it.
        /// </summary>
        public static void Init()
        {
            USEventExtensions.RegisterDeserializer<USPlaySlotVFX>((table, data) => {
                USEventExtensions.USEventBase_FromTable(table, data);

                data.m_path                 = table.Get<string>("path", string.Empty);
                data.m_speed                = table.Get<float>("speed", 1.0f);
                data.m_scale                = table.Get<float>("scale", 1.0f);
                data.m_slot                 = LuaSerializer.ReadTableValue<Slot>(table, "slot", -1);
                data.m_target               = LuaSerializer.ReadTableValue<Transform>(table, "target", -1);
                data.m_position             = LuaSerializer.ReadTableValue<Vector3>(table, "position", -1);
                return;
            });
            USEventExtensions.RegisterDeserializer<USSoundEvent>((table, data) => {
                USEventExtensions.USEventBase_FromTable(table, data);

                data.m_soundname            = table.Get<string>("soundname", string.Empty);
                data.m_owner                = LuaSerializer.ReadTableValue<Transform>(table, "owner", -1);
                // The table holds a Transform, but the event needs that Transform's USSeqActorRoot
                // component; when the key is absent, m_seqActorRoot keeps its prior value.
                Transform	root			= LuaSerializer.ReadTableValue<Transform>(table, "seqActorRoot", -1);
                if (root != null)
                {
                    data.m_seqActorRoot     = root.GetComponent<USSeqActorRoot>();
                }
                return;
            });
        }
    }
}
