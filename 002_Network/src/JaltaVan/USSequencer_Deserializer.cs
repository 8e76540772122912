/*
 * Rebuilds a USSequencer with its timeline containers, timelines, events, curves and keyframes
 * from a Lua table. The static constructor registers one converter per type with LuaSerializer,
 * and the reads of those types below go through LuaSerializer. Both public Deserialize overloads
 * put the root table on the shared Lua state's stack, call _Deserialize and restore the stack top
 * afterwards. _Deserialize builds an inactive sequencer GameObject, fills it from the table,
 * parents the containers under it and activates it last. Scene objects are not created here; they
 * are looked up by hierarchyPath through FindGameObjectInScene.
 */
using UniLuax;
using LuaTable = UniLuax.LuaTable;
using UniLua;
using static UniLuax.LuaTinker;
using JaltaVan;
using UnityEngine;
using Common;

namespace JaltaVan
{
	/// <summary>
	/// Every member is static, and the static constructor runs before the first use of any of them.
	/// So calling Deserialize or FindGameObjectInScene also registers the converters below.
	/// </summary>
	public static class USSequencer_Deserializer
	{
		//////////////////////////////////////
		/// 反序列化方法，从Lua表反序列化还原Unity所需的几种类型，包括继承自UnityEngine.Object的类型、自定义类型、基本类型几大类
		///
		/// 自定义类型反序列化器均注册到LuaSerializer中，该类维护了全局的类型反序列化器的字典。
		///
		/// Lua中表示几种值类型的方式：
		///   1) Unity/C#中的整形、浮点型、字符串、布尔等基本类型，Lua可以直接表示为对应的数值、布尔和字符串；
		///   2) Unity/C#中如引擎特定的表示向量、颜色的结构体，Lua中通常用数组表来表示，比如一个三维向
		///量在Lua中可表示为一个数组表{1.0, 2.0, 3.0}；
		///   3) 自定义类型，在Lua中将类中的每个域表示为同样名称的table域，比如一个有integer域的类可在Lua中表示为一个
		///{integer:10}的table；
		///   4) Unity/C#中的GameObject、Transform等对象，没有对应直接的Lua表示，通过hierarchyPath路径的方式在场景中查找。
		///////////////////////////////////////

		#region
        //////////////////////////////////////////////////////////////////////
        // Serializers
        // Transform、GameObject从场景中已有的对象中查找返回；Component、AudioClip暂不支持，返回null。
        private static System.Func<Table, object> __serializerTransform = table => {
			// A missing hierarchyPath reads as null, which FindGameObjectInScene turns into a null
			// result.
			var hierarchyPath = table.Get<string>("hierarchyPath", null);
			var gameObject = FindGameObjectInScene(hierarchyPath);
			// Returns null instead of throwing when no object matches the path.
			return gameObject != null ? gameObject.transform : null;
		};
		private static System.Func<Table, object> __serializerGameObject = table => {
			var hierarchyPath = table.Get<string>("hierarchyPath", null);
			var gameObject = FindGameObjectInScene(hierarchyPath);
			return gameObject;	// 故意使用这种拆开的写法，便于我们在此处设置断点，下同。
		};
		private static System.Func<Table, object> __serializerComponent = table => {
			return null;
		};
		private static System.Func<Table, object> __serializerAudioClip = table => {
			return null;
		};

        // 下列几个类为自定义类型，通过Lua表中的字段反序列化。
        // SplineKeyframe
		private static System.Func<Table, object> __serializerSplineKeyframe = table => {
			var splineKeyFrame = ScriptableObject.CreateInstance<SplineKeyframe>();
			// The position comes from the table's array part, slots 0, 1 and 2 as ArrayGet numbers
			// them, and each missing slot defaults to 0; {1.0, 2.0, 3.0} gives (1, 2, 3).
			splineKeyFrame.Position = new Vector3(table.ArrayGet<float>(0, 0f), table.ArrayGet<float>(1, 0f), table.ArrayGet<float>(2, 0f));
			return splineKeyFrame;
		};

