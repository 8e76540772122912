/*
 * Converts sequencer event components to and from Lua tables, choosing the converter by the
 * event's short runtime type name. Two static maps pair each name with a writer and a reader. The
 * static constructor fills them once, and RegisterSerializer and RegisterDeserializer can add
 * more. ToTable looks up the writer for an event. ReadFromTable reads the table's "Type" key,
 * creates a new GameObject, adds the matching component and hands it to the reader. Each per-type
 * writer and reader handles the shared base fields first through USEventBase_ToTable or
 * USEventBase_FromTable, then its own fields; its keys must match the other side's keys for an
 * event to round-trip.
 */
namespace JaltaVan
{
    using Common;
    using UnityEngine;
    using System.Collections.Generic;
    using static UniLuax.LuaTinker;
    using UniLua;
    using System;

    public static class USEventExtensions
    {
        /// <summary>
        /// Writers keyed by Type.Name, the short name without namespace. ToTable finds an entry
        /// only on an exact match with the event's runtime type name, so a subclass needs its own
        /// entry even when its base type is registered.
        /// </summary>
        private static Dictionary<string, Func<ILuaState, USEventBase, Table>> m_toTableFunc;
        /// <summary>
        /// Readers keyed by the same short names. ReadFromTable looks up the table's "Type" string
        /// here, and a name with no entry produces no GameObject and no component.
        /// </summary>
        private static Dictionary<string, Action<Table, USEventBase>> m_fromTableFunc;

