/*
 * Builds and drives one overhead HUD for a game entity, and keeps a static pool of floating
 * combat-text objects that all instances share. The constructor clones a base prefab under a
 * shared anchor. Create binds the prefab's child widgets, files each one into a numbered layer and
 * hides it. The setters then show or hide parts through SetActiveSelf, which moves widgets between
 * panels and sets a dirty flag. Each frame, UpdateHandlePos places the root over the entity and
 * restacks the layers when the flag is set, UpdateCurve animates live texts, and PlayCombatMsg
 * expires old texts and drains queued ones. FreeHUD parks the instance for reuse, while
 * RealDestroy destroys its objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using EasyMath;

namespace HUD
{
	public class EntryGens
	{
		
		#region 导出的接口
		/// <summary>
		/// Create sets this to false and FreeHUD sets it back to true, so it tells whether this HUD
		/// currently belongs to an entity.
		/// </summary>
		public bool isFree = true;
        private UIPanel m_uipanel;
        /// <summary>
        /// Fetched lazily from the cloned root and cached after the first hit. It stays null until
        /// m_parentRoot exists, and UpdateHandlePos hands it to SetPanelDepth.
        /// </summary>
        public UIPanel uipanel
        {
            get
            {
                if (m_uipanel == null && m_parentRoot != null)
                {
                    m_uipanel = m_parentRoot.GetComponent<UIPanel>();
                }
                return m_uipanel;
            }
        }
        /// <summary>
        /// The panel that parks pooled combat texts and hidden widgets, shared by every instance.
        /// The setter also caches the panel's transform for FreeTargetMsg, and it reads
        /// value.cachedTransform, so the value assigned must not be null.
        /// </summary>
        public static UIPanel subPanel
        {
            get { return m_subPanel; }
            set
            {
                m_subPanel = value;
                m_subPanelTrans = m_subPanel.cachedTransform;
            }
        }
        private static GameObject ms_HUDBaseComponentCache;
        private static GameObject ms_HUDCombatComponentCache;
        /// <summary>
        /// Loads lazily through InitCacheData. It can still return null when HUDPlayer.Instance is
        /// absent, which is why the constructor and CreateCombatMsg test it before cloning.
        /// </summary>
        public static GameObject HUDBaseComponentCache
		{
			get
			{
				if ( ms_HUDBaseComponentCache == null )
				{
					InitCacheData();
				}
				return ms_HUDBaseComponentCache;
			}
		}
		/// <summary>
		/// Same lazy load as the base cache, for the floating-text prefab that CreateCombatMsg
		/// clones into the pool.
		/// </summary>
		public static GameObject HUDCombatComponentCache
		{
			get
			{
				if ( ms_HUDCombatComponentCache == null )
				{
					InitCacheData();
				}
				return ms_HUDCombatComponentCache;
			}
		}
        /// <summary>
        /// The delegate is built once and kept, so the ForEach in UpdateHandlePos does not allocate
        /// a new method-group delegate on every dirty frame.
        /// </summary>
        private Action<int, List<WidgetHierarchy>> _action_AutoSetUIHierarchy;
        private Action<int, List<WidgetHierarchy>> action_AutoSetUIHierarchy
        {
            get
            {
                if (_action_AutoSetUIHierarchy == null)
                {
                    _action_AutoSetUIHierarchy = AutoSetUIHierarchy;
                }
                return _action_AutoSetUIHierarchy;
            }
        }
        /// <summary>
        /// Cached for the same reason: AddUIToTargetIndex re-sorts the layer dictionary with it on
        /// every insert.
        /// </summary>
        private System.Comparison<int> _comparison_Sort_uiWidgetHierarchyDict;
        private System.Comparison<int> comparison_Sort_uiWidgetHierarchyDict
        {
            get
            {
                if (_comparison_Sort_uiWidgetHierarchyDict == null)
                {
                    _comparison_Sort_uiWidgetHierarchyDict = SortLayer;
                }
                return _comparison_Sort_uiWidgetHierarchyDict;
            }
        }
        private static bool m_overPower = false;
        /// <summary>
        /// Static, so it affects every instance. The setter switches the font size that
        /// SetCombatMsg applies to new texts, 65x65 when set and 40x40 otherwise. While it is set,
        /// SetCombatMsg also picks the default up curve instead of a directional one.
        /// </summary>
        public static bool overPower
        {
            get { return m_overPower; }
            set
            {
                m_overPower = value;
                ms_usedUIArraySize = m_overPower ? m_overPowerUIArraySize : m_normalUIArraySize;
            }
        }
		/// <summary>
		/// Reads null until Create has bound the label. Writing sets the label text and also
		/// renames the root GameObject, with null turned into an empty string for both.
		/// </summary>
		public String nameText
		{
			get
			{
				if (m_characterMsg != null && m_characterMsg.label != null)
				{
					return m_characterMsg.label.text;
				}
				return null;
			}
			set
			{
				if (m_characterMsg != null && m_characterMsg.label != null)
				{
					m_characterMsg.label.text = value ?? string.Empty;
				}
				if (m_parentRoot != null && m_parentRoot.gameObject != null)
				{
					m_parentRoot.gameObject.name = value ?? string.Empty;
				}
			}
		}
        #endregion



		/// <summary>
		/// Transform of the cloned base prefab. It stays null when the clone fails, and then Create
		/// returns false without binding anything.
		/// </summary>
		public Transform            m_parentRoot;
		public Entry_CharaMsg m_characterMsg;
		public Entry_SpecialMark m_characterMark;

		/// <summary>
		/// 用于创建飘字的记录列表
		/// </summary>
		public BetterList<Entry_CombatMsg> m_usingCombatMsgList = new BetterList<Entry_CombatMsg>();

		/// <summary>
		/// 用于存放没有在用的对象
		/// </summary>
		public static BetterList<Entry_CombatMsg> m_freeCombatMsgList = new BetterList<Entry_CombatMsg>();
        
        /// <summary>
        /// A list of queues of pending messages. On each burst tick, PlayCombatMsg takes the head
        /// of every queue and removes queues once they are empty.
        /// </summary>
        public BetterList<List<HUDPlayer.CombatMsg>> m_allCombatMsgs = new BetterList<List<HUDPlayer.CombatMsg>>();
		/// <summary>
		/// Scratch field that UpdateCurve reuses while it walks the live texts.
		/// </summary>
		private Entry_CombatMsg m_curCombatMsg;
        /// <summary>
        /// The entity code given to Create. UpdateHandlePos uses it to look up the entity, and
        /// ActiveListener ignores callbacks whose code differs. With a code of 0, no listener
        /// callback is ever made.
        /// </summary>
        public ulong tempCode;

        /// <summary>
        /// The current quest-mark state. SetQuestMarkPos compares against it to decide whether to
        /// mark the layout dirty, and UpdateMarkMonster reads it to choose the transition.
        /// </summary>
        private ModMarkType modMarkType = ModMarkType.MARK_DEFAULT;

        /// <summary>
        /// Maps a layer index to the widget groups drawn at that height. It is kept sorted by
        /// ascending key, so the layout stacks layer 0 at the bottom and each higher index above
        /// the layers below it.
        /// </summary>
        private Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<int, List<WidgetHierarchy>> m_uiWidgetHierarchyDict = new Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<int, List<WidgetHierarchy>>();
        /// <summary>
        /// Maps each registered GameObject to its layout entry. SetActiveSelf acts only on objects
        /// found here, so a widget that was never passed to AddGameObjectToWidgetHierarchy ignores
        /// visibility calls.
        /// </summary>
        private Common.CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<GameObject, WidgetHierarchy> m_gameObjectStateDict = new Common.CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<GameObject, WidgetHierarchy>();



        /// <summary>
        /// Scratch output for the curve position. It starts off screen, and UpdateCurve passes it
        /// by ref to UpdatePos on every text.
        /// </summary>
        private Vector2 newPos = new Vector2(-Screen.width, -Screen.height);
		/// <summary>
		/// Scratch outputs for the curve's alpha and scale, reused across messages and frames by
		/// UpdateCurve.
		/// </summary>
		private float newAlpha = 1.0f;
		private float scale = 1.0f;



		/// <summary>
		/// The first instance finds the shared anchor and SubPanel under root. Later instances
		/// reuse those statics, and root goes unused. The cloned prefab is parked at z = -10000 and
		/// named after the entity; if no prefab is cached, m_parentRoot stays null.
		/// </summary>
		public EntryGens(UIPanel root, string name)
		{
            if (anchor == null || subPanel == null)
            {
                var t = root.cachedTransform;
                anchor = t.FindChild("Anchor");
                subPanel = Common.CommonHelper.UIHelps.GetComponentInChild<UIPanel>(t, "SubPanel");
            }
			GameObject tempHUDBaseObj = null;
            if (HUDBaseComponentCache != null)
                tempHUDBaseObj = HUDHelper.AddChild(anchor.gameObject, HUDBaseComponentCache);
            if (tempHUDBaseObj != null)
            {
                m_parentRoot = tempHUDBaseObj.transform;
                m_parentRoot.localPosition = _disablePos;
                this.nameText = name;
            }
		}

		/// <summary>
		/// Binds the prefab's named children, registers each one in its layer and hides it, then
		/// starts the burst and life clocks. The setters, PlayCombatMsg and GenLifeEnd all rely on
		/// state set here, so Create has to run first.
		/// </summary>
		public bool Create(ulong tagCode)
		{
            // Stored before anything else, because every SetActiveSelf call below passes this code
            // on to the listener.
            tempCode = tagCode;

			if (m_parentRoot == null || anchor == null)
			{
				return false;
			}
            
            // Hooked up before the hide calls below. Hiding the name, HP or MP therefore also
            // hides the title and the bar backgrounds through ActiveListener.
            setActiveListener = ActiveListener;

			m_characterMsg = new Entry_CharaMsg();
            m_characterMsg.label = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(m_parentRoot, "HeadText");
            if (m_characterMsg.label != null)
            {
                // Each widget is registered before it is hidden, because SetActiveSelf does
                // nothing for objects that are not yet in m_gameObjectStateDict.
                AddGameObjectToWidgetHierarchy(m_characterMsg.label.gameObject, (int)HUDLayerSetting.LAYER_NAME, true);
                SetActiveSelf(m_characterMsg.label.gameObject, false, this.tempCode, SetHUDActiveType.PLAYER_NAME);
            }
            m_characterMsg.targetHP = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(m_parentRoot, "HP_Sprite");
            m_characterMsg.targetMP = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(m_parentRoot, "MP_Sprite");
            m_characterMsg.targetInfoHp = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(m_parentRoot, "HP_Sprite/HP_BG_Sprite");
            m_characterMsg.targetInfoMp = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(m_parentRoot, "MP_Sprite/MP_BG_Sprite");
            m_characterMsg.titleName = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(m_parentRoot, "Title_Text");
            m_characterMsg.titleBg = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(m_parentRoot, "Title_Text/Title_BG");
            m_characterMsg.playerLimiteTitle = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(m_parentRoot, "LimiteTitle_Sprite");

            if (m_characterMsg.targetHP != null)
            {
                AddGameObjectToWidgetHierarchy(m_characterMsg.targetHP.gameObject, (int)HUDLayerSetting.LAYER_HP, true);
                SetActiveSelf(m_characterMsg.targetHP.gameObject, false, this.tempCode, SetHUDActiveType.PLAYER_HP);
            }
            if (m_characterMsg.targetMP != null)
            {
                AddGameObjectToWidgetHierarchy(m_characterMsg.targetMP.gameObject, (int)HUDLayerSetting.LAYER_MP, true);
                SetActiveSelf(m_characterMsg.targetMP.gameObject, false, this.tempCode, SetHUDActiveType.PLAYER_MP);
            }
			if ( m_characterMsg.titleName != null )
			{
                AddGameObjectToWidgetHierarchy(m_characterMsg.titleName.gameObject, (int)HUDLayerSetting.LAYER_TITLE, true);
                SetActiveSelf(m_characterMsg.titleName.gameObject, false, this.tempCode, SetHUDActiveType.PLAYER_TITLE);
			}
			if ( m_characterMsg.playerLimiteTitle != null )
			{
                AddGameObjectToWidgetHierarchy(m_characterMsg.playerLimiteTitle.gameObject, (int)HUDLayerSetting.LAYER_LIMITETITLE, true);
                SetActiveSelf(m_characterMsg.playerLimiteTitle.gameObject, false, this.tempCode, SetHUDActiveType.PLAYER_LIMITETITLE);
            }

            m_characterMark = new Entry_SpecialMark();
            // The two monster marks are registered with toArrange false, unlike the player widgets
            // above. The boss mark shares layer 2 with the name label.
            m_characterMark.monsterMark = m_parentRoot.FindChild("monsterMark").GetComponent<UISprite>();
            if (m_characterMark.monsterMark != null)
            {
                AddGameObjectToWidgetHierarchy(m_characterMark.monsterMark.gameObject, (int)HUDLayerSetting.LAYER_MONSTERMARK1, false);
                SetActiveSelf(m_characterMark.monsterMark.gameObject, false, this.tempCode, SetHUDActiveType.MONSTER_TASK);
            }
            m_characterMark.monsterMark_Boss = m_parentRoot.FindChild("monsterMark_Boss").GetComponent<UISprite>();
            if (m_characterMark.monsterMark_Boss != null)
            {
                AddGameObjectToWidgetHierarchy(m_characterMark.monsterMark_Boss.gameObject, (int)HUDLayerSetting.LAYER_MONSTERMARK_BOSS, false);
                SetActiveSelf(m_characterMark.monsterMark_Boss.gameObject, false, this.tempCode, SetHUDActiveType.MONSTER_BOSS);
            }

            // Binds the PK mark array texture once, sizes it and registers it hidden on layer 2.
            CreatePKMarkMsg(m_parentRoot, false);

            m_characterMsg.playerDarkLandLebel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(m_parentRoot, "SpecailLabel1");
            m_characterMsg.playerDarkLandSprite = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(m_parentRoot, "SpecailLabel1/Texture");
            if (m_characterMsg.playerDarkLandLebel != null)
            {
                AddGameObjectToWidgetHierarchy(m_characterMsg.playerDarkLandLebel.gameObject, (int)HUDLayerSetting.LAYER_DARKLAND, true);
                SetActiveSelf(m_characterMsg.playerDarkLandLebel.gameObject, false, this.tempCode, SetHUDActiveType.PLAYER_DARKLAND);
            }

            // Burst clock of 0.2 s, which paces how fast PlayCombatMsg drains queued messages, and
            // life clock of 60 s, which GenLifeEnd counts down while the HUD is idle.
            m_msgPlayClock = new Common.CommonHelper.Clocks(m_burstIntervalTime, false);
			lifeTimeClock = new Common.CommonHelper.Clocks(m_lifeTime, false);

			isFree = false;

			return true;
		}

		/// <summary>
		/// 释放资源
		/// </summary>
		public static void ReleaseDatas(int leftCount = -1)
		{
            if (m_freeCombatMsgList != null)
            {
                // A negative leftCount empties the pool; otherwise the pool keeps leftCount
                // entries. For example, size 10 and leftCount 3 pops 7, while size 2 and leftCount
                // 3 pops none. Entries are popped from the end and their cloned objects destroyed.
                bool deleteAll = leftCount < 0;
                int deleteCount = deleteAll ? m_freeCombatMsgList.size : (m_freeCombatMsgList.size <= leftCount ? 0 : m_freeCombatMsgList.size - leftCount);
                for (int i = deleteCount - 1; i >= 0; i--)
                {
                    Entry_CombatMsg tempMsg = m_freeCombatMsgList.Pop();
                    if (tempMsg != null && tempMsg.m_tranTarget != null)
                    {
                        GameObject.Destroy(tempMsg.m_tranTarget);
                    }
                }
            }
		}

        /// <summary>
        /// UpdateHandlePos resets this to 0 at the start of every call.
        /// </summary>
        public int depthID = 0;
		/// <summary>
		/// 扩大缓冲池
		/// </summary>
		public void EnlargePool()
		{
			// Grows the shared pool by m_enlargeContainerNum entries, which is 2. Because the pool
			// is static, the new objects serve every instance, not just this one.
			CreateCombatMsg(m_enlargeContainerNum, true);
		}

		/// <summary>
		/// Clones the combat prefab under the shared sub panel, binds its ArrayTexture child to the
		/// number atlas, parks it and pushes it into the free pool. The loop stops at the first
		/// failed clone, so fewer than count entries can be added. subPanel must already be set by
		/// a constructor.
		/// </summary>
		private static void CreateCombatMsg(int count, bool setActive = false)
		{
			for (int i = 0; i < count; i++)
			{
				Entry_CombatMsg newMsg = new Entry_CombatMsg();
				if (HUDCombatComponentCache != null)
				{
                    newMsg.m_tranTarget = HUDHelper.AddChild(subPanel.gameObject, HUDCombatComponentCache);
					// Uses Unity's object truth test, which is false both for null and for a
					// destroyed object.
					if (newMsg.m_tranTarget)
					{
                        newMsg.arrayTexture = Common.CommonHelper.UIHelps.GetComponentInChild<UIArrayTexture>(newMsg.rootTran, msr_arrayTextStr);
						if (newMsg.arrayTexture != null)
						{
							newMsg.arrayTexture.atlas = Singleton<HUDTextMonoBehaviour>.Instance.numberAtlas;
						}
						newMsg.time = 0.0f;
						SetActiveCombatMsg(newMsg, setActive);
						m_freeCombatMsgList.Add(newMsg);
					}
					else
					{
						break;
					}
				}
				else
				{
					break;
				}
			}
		}

        /// <summary>
        /// Public way to prewarm the shared pool, for example before the first combat texts are
        /// needed.
        /// </summary>
        public static void CreateBaseCombatMsg(int count, bool setActive = false)
		{
			CreateCombatMsg(count, setActive);
		}

		/// <summary>
		/// The array texture is looked up, given its atlas and registered only on the first call.
		/// Every call re-applies the 26x28 mark size and the requested visibility.
		/// </summary>
		private void CreatePKMarkMsg(Transform parent, bool setActive = false)
		{
            if (this.m_characterMark != null)
            {
                if (this.m_characterMark.arrayTexture == null)
                {
                    this.m_characterMark.arrayTexture = Common.CommonHelper.UIHelps.GetComponentInChild<UIArrayTexture>(parent, "PKMark_ArrayTexture");
                    if (this.m_characterMark.arrayTexture != null)
                    {
                        this.m_characterMark.arrayTexture.atlas = UIResourPath.GetAtlas(ResourceType.Public, pkAssaultMarkPicName, new string[1] { modMarkAtlasName });
                        AddGameObjectToWidgetHierarchy(m_characterMark.arrayTexture.gameObject, (int)HUDLayerSetting.LAYER_PKMARK, true);
                    }
                }
                if (this.m_characterMark.arrayTexture != null)
                {
                    this.m_characterMark.arrayTexture.SetFontSize(m_markSize.x, m_markSize.y);
                    SetActiveSelf(m_characterMark.arrayTexture.gameObject, setActive, this.tempCode, SetHUDActiveType.PLAYER_PKMARK);
                }
            }
		}

		/// <summary>
		/// 真正释放资源
		/// </summary>
		public bool RealDestroy()
		{
			// Texts go back to the shared pool first, so they survive when the root is destroyed.
			// Every registered object is then destroyed as well, because hidden widgets are
			// reparented under the shared sub panel and would not go with m_parentRoot. Always
			// returns true.
			FreeAllMsg();
			DestroyEntry.Destroy(ref this.m_characterMsg);         
			if (m_parentRoot != null)
			{
				GameObject.Destroy(m_parentRoot.gameObject);
			}
            var keys = m_gameObjectStateDict.keys;
            if (keys != null)
            {
                for (var i = 0; i < keys.Count; i++)
                {
                    var go = keys[i];
                    if (go != null)
                    {
                        GameObject.Destroy(go);
                    }
                }
            }
            m_usingCombatMsgList.Release();
            m_allCombatMsgs.Release();
            setActiveListener = null;
			return true;
		}
		
		/// <summary>
		/// 释放对象
		/// </summary>
		/// <param name="targetMsg"></param>
		/// <param name="removeFromIndex"></param>
		private void FreeTargetMsg(ref Entry_CombatMsg targetMsg, int removeFromIndex)
		{
			// Moves the text back under the sub panel and parks it at z = -10000. It clears its
			// timers, renames it, then removes it from the using list at removeFromIndex and adds
			// it to the free pool. removeFromIndex must be targetMsg's own position in the list.
			// When the sub panel transform is missing, nothing happens and the text stays in use.
			if (targetMsg != null && targetMsg.m_tranTarget != null && m_subPanelTrans != null)
			{
                Transform root = targetMsg.rootTran;
				root.parent = m_subPanelTrans;
                root.localPosition = _disablePos;

				targetMsg.time = 0f;
				targetMsg.stay = 0f;
                
				targetMsg.m_tranTarget.name = msr_freeTextStr;
				SetActiveCombatMsg(targetMsg, false);
				m_usingCombatMsgList.RemoveAt(removeFromIndex);
				
				m_freeCombatMsgList.Add(targetMsg);
			}
		}

		/// <summary>
		/// 释放最上面的一个飘字
		/// </summary>
		/// <param name="removeFromIndex"></param>
		public void FreeOneMsg(int removeFromIndex = 0)
		{
			// The default index 0 is the oldest live text, because AddCombatMsg appends new ones
			// at the end.
			if (m_usingCombatMsgList.size > removeFromIndex)
			{
				Entry_CombatMsg msg = m_usingCombatMsgList[removeFromIndex];
				if (msg != null)
				{
					FreeTargetMsg(ref msg, removeFromIndex);
				}
			}
		}

		/// <summary>
		/// 释放全部飘字
		/// </summary>
		public void FreeAllMsg()
		{
			// Walks backward so that each RemoveAt only shifts entries that have already been
			// visited.
			for (int i = m_usingCombatMsgList.size - 1; i >= 0; i--)
			{
				FreeOneMsg(i);
			}
		}

		/// <summary>
		/// 从资源池中获取一个可用的HUD飘字
		/// </summary>
		/// <param name="getMsg"></param>
		/// <param name="index"></param>
		/// <returns>是否能够得到可用的飘字</returns>
		private static bool GetUsableCombatMsgFromFreePool(out Entry_CombatMsg getMsg, ref int index)
		{
			// Pops from the end of the shared free pool and reports success when the popped entry
			// is non-null. With an empty pool the loop body never runs and the method returns
			// false.
			getMsg = null;
            if (m_freeCombatMsgList != null)
            {
                for (int i = m_freeCombatMsgList.size - 1; i >= 0; i++)
                {
                    index = i;
                    getMsg = m_freeCombatMsgList.Pop();
                    if (getMsg != null)
                    {
                        return true;
                    }
                }
            }
			return false;
		}


		private static Vector2 m_markSize = new Vector2(26f, 28f);
		private static Vector2 m_markPos_Boss = new Vector2(-40f, 35f);
		/// <summary>
		/// The two font sizes for combat texts; the overPower setter copies one of them into
		/// ms_usedUIArraySize.
		/// </summary>
		public static Vector2 m_normalUIArraySize = new Vector2(40f, 40f);
		public static Vector2 m_overPowerUIArraySize = new Vector2(65f, 65f);
		private static Vector2 ms_usedUIArraySize = new Vector2(40f, 40f);
        /// <summary>
        /// How many texts EnlargePool adds each time the free pool runs low.
        /// </summary>
        private static int m_enlargeContainerNum = 2;
        /// <summary>
        /// Static fields below are shared by every HUD instance: the anchor that holds the roots,
        /// the sub panel that parks pooled and hidden widgets, and scratch positions.
        /// </summary>
        private static Transform anchor;
        private static UIPanel m_subPanel = null;
        private static Transform m_subPanelTrans = null;
        /// <summary>
        /// Scratch positions that each UpdateHandlePos call overwrites before reading, so no values
        /// carry over between entities.
        /// </summary>
        private static Vector3 _targetViewPos = HUDHelper.HUD_Impossible_Position;
        private static Vector3 _targetWorldPos = Vector3.zero;
        private static Vector2 _targetProjPos = Vector2.zero;
        private const float msr_disable_z = -10000f;
        /// <summary>
        /// Parking position: objects are pushed to z = -10000 instead of being deactivated.
        /// </summary>
        private static Vector3 _disablePos = new Vector3(0f, 0f, msr_disable_z);
        private static UILabel.Effect m_effect = UILabel.Effect.None;

		/// <summary>
		/// 注销HUD
		/// </summary>
		/// <returns></returns>
		public bool FreeHUD()
		{
			// Hides every part, clears the name, resets the marks and the life clock, and flags
			// the HUD as free. The finally block parks and renames the root even if a step throws.
			// Because there is no catch, the exception still propagates and true is returned only
			// on success.
			try
			{
				FreeAllMsg();
				UnableHeadBlood();
				DisableHeadText();
				UnableHeadHp();
				this.SetMonsterMark(ModMarkType.MARK_DEFAULT, false);
				this.SetBossMark(false);
                this.SetPlayerMarkClose();
				if (m_characterMsg != null)
				{
					if (m_characterMsg.titleName != null)
					{
                        SetActiveSelf(m_characterMsg.titleName.gameObject, false, this.tempCode, SetHUDActiveType.PLAYER_TITLE);
					}
					if (m_characterMsg.playerDarkLandLebel != null)
					{
                        SetActiveSelf(m_characterMsg.playerDarkLandLebel.gameObject, false, this.tempCode, SetHUDActiveType.PLAYER_DARKLAND);
					}
					if (m_characterMsg.playerLimiteTitle != null)
					{
                        SetActiveSelf(m_characterMsg.playerLimiteTitle.gameObject, false, this.tempCode, SetHUDActiveType.PLAYER_LIMITETITLE);
					}
				}
				ResetLifeTime();

                // Title id 0 with toShow false hides the limit-title sprite.
                this.SetLimiteTitle(0, false, Vector2.zero);

				isFree = true;
			}
			finally
			{
				if (this.m_parentRoot != null)
				{
					m_parentRoot.name = msr_freeHUDStr;
                    m_parentRoot.localPosition = _disablePos;
				}
			}

			return true;
		}

		/// <summary>
		/// Empty or null content yields null. When the free pool holds no more than
		/// remainDataLength entries, it first grows by 2; for example, an empty pool with
		/// remainDataLength 0 grows to 2 before one entry is taken. The taken text is stamped with
		/// Time.time, reset, filled and appended to the using list.
		/// </summary>
		public Entry_CombatMsg AddCombatMsg(string content, Color color, float delayTime, uint attResults, CombatMsgDir combatMsgDir, uint remainDataLength = 0)
		{
			if (string.IsNullOrEmpty(content))
			{
				return null;
			}
            if (m_freeCombatMsgList.size <= remainDataLength)
			{
				EnlargePool();
			}
			Entry_CombatMsg getMsg = null;
			int freeIndex = 0;
			if (GetUsableCombatMsgFromFreePool(out getMsg, ref freeIndex))
			{
				if (getMsg != null)
				{
					getMsg.SetBaseInfo(msr_usedTextStr, Time.time, attResults, delayTime, combatMsgDir);
					SetActiveCombatMsg(getMsg, true);
					getMsg.SetMessage(content, color);
					m_usingCombatMsgList.Add(getMsg);
				}
			}
			return getMsg;
		}
		
		/// <summary>
		/// 激活飘字
		/// </summary>
		/// <param name="targetCombatMsg"></param>
		/// <param name="setActive"></param>
		private static void SetActiveCombatMsg(Entry_CombatMsg targetCombatMsg, bool setActive = true)
		{
			if (targetCombatMsg != null && targetCombatMsg.rootTran != null
				&& targetCombatMsg.arrayTexture != null)
			{
				if (setActive)
				{
					targetCombatMsg.arrayTexture.cachedTransform.localPosition = Vector3.zero;
					targetCombatMsg.arrayTexture.cachedTransform.localScale = Vector3.one;
					targetCombatMsg.arrayTexture.alpha = 1f;
				}
				else
				{
                    targetCombatMsg.rootTran.localPosition = _disablePos;
					targetCombatMsg.rootTran.localScale = Vector3.one;
				}
			}

		}

		/// <summary>
		/// Leaves at most one assault icon on the mark. SoleMode shows the assault icon, BeastMode
		/// shows assault-all, and any other flag removes both. Each branch deletes the other icon
		/// before adding its own.
		/// </summary>
		public void SetPKMode(PelnoTra.PKFlag pkMode)
		{
			if (pkMode == PelnoTra.PKFlag.SoleMode)
			{
				this.SetPlayerMark(ModMarkType.MARK_PLAYER_PKASSAULTALL, UIArrayTexture.SpriteSetMethod.Delete, false);
				this.SetPlayerMark(ModMarkType.MARK_PLAYER_PKASSAULT, UIArrayTexture.SpriteSetMethod.Add, false);
			}
			else if (pkMode == PelnoTra.PKFlag.BeastMode)
			{
				this.SetPlayerMark(ModMarkType.MARK_PLAYER_PKASSAULT, UIArrayTexture.SpriteSetMethod.Delete, false);
				this.SetPlayerMark(ModMarkType.MARK_PLAYER_PKASSAULTALL, UIArrayTexture.SpriteSetMethod.Add, false);
			}
			else
			{
				this.SetPlayerMark(ModMarkType.MARK_PLAYER_PKASSAULTALL, UIArrayTexture.SpriteSetMethod.Delete, false);
				this.SetPlayerMark(ModMarkType.MARK_PLAYER_PKASSAULT, UIArrayTexture.SpriteSetMethod.Delete, false);
			}
			MarkUIChanged();
		}

		public void SetPKProtected(bool isProtected = false)
		{
			if (isProtected)
			{
				this.SetPlayerMark(ModMarkType.MARK_PLAYER_PKPROTECTED, UIArrayTexture.SpriteSetMethod.Add, false);
			}
			else
			{
				this.SetPlayerMark(ModMarkType.MARK_PLAYER_PKPROTECTED, UIArrayTexture.SpriteSetMethod.Delete, false);
			}
			MarkUIChanged();
		}
		
		/// <summary>
		/// The label shows only when both the caller and the global showTargetName allow it. The
		/// colour is reset to white, the name is set, the HUD is repositioned at once, and the PK
		/// mark is moved to fit the new label width. Create must have run, because m_characterMsg
		/// is read without a null check.
		/// </summary>
		public void SetHeadText(String text, bool showTagName = true)
		{
			bool setAct = showTagName && HUDTextMonoBehaviour.showTargetName;
			if (m_characterMsg.label != null)
			{
				MarkUIChanged();
                SetActiveSelf(m_characterMsg.label.gameObject, setAct, tempCode, SetHUDActiveType.PLAYER_NAME);
				((UIWidget)m_characterMsg.label).color = UnityEngine.Color.white;
			}
            nameText = text;

            HUDCameraInfo tempCameraInfo = HUDTextMonoBehaviour.cameraInfo;
            UpdateHandlePos(ref tempCameraInfo);
            this.SetPlayerStatePicPos();
        }

		/// <summary>
		/// HUDHelper.SetHeadTitlePos fills the title text and background. The title's visibility
		/// then goes through SetActiveSelf, so a deactive list can still hide it.
		/// </summary>
		public void SetHeadTitle(string titleName, string bgName, int bgPos, bool toShow)
		{
			if (m_characterMsg == null || m_characterMsg.titleName == null)
			{
				return;
			}
			HUDHelper.SetHeadTitlePos(titleName, m_characterMsg.titleName, bgName, m_characterMsg.titleBg, bgPos, toShow);
            SetActiveSelf(m_characterMsg.titleName.gameObject, toShow, this.tempCode, SetHUDActiveType.PLAYER_TITLE);
			MarkUIChanged();
		}

		/// <summary>
		/// Bar visibility also needs the global showStateBar. HP and MP are written as fill
		/// amounts, and the position is refreshed right away with the current camera info.
		/// </summary>
		public void SetHeadBlood(float hp, float mp, bool showTagHP = true, bool showTagMP = false)
		{
			if (m_characterMsg == null)
			{
				return;
			}
			bool setActHp = showTagHP && HUDTextMonoBehaviour.showStateBar;
			bool setActMp = showTagMP && HUDTextMonoBehaviour.showStateBar;
			if (m_characterMsg.targetHP != null)
			{
				// Marks the layout dirty only when the requested state differs from the object's
				// current activeInHierarchy.
				MarkUIChanged(m_characterMsg.targetHP.gameObject, setActHp);
                SetActiveSelf(m_characterMsg.targetHP.gameObject, setActHp, this.tempCode, SetHUDActiveType.PLAYER_HP);
				m_characterMsg.targetHP.fillAmount = hp;
			}
			if (m_characterMsg.targetMP != null)
			{
                SetActiveSelf(m_characterMsg.targetMP.gameObject, setActHp, this.tempCode, SetHUDActiveType.PLAYER_MP);
				m_characterMsg.targetMP.fillAmount = mp;
			}
            HUDCameraInfo tempCameraInfo = HUDTextMonoBehaviour.cameraInfo;
            UpdateHandlePos(ref tempCameraInfo);
		}

		/// <summary>
		/// With isRelativeHp the value is added to the current fill, so 0.5 plus -0.2 gives 0.3.
		/// Otherwise hp replaces the fill.
		/// </summary>
		public void SetHeadHp(float hp, bool showTagHP = true, bool isRelativeHp = false)
		{
			if (m_characterMsg == null)
			{
				return;
			}

			bool setActHp = showTagHP && HUDTextMonoBehaviour.showStateBar;
			if (m_characterMsg.targetHP != null)
			{
				MarkUIChanged(m_characterMsg.targetHP.gameObject, setActHp);
                SetActiveSelf(m_characterMsg.targetHP.gameObject, setActHp, this.tempCode, SetHUDActiveType.PLAYER_HP);
                if (isRelativeHp)
                {
                    m_characterMsg.targetHP.fillAmount += hp;
                }
                else
                {
                    m_characterMsg.targetHP.fillAmount = hp;
                }
			}
		}

		/// <summary>
		/// Puts the PK mark to the left of the name. Its x is the label's x minus (label width + 5
		/// + mark width) / 2; for example, widths 100 and 26 shift it left by 65.5. When the label
		/// object is inactive, the mark sits at the label's position.
		/// </summary>
		public void SetPlayerStatePicPos()
		{
			if (m_characterMsg == null)
			{
				return;
			}
			if (m_characterMsg.label != null && m_characterMark.arrayTexture != null)
			{
				var labelTrans = ((UIRect)m_characterMsg.label).cachedTransform;
				var position = labelTrans.localPosition;
				if (m_characterMsg.label.gameObject.activeSelf)
				{
					position.x -= (((UIWidget)m_characterMsg.label).width + 5 + m_characterMark.arrayTexture.textureWidgh) / 2f;
				}
				var arrayTrans = ((UIRect)m_characterMark.arrayTexture).cachedTransform;
                arrayTrans.localPosition = position;
			}

			MarkUIChanged();
		}

		/// <summary>
		/// Same placement rule for the boss mark, using the sprite's width, plus a rise of half the
		/// label height; a label 20 high lifts the mark by 10.
		/// </summary>
		public void SetMonsterMarkPos()
		{
			if (m_characterMsg == null)
			{
				return;
			}
			if (m_characterMsg.label != null && m_characterMark.monsterMark_Boss != null)
			{
				var labelTrans = ((UIRect)m_characterMsg.label).cachedTransform;
				var position = labelTrans.localPosition;
				if (m_characterMsg.label.gameObject.activeSelf)
				{
					position.x -= (((UIWidget)m_characterMsg.label).width + 5 + ((UIWidget)m_characterMark.monsterMark_Boss).width) / 2f;
				}
				position.y += ((UIWidget)m_characterMsg.label).height / 2f;
				var arrayTrans = ((UIRect)m_characterMark.monsterMark_Boss).cachedTransform;
				arrayTrans.localPosition = position;

				MarkUIChanged();
			}
		}

		/// <summary>
		/// MP-only counterpart of SetHeadHp; it too is gated by showStateBar.
		/// </summary>
		public void SetHeadMp(float mp, bool showTagMP = false)
		{
			if (m_characterMsg == null)
			{
				return;
			}

			bool setActMp = showTagMP && HUDTextMonoBehaviour.showStateBar;
			if (m_characterMsg.targetMP != null)
			{
				MarkUIChanged(m_characterMsg.targetMP.gameObject, setActMp);
                SetActiveSelf(m_characterMsg.targetMP.gameObject, setActMp, this.tempCode, SetHUDActiveType.PLAYER_MP);
				m_characterMsg.targetMP.fillAmount = mp;
			}
		}

		/// <summary>
		/// 试图获得怪物头顶任务图标的位置
		/// </summary>
		/// <param name="markType"></param>
		private void SetQuestMarkPos(ModMarkType markType = ModMarkType.MARK_DEFAULT)
		{
			if (m_characterMsg == null)
			{
				return;
			}

			if (modMarkType != markType)
			{
				MarkUIChanged();
			}
			switch (markType)
			{
				case ModMarkType.MARK_QUESTMONSTER_SELECTED:
				{
					modMarkType = ModMarkType.MARK_QUESTMONSTER_SELECTED;
					if (this.m_characterMark.monsterMark != null && m_characterMsg.label != null)
					{
						var arrayTrans = ((UIRect)m_characterMark.monsterMark).cachedTransform;
						var position = arrayTrans.localPosition;
						position.x = 0f;
						arrayTrans.localPosition = position;
						SetQuestMonsterMarkSprite(1.1f);
					}
				}
					break;
				case ModMarkType.MARK_QUESTMONSTER_NOSELECTED:
				{
					modMarkType = ModMarkType.MARK_QUESTMONSTER_NOSELECTED;
					if (this.m_characterMark.monsterMark != null)
					{
						var arrayTrans = ((UIRect)m_characterMark.monsterMark).cachedTransform;
						var position = arrayTrans.localPosition;
						position.x = 0f;
						arrayTrans.localPosition = position;
						SetQuestMonsterMarkSprite(.7f);
					}
				}
					break;
				default:
				{
					modMarkType = ModMarkType.MARK_DEFAULT;
				}
					break;
			}
		}

		private static string modMarkAtlasName = "public_0";
		private static string pkProtectMarkPicName = "shield";
		private static string pkAssaultMarkPicName = "kill";
		private static string pkAssaultAllMarkPicName = "killall";
		private static string questMonsterMarkPicName = "gantanhao";

		/// <summary>
		/// Applies the quest sprite, then sizes the widget from the sprite data, truncating to
		/// whole pixels. A 30x30 sprite becomes 33x33 at 1.1 and 21x21 at 0.7.
		/// </summary>
		private void SetQuestMonsterMarkSprite(float scale)
		{
            if (m_characterMsg == null || m_characterMark.monsterMark == null)
			{
				return;
			}
            UISpriteData spriteData = UIResourPath.SetAllSprite(ResourceType.Public, m_characterMark.monsterMark, questMonsterMarkPicName);
            if (spriteData != null)
            {
                var width = (int)(spriteData.width * scale);
                var height = (int)(spriteData.height * scale);
                ((UIWidget)m_characterMark.monsterMark).width = width;
                ((UIWidget)m_characterMark.monsterMark).height = height;
            }
		}

		/// <summary>
		/// SetQuestMarkPos runs first, so modMarkType changes even when the mark is missing. Both
		/// quest types show or hide the mark as toShow says, MARK_DEFAULT hides it, and player mark
		/// types leave it as it is.
		/// </summary>
		public void SetMonsterMark(ModMarkType markType = ModMarkType.MARK_DEFAULT, bool toShow = true)
		{
			bool canShow = toShow && HUDTextMonoBehaviour.showStateBar;
			SetQuestMarkPos(markType);
			if (m_characterMark == null)
			{
				return;
			}
			switch (markType)
			{
				case ModMarkType.MARK_QUESTMONSTER_SELECTED:
				{
					if (this.m_characterMark.monsterMark != null)
					{
						SetActiveSelf(m_characterMark.monsterMark.gameObject, toShow, this.tempCode, SetHUDActiveType.MONSTER_TASK);
					}
				}
					break;
				case ModMarkType.MARK_QUESTMONSTER_NOSELECTED:   
				{
					if (this.m_characterMark.monsterMark != null)
					{
						SetActiveSelf(m_characterMark.monsterMark.gameObject, toShow, this.tempCode, SetHUDActiveType.MONSTER_TASK);
					}
				}
					break;
				case ModMarkType.MARK_DEFAULT:
				{
					if (this.m_characterMark.monsterMark != null)
					{
						SetActiveSelf(m_characterMark.monsterMark.gameObject, false, this.tempCode, SetHUDActiveType.MONSTER_TASK);
					}
				}
					break;
			}
		}

		/// <summary>
		/// The boss mark is repositioned next to the name only when it is shown.
		/// </summary>
		public void SetBossMark(bool toShow = false)
		{
			if (m_characterMark == null)
			{
				return;
			}
			if (this.m_characterMark.monsterMark_Boss != null)
			{
				SetActiveSelf(m_characterMark.monsterMark_Boss.gameObject, toShow, this.tempCode, SetHUDActiveType.MONSTER_BOSS);
			}
			if (toShow)
			{
				SetMonsterMarkPos();
			}
			MarkUIChanged();
		}

		/// <summary>
		/// Adds or removes one named icon on the array texture, then repositions it beside the
		/// name. The array is shown only while it still holds an icon, so removing the last icon
		/// hides it.
		/// </summary>
		public void SetPlayerMark(ModMarkType markType = ModMarkType.MARK_DEFAULT, UIArrayTexture.SpriteSetMethod method = UIArrayTexture.SpriteSetMethod.Add, bool canRepeat = false)
		{
            if (m_characterMark == null || m_characterMark.arrayTexture == null)
			{
				return;
			}
			switch (markType)
			{
				case ModMarkType.MARK_PLAYER_PKPROTECTED:
				{
					m_characterMark.arrayTexture.SetSpriteContent(pkProtectMarkPicName, method, canRepeat);
				}
					break;
				case ModMarkType.MARK_PLAYER_PKASSAULT:
				{
					m_characterMark.arrayTexture.SetSpriteContent(pkAssaultMarkPicName, method, canRepeat);
				}
					break;
				case ModMarkType.MARK_PLAYER_PKASSAULTALL:
				{
					m_characterMark.arrayTexture.SetSpriteContent(pkAssaultAllMarkPicName, method, canRepeat);
				}
					break;
			}
			SetPlayerStatePicPos();
            SetActiveSelf(m_characterMark.arrayTexture.gameObject, !m_characterMark.arrayTexture.isEmpty, this.tempCode, SetHUDActiveType.PLAYER_PKMARK);
			MarkUIChanged();
		}

		public void SetDarkLandMarkShow(bool toShow, ResourceType type, string spriteName, Vector2 spriteSize, string textStr)
		{
            // Requires the label and the sprite; otherwise the call does nothing.
            if (m_characterMsg != null && m_characterMsg.playerDarkLandLebel != null && m_characterMsg.playerDarkLandSprite != null)
			{
                UIResourPath.SetAllIcon(type, m_characterMsg.playerDarkLandSprite, spriteName);
                var _template = ((UIWidget)m_characterMsg.playerDarkLandSprite);
                _template.width = (int)spriteSize.x;
                _template.height = (int)spriteSize.y;
				m_characterMsg.playerDarkLandLebel.text = textStr;
                ((UIWidget)m_characterMsg.playerDarkLandSprite).enabled = toShow;               
                ((UIWidget)m_characterMsg.playerDarkLandLebel).enabled = toShow;

                var trans = ((UIWidget)m_characterMsg.playerDarkLandSprite).cachedTransform;
                var position = trans.localPosition;
				// Shifts right by one to halve the widths. Label width 80 and sprite width 24 put
				// the sprite at -40 - 12 = -52, to the left of the centred text.
				position.x = -(((UIWidget)m_characterMsg.playerDarkLandLebel).width >> 1) - (((UIWidget)m_characterMsg.playerDarkLandSprite).width >> 1);
                trans.localPosition = position;

                SetActiveSelf(m_characterMsg.playerDarkLandLebel.gameObject, toShow, this.tempCode, SetHUDActiveType.PLAYER_DARKLAND);
				MarkUIChanged();
            }
		}

		/// <summary>
		/// Looks up the title; when it is missing, an empty sprite name is used. MakePixelPerfect
		/// then resizes the sprite to its source size.
		/// </summary>
		public void SetLimiteTitle(int titleID, bool toShow, Vector2 spriteSize)
		{
            if (m_characterMsg != null && m_characterMsg.playerLimiteTitle != null)
			{
                var titleData = Database.TitleSystem.Get(titleID);
                var spriteData = UIResourPath.SetAllIcon(ResourceType.Tittle, m_characterMsg.playerLimiteTitle, titleData != null ? titleData.param : string.Empty);
				m_characterMsg.playerLimiteTitle.MakePixelPerfect();

                SetActiveSelf(m_characterMsg.playerLimiteTitle.gameObject, toShow, this.tempCode, SetHUDActiveType.PLAYER_LIMITETITLE);
                MarkUIChanged();
			}
		}

        /// <summary>
        /// PeaceMode falls into SetPKMode's last branch, which removes both assault icons; the
        /// protection icon is removed too.
        /// </summary>
        public void SetPlayerMarkClose()
        {
            this.SetPKMode(PelnoTra.PKFlag.PeaceMode);
            this.SetPKProtected(false);
            MarkUIChanged();
        }

		/// <summary>
		/// Hides both bars without checking showStateBar, and always marks the layout dirty.
		/// </summary>
		public void UnableHeadBlood()
		{
			if (m_characterMark == null)
			{
				return;
			}
			if (m_characterMsg.targetHP != null)
			{
                SetActiveSelf(m_characterMsg.targetHP.gameObject, false, this.tempCode, SetHUDActiveType.PLAYER_HP);
			}
			if (m_characterMsg.targetMP != null)
			{
                SetActiveSelf(m_characterMsg.targetMP.gameObject, false, this.tempCode, SetHUDActiveType.PLAYER_MP);
			}
			MarkUIChanged();
		}

		public void UnableHeadHp()
		{
			if (m_characterMark == null)
			{
				return;
			}
			if (m_characterMsg.targetHP != null)
			{
				MarkUIChanged(m_characterMsg.targetHP.gameObject, false);
                SetActiveSelf(m_characterMsg.targetHP.gameObject, false, this.tempCode, SetHUDActiveType.PLAYER_HP);
			}
		}
		
		public void UnableHeadMp()
		{
			if (m_characterMark == null)
			{
				return;
			}
			if (m_characterMsg.targetMP != null)
			{
				MarkUIChanged(m_characterMsg.targetMP.gameObject, false);
                SetActiveSelf(m_characterMsg.targetMP.gameObject, false, this.tempCode, SetHUDActiveType.PLAYER_MP);
			}
		}

		/// <summary>
		/// Unlike SetHeadBlood, the Enable methods show the bars without checking showStateBar.
		/// Only a deactive list entry can still keep them hidden.
		/// </summary>
		public void EnableHeadBlood()
		{
			if (m_characterMark == null)
			{
				return;
			}
			if (m_characterMsg.targetHP != null)
			{
				MarkUIChanged(m_characterMsg.targetHP.gameObject, true);
                SetActiveSelf(m_characterMsg.targetHP.gameObject, true, this.tempCode, SetHUDActiveType.PLAYER_HP);
			}
			if (m_characterMsg.targetMP != null)
			{
				MarkUIChanged(m_characterMsg.targetMP.gameObject, true);
                SetActiveSelf(m_characterMsg.targetMP.gameObject, true, this.tempCode, SetHUDActiveType.PLAYER_MP);
			}
		}
		
		public void EnableHeadHp()
		{
			if (m_characterMark == null)
			{
				return;
			}
			if (m_characterMsg.targetHP != null)
			{
				MarkUIChanged(m_characterMsg.targetHP.gameObject, true);
                SetActiveSelf(m_characterMsg.targetHP.gameObject, true, this.tempCode, SetHUDActiveType.PLAYER_HP);
			}
		}
		
		public void EnableHeadMp()
		{
			if (m_characterMark == null)
			{
				return;
			}
			if (m_characterMsg.targetMP != null)
			{
				MarkUIChanged(m_characterMsg.targetMP.gameObject, true);
                SetActiveSelf(m_characterMsg.targetMP.gameObject, true, this.tempCode, SetHUDActiveType.PLAYER_MP);
			}
		}
		
		/// <summary>
		/// Clears and hides the name, then re-runs both mark placements against the emptied label.
		/// </summary>
		public void DisableHeadText()
		{
			if (m_characterMark == null)
			{
				return;
			}
			if (m_characterMsg.label != null)
			{
				MarkUIChanged(m_characterMsg.label.gameObject, false);
				m_characterMsg.label.text = string.Empty;
                SetActiveSelf(m_characterMsg.label.gameObject, false, this.tempCode, SetHUDActiveType.PLAYER_NAME);
			}
            this.SetPlayerStatePicPos();
            this.SetMonsterMarkPos();
		}

		/// <summary>
		/// Dirty flag that UpdateHandlePos consumes: while it is set, every layer is restacked once
		/// and the flag is cleared.
		/// </summary>
		private bool _uiChanged;

		public void MarkUIChanged()
		{
			_uiChanged = true;
		}
		
		private void MarkUIChanged(GameObject go, bool setState)
		{
			if (go != null)
			{
				if (go.activeInHierarchy != setState)
				{
					_uiChanged = true;
				}
			}
		}

        public PreSettingAnimeCurve GetUpCurveByIndex(int index)
		{
            return HUDHelper.getUpCurve;
		}

		/// <summary>
		/// 切换场景时保存资源数据
		/// </summary>
		public static void InitCacheData()
		{
			if (ms_HUDBaseComponentCache == null && HUDPlayer.Instance != null)
			{
				ms_HUDBaseComponentCache = Common.CommonHelper.UIHelps.GetGameObject(HUDPlayer.Instance.cachedTransform, "Prefabs/HUDMobRoot");
			}
			if (ms_HUDCombatComponentCache == null && HUDPlayer.Instance != null)
			{
				ms_HUDCombatComponentCache = Common.CommonHelper.UIHelps.GetGameObject(HUDPlayer.Instance.cachedTransform, "Prefabs/Free_Text");
			}
		}

        /// <summary>
        /// Projects the entity's top point to HUD space and places the root there, raised by
        /// adjustHUD_UIPos, and makes live texts follow it. Restacks the layers if they are dirty.
        /// Returns whether SetPanelDepth changed the panel depth, which stays false when the entity
        /// or the projection is missing.
        /// </summary>
        public bool UpdateHandlePos(ref HUDCameraInfo cameraInfo, PelroTo.Entity target = null)
		{
            var changedDepth = false;
            this.depthID = 0;
            var entity = target ?? HUDHelper.GetEntityFromCode(tempCode);
            // Reset first, so that a failed lookup or projection puts the root at the impossible
            // position instead of at a spot left over from an earlier call.
            _targetViewPos = HUDHelper.HUD_Impossible_Position;

			if (entity != null && entity.transform != null)
			{
                _targetWorldPos = HUDHelper.HUD_Impossible_WorldPosition;
			    _targetProjPos = HUDHelper.HUD_Impossible_Position;
                if (HUDHelper.GetModelTopPos(entity, ref _targetWorldPos)
                    && HUDHelper.WorldPosToHudPos(ref cameraInfo, ref _targetWorldPos, ref _targetViewPos, ref _targetProjPos))
                {
                    changedDepth = HUDTextMonoBehaviour.SetPanelDepth(uipanel, ref _targetProjPos);
                }
			}

            if (m_parentRoot != null)
            {
                _targetViewPos.y += HUDTextMonoBehaviour.adjustHUD_UIPos;
				m_parentRoot.position = _targetViewPos;
                // Live texts copy the root's local position, so they move with the HUD while it is
                // in use.
                SetCombatMsgRootFollow(m_parentRoot);
            }

			if (_uiChanged && m_uiWidgetHierarchyDict != null)
			{
				_uiChanged = false;
                // Layers are visited in ascending key order, so each layer's offset is built from
                // the heights of the layers below it.
                m_uiWidgetHierarchyDict.ForEach(action_AutoSetUIHierarchy);
			}

            return changedDepth;
		}

		private float entryLifeTime;
		private float elapsedTime;
		private float normalizedTime;

		/// <summary>
		/// Normalized time is (now - movementStart) / (stay + curveTime). For example, stay 0.5,
		/// curveTime 1 and 0.75 s elapsed give 0.5. Scale is animated only for results flagged as
		/// crits. Texts without a curve or texture are skipped.
		/// </summary>
		public void UpdateCurve()
		{
			if (m_usingCombatMsgList != null)
			{
				float tempT = Time.time;
				for (int i = 0; i < m_usingCombatMsgList.size; i++)
				{
					m_curCombatMsg = m_usingCombatMsgList[i];
					if (m_curCombatMsg == null || m_curCombatMsg.arrayTexture == null || m_curCombatMsg.preSettingAnimeCurve == null)
					{
						continue;
					}
					entryLifeTime = m_curCombatMsg.stay + HUDHelper.curveTime;
					elapsedTime = tempT - m_curCombatMsg.movementStart;
					normalizedTime = elapsedTime / entryLifeTime;
					if (m_curCombatMsg.preSettingAnimeCurve.UpdatePos(normalizedTime, ref newPos))
					{
						m_curCombatMsg.arrayTexture.cachedTransform.localPosition = newPos;
					}
					if (m_curCombatMsg.preSettingAnimeCurve.UpdateAlpha(normalizedTime, ref newAlpha))
					{
						m_curCombatMsg.arrayTexture.alpha = newAlpha;
					}
					if (m_curCombatMsg.attResults != HUDHelper.c_attackedResultDefault
						&& HUDHelper.AttackResultEnumList(m_curCombatMsg.attResults, HUDHelper.CombatMsgType.Crit)
						&& m_curCombatMsg.preSettingAnimeCurve.UpdateScale(normalizedTime, ref scale))
					{
						Vector3 scaleVe = Vector3.one * scale;
						m_curCombatMsg.arrayTexture.cachedTransform.localScale = scaleVe;
					}
				}
			}
		}

		private const float m_burstIntervalTime = .2f;
		/// <summary>
		/// True only while this HUD has no live texts; GenLifeEnd counts down the life clock only
		/// then.
		/// </summary>
		private bool m_startCountDown = false;
		private Common.CommonHelper.Clocks m_msgPlayClock;
        public Common.CommonHelper.Clocks lifeTimeClock;
		/// <summary>
		/// 播放飘字消息
		/// </summary>
		/// <param name="deltaTime"></param>
		public void PlayCombatMsg(float deltaTime)
		{
			if (m_usingCombatMsgList.size > 0)
			{
				Entry_CombatMsg msg = m_usingCombatMsgList[0];
				if (Time.time > msg.time + msg.stay + HUDHelper.curveTime)
				{
					FreeOneMsg(0);
				}
				m_startCountDown = false;
			}
			else if (!m_startCountDown)
			{
				m_startCountDown = true;
				ResetLifeTime();
			}

			// On each burst tick, the head of every queue becomes up to two texts, which are sized
			// and given a curve. The head is then removed, and emptied or null queues are dropped,
			// with i-- so the shifted next queue is not skipped.
			if (m_msgPlayClock.TimesUp(deltaTime))
			{
				if (m_allCombatMsgs != null)
				{
					for (int i = 0; i < m_allCombatMsgs.size; i++)
					{
						var ms = m_allCombatMsgs[i];
						if (ms != null && ms.Count > 0)
						{
							var msa = ms[0];
							if (msa != null)
							{
								Entry_CombatMsg m1 = null;
								Entry_CombatMsg m2 = null;
								HUDPlayer.CombatMsg.AddToHud(msa, ref m1, ref m2);
                                this.SetCombatMsg(m1);
                                this.SetCombatMsg(m2);                                
							}
							ms.RemoveAt(0);
							if (ms.Count <= 0)
							{
								m_allCombatMsgs.RemoveAt(i);
								i--;
							}
						}
						else
						{
							m_allCombatMsgs.RemoveAt(i);
							i--;
						}
					}
				}
			}
		}

		private const float m_lifeTime = 60f;
		private const float m_slimTime = 60f;
		/// <summary>
		/// Can report true only while the idle countdown runs, and only when the life clock,
		/// started at 60 s in Create, reports that its time is up for this delta.
		/// </summary>
		public bool GenLifeEnd(float deltaTime)
		{
			if (m_startCountDown && lifeTimeClock != null && lifeTimeClock.TimesUp(deltaTime))
			{
				return true;
			}
			return false;
		}

		public void ResetLifeTime()
		{
			if (lifeTimeClock != null)
			{
				lifeTimeClock.ReCount(0f);
			}
		}

		/// <summary>
		/// Ties the quest mark's size to HP bar visibility. When the bar is active, the mark
		/// switches to the larger selected form; when the bar is not active, it returns to the
		/// smaller one.
		/// </summary>
		public void UpdateMarkMonster()
		{
			if (this.modMarkType != ModMarkType.MARK_QUESTMONSTER_SELECTED
				&& this.m_characterMark != null && this.m_characterMark.monsterMark != null
				&& this.m_characterMsg != null && this.m_characterMsg.targetHP != null
				&& NGUITools.GetActive(this.m_characterMsg.targetHP.gameObject))
			{
				this.SetQuestMarkPos(ModMarkType.MARK_QUESTMONSTER_SELECTED);
			}

			if (this.modMarkType == ModMarkType.MARK_QUESTMONSTER_SELECTED
				&& this.m_characterMark != null && this.m_characterMark.monsterMark != null	
				&& this.m_characterMsg != null && this.m_characterMsg.targetHP != null	
				&& !NGUITools.GetActive(this.m_characterMsg.targetHP.gameObject))
			{
				this.SetQuestMarkPos(ModMarkType.MARK_QUESTMONSTER_NOSELECTED);
			}
		}

        private void SetCombatMsgRootFollow(Transform followTrans)
        {
            if (m_usingCombatMsgList != null)
            {
                for (int i = 0; i < m_usingCombatMsgList.size; i++)
                {
                    var msg = m_usingCombatMsgList[i];
                    if (msg != null && msg.rootTran != null)
                    {
                        msg.rootTran.localPosition = followTrans.localPosition;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the current shared font size and picks a curve. overPower uses the default up
        /// curve for every direction; otherwise the curve follows the text's direction.
        /// </summary>
        private void SetCombatMsg(Entry_CombatMsg tempMsg)
        {
            if (tempMsg != null)
            {
                tempMsg.arrayTexture.SetFontSize(ms_usedUIArraySize.x, ms_usedUIArraySize.y);
                if (overPower)
                {
                    tempMsg.preSettingAnimeCurve = HUDHelper.getDefaultUpCurve;
                }
                else
                {
                    tempMsg.preSettingAnimeCurve = HUDHelper.GetDirectionalCurve(tempMsg.m_dir);
                }
            }
        }

        /// <summary>
        /// Adds up, over every layer below index, the height of that layer's tallest active group.
        /// Hidden groups measure zero, so hidden layers collapse. For example, MP at 8 and a hidden
        /// HP give a base of 8 for layer 2.
        /// </summary>
        private float GetMaxLayerHeight(int index)
        {
            float maxHeight = 0.0f;
            if (m_uiWidgetHierarchyDict != null)
            {
                if (index >= 0)
                {
                    float maxHeightTemp = 0.0f;
                    List<EntryGens.WidgetHierarchy> uiwList = null;
                    for (int i = index - 1; i >= 0; i--)
                    {
                        if (m_uiWidgetHierarchyDict.TryGetValue(i, out uiwList))
                        {
                            if (uiwList != null)
                            {
                                maxHeightTemp = 0.0f;
                                for (int j = 0; j < uiwList.Count; j++)
                                {
                                    var uiwh = uiwList[j];
                                    if (uiwh != null && uiwh.isActive)
                                    {
                                        maxHeightTemp = Math.Max(maxHeightTemp, uiwh.GetSize().y);
                                    }
                                }
                                maxHeight += maxHeightTemp;
                            }
                        }
                    }
                }
            }
            return maxHeight;
        }

        /// <summary>
        /// Wraps the object, files it under a layer and records it for SetActiveSelf. The initial
        /// setActive syncs isActive with the object's state. An object that was inactive is forced
        /// active and parked at z = -10000; from then on, hiding never deactivates GameObjects.
        /// </summary>
        private WidgetHierarchy AddGameObjectToWidgetHierarchy(GameObject rootObj, int index = -1, bool toArrange = true)
        {
            if (m_uiWidgetHierarchyDict != null && rootObj != null)
            {
                var uiwh = new WidgetHierarchy(rootObj);
                uiwh.toArrange = toArrange;
                AddUIToTargetIndex(uiwh, index);
                if (m_gameObjectStateDict != null)
                {
                    m_gameObjectStateDict[rootObj] = uiwh;
                    uiwh.setActive = rootObj.activeInHierarchy;
                }
                return uiwh;
            }
            return null;
        }

        /// <summary>
        /// Entries built this way have no rootTrans, so uiHeight and setActive leave their position
        /// unchanged.
        /// </summary>
        private WidgetHierarchy AddUIToWidgetHierarchy(GameObject rootObj, UIWidget uiw, int index = -1)          
        {
            if (m_uiWidgetHierarchyDict != null && rootObj != null)
            {
                var uiwh = new WidgetHierarchy(rootObj, uiw);
                AddUIToTargetIndex(uiwh, index);
                return uiwh;
            }
            return null;
        }

        /// <summary>
        /// A negative index means one past the highest existing key: keys {0,1,2,3} give 4, and an
        /// empty dictionary gives 0. The same entry is never added twice to one layer, and the keys
        /// are re-sorted after every insert.
        /// </summary>
        private void AddUIToTargetIndex(WidgetHierarchy uiwh, int index = -1)
        {
            if (m_uiWidgetHierarchyDict != null && uiwh != null)
            {
                List<WidgetHierarchy> uiwList = null;
                if (index < 0)
                {
                    var keys = m_uiWidgetHierarchyDict.keys;
                    if (keys != null)
                    {
                        for (int i = 0; i < keys.Count; i++)
                        {
                            index = Math.Max(index, keys[i]);
                        }
                    }
                    index = Math.Max(index, -1);
                    index++;
                }
                m_uiWidgetHierarchyDict.LazyCheckValue(index, out uiwList);
                if (uiwList != null)
                {
                    Common.CommonHelper.ContainerUtils.ListAddUnique(uiwList, uiwh);
                    m_uiWidgetHierarchyDict.Sort(comparison_Sort_uiWidgetHierarchyDict);
                }
            }
        }

        /// <summary>
        /// Uses explicit comparisons rather than a - b, which could overflow for extreme keys.
        /// </summary>
        private int SortLayer(int a, int b)
        {
            if (a < b)
                return -1;
            if (a > b)
                return 1;
            return 0;
        }

        /// <summary>
        /// Centres each group vertically on its slot: local y is the stacked height below plus half
        /// the group's own height. A base of 18 and a group 20 high give 28.
        /// </summary>
        private void AutoSetUIHierarchy(int layer, List<WidgetHierarchy> uiwList)
        {
            if (uiwList != null)
            {
                float layerNomalHeight = GetMaxLayerHeight(layer);
                for (int i = 0; i < uiwList.Count; i++)
                {
                    var uiwh = uiwList[i];
                    if (uiwh != null)
                    {
                        uiwh.uiHeight = layerNomalHeight + uiwh.GetSize().y * .5f;
                    }
                }
            }
        }

        /// <summary>
        /// Ignores code 0 and other entities' codes. It mirrors name visibility onto the title
        /// (except in the DarkLand show type), HP onto the HP background and MP onto the MP
        /// background. Those follow-up calls pass code 0 so they do not call back into this
        /// listener.
        /// </summary>
        private void ActiveListener(SetHUDActiveType HUDActiveType, bool state, ulong code, bool uiChanged)
        {
            if (code == 0 || code != this.tempCode || m_characterMsg == null)
                return;
            if (m_characterMsg != null)
            {
                switch (HUDActiveType)
                {
                    case SetHUDActiveType.PLAYER_NAME:
                        {
                            if (m_characterMsg.titleName != null && HUDPlayer.ms_hudShowType != HUDShowType.DarkLand)
                            {
                                SetActiveSelf(m_characterMsg.titleName.gameObject, state, 0, SetHUDActiveType.PLAYER_TITLE);
                            }
                        } break;
                    case SetHUDActiveType.PLAYER_HP:
                        {
                            if (m_characterMsg.targetInfoHp != null)
                            {
                                SetActiveSelf(m_characterMsg.targetInfoHp.gameObject, state, 0, SetHUDActiveType.DEFAULT);
                            }
                        } break;
                    case SetHUDActiveType.PLAYER_MP:
                        {
                            if (m_characterMsg.targetInfoMp != null)
                            {
                                SetActiveSelf(m_characterMsg.targetInfoMp.gameObject, state, 0, SetHUDActiveType.DEFAULT);
                            }
                        } break;
                }
            }
            if (uiChanged)
            {
                MarkUIChanged();
            }
        }

        /// <summary>
        /// Static scratch that holds a widget's previous isActive, so the listener can be told
        /// whether the state actually flipped.
        /// </summary>
        private static bool _HUDActiveMark;
        /// <summary>
        /// A type in the deactive list forces the state to false. The old state is recorded, the
        /// new one applied, and the listener is told whether it changed. Unregistered objects are
        /// ignored.
        /// </summary>
        private void SetActiveSelf(GameObject go, bool state, ulong code, SetHUDActiveType setHUDActiveType)
        {
            if (go != null)
            {
                WidgetHierarchy uiwh = null;
                if (m_gameObjectStateDict != null && m_gameObjectStateDict.TryGetValue(go, out uiwh) && uiwh != null)
                {
                    // For example, a deactive info built from 4 | 8 keeps HP and MP hidden even
                    // when a caller asks to show them.
                    state = this.genHUDDeActiveComponentInfo == null || !this.genHUDDeActiveComponentInfo.CheckIsInDeActiveList(setHUDActiveType) ? state : false;
                    _HUDActiveMark = uiwh.isActive;
                    uiwh.setActive = state;
                    if (code != 0 && setActiveListener != null)
                    {
                        setActiveListener(setHUDActiveType, state, code, _HUDActiveMark != state);
                    }
                }
            }
        }

        private Action<SetHUDActiveType, bool, ulong, bool> setActiveListener;
        /// <summary>
        /// While this is null, no widget type is suppressed.
        /// </summary>
        public HUDDeActiveComponentInfo genHUDDeActiveComponentInfo;

        private static SetHUDActiveType[] _HUDActiveTypeEnum;
        /// <summary>
        /// Built once from every SetHUDActiveType value and reused for each mask expansion.
        /// </summary>
        private static SetHUDActiveType[] HUDActiveTypeEnum
        {
            get
            {
                if (_HUDActiveTypeEnum == null)
                {
                    _HUDActiveTypeEnum = Common.CommonHelper.ContainerUtils.GetEnumTypeToArray<SetHUDActiveType>();
                }
                return _HUDActiveTypeEnum;
            }
        }

        /// <summary>
        /// Stacking order from the bottom up. PKMARK and MONSTERMARK_BOSS share layer 2 with the
        /// name, and within a layer only the tallest active group adds height to the layers above.
        /// No layer uses key 6, and GetMaxLayerHeight simply skips missing keys.
        /// </summary>
        private enum HUDLayerSetting
        {
            LAYER_MP = 0,
            LAYER_HP = 1,
            LAYER_NAME = 2, LAYER_PKMARK = 2,
            LAYER_TITLE = 3,
            LAYER_DARKLAND = 4,
            LAYER_MONSTERMARK1 = 5, LAYER_MONSTERMARK_BOSS = 2,
            LAYER_LIMITETITLE = 7,
        }

        /// <summary>
        /// Powers of two, so the types can be combined into the bit masks that
        /// HUDDeActiveComponentInfo takes.
        /// </summary>
        public enum SetHUDActiveType
        {
            DEFAULT = 1,
            PLAYER_NAME = 2,
            PLAYER_HP = 4,
            PLAYER_MP = 8,
            PLAYER_TITLE = 16,
            PLAYER_DARKLAND = 32,
            PLAYER_LIMITETITLE = 64,
            PLAYER_PKMARK = 128,
            MONSTER_TASK = 256,
            MONSTER_BOSS = 512,
        }

        /// <summary>
        /// Holds a bit mask of suppressed types and expands it into a list of members, which
        /// SetActiveSelf queries for each call.
        /// </summary>
        public class HUDDeActiveComponentInfo
        {
            private List<SetHUDActiveType> _hyperHUDDeActiveTypeMark = new List<SetHUDActiveType>();
            /// <summary>
            /// Replaced by the constructor's mask before any query can read it.
            /// </summary>
            private int _hyperHUDDeActiveTypes = (int)SetHUDActiveType.PLAYER_MP;
            public HUDDeActiveComponentInfo(int types)
            {
                SetHyperHUDDeActiveTypes(types);
            }
            public void SetHyperHUDDeActiveTypes(int types)
            {
                _hyperHUDDeActiveTypes = types;
                InitHyperHUDDeActiveTypes(_hyperHUDDeActiveTypes);
            }
            private void InitHyperHUDDeActiveTypes(int types)
            {
                if (this._hyperHUDDeActiveTypeMark == null)
                {
                    this._hyperHUDDeActiveTypeMark = new List<SetHUDActiveType>();
                }
                this._hyperHUDDeActiveTypeMark.Clear();
                for (int i = 0; i < HUDActiveTypeEnum.Length; i++)
                {
                    var type = HUDActiveTypeEnum[i];
                    // Tests one bit per enum value; a mask of 6 selects PLAYER_NAME (2) and
                    // PLAYER_HP (4).
                    if ((types & (int)type) != 0)
                    {
                        this._hyperHUDDeActiveTypeMark.Add(type);
                    }
                }
            }
            public bool CheckIsInDeActiveList(SetHUDActiveType setHUDActiveType)
            {
                // Linear search; the list holds at most one entry per enum member.
                return this._hyperHUDDeActiveTypeMark.IndexOf(setHUDActiveType) != -1;
            }
            public void AddFlags(int flags)
            {
                // ORs the new bits in and rebuilds the list, so existing suppressions stay.
                this._hyperHUDDeActiveTypes |= flags;
                InitHyperHUDDeActiveTypes(_hyperHUDDeActiveTypes);
            }

            public void DelFlags(int flags)
            {
                // int.MaxValue ^ flags keeps every low bit except those in flags, so the AND
                // clears only them. For example, 12 (HP|MP) after DelFlags(4) becomes 8.
                this._hyperHUDDeActiveTypes &= int.MaxValue ^ flags;
                InitHyperHUDDeActiveTypes(_hyperHUDDeActiveTypes);
            }
        }

        /// <summary>
        /// Wraps one widget subtree for the layout: it tracks visibility, measures the subtree's
        /// pixel extent and sets its vertical offset.
        /// </summary>
        private class WidgetHierarchy
        {
            /// <summary>
            /// Shared UIRoot and pixel scale. The scale starts at 360 and is replaced by 1 / root
            /// scale the first time an entry is built.
            /// </summary>
            static UIRoot uiRoot;
            public UIPanel mainPanel;
            public GameObject rootObject;
            Transform rootTrans;
            public UIWidget[] uiWidgets;
            public float appendSize_x;
            public float appendSize_y;
            public bool isActive;
            public bool toArrange = true;
            private Vector2 _size = Vector2.zero;

            public WidgetHierarchy(GameObject rootGO)
            {
                Init(rootGO);
            }
            public WidgetHierarchy(GameObject rootGO, UIWidget uiw)
            {
                Init(rootGO, uiw);
            }

            static float ms_uiScale = 360f;
            /// <summary>
            /// On a change, a subtree being hidden moves under the shared sub panel and one being
            /// shown moves back under mainPanel. The GameObject is kept active either way;
            /// visibility comes from z = 0 or z = -10000.
            /// </summary>
            public bool setActive
            {
                set
                {
                    if (this.isActive != value)
                    {
                        MoveRootObjToPanelRoot(this.isActive ? EntryGens.m_subPanel : this.mainPanel);
                    }
                    this.isActive = value;
                    if (this.rootObject != null && !this.rootObject.activeInHierarchy)
                    {
                        this.rootObject.SetActive(true);
                    }
                    if (this.rootTrans != null)
                    {
                        var position = this.rootTrans.localPosition;
						position.z = isActive ? 0f : msr_disable_z;
                        this.rootTrans.localPosition = position;
                    }
                }
            }

            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            Vector3 _localPos = Vector3.zero;
            /// <summary>
            /// Measures the bounding box of every cached widget, with world positions scaled back
            /// to UI pixels and halves taken by integer shift. Two widgets at y 0 and y 30, each 20
            /// high, span 50. appendSize is added and negatives clamp to 0. An inactive group
            /// measures zero.
            /// </summary>
            public Vector2 GetSize()
            {
                if (this.isActive && this.uiWidgets != null && this.uiWidgets.Length > 0)
                {
                    minX = float.MaxValue;
                    maxX = float.MinValue;
                    minY = float.MaxValue;
                    maxY = float.MinValue;
                    for (int i = 0; i < this.uiWidgets.Length; i++)
                    {
                        var uiw = this.uiWidgets[i];
                        if (uiw != null)
                        {
                            _localPos = uiw.cachedTransform.position * ms_uiScale;
                            var halfW = (uiw.width >> 1);
                            minX = Math.Min(minX, _localPos.x - halfW);
                            maxX = Math.Max(maxX, _localPos.x + halfW);
                            var halfH = (uiw.height >> 1);
                            minY = Math.Min(minY, _localPos.y - halfH);
                            maxY = Math.Max(maxY, _localPos.y + halfH);
                        }
                    }
                    _size.x = Math.Max(maxX - minX + this.appendSize_x, 0f);
                    _size.y = Math.Max(maxY - minY + this.appendSize_y, 0f);
                }
                else
                {
                    _size = Vector2.zero;
                }
                return _size;
            }

            /// <summary>
            /// Write-only: sets the subtree's local y and leaves x and z untouched.
            /// </summary>
            public float uiHeight
            {
                set
                {
                    if (this.rootTrans != null)
                    {
                        var position = this.rootTrans.localPosition;
                        position.y = value;
                        this.rootTrans.localPosition = position;
                    }
                }
            }   

            /// <summary>
            /// Runs only until a UIRoot is found. A root scale of 0.0025 gives a pixel scale of
            /// 400.
            /// </summary>
            private void InitFunc()
            {
                if (uiRoot == null)
                {
                    uiRoot = Singleton<UIManager>.Instance.root.GetComponent<UIRoot>();
                    ms_uiScale = 1f / uiRoot.transform.localScale.x;
                }
            }

            public void Init(GameObject rootGO)
            {
                InitFunc();
                if (rootGO != null)
                {
                    this.rootObject = rootGO;
                    this.rootTrans = this.rootObject.transform;
                    // The subtree's parent must exist, and the UIPanel on it becomes the panel
                    // that setActive returns the subtree to when it is shown.
                    this.mainPanel = this.rootTrans.parent.GetComponent<UIPanel>();
                    // The true argument includes inactive children, so measurement covers every
                    // widget in the subtree.
                    this.uiWidgets = this.rootObject.GetComponentsInChildren<UIWidget>(true);
                }
            }
            public void Init(GameObject rootGO, UIWidget uiw)
            {
                InitFunc();
                if (rootGO != null)
                {
                    this.rootObject = rootGO;
                    this.uiWidgets = new UIWidget[1] { uiw };
                }
            }

            /// <summary>
            /// Reparents the subtree to the panel's transform, zeroes its local position, and
            /// re-registers each widget with its new panel through RemoveFromPanel and CreatePanel.
            /// </summary>
            private void MoveRootObjToPanelRoot(UIPanel panel)
            {
                if (panel != null && this.rootTrans != null)
                {
                    this.rootTrans.parent = panel.cachedTransform;
                    this.rootTrans.localPosition = Vector3.zero;
                    if (this.uiWidgets != null)
                    {
                        for (int i = 0; i < this.uiWidgets.Length; i++)
                        {
                            UIWidget uiw = this.uiWidgets[i];
                            if (uiw != null)
                            {
                                uiw.RemoveFromPanel();
                                uiw.CreatePanel();
                            }
                        }
                    }
                }
            }
        }

		private static string msr_newTextStr = "New_Text";
		/// <summary>
		/// Names given to pooled texts and freed HUD roots, so their state shows in the hierarchy.
		/// ArrayTexture is the child path that CreateCombatMsg looks up.
		/// </summary>
		private static string msr_usedTextStr = "Used_Text";
		private static string msr_freeTextStr = "Free_Text";
		private static string msr_freeHUDStr = "Free_HUD";
		private static string msr_arrayTextStr = "ArrayTexture";
	}
}