        // USInternalCurve
		private static System.Func<Table, object> __serializerUSInternalCurve = table => {
			var uSInternalCurve = ScriptableObject.CreateInstance<USInternalCurve>();
			uSInternalCurve.Duration = table.Get<float>("Duration", 0f);
			uSInternalCurve.UnityAnimationCurve = LuaSerializer.ReadTableValue<AnimationCurve>(table, "UnityAnimationCurve");
			return uSInternalCurve;
		};

        // USPropertyInfo
		private static System.Func<Table, object> _serializerUSPropertyInfo = table => {
			var uSPropertyInfo = ScriptableObject.CreateInstance<USPropertyInfo>();
			// If no instance could be created, null is returned before any field is read.
			if (uSPropertyInfo == null) {
				return uSPropertyInfo;
			}
			var ptType = LuaSerializer.ReadTableValue<PropertyTypeInfo>(table, "PropertyType");
			// With no property type, the instance is returned with its names, Component and curves
			// left unset.
			if (ptType == PropertyTypeInfo.None) {
				return uSPropertyInfo;
			}
			uSPropertyInfo.propertyName = table.Get<string>("propertyName", null);
			uSPropertyInfo.fieldName = table.Get<string>("fieldName", null);
			uSPropertyInfo.Component = LuaSerializer.ReadTableValue<Component>(table, "Component");
			uSPropertyInfo.PropertyType = ptType;
			// Only the base field that matches the property type is read; for example, Float reads
			// baseFloat and leaves the other base fields at their defaults. A type with no case
			// here reads no base value but still gets names and curves.
			switch (ptType) {
				case PropertyTypeInfo.Bool: {
					uSPropertyInfo.baseBool = table.Get<bool>("baseBool", false);
					break;
				}
				case PropertyTypeInfo.Colour: {
					uSPropertyInfo.baseColour = table.Get<Color>("baseColour", default(Color));
					break;
				}
				case PropertyTypeInfo.Double: {
					uSPropertyInfo.baseDouble = table.Get<double>("baseDouble", 0.0);
					break;
				}
				case PropertyTypeInfo.Float: {
					uSPropertyInfo.baseFloat = table.Get<float>("baseFloat", 0f);
					break;
				}
				case PropertyTypeInfo.Int: {
					uSPropertyInfo.baseInt = table.Get<int>("baseInt", 0);
					break;
				}
				case PropertyTypeInfo.Long: {
					uSPropertyInfo.baseLong = table.Get<long>("baseLong", 0L);
					break;
				}
				case PropertyTypeInfo.Quat: {
					uSPropertyInfo.baseQuat = LuaSerializer.ReadTableValue<Quaternion>(table, "baseQuat");
					break;
				}
				case PropertyTypeInfo.Vec2: {
					uSPropertyInfo.baseVector2 = LuaSerializer.ReadTableValue<Vector2>(table, "baseVector2");
					break;
				}
				case PropertyTypeInfo.Vec3: {
					uSPropertyInfo.baseVector3 = LuaSerializer.ReadTableValue<Vector3>(table, "baseVector3");
					break;
				}
				case PropertyTypeInfo.Vec4: {
					uSPropertyInfo.baseVector4 = LuaSerializer.ReadTableValue<Vector4>(table, "baseVector4");
					break;
				}
			}
			// Curves are read for every property type except None, which returned earlier.
			uSPropertyInfo.curves = LuaSerializer.ReadTableValueList<USInternalCurve>(table, "curves");
			return uSPropertyInfo;
		};

        // Spline
		private static System.Func<Table, object> _serializerSpline = table => {
			// Created with new rather than ScriptableObject.CreateInstance, and only its color is
			// taken from the table.
			var ret = new Spline();
			ret.SplineColor = LuaSerializer.ReadTableValue<Color>(table, "SplineColor");
			return ret;
		};

        // USEventBase, 通过扩展方法反序列化具体的事件类型。
		private static System.Func<Table, object> _serializerUSEventBase = table => {
			USEventBase result = null;
			// The ReadFromTable extension for USEventBase decides which concrete event type to
			// build.
			table.ReadFromTable(out result);
			return result;
		};

        // USTimelineBase同上
		private static System.Func<Table, object> _serializerUSTimelineBase = table => {
			USTimelineBase result = null;
			table.ReadFromTable(out result);
			return result;
		};