        /// <summary>
        /// Registers the built-in writers and readers, the same 23 names in each map.
        /// Dictionary.Add throws ArgumentException on a duplicate key, so a later
        /// RegisterSerializer or RegisterDeserializer for one of these names fails.
        /// </summary>
        static USEventExtensions()
        {
            m_toTableFunc = new Dictionary<string, Func<ILuaState, USEventBase, Table>> ();
            m_fromTableFunc = new Dictionary<string, Action<Table, USEventBase>> ();

            m_toTableFunc.Add ("USEventBase", USEventBase_ToTable);
            m_toTableFunc.Add("USPlayAnimEvent", USPlayAnimEvent_ToTable);
            m_toTableFunc.Add("USPlayAdvancedAnimEvent", USPlayAdvancedAnimEvent_ToTable);
            
            m_toTableFunc.Add("USTimeScaleEvent", USTimeScaleEvent_ToTable);
            m_toTableFunc.Add("USMessageEvent", USMessageEvent_ToTable);
            m_toTableFunc.Add("USChangeColor", USChangeColor_ToTable);
            m_toTableFunc.Add ("USMeshRenderDisable", USMeshRenderDisable_ToTable);
            
            m_toTableFunc.Add("USMatchObjectEvent", USMatchObjectEvent_ToTable);
            m_toTableFunc.Add("USWarpToObject", USWarpToObject_ToTable);
            m_toTableFunc.Add ("USParentAndResetObjectEvent", USParentAndResetObjectEvent_ToTable);

            m_toTableFunc.Add("USSendMessageEvent", USSendMessageEvent_ToTable);
            
            m_toTableFunc.Add("USPlaySequenceEvent", USPlaySequenceEvent_ToTable);
            m_toTableFunc.Add("USPauseSequenceEvent", USPauseSequenceEvent_ToTable);
            m_toTableFunc.Add("USSkipSequenceEvent", USSkipSequenceEvent_ToTable);
            m_toTableFunc.Add("USStopSequenceEvent", USStopSequenceEvent_ToTable);
            m_toTableFunc.Add("USSetPlaybackRateEvent", USSetPlaybackRateEvent_ToTable);
            
            m_toTableFunc.Add("USEnableObjectEvent", USEnableObjectEvent_ToTable);
            m_toTableFunc.Add("USAttachToParentEvent", USAttachToParentEvent_ToTable);
            
            m_toTableFunc.Add("USFadeScreenEvent", USFadeScreenEvent_ToTable);
            
            m_toTableFunc.Add("USFadeAudioEvent", USFadeAudioEvent_ToTable);
            m_toTableFunc.Add("USPauseResumeAudioEvent", USPauseResumeAudioEvent_ToTable);
            m_toTableFunc.Add("USPlayAudioEvent", USPlayAudioEvent_ToTable);
            m_toTableFunc.Add("USStopAudioEvent", USStopAudioEvent_ToTable);

            m_fromTableFunc.Add("USEventBase", USEventBase_FromTable);
            m_fromTableFunc.Add("USPlayAnimEvent", USPlayAnimEvent_FromTable);
            m_fromTableFunc.Add("USPlayAdvancedAnimEvent", USPlayAdvancedAnimEvent_FromTable);
            
            m_fromTableFunc.Add("USTimeScaleEvent", USTimeScaleEvent_FromTable);
            m_fromTableFunc.Add("USMessageEvent", USMessageEvent_FromTable);
            m_fromTableFunc.Add("USChangeColor", USChangeColor_FromTable);
            m_fromTableFunc.Add ("USMeshRenderDisable", USMeshRenderDisable_FromTable);
            
            m_fromTableFunc.Add("USMatchObjectEvent", USMatchObjectEvent_FromTable);
            m_fromTableFunc.Add("USWarpToObject", USWarpToObject_FromTable);
            m_fromTableFunc.Add ("USParentAndResetObjectEvent", USParentAndResetObjectEvent_FromTable);

            m_fromTableFunc.Add("USSendMessageEvent", USSendMessageEvent_FromTable);
            
            m_fromTableFunc.Add("USPlaySequenceEvent", USPlaySequenceEvent_FromTable);
            m_fromTableFunc.Add("USPauseSequenceEvent", USPauseSequenceEvent_FromTable);
            m_fromTableFunc.Add("USSkipSequenceEvent", USSkipSequenceEvent_FromTable);
            m_fromTableFunc.Add("USStopSequenceEvent", USStopSequenceEvent_FromTable);
            m_fromTableFunc.Add("USSetPlaybackRateEvent", USSetPlaybackRateEvent_FromTable);
            
            m_fromTableFunc.Add("USEnableObjectEvent", USEnableObjectEvent_FromTable);
            m_fromTableFunc.Add("USAttachToParentEvent", USAttachToParentEvent_FromTable);
            
            m_fromTableFunc.Add("USFadeScreenEvent", USFadeScreenEvent_FromTable);
            
            m_fromTableFunc.Add("USFadeAudioEvent", USFadeAudioEvent_FromTable);
            m_fromTableFunc.Add("USPauseResumeAudioEvent", USPauseResumeAudioEvent_FromTable);
            m_fromTableFunc.Add("USPlayAudioEvent", USPlayAudioEvent_FromTable);
            m_fromTableFunc.Add("USStopAudioEvent", USStopAudioEvent_FromTable);
        }

        /// <summary>
        /// Writes the fields shared by every event and returns the new table that the per-type
        /// writers extend. Fields at their default are left out, and USEventBase_FromTable supplies
        /// the same defaults when keys are missing. For example, an event with Duration -1 and
        /// FireOnSkip false produces only "Type" and "FireTime", plus "Name" when it differs from
        /// the type name.
        /// </summary>
        public static Table USEventBase_ToTable(ILuaState L, USEventBase data)
        {
            Table table = new Table(L);

            // "Type" is always written because ReadFromTable needs it to pick both the reader and
            // the component type to add.
            Common.LuaSerializer.SetTableValue(table, "Type", data.GetType().Name);
            // The name is stored only when it differs from the type name, because ReadFromTable
            // names the new GameObject after "Name" and falls back to "Type". An event named
            // "USPlayAnimEvent" of that type writes no "Name" key and still comes back with the
            // same name.
            if (data.GetType().Name != data.name)
            {
                Common.LuaSerializer.SetTableValue(table, "Name", data.name);
            }
            // -1 is the value USEventBase_FromTable uses when "Duration" is missing, so leaving it
            // out loses nothing.
            if (data.Duration != -1)
            {
                Common.LuaSerializer.SetTableValue(table, "Duration", data.Duration);
            }
            // Only true is stored; a missing key reads back as false.
            if (data.FireOnSkip)
            {
                Common.LuaSerializer.SetTableValue(table, "FireOnSkip", data.FireOnSkip);
            }
            Common.LuaSerializer.SetTableValue(table, "FireTime", data.FireTime);
            return table;
        }

