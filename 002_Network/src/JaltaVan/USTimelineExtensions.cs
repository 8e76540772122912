/*
 * Converts timeline track components to and from Lua tables, dispatching on the runtime type's
 * simple name. The static constructor fills two registries with one writer and one reader per
 * supported track type. ToTable looks up the writer for a component's own type. ReadFromTable
 * reads the table's "Type" entry, builds a new GameObject, resolves and adds the matching
 * component, then runs the reader on it. Every per-type writer and reader handles the shared base
 * fields first through the USTimelineBase helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UniLua;
using UniLuax;
using static UniLuax.LuaTinker;

using Common;

namespace JaltaVan
{
	public static class USTimelineExtensions
	{
		/// <summary>
		/// Keys are simple names without namespace, so a class of the same name in JaltaVanEx
		/// reuses the JaltaVan converter.
		/// </summary>
		static Dictionary<string, Func<ILuaState, USTimelineBase, Table>> m_toTableFunc = new Dictionary<string, Func<ILuaState, USTimelineBase, Table>>();

		static Dictionary<string, Action<Table, USTimelineBase>> m_fromTableFunc = new Dictionary<string, Action<Table, USTimelineBase>>();

		static USTimelineExtensions()
		{
			{
				// The key strings must match both the GetType().Name used by ToTable and the
				// "Type" value written by USTimelineBase_ToTable, or round trips fail.
				m_toTableFunc.Add("USTimelineEvent", USTimelineEvent_ToTable);
				m_toTableFunc.Add("USTimelineObjectPath", USTimelineObjectPath_ToTable);
				m_toTableFunc.Add("USTimelineObserver", USTimelineObserver_ToTable);
				m_toTableFunc.Add("USTimelineProperty", USTimelineProperty_ToTable);
			}
			{
				m_fromTableFunc.Add("USTimelineEvent", USTimelineEvent_FromTable);
				m_fromTableFunc.Add("USTimelineObjectPath", USTimelineObjectPath_FromTable);
				m_fromTableFunc.Add("USTimelineObserver", USTimelineObserver_FromTable);
				m_fromTableFunc.Add("USTimelineProperty", USTimelineProperty_FromTable);
			}
		}

		static Table USTimelineBase_ToTable(ILuaState L, USTimelineBase data)
		{
			var table = new Table(L);
			table.SetTableValue("Type", data.GetType().Name);
			// Name is omitted when it equals the type name; ReadFromTable defaults the GameObject
			// name to the type string, so an object named "USTimelineEvent" still comes back with
			// that name.
			if (data.name != data.GetType().Name)
				table.SetTableValue("Name", data.name);
			// A zero elapsedTime is not written, and USTimelineBase_FromTable falls back to 0.0f,
			// so both sides agree when the key is absent.
			if (data.elapsedTime != 0)
				table.SetTableValue("elapsedTime", data.elapsedTime);
			return table;
		}

		static void USTimelineBase_FromTable(Table table, USTimelineBase data)
		{
			data.elapsedTime = table.Get("elapsedTime", 0.0f);
		}

		static Table USTimelineEvent_ToTable(ILuaState L, USTimelineBase _data)
		{
			var data = _data as USTimelineEvent;
			var table = USTimelineBase_ToTable(L, data);
			table.SetTableValues("Events", data.Events);
			return table;
		}
		static void USTimelineEvent_FromTable(Table table, USTimelineBase _data)
		{
			var data = _data as USTimelineEvent; 
			USTimelineBase_FromTable(table, data);
			// Events come back as their own objects and are parented under this timeline's
			// transform to rebuild the hierarchy.
			var array = table.ReadTableValueList<USEventBase>("Events");
			array.ParentTo(data.transform);
		}

		static Table USTimelineObjectPath_ToTable(ILuaState L, USTimelineBase _data)
		{
			var data = _data as USTimelineObjectPath;
			var table = USTimelineBase_ToTable(L, _data);

			table.SetTableValue("StartTime", data.StartTime);
			table.SetTableValue("EndTime", data.EndTime);
			table.SetTableValues("Keyframes", data.Keyframes);

			table.SetTableValue("LookAtTarget", data.LookAtTarget);
			table.SetTableValue("SourcePosition", data.SourcePosition);
			table.SetTableValue("SourceRotation", data.SourceRotation);
			table.SetTableValue("SplineOrientationMode", data.SplineOrientationMode);

			table.SetTableValue("ObjectSpline", data.ObjectSpline);

			return table;
		}
		static void USTimelineObjectPath_FromTable(Table table, USTimelineBase _data)
		{
			var data = _data as USTimelineObjectPath;
			USTimelineBase_FromTable(table, data);

			data.StartTime = table.ReadTableValue<float>("StartTime");
			data.EndTime = table.ReadTableValue<float>("EndTime");

			data.LookAtTarget = table.ReadTableValue<Transform>("LookAtTarget");
			data.SourcePosition = table.ReadTableValue<Vector3>("SourcePosition");
			data.SourceRotation = table.ReadTableValue<Quaternion>("SourceRotation");
			data.ObjectSpline = table.ReadTableValue<Spline>("ObjectSpline");

			// Keyframes and orientation mode are only read when a spline exists, even though
			// ToTable always writes them.
			if (data.ObjectSpline != null)
			{
				data.SplineOrientationMode = table.ReadTableValue<SplineOrientationMode>("SplineOrientationMode");
				// Keyframes must be assigned before BuildCurveFromKeyframes, which builds the
				// curve from them.
				data.Keyframes = table.ReadTableValueList<SplineKeyframe>("Keyframes");
				data.BuildCurveFromKeyframes();
			}
		}

		static Table USTimelineObserver_ToTable(ILuaState L, USTimelineBase _data)
		{
			var data = _data as USTimelineObserver;
			var table = USTimelineBase_ToTable(L, _data);

			table.SetTableValues("baseStates", data.baseStates);
			table.SetTableValues("observerKeyframes", data.observerKeyframes);
			return table;
		}

		static void USTimelineObserver_FromTable(Table table, USTimelineBase _data)
		{
			var data = _data as USTimelineObserver;
			USTimelineBase_FromTable(table, data);

			data.baseStates = table.ReadTableValueList<USObserverKeyframe>("baseStates");
			data.observerKeyframes = table.ReadTableValueList<USObserverKeyframe>("observerKeyframes");
			// The layer mask is not serialized; it is recomputed as every layer except
			// CutsceneActor, e.g. if that layer is 8, GetMask gives bit 8 and the complement
			// clears only that bit.
			data.layersToIgnore = ~LayerMask.GetMask(new string[] { "CutsceneActor" });
		}

		static Table USTimelineProperty_ToTable(ILuaState L, USTimelineBase _data)
		{
			var data = _data as USTimelineProperty;
			var table = USTimelineBase_ToTable(L, _data);

			table.SetTableValues("Properties", data.Properties);
			return table;
		}
		static void USTimelineProperty_FromTable(Table table, USTimelineBase _data)
		{
			var data = _data as USTimelineProperty;
			USTimelineBase_FromTable(table, data);

			data.Properties = table.ReadTableValueList<USPropertyInfo>("Properties");
		}

		public static Table ToTable(this USTimelineBase data, ILuaState L)
		{
			Func<ILuaState, USTimelineBase, Table> func = null;
			// Returns null for any type without a registered writer, including subclasses whose
			// simple name differs.
			if (!m_toTableFunc.TryGetValue(data.GetType().Name, out func))
				return null;

			return func(L, data);
		}
		public static void ReadFromTable(this Table table, out USTimelineBase value)
		{
			// value stays null whenever no reader exists for the table's type.
			value = null;

			Action<Table, USTimelineBase> func = null;

			var isFound = true;
			var typeString = table.Get<string>("Type", null);
			isFound = m_fromTableFunc.TryGetValue(typeString, out func);
			if (!isFound)
				return;

			// Name falls back to the type string, matching the omission rule in
			// USTimelineBase_ToTable.
			var name = table.Get("Name", typeString);
			var go = new GameObject(name);
			System.Type type = null;
			try
			{

				// The same type name is looked up first under JaltaVanEx, then JaltaVan, then
				// unqualified, so a track class in JaltaVanEx takes precedence over one of the same
				// name in JaltaVan.
				TypeHelper.TryFindType(string.Format("JaltaVanEx.{0}", typeString), out type);
				if (type != null) { }
				else 
				{
					TypeHelper.TryFindType(string.Format("JaltaVan.{0}", typeString), out type);
					if (type != null) { }
					else 
					{
						TypeHelper.TryFindType(typeString, out type);
					}
				}
			}
			catch (Exception)
			{
			}
			// The reader only runs once the added component really is a USTimelineBase.
			value = go.AddComponent(type) as USTimelineBase;
			if (value != null)
			{
				func(table, value);
				return;
			}

			// When the resolved type is not a USTimelineBase, the freshly created GameObject is
			// destroyed so no empty object is left in the scene.
			GameObject.Destroy(go);
		}
	}
} 