        // USObserverKeyframe
		private static System.Func<Table, object> _serializerUSObserverKeyframe = table => {
			var result = ScriptableObject.CreateInstance<USObserverKeyframe>();
			if (result != null) {
				result.cameraPath = table.Get<string>("cameraPath", null);
				// fired is reset so the keyframe starts unfired, whatever the table holds.
				result.fired = false;
				result.FireTime = table.Get<float>("FireTime", 0f);
				// The camera is resolved by hierarchy path like any Transform. KeyframeCamera is
				// set only when that object exists and has a Camera; otherwise it keeps its
				// default.
				var keyframeCamera = LuaSerializer.ReadTableValue<Transform>(table, "KeyframeCamera");
				if (keyframeCamera != null) {
					var keyframeCameraComponent = keyframeCamera.GetComponent<Camera>();
					if (keyframeCameraComponent != null) {
						result.KeyframeCamera = keyframeCameraComponent;
					}
				}
			}
			return result;
		};

        // USTimelineContainer
		private static System.Func<Table, object> _serializerUSTimelineContainer = table => {
			var gameObject = new GameObject(LuaSerializer.ReadTableValue<string>(table, "Name"));
            var component = UnityUtils.RequireComponent<USTimelineContainer>(gameObject);
            component.affectedObjectPath = LuaSerializer.ReadTableValue<string>(table, "affectedObjectPath");
            component.AffectedObject = LuaSerializer.ReadTableValue<Transform>(table, "AffectedObject");
            component.Index = LuaSerializer.ReadTableValue<int>(table, "Index");
            // Each timeline is built by the USTimelineBase converter and then parented under this
            // container's GameObject.
            var timelines = LuaSerializer.ReadTableValues<USTimelineBase>(table, "Timelines");
            UnityUtils.ParentTo<USTimelineBase>(timelines, gameObject.transform);
            return component;
        };
        #endregion

		//////////////////////////////////////////////////////////////////////
		// Deserializers
		// 配置类型反序列化器，配置的过程即通过将上面的几种函数添加至反序列化的字典中
        static USSequencer_Deserializer()
        {
            // Static field initializers run before this body, so every converter field is already
            // assigned when it is registered. Each registration is keyed by its type argument.
            LuaSerializer.RegisterUserDataDeserializer<Transform>(__serializerTransform);
            LuaSerializer.RegisterUserDataDeserializer<GameObject>(__serializerGameObject);
            LuaSerializer.RegisterUserDataDeserializer<Component>(__serializerComponent);
            LuaSerializer.RegisterUserDataDeserializer<AudioClip>(__serializerAudioClip);

            // objects that aren't Unity or Microsoft namespaced
            LuaSerializer.RegisterUserDataDeserializer<SplineKeyframe>(__serializerSplineKeyframe);
            LuaSerializer.RegisterUserDataDeserializer<USInternalCurve>(__serializerUSInternalCurve);
            LuaSerializer.RegisterUserDataDeserializer<USPropertyInfo>(_serializerUSPropertyInfo);
            LuaSerializer.RegisterUserDataDeserializer<Spline>(_serializerSpline);
            LuaSerializer.RegisterUserDataDeserializer<USEventBase>(_serializerUSEventBase);
            LuaSerializer.RegisterUserDataDeserializer<USTimelineBase>(_serializerUSTimelineBase);
            LuaSerializer.RegisterUserDataDeserializer<USObserverKeyframe>(_serializerUSObserverKeyframe);
            LuaSerializer.RegisterUserDataDeserializer<USTimelineContainer>(_serializerUSTimelineContainer);
        }