        /// <summary>
        /// Restores the shared timing fields with the defaults that USEventBase_ToTable omits:
        /// Duration -1, FireOnSkip false, FireTime 0. "Type" and "Name" are not read here;
        /// ReadFromTable has already used them to create and name the GameObject.
        /// </summary>
        public static void USEventBase_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USEventBase;
            data.Duration = table.Get<float>("Duration", -1);
            data.FireOnSkip = table.Get<bool>("FireOnSkip", false);
            data.FireTime = table.Get<float>("FireTime", 0);
        }

        /// <summary>
        /// Adds the animation clip name, which is always written, plus wrap mode and playback speed
        /// only when they differ from 0 and 1.
        /// </summary>
        private static Table USPlayAnimEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USPlayAnimEvent;
            var table = USEventBase_ToTable(L, data);
            Common.LuaSerializer.SetTableValue(table, "animationClipName", data.GetAnimationClipName());

            // A wrap mode of 0 is left out, so the table carries "wrapMode" only when the value is
            // something else.
            if (data.wrapMode != 0)
                Common.LuaSerializer.SetTableValue(table, "wrapMode", data.wrapMode);

            // Speed 1 is left out because the reader falls back to 1f, so a table without
            // "playbackSpeed" plays at normal speed.
            if (data.playbackSpeed != 1)
                Common.LuaSerializer.SetTableValue(table, "playbackSpeed", data.playbackSpeed);
            return table;
        }

        /// <summary>
        /// Reads base fields first, then the clip name, wrap mode and speed, from the same keys the
        /// writer uses.
        /// </summary>
        private static void USPlayAnimEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USPlayAnimEvent;
            USEventBase_FromTable(table, data);
            data.SetAnimationClipName(table.Get<string>("animationClipName"));
            data.wrapMode = Common.LuaSerializer.ReadTableValue<WrapMode>(table, "wrapMode");
            data.playbackSpeed = table.Get<float>("playbackSpeed", 1f);
        }

        /// <summary>
        /// Same pattern as the plain animation writer, with blend mode, weight and layer added.
        /// Each optional setting is skipped at 0 or at 1, the values its reader falls back to or
        /// that the table otherwise omits.
        /// </summary>
        private static Table USPlayAdvancedAnimEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USPlayAdvancedAnimEvent;
            var table = USEventBase_ToTable(L, data);

            table.Set<string>("animationClipName", data.GetAnimationClipName());

            if (data.wrapMode != 0)
                Common.LuaSerializer.SetTableValue(table, "wrapMode", data.wrapMode);

            if (data.blendMode != 0)
                Common.LuaSerializer.SetTableValue(table, "blendMode", data.blendMode);

            if (data.playbackSpeed != 1)
                Common.LuaSerializer.SetTableValue(table, "playbackSpeed", data.playbackSpeed);

            // Weight 1 and layer 0 match the reader's fallbacks of 1f and 0, so a table without
            // these keys restores the same values.
            if (data.animationWeight != 1)
                Common.LuaSerializer.SetTableValue(table, "animationWeight", data.animationWeight);

            if (data.animationLayer != 0)
                Common.LuaSerializer.SetTableValue(table, "animationLayer", data.animationLayer);

            return table;
        }

        /// <summary>
        /// Reads every key the advanced writer may produce; omitted keys come back as speed 1,
        /// weight 1 and layer 0.
        /// </summary>
        private static void USPlayAdvancedAnimEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USPlayAdvancedAnimEvent;
            USEventBase_FromTable(table, data);
            data.SetAnimationClipName(table.Get<string>("animationClipName"));
            data.wrapMode = Common.LuaSerializer.ReadTableValue<WrapMode>(table, "wrapMode");
            data.blendMode = Common.LuaSerializer.ReadTableValue<AnimationBlendMode>(table, "blendMode");
            data.playbackSpeed = table.Get<float>("playbackSpeed", 1f);
            data.animationWeight = table.Get<float>("animationWeight", 1f);
            data.animationLayer = table.Get<int>("animationLayer", 0);
        }

        /// <summary>
        /// The scale curve is always written, under the same "scaleCurve" key the reader uses.
        /// </summary>
        private static Table USTimeScaleEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USTimeScaleEvent;
            var table = USEventBase_ToTable(L, data);

            Common.LuaSerializer.SetTableValue(table, "scaleCurve", data.scaleCurve);
            return table;
        }

        /// <summary>
        /// Base fields first, then the curve through LuaSerializer, matching the writer's key.
        /// </summary>
        private static void USTimeScaleEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USTimeScaleEvent;

            USEventBase_FromTable(table, data);
            data.scaleCurve = Common.LuaSerializer.ReadTableValue<AnimationCurve>(table, "scaleCurve");
        }

        /// <summary>
        /// The message string is always written, so the reader has no fallback for it.
        /// </summary>
        private static Table USMessageEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USMessageEvent;
            var table = USEventBase_ToTable(L, data);

            Common.LuaSerializer.SetTableValue(table, "message", data.message);
            return table;
        }

        /// <summary>
        /// Reads "message" with no default value given.
        /// </summary>
        private static void USMessageEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USMessageEvent;
            USEventBase_FromTable(table, data);
            data.message = table.Get<string>("message");
        }

        /// <summary>
        /// The new color is always written under "newColor", the key its reader uses.
        /// </summary>
        private static Table USChangeColor_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USChangeColor;
            var table = USEventBase_ToTable(L, data);

            Common.LuaSerializer.SetTableValue(table, "newColor", data.newColor);

            return table;
        }

        /// <summary>
        /// Reads the color back through LuaSerializer as a Color, from the key the writer used.
        /// </summary>
        private static void USChangeColor_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USChangeColor;
            USEventBase_FromTable(table, data);
            data.newColor = Common.LuaSerializer.ReadTableValue<Color>(table, "newColor");
        }

        /// <summary>
        /// The enable flag is always written, even when false.
        /// </summary>
        private static Table USMeshRenderDisable_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USMeshRenderDisable;
            var table = USEventBase_ToTable(L, data);

            Common.LuaSerializer.SetTableValue(table, "enable", data.enable);

            return table;
        }

        /// <summary>
        /// A missing "enable" key reads as false.
        /// </summary>
        private static void USMeshRenderDisable_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USMeshRenderDisable;
            USEventBase_FromTable(table, data);
            data.enable = table.Get<bool>("enable", false);
        }

        /// <summary>
        /// The curve is stored under the key "AnimationCurve" rather than its field name. The
        /// reader uses the same key, so both sides must change together.
        /// </summary>
        private static Table USMatchObjectEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USMatchObjectEvent;
            var table = USEventBase_ToTable(L, data);
            Common.LuaSerializer.SetTableValue(table, "objectToMatch", data.objectToMatch);
            Common.LuaSerializer.SetTableValue(table, "AnimationCurve", data.inCurve);
            return table;
        }

        /// <summary>
        /// Reads the target GameObject and the curve from the two keys the writer used.
        /// </summary>
        private static void USMatchObjectEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USMatchObjectEvent;
            USEventBase_FromTable(table, data);
            data.objectToMatch = Common.LuaSerializer.ReadTableValue<GameObject>(table, "objectToMatch");
            data.inCurve = Common.LuaSerializer.ReadTableValue<AnimationCurve>(table, "AnimationCurve");
        }

        /// <summary>
        /// Stores the target object and the rotation flag; both are always written.
        /// </summary>
        private static Table USWarpToObject_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USWarpToObject;
            var table = USEventBase_ToTable(L, data);

            Common.LuaSerializer.SetTableValue(table, "objectToWarpTo", data.objectToWarpTo);
            Common.LuaSerializer.SetTableValue(table, "useObjectRotation", data.useObjectRotation);

            return table;
        }

        /// <summary>
        /// A missing "useObjectRotation" key reads as false.
        /// </summary>
        private static void USWarpToObject_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USWarpToObject;
            USEventBase_FromTable(table, data);
            data.objectToWarpTo = Common.LuaSerializer.ReadTableValue<GameObject>(table, "objectToWarpTo");
            data.useObjectRotation = table.Get<bool>("useObjectRotation", false);
        }

        /// <summary>
        /// The parent is stored under "objectToWarpTo" and the child under "useObjectRotation". The
        /// reader reads these same two keys, so the pairing has to be kept on both sides.
        /// </summary>
        private static Table USParentAndResetObjectEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USParentAndResetObjectEvent;
            var table = USEventBase_ToTable (L, data);

            Common.LuaSerializer.SetTableValue (table, "objectToWarpTo", data.parent);
            Common.LuaSerializer.SetTableValue (table, "useObjectRotation", data.child);

            return table;
        }

        /// <summary>
        /// Reads both values back as Transforms, the parent from "objectToWarpTo" and the child
        /// from "useObjectRotation".
        /// </summary>
        private static void USParentAndResetObjectEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USParentAndResetObjectEvent;
            USEventBase_FromTable (table, data);
            data.parent = Common.LuaSerializer.ReadTableValue<Transform> (table, "objectToWarpTo");
            data.child = Common.LuaSerializer.ReadTableValue<Transform> (table, "useObjectRotation");
        }


        /// <summary>
        /// Stores the receiving object and the action string; both are always written.
        /// </summary>
        private static Table USSendMessageEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USSendMessageEvent;
            var table = USEventBase_ToTable(L, data);
            Common.LuaSerializer.SetTableValue(table, "receiver", data.receiver);
            Common.LuaSerializer.SetTableValue(table, "action", data.action);
            return table;
        }

        /// <summary>
        /// Reads the receiver as a GameObject and the action as a plain string.
        /// </summary>
        private static void USSendMessageEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USSendMessageEvent;
            USEventBase_FromTable(table, data);
            data.receiver = Common.LuaSerializer.ReadTableValue<GameObject>(table, "receiver");
            data.action = table.Get<string>("action");
        }

        /// <summary>
        /// Stores the sequencer itself rather than its transform, and only when one is set. Its
        /// reader matches this by reading a USSequencer directly instead of going through
        /// ReadSequence.
        /// </summary>
        private static Table USPauseSequenceEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USPauseSequenceEvent;
            var table = USEventBase_ToTable(L, data);

            if(data.sequence != null)
                Common.LuaSerializer.SetTableValue(table, "sequence", data.sequence);

            return table;
        }

        /// <summary>
        /// Reads "sequence" straight into the field as a USSequencer.
        /// </summary>
        private static void USPauseSequenceEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USPauseSequenceEvent;
            USEventBase_FromTable(table, data);
            data.sequence = Common.LuaSerializer.ReadTableValue<USSequencer>(table, "sequence");
        }

        /// <summary>
        /// The sequencer is written as its transform, which ReadSequence turns back into the
        /// sequencer. "restartSequencer" is written only inside this branch, so an event without a
        /// sequencer drops the flag and reads back false.
        /// </summary>
        private static Table USPlaySequenceEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USPlaySequenceEvent;
            var table = USEventBase_ToTable(L, data);
            if(data.sequence != null)
            {
                Common.LuaSerializer.SetTableValue(table, "sequence", data.sequence.transform);
                Common.LuaSerializer.SetTableValue(table, "restartSequencer", data.restartSequencer);
            }

            return table;
        }

        /// <summary>
        /// The writers store the sequencer's transform under "sequence"; the sequencer on it is read
        /// back. Without one, the event's sequence is left as it is.
        /// </summary>
        private static void ReadSequence(Table table, ref USSequencer sequence)
        {
            var sequenceTransform = Common.LuaSerializer.ReadTableValue<Transform>(table, "sequence");
            if (sequenceTransform != null)
                sequence = sequenceTransform.GetComponent<USSequencer>();
        }

        /// <summary>
        /// The restart flag defaults to false when missing, which is always the case when the
        /// writer had no sequencer.
        /// </summary>
        private static void USPlaySequenceEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USPlaySequenceEvent;
            USEventBase_FromTable(table, data);
            ReadSequence(table, ref data.sequence);
            data.restartSequencer = table.Get<bool>("restartSequencer", false);
        }

        /// <summary>
        /// The sequencer is optional and written as its transform; skipToEnd and skipToTime are
        /// always written.
        /// </summary>
        private static Table USSkipSequenceEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USSkipSequenceEvent;
            var table = USEventBase_ToTable(L, data);
            if(data.sequence != null)
                Common.LuaSerializer.SetTableValue(table, "sequence", data.sequence.transform);

            Common.LuaSerializer.SetTableValue(table, "skipToEnd", data.skipToEnd);
            Common.LuaSerializer.SetTableValue(table, "skipToTime", data.skipToTime);
            return table;
        }

        /// <summary>
        /// Missing skip keys read back as false and 0.
        /// </summary>
        private static void USSkipSequenceEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USSkipSequenceEvent;
            USEventBase_FromTable(table, data);
            
            ReadSequence(table, ref data.sequence);

            data.skipToEnd = table.Get<bool>("skipToEnd", false);
            data.skipToTime = table.Get<float>("skipToTime", 0);
        }

        /// <summary>
        /// Writes only the base fields and, when set, the sequencer's transform.
        /// </summary>
        private static Table USStopSequenceEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USStopSequenceEvent;
            var table = USEventBase_ToTable(L, data);
            
            if (data.sequence != null)
                Common.LuaSerializer.SetTableValue(table, "sequence", data.sequence.transform);

            return table;
        }

        /// <summary>
        /// Reads the base fields and the optional sequencer; there are no other fields.
        /// </summary>
        private static void USStopSequenceEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USStopSequenceEvent;
            USEventBase_FromTable(table, data);
            
            ReadSequence(table, ref data.sequence);
        }

        /// <summary>
        /// The playback rate is always written, so the reader's fallback matters only for tables
        /// written elsewhere.
        /// </summary>
        private static Table USSetPlaybackRateEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USSetPlaybackRateEvent;
            var table = USEventBase_ToTable(L, data);

            if (data.sequence != null)
                Common.LuaSerializer.SetTableValue(table, "sequence", data.sequence.transform);

            Common.LuaSerializer.SetTableValue(table, "playbackRate", data.playbackRate);
            return table;
        }

        /// <summary>
        /// A missing "playbackRate" reads as 0, not 1.
        /// </summary>
        private static void USSetPlaybackRateEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USSetPlaybackRateEvent;
            USEventBase_FromTable(table, data);
            ReadSequence(table, ref data.sequence);

            data.playbackRate = table.Get<float>("playbackRate", 0);
        }

        /// <summary>
        /// The enable flag is always written, even when false.
        /// </summary>
        private static Table USEnableObjectEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USEnableObjectEvent;
            var table = USEventBase_ToTable(L, data);

            Common.LuaSerializer.SetTableValue(table, "enable", data.enable);
            return table;
        }

        /// <summary>
        /// A missing "enable" key reads as false.
        /// </summary>
        private static void USEnableObjectEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USEnableObjectEvent;
            USEventBase_FromTable(table, data);
            data.enable = table.Get<bool>("enable", false);
        }

        /// <summary>
        /// Stores the parent as written by LuaSerializer; the reader expects a Transform under the
        /// same key.
        /// </summary>
        private static Table USAttachToParentEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USAttachToParentEvent;
            var table = USEventBase_ToTable(L, data);
            Common.LuaSerializer.SetTableValue(table, "parentObject", data.parentObject);
            return table;
        }

        /// <summary>
        /// Reads the parent back as a Transform from "parentObject".
        /// </summary>
        private static void USAttachToParentEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USAttachToParentEvent;
            USEventBase_FromTable(table, data);
            data.parentObject = Common.LuaSerializer.ReadTableValue<Transform>(table, "parentObject");
        }

        /// <summary>
        /// Layer, fade curve and color are all always written.
        /// </summary>
        private static Table USFadeScreenEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USFadeScreenEvent;
            var table = USEventBase_ToTable(L, data);
            Common.LuaSerializer.SetTableValue(table, "uiLayer", data.uiLayer);
            Common.LuaSerializer.SetTableValue(table, "fadeCurve", data.fadeCurve);
            Common.LuaSerializer.SetTableValue(table, "fadeColour", data.fadeColour);
            return table;
        }

        /// <summary>
        /// Reads the layer as USEventBase.UILayer, plus the curve and color, from the writer's
        /// keys.
        /// </summary>
        private static void USFadeScreenEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USFadeScreenEvent;
            USEventBase_FromTable(table, data);
            data.uiLayer = Common.LuaSerializer.ReadTableValue<USEventBase.UILayer>(table, "uiLayer");
            data.fadeCurve = Common.LuaSerializer.ReadTableValue<AnimationCurve>(table, "fadeCurve");
            data.fadeColour = Common.LuaSerializer.ReadTableValue<Color>(table, "fadeColour");
        }
        
        /// <summary>
        /// Only the fade curve is added to the base fields.
        /// </summary>
        private static Table USFadeAudioEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USFadeAudioEvent;
            var table = USEventBase_ToTable(L, data);
            Common.LuaSerializer.SetTableValue(table, "fadeCurve", data.fadeCurve);
            return table;
        }

        /// <summary>
        /// Reads the curve back from "fadeCurve".
        /// </summary>
        private static void USFadeAudioEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USFadeAudioEvent;
            USEventBase_FromTable(table, data);
            data.fadeCurve = Common.LuaSerializer.ReadTableValue<AnimationCurve>(table, "fadeCurve");
        }

        /// <summary>
        /// The pause flag is always written, even when false.
        /// </summary>
        private static Table USPauseResumeAudioEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USPauseResumeAudioEvent;
            var table = USEventBase_ToTable(L, data);
            Common.LuaSerializer.SetTableValue(table, "pause", data.pause);
            return table;
        }

        /// <summary>
        /// A missing "pause" key reads as false.
        /// </summary>
        private static void USPauseResumeAudioEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USPauseResumeAudioEvent;
            USEventBase_FromTable(table, data);
            data.pause = table.Get<bool>("pause", false);
        }

        /// <summary>
        /// The clip is always written; "loop" is written only when true.
        /// </summary>
        private static Table USPlayAudioEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USPlayAudioEvent;
            var table = USEventBase_ToTable(L, data);
            Common.LuaSerializer.SetTableValue(table, "audioClip", data.audioClip);

            if(data.loop)
                Common.LuaSerializer.SetTableValue(table, "loop", data.loop);

            return table;
        }

        /// <summary>
        /// A missing "loop" key reads as false, matching the writer's omission.
        /// </summary>
        private static void USPlayAudioEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USPlayAudioEvent;
            USEventBase_FromTable(table, data);
            data.audioClip = Common.LuaSerializer.ReadTableValue<AudioClip>(table, "audioClip");
            data.loop = table.Get<bool>("loop", false);
        }

        /// <summary>
        /// Has only the base fields, but still needs its own entry so ToTable and ReadFromTable
        /// recognise the type name.
        /// </summary>
        private static Table USStopAudioEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var data = _data as USStopAudioEvent;
            var table = USEventBase_ToTable(L, data);
            return table;
        }

        /// <summary>
        /// Reads only the shared base fields.
        /// </summary>
        private static void USStopAudioEvent_FromTable(Table table, USEventBase _data)
        {
            var data = _data as USStopAudioEvent;
            USEventBase_FromTable(table, data);
        }
        
        /// <summary>
        /// Adds a writer for T under typeof(T).Name, so register before ToTable is called for T, or
        /// ToTable returns null. The wrapper casts with as, so f receives null for an event that is
        /// not a T. Dictionary.Add throws if the name is already registered.
        /// </summary>
        public static void RegisterSerializer<T>(Func<ILuaState, T, Table> f)
            where T : USEventBase
        {
            Func<ILuaState, USEventBase, Table> func = (ILuaState L, USEventBase e) => 
            {
                return f.Invoke(L, e as T);
            };
            m_toTableFunc.Add(typeof(T).Name, func);
        }

        /// <summary>
        /// Adds a reader for T under typeof(T).Name. ReadFromTable creates components only for
        /// names found here, so a type with only a serializer can be written but not read back.
        /// </summary>
        public static void RegisterDeserializer<T>(Action<Table, T> f)
            where T : USEventBase
        {
            Action<Table, USEventBase> action = (Table t, USEventBase e) => 
            {
                f.Invoke(t, e as T);
            };

            m_fromTableFunc.Add(typeof(T).Name, action);
        }

        /// <summary>
        /// Returns null instead of throwing when no writer matches the exact runtime type name, so
        /// callers must handle null.
        /// </summary>
        public static Table ToTable(this USEventBase data, ILuaState L)
        {
            Func<ILuaState, USEventBase, Table> m_function = null;
            if (m_toTableFunc.TryGetValue(data.GetType().Name, out m_function))
            {
                return m_function(L, data);
            }
            return null;
        }

        /// <summary>
        /// value stays null when the table's "Type" has no registered reader, and in that case no
        /// GameObject is created. Otherwise a new GameObject is made and the component is added to
        /// it.
        /// </summary>
        public static void ReadFromTable(this Table table, out USEventBase value)
        {
            value = null;
            Action<Table, USEventBase> m_function = null;
            string type = table.Get<string>("Type");

            if (m_fromTableFunc.TryGetValue(type, out m_function))
            {
                // Falls back to the type name, matching the writer, which omits "Name" when it
                // equals the type name.
                string name = table.Get<string>("Name", type);
                GameObject go = new GameObject(name);
                Type eventType = null;
                // An exception from any lookup is swallowed, leaving eventType as found before it.
                try
                {
                    // Lookup order matters: a type in JaltaVanEx wins over one with the same short
                    // name in JaltaVan, and a bare name is tried last. The first match stops the
                    // search.
                    TypeHelper.TryFindType(string.Format("JaltaVanEx.{0}", type), out eventType);
                    if (eventType == null)
                    {
                        TypeHelper.TryFindType(string.Format("JaltaVan.{0}", type), out eventType);
                    }
                    if (eventType == null)
                    {
                        TypeHelper.TryFindType(type, out eventType);
                    }
                }
                catch (Exception)
                {
                }
                // When the added component is not a USEventBase, the new GameObject is destroyed
                // so no empty object remains, and value is returned as null.
                value = go.AddComponent(eventType) as USEventBase;
                if (value != null)
                {
                    // The registered reader fills the fields; the GameObject already carries the
                    // event's name.
                    m_function(table, value);
                }
                else
                {
                    UnityEngine.Object.Destroy(go);
                }
            }
        }

    }

}