		///////////////////////////////////////////////////////////////////
		// 工具方法，通过路径查找场景中的游戏对象
		public static GameObject FindGameObjectInScene(string path) {
			if (path == null) {
				return null;
			}
			// Unity's GameObject.Find accepts a slash-separated path but returns only active
			// objects, so a failed lookup falls back to a walk down the hierarchy.
			var foundByFullPath = GameObject.Find(path);
			if (foundByFullPath == null) {
				string[] arrayCombined = path.Split(new char[]
				{
					'/'
				});
				if (arrayCombined.Length > 0) {
					// The walk starts from the first segment, found by name, then follows child
					// names with FindChild. For "Root/Arm/Hand" it finds Root, then Arm under it,
					// then Hand under Arm.
					var parentObject = GameObject.Find(arrayCombined[0]);
					if (parentObject != null) {
						var content = parentObject.transform;
						// The loop stops as soon as a segment is not found, and the method then
						// returns null.
						for (int lvl = 1; lvl < arrayCombined.Length && content != null; lvl++) {
							content = content.FindChild(arrayCombined[lvl]);
						}
						return content != null ? content.gameObject : null;
					}
				}
			}
			// Reached when the full path matched, or when the first segment matched nothing, in
			// which case this is null.
			return foundByFullPath;
		}

		////////////////////////////////////////////////////////////////////////////
		public static USSequencer Deserialize(LuaTable data, System.Action<Table> externalDataHandler = null)
		{
			USSequencer result = null;
			// The stack top is saved because TableToStack puts the table on the shared Lua state's
			// stack. The finally block restores it even when deserialization throws, so repeated
			// calls do not grow the stack.
			var ls = LuaDatabase.sharedInstance.GetLuaState();
    		int top = ls.GetTop();
    		try {
                var table = LuaSerializer.TableToStack(data);
                if (table != null) {
					result = _Deserialize(table, externalDataHandler);
                }
			} finally {
				ls.SetTop(top);
			}
			return result;
		}

		/// <summary>
		/// Works like the LuaTable overload, except that the string is first turned into a table by
		/// LuaDatabase.DeserializeTable.
		/// </summary>
		public static USSequencer Deserialize(string data, System.Action<Table> externalDataHandler = null)
		{
			USSequencer result = null;
			var ls = LuaDatabase.sharedInstance.GetLuaState();
    		Table rootTable = null;
    		int top = ls.GetTop();
    		try {
                rootTable = LuaSerializer.TableToStack(LuaDatabase.sharedInstance.DeserializeTable(data));
                if (rootTable != null) {
					result = _Deserialize(rootTable, externalDataHandler);
                }
			} finally {
				ls.SetTop(top);
			}
			return result;
		}

        ////////////////////////////////////////////////////////////////////////////
		// 反序列化游戏序列，也是各种类的祖宗级的反序列化方法
		private static USSequencer _Deserialize(Table table, System.Action<Table> externalDataHandler)
		{
			USSequencer uSSequencer = null;
			if (table != null) {
				// The handler sees the root table before any GameObject is created.
				if (externalDataHandler != null) {
					externalDataHandler(table);
				}
				var sequencerGameObj = new GameObject(table.Get<string>("Name", null));
				// The sequencer object stays inactive while it is built, so Unity does not call
				// Awake or OnEnable on the USSequencer added to it until it is activated at the
				// end.
				sequencerGameObj.SetActive(false);
				uSSequencer = sequencerGameObj.AddComponent<USSequencer>();
                uSSequencer.Duration = table.Get<float>("Duration", 0f);
				uSSequencer.IsLoopping = table.Get<bool>("IsLoopping", false);
				uSSequencer.IsPingPonging = table.Get<bool>("IsPingPonging", false);
				// Missing fields take the defaults given here, so a table without PlaybackRate
				// yields a rate of 0.
				uSSequencer.PlaybackRate = table.Get<float>("PlaybackRate", 0f);
				uSSequencer.UpdateOnFixedUpdate = table.Get<bool>("UpdateOnFixedUpdate", false);
				uSSequencer.Version = table.Get<int>("Version", 0);
                LuaSerializer.ReadTableValues<Transform>(table, "ObservedObjects");
                var timelineContainers = LuaSerializer.ReadTableValues<USTimelineContainer>(table, "TimelineContainers");
                // Parenting under the inactive sequencer keeps the containers inactive in the
                // hierarchy until the sequencer is activated.
                UnityUtils.ParentTo<USTimelineContainer>(timelineContainers, sequencerGameObj.transform);
				table.Remove();	// 删除无用的表，无用的全局变量。
				sequencerGameObj.SetActive(true);
			}
			return uSSequencer;
		}
	}
}
