/*
 * Runs a day/night cycle from the shared game clock. A signalled tick is converted to a scaled
 * time of day and matched to one of eight three-hour spans. The matching span drives the main
 * panel's clock label, background sprite, clouds, and sun/moon positions. When a span marks a
 * day/night change, or a scene entry forces one, the other set of lightmaps is loaded
 * asynchronously and handed to a LightMapsMerge on the scene camera, while the skybox fades. A
 * flag set on quitting to login, and reset when a scene is entered, blocks switching and cuts
 * fades short.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Game;
using Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using Database;
using PelnoTra;

namespace DayNightSwitch
{
	public class DayNightManager : Singleton<DayNightManager>
	{
        /// <summary>
        /// Highest number of lightmap indices (0, 1, 2) that LoadLightMaps probes for a map.
        /// </summary>
        private const int MAX_LITMAP = 3;
        /// <summary>
        /// 86400 seconds; scaled time wraps at this value, so every result of ConvertRealToGameTime
        /// is below it.
        /// </summary>
        private const int DayOfSeconds = 3600 * 24;         //一天多少秒
        /// <summary>
        /// Default scale when no "day_night" setup row exists; with 10800, ConvertRealToGameTime
        /// multiplies real seconds by 43200 / 10800 = 4.
        /// </summary>
        public const float _TimeRatio = 108.0f * 100;       //时间缩放
        /// <summary>
        /// Default seconds between ticks when no "day_night_interval" setup row exists.
        /// </summary>
        public const ulong _TimeInterval = 1 * 60;          //接收时间间隔
        /// <summary>
        /// Number of spans; 8 spans of 3 hours cover the 24-hour day.
        /// </summary>
        private const int ChangeTimeNum = 8;
        private const string Day = "day";
        private const string Night = "night";
        private const string Dusk = "dusk";
        private const string Morning = "moring";
        private const string skyStr = "sky";

        public TimeType lastLoadingType;
        private string m_currMapName;
        private bool m_isDuringDay;
        private bool m_needDelay = false;               //需要延迟

        private bool m_forceToSwitch = false;           //强制切换,像第一次进来的时候需要强制切换

        private int m_counterHashCode;

        private bool m_isChangeMap = false;             //正在切换场景

        private bool m_isFirstIn = true;                //第一次进场景

        private bool m_needFindSunMoon = true;

        private GameObject m_sun;

        private GameObject m_moon;

        private GameObject m_clound1;

        private GameObject m_clound2;

        private MainPanel m_mainPanel;

        private UISprite m_dayBackground;

        /// <summary>
        /// Sun and moon move left to right along x = -80, -40, 0, 40, 80. Each span covers one
        /// quarter of that arc.
        /// </summary>
        private Vector3 StartPos = new Vector3(-80.0f, -5.0f, 0.0f);
        private Vector3 OneQuarter = new Vector3(-40.0f, -5.0f, 0.0f);
        private Vector3 MidPos = Vector3.zero;
        private Vector3 ThreeQuarter = new Vector3(40.0f, -5.0f, 0.0f);
        private Vector3 EndPos = new Vector3(80.0f, -5.0f, 0.0f);

        /// <summary>
        /// Epoch base used only to turn a count of seconds into a clock string.
        /// </summary>
        private DateTime m_orgTime = new DateTime(1970, 1, 1);
        
        private List<TimeSpanType> m_lstTimeSpan = new List<TimeSpanType>();

        /// <summary>
        /// Span found on the previous tick; null until the first tick, which suppresses any
        /// lightmap switch on that first tick.
        /// </summary>
        TimeSpanType m_currentTimeSpan;     //当前所处时间区间段

        //光照组建件
        LightMapsMerge m_lmMerge;

        UILabel m_TimeLabel;

        /// <summary>
        /// Lightmaps that finished loading while no scene camera existed; discarded on the next
        /// scene entry.
        /// </summary>
        List<Texture2D> m_lstCachedLightMap;

        Transform m_sky;

        Material m_skyMat;

        public ulong TimeInterval
        {
            get
            {
                // Reads the first float parameter of the setup row and truncates it to whole
                // seconds.
                GlobalSetup gs = GlobalSetup.Get("day_night_interval");
                if (null != gs)
                    return (ulong)gs.setpara.Get<float>(0);
                return _TimeInterval;
            }
        }

        public float TimeRatio
        {
            get
            {
                GlobalSetup gs = GlobalSetup.Get("day_night");
                if (null != gs) return gs.setpara.Get<float>(0);
                return _TimeRatio;
            }
        }

        /// <summary>
        /// Builds spans i = 0..7 covering [i*10800, (i+1)*10800) seconds. It then overrides each
        /// span's type, body path, background and lightmap kind. Span 2 (06:00) and span 6 (18:00)
        /// are the only ones flagged to trigger a lightmap switch.
        /// </summary>
        private void InitializeTimeSpan()
        {
            for (int i = 0; i < ChangeTimeNum; i++)
            {
                int start = i * 3 * 3600;
                int end = (i + 1) * 3 * 3600;
                m_lstTimeSpan.Add(new TimeSpanType(start, end, TimeType.Morning));
            }

            m_lstTimeSpan[0].m_timeType = TimeType.Night;
            m_lstTimeSpan[0].SetMoonPos(MidPos, ThreeQuarter);
            m_lstTimeSpan[0].m_backSpriteName = Night;
            m_lstTimeSpan[0].m_isDayLightMap = false;

            m_lstTimeSpan[1].m_timeType = TimeType.Morning;
            m_lstTimeSpan[1].SetMoonPos(ThreeQuarter, EndPos);
            m_lstTimeSpan[1].m_backSpriteName = Morning; 
            m_lstTimeSpan[1].m_isDayLightMap = false;

            m_lstTimeSpan[2].m_timeType = TimeType.Morning;
            m_lstTimeSpan[2].SetSunPos(StartPos, OneQuarter);
            m_lstTimeSpan[2].m_needChangeDayNight = true;               //切换为白天
            m_lstTimeSpan[2].m_backSpriteName = Morning;
            m_lstTimeSpan[2].m_isDayLightMap = true;

            m_lstTimeSpan[3].m_timeType = TimeType.Day;
            m_lstTimeSpan[3].SetSunPos(OneQuarter, MidPos);
            m_lstTimeSpan[3].m_backSpriteName = Day;
            m_lstTimeSpan[3].m_isDayLightMap = true;

            m_lstTimeSpan[4].m_timeType = TimeType.Day;
            m_lstTimeSpan[4].SetSunPos(MidPos, ThreeQuarter);
            m_lstTimeSpan[4].m_backSpriteName = Day;
            m_lstTimeSpan[4].m_isDayLightMap = true;

            m_lstTimeSpan[5].m_timeType = TimeType.Dusk;
            m_lstTimeSpan[5].SetSunPos(ThreeQuarter, EndPos);
            m_lstTimeSpan[5].m_backSpriteName = Dusk;
            m_lstTimeSpan[5].m_isDayLightMap = true;

            m_lstTimeSpan[6].m_timeType = TimeType.Dusk;
            m_lstTimeSpan[6].SetMoonPos(StartPos, OneQuarter);
            m_lstTimeSpan[6].m_needChangeDayNight = true;               //切换为晚上
            m_lstTimeSpan[6].m_backSpriteName = Dusk;
            m_lstTimeSpan[6].m_isDayLightMap = false;

            m_lstTimeSpan[7].m_timeType = TimeType.Night;
            m_lstTimeSpan[7].SetMoonPos(OneQuarter, MidPos);
            m_lstTimeSpan[7].m_backSpriteName = Night;
            m_lstTimeSpan[7].m_isDayLightMap = false;

        }

        #region UI绑定相关
        /// <summary>
        /// Looked up once and cached; the sun, moon, cloud and background getters all go through
        /// this panel.
        /// </summary>
        public MainPanel MMainPanel
        {
            get
            {
                if (null == m_mainPanel)
                    m_mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
                return m_mainPanel;
            }

        }

        public GameObject Sun
        {
            get
            {
                if (null == m_sun)
                {
                    // Lazily found under the panel's day/night widget; FindGameObjects fills the
                    // same fields eagerly on scene entry.
                    m_sun = MMainPanel.m_dayNight.transform.Find("BackPanel/Background/Sun").gameObject;
                }
                return m_sun;
            }
        }

        public GameObject Moon
        {
            get
            {
                if (null == m_moon)
                {
                    m_moon = MMainPanel.m_dayNight.transform.Find("BackPanel/Background/Moon").gameObject;
                }
                return m_moon;
            }
        }

        public GameObject Clound1
        {
            get
            {
                if (null == m_clound1)
                {
                    m_clound1 = MMainPanel.m_dayNight.transform.Find("BackPanel/Background/Cloud1").gameObject; ;
                }
                return m_clound1;
            }
        }

        public GameObject Clound2
        {
            get
            {
                if (null == m_clound2)
                {
                    m_clound2 = MMainPanel.m_dayNight.transform.Find("BackPanel/Background/Cloud2").gameObject; 
                }
                return m_clound2;
            }
        }

        public UISprite DayBackground
        {
            get
            {
                if (null == m_dayBackground)
                {
                    m_dayBackground = MMainPanel.m_dayNight.transform.Find("BackPanel/Background").GetComponent<UISprite>();
                }
                return m_dayBackground;
            }
        }

        public bool IsChangeMap
        {
            get { return m_isChangeMap; }
            set { m_isChangeMap = value; }
        }

        public bool IsDuringDay
        {
            get { return m_isDuringDay; }
            set { m_isDuringDay = value; }
        }

        public string CurrMapName
        {
            get { return m_currMapName; }
            set { m_currMapName = value; }
        }
        #endregion

        #region 初始化相关
        public override void Initialize()
        {
            base.Initialize();

            // Subscribes the tick handler and scene events; Uninitialize must remove exactly these
            // three.
            Sig.Time.slot_TimeInterval += SlotCalculatSunAndMoonPos;
            Sig.scene.slot_EnterScene += OnEnterSceneDayNight;
            Sig.scene.slot_QuitToLogin += OnQuitToLogin;            //强制退出场景

            ulong gameIntervalTime = TimeInterval;
            // Lowers the clock's wait so it ticks at least as often as the day/night interval; a
            // larger interval leaves it unchanged.
            if (gameIntervalTime < GameTime.waitTickTime)
                GameTime.waitTickTime = gameIntervalTime;

            InitializeTimeSpan();
        }

        public override void Uninitialize()
        {
            base.Uninitialize();

            Sig.Time.slot_TimeInterval -= SlotCalculatSunAndMoonPos;
            Sig.scene.slot_EnterScene -= OnEnterSceneDayNight;
            Sig.scene.slot_QuitToLogin -= OnQuitToLogin;
        }
        #endregion

        /// <summary>
        /// Loads the opposite lightmap set to the current one. If m_isDuringDay, night maps are
        /// loaded, otherwise day maps. The caller updates m_isDuringDay only after this returns.
        /// </summary>
        public void BeginSwitch()
        {
            if (m_isChangeMap)      //正在切换地图不用切换光照图
                return;

            string mapName = m_currMapName;
            // Twice the scene's lightmap count. The first half holds the current maps and the
            // second half holds the loaded ones. For example, 2 scene maps give 4 slots, with
            // loaded maps at indices 2 and 3.
            Texture2D[] lightMaps = new Texture2D[UnityEngine.LightmapSettings.lightmaps.Length * 2];
            if (m_isDuringDay)
            {
                string lightMapPath = String.Format("Assets/LightMaps/{0}/nightmapFar-0", mapName);
                // If index 0 of the target set is absent, the map has no alternate lighting and
                // nothing changes.
                if (!ResourcesUtils.ExistAsset(lightMapPath, AssetsUtils.m_extExr))
                {
                    //没有光照图不需要切换
                    return;
                }

                LoadLightMaps(lightMaps, "Assets/LightMaps/{0}/nightmapFar-{1}");
            }
            else
            {
                string lightMapPath = String.Format("Assets/LightMaps/{0}/LightmapFar-0", mapName);
                if (!ResourcesUtils.ExistAsset(lightMapPath, AssetsUtils.m_extExr))
                {
                    //没有光照图不需要切换
                    return;
                }

                LoadLightMaps(lightMaps, "Assets/LightMaps/{0}/LightmapFar-{1}");
            }
        }

        /// <summary>
        /// Day paths use "LightmapFar" and night paths use "nightmapFar". An ordinal
        /// Contains("Light") is true only for the day pattern.
        /// </summary>
        private bool IsLightMap(string lmName)
        {
            return lmName.Contains("Light");
        }

        /// <summary>
        /// Applies loaded lightmaps to the active camera. An empty or null list only updates bloom.
        /// </summary>
        private void RequireDayNightSwitch(List<Texture2D> lightMaps)
        {
            if (null == lightMaps || lightMaps.Count == 0)
            {
                AcquireBloom_Day_Night(m_isDuringDay);
                return;
            }

            LightmapData[] lightData = UnityEngine.LightmapSettings.lightmaps;
            if (null != lightData && lightData.Length > 0 && null != lightMaps && lightMaps.Count > 0)
            {
                bool canDoing = false;

                // Requires the scene's first lightmap to still be the same kind (day or night) as
                // the first entry in the list. This entry is the scene map captured when loading
                // started. A change between the two means the lighting changed while the load was
                // running.
                if (lightMaps[0] != null && lightData[0] != null && IsLightMap(lightMaps[0].name) == IsLightMap(lightData[0].lightmapFar.name))
                {
                    PelnoTra.Scene tempScene = WorldState.activeScene;
                    if (null != tempScene && null != tempScene.camera && null != tempScene.camera.gameObject
                        && !DayNightManager.Instance.IsChangeMap)
                    {
                        canDoing = true;
                        LightMapsMerge temp = tempScene.camera.gameObject.GetComponent<LightMapsMerge>();
                        // A merge component is added only when the camera has none. If one already
                        // exists, canDoing stays true and nothing is applied.
                        if (null == temp)
                        {
                            m_lmMerge = tempScene.camera.gameObject.AddComponent<LightMapsMerge>();

                            if (null != m_lmMerge)
                            {
                                m_lmMerge.m_lightMaps = lightMaps;
                                m_lmMerge.BeginChange((LightMapsMerge.PerformanceSetting)GameSettingData.Instance.mobileDetailSettingLevel);
                                // Sky fade receives the state being left, so a day-to-night change
                                // fades from the day tint toward night.
                                ChangeSky(!m_isDuringDay);
                                AcquireBloom_Day_Night(m_isDuringDay);
                            }
                        }
                    }
                }

                // When the result cannot be used, every texture in the list is unloaded and its
                // slot nulled.
                if (!canDoing)
                {
                    for (int i = 0; i < lightMaps.Count; i++)
                    {
                        Texture2D temp = lightMaps[i];
                        lightMaps[i] = null;
                        Resources.UnloadAsset(temp);
                    }
                }
            }

        }

        /// <summary>
        /// Copies the scene's current lightmaps into the front of the array. It then probes up to
        /// MAX_LITMAP paths built from the pattern and loads each existing one asynchronously into
        /// the back half.
        /// </summary>
        private void LoadLightMaps(Texture2D[] lightMaps, string lightPahtGen)
        {
            LightmapData[] lightData = UnityEngine.LightmapSettings.lightmaps;
            for (int i = 0; i < lightData.Length; i++)
            {
                lightMaps[i] = lightData[i].lightmapFar;
            }

            List<string> lightMapPaths = new List<string>();
            for (int i = 0; i < MAX_LITMAP; i++)
            {
                string lightMapPath = String.Format(lightPahtGen, m_currMapName, i);

                if (!ResourcesUtils.ExistAsset(lightMapPath, AssetsUtils.m_extExr))
                    continue;
                
                lightMapPaths.Add(lightMapPath);
            }

            // Counts outstanding loads down in each callback; only the last callback to finish
            // acts. Failed loads still decrement it, leaving their slot null.
            int amount = lightMapPaths.Count;

            for (int i = 0; i < lightMapPaths.Count; i++)
            {
                // Copied per iteration so each callback keeps its own index.
                int tempIndex = i;
                uint taskID = 0;
                ResourcesManager.sharedInstance.AsyncLoadAsset(lightMapPaths[i], AssetsUtils.m_extExr, out taskID, (obj, bundle) =>
                {
                    Texture2D res = obj as Texture2D;

                    int index = tempIndex + lightData.Length;
                    // Loads beyond the array's back half are dropped. With one scene map, only the
                    // first loaded map fits, at index 1.
                    if (res != null && index < lightMaps.Length)
                    {
                        lightMaps[index] = res;
                    }

                    amount--;
                    if (amount <= 0)
                    {
                        PelnoTra.Scene tempScene = WorldState.activeScene;
                        // With no camera yet, the result is parked for later rather than applied.
                        if (null == tempScene || null == tempScene.camera)
                        {
                            m_needDelay = true;
                            m_lstCachedLightMap = new List<Texture2D>(lightMaps);
                        }
                        else
                            RequireDayNightSwitch(new List<Texture2D>(lightMaps));
                    }
                },
                null, true, AresResources.ClassesType.LIGHTMAP);
            }


        }


        /// <summary>
        /// Scales real seconds into seconds of the day. The ratio is cast to ulong and the division
        /// is integer. With the default ratio, real time 30000 gives 30000 * 4 % 86400 = 33600,
        /// which is 09:20.
        /// </summary>
        private ulong ConvertRealToGameTime(ulong realTime)
        {
            return realTime * (12 * 60 * 60 / ((ulong)TimeRatio)) % (ulong)DayOfSeconds;
        }

        /// <summary>
        /// 把时间换成秒后的时间格式化为 09：45
        /// </summary>
        private string secondsToTime(double seconds)
        {
            // TimeOfDay prints as "hh:mm:ss" for values below a day, so the first five characters
            // are hours and minutes; 35100 gives "09:45".
            return m_orgTime.AddSeconds(seconds).TimeOfDay.ToString().Substring(0, 5);
        }

        /// <summary>
        /// 修改UILabel上的游戏时间
        /// </summary>
        private void ChangeGameTimeLabel(string str)
        {
            // The label is fetched from the main panel's activity widget once and reused.
            if (m_TimeLabel == null)
            {
                MainPanel tempMainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
                var tempObj = null != tempMainPanel ? tempMainPanel.m_activity : null;

                m_TimeLabel = tempObj.GetTimeLabel();
            }
            m_TimeLabel.text = str;
        }


        /// <summary>
        /// 查找游戏下各个组件
        /// </summary>
        private void FindGameObjects()
        {
            // Refreshes all cached UI references at once. The flag is cleared even when the panel
            // is missing, in which case the lazy getters retry later.
            MainPanel tempMainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
            if (tempMainPanel != null)
            {
                GameObject dayNight = tempMainPanel.m_dayNight;
                m_moon = dayNight.transform.Find("BackPanel/Background/Moon").gameObject;
                m_sun = dayNight.transform.Find("BackPanel/Background/Sun").gameObject;
                m_dayBackground = (dayNight.transform.Find("BackPanel/Background")).GetComponent<UISprite>();
                m_clound1 = dayNight.transform.Find("BackPanel/Background/Cloud1").gameObject;
                m_clound2 = dayNight.transform.Find("BackPanel/Background/Cloud2").gameObject;
            }
            m_needFindSunMoon = false;
        }

        #region 事件监听
        /// <summary>
        /// Handles scene entry. It clears the map-change block and closes any active merge, then
        /// registers the tick counter once per session. It drops parked lightmaps, decides whether
        /// a switch must be forced, and redraws immediately instead of waiting for the next tick.
        /// </summary>
        private void OnEnterSceneDayNight(int mapId)
        {
            DayNightManager.Instance.IsChangeMap = false;

            if (null != m_lmMerge)
                m_lmMerge.EndMerge();               //结束光照切换组件的所有Save还原

            if (m_needFindSunMoon)
                FindGameObjects();

            //每次进游戏最开始注册
            //各种时间储存
            if (m_isFirstIn)
            {
                //添加时间序列
                ulong curTime = GameTime.GetCurTime;
                ulong interval = TimeInterval;
                //计算时间到下一个调用的停顿,因为一开始时间可能不为这个时间圈,GetCurTime是从秒开始,可能还需要等待一下,所以浪费一下时间让计数器々等一下
                ulong tickBeginTime = interval - (curTime % interval) + curTime;
                TimeIntervalConter temp = new TimeIntervalConter(tickBeginTime, interval);
                GameTime.lstInterCounter.Add(temp);
                // Hash identifies this counter, so the tick handler ignores ticks from other
                // counters.
                m_counterHashCode = temp.GetHashCode();

                m_isFirstIn = false;
            }

            if (m_needDelay)
            {
                m_lstCachedLightMap = null;
                m_needDelay = false;
            }

            // Forces a switch when the lighting type last loaded differs from what IsDay reports
            // now. For example, a Day-loaded scene entered at night sets the flag.
            m_forceToSwitch = (lastLoadingType == ((!Singleton<DayNightManager>.Instance.IsDay()) ? TimeType.Night : TimeType.Day)) ? false : true;

            // Called directly with the stored hash so the hash check passes.
            SlotCalculatSunAndMoonPos(m_counterHashCode, GameTime.GetCurTime);
        }

        private void AddTimeIntervalCounter()
        {
            // Registers a 30-second counter starting now and makes its hash the one the tick
            // handler accepts.
            TimeIntervalConter temp = new TimeIntervalConter(GameTime.GetCurTime, 30);

            m_counterHashCode = temp.GetHashCode();

            GameTime.lstInterCounter.Add(temp);
        }

        /// <summary>
        /// 通过时间获得TimeSpanType
        /// </summary>
        /// <param name="time">从0点开始的秒数</param>
        private TimeSpanType FindTimeSpanTypeByTime(int time)
        {
            TimeSpanType ret = null;
            for (int i = 0;i < m_lstTimeSpan.Count; i++)
            {
                ret = m_lstTimeSpan[i].FindSpanByTime(time);

                if (null != ret)
                    return ret;
            }
            return null;
        }

        /// <summary>
        /// 计算对应时间缩放比例后太阳月亮的位置
        /// </summary>
        private void SlotCalculatSunAndMoonPos(int hashCode, ulong time)
        {
            if (hashCode == m_counterHashCode)
            {
                int secondsTime = (int)ConvertRealToGameTime(time);
                string timeStr = secondsToTime(secondsTime);

                TimeSpanType curSpanType = FindTimeSpanTypeByTime(secondsTime);
                if (null != m_currentTimeSpan && m_currentTimeSpan != curSpanType
                    && !DayNightManager.Instance.IsChangeMap)
                {
                    // A span change alone does not switch lighting. Only spans 2 and 6 switch,
                    // unless a switch is forced.
                    if (curSpanType.m_needChangeDayNight || m_forceToSwitch)
                    {
                        BeginSwitch();
                        // Set after BeginSwitch because BeginSwitch chooses the set to load from
                        // the old value.
                        m_isDuringDay = curSpanType.m_isDayLightMap;
                    }
                }

                m_currentTimeSpan = curSpanType;

                if (null != MMainPanel)
                {
                    //改变时间标签
                    ChangeGameTimeLabel(timeStr);


                    //更改背景和云
                    bool isCloundActive = curSpanType.m_timeType == TimeType.Day ? true : false;       //只有中午才有云
                    Clound1.SetActive(isCloundActive);
                    Clound2.SetActive(isCloundActive);

                    //计算出位置
                    float offset = Mathf.Clamp01((float)(secondsTime - curSpanType.m_startTime) / (float)(curSpanType.m_endTime - curSpanType.m_startTime));

                    //计算背景
                    DayBackground.spriteName = curSpanType.m_backSpriteName;
                    //计算太阳月亮位置
                    Sun.SetActive(curSpanType.m_haveSun);
                    if (curSpanType.m_haveSun)
                    {
                        Sun.transform.localPosition = Vector3.Lerp(curSpanType.SunStartPos, curSpanType.SunEndPos, offset);
                    }

                    Moon.SetActive(curSpanType.m_haveMoon);
                    if (curSpanType.m_haveMoon)
                    {
                        Moon.transform.localPosition = Vector3.Lerp(curSpanType.MoonStartPos, curSpanType.MoonEndPos, offset);
                    }
                }
            }
            // Cleared on every call, matched or not, so a forced switch applies at most to the
            // next handled tick.
            m_forceToSwitch = false;
        }

        /// <summary>
        /// Returns the lightmap kind of the current span when one is known. Otherwise it computes
        /// the span for the given real time, where 0 means now. It logs an error and returns false
        /// if no span matches.
        /// </summary>
        public bool IsDay(ulong time = 0)
        {
            if (null != m_currentTimeSpan)
                return m_currentTimeSpan.m_isDayLightMap;

            if (time == 0)
                time = GameTime.GetCurTime;

            ulong secondsTime = ConvertRealToGameTime(time);
            var timeSpan = FindTimeSpanTypeByTime((int)secondsTime);
            if (null != timeSpan)
                return timeSpan.m_isDayLightMap;

            ULogFile.sharedInstance.LogError("Can't Find TimeSpanType~!");

            return false;
        }

        /// <summary>
        /// Marks UI references for re-lookup and blocks lightmap switching and sky fades until the
        /// next scene entry clears the flag.
        /// </summary>
        public void OnQuitToLogin()
        {
            m_needFindSunMoon = true;
            IsChangeMap = true;
        }
        #endregion

        private void AcquireBloom_Day_Night(bool isDuringDay)
        {
            if (m_isDuringDay)
                GameSettingData.Instance.AcquireBloom_Day();
            else
                GameSettingData.Instance.AcquireBloom_Night();
        }

        #region 场景天空盒处理
        /// <summary>
        /// Sets the sky instantly, with no fade. A one-texture sky gets the day or night tint from
        /// SkyDayNightPar. A two-texture sky gets _LerpPra 0 for day or 1 for night.
        /// </summary>
        public void SetSkyBox(bool isDay)
        {
            TemplateFunForDifferentSkyBox(isDay, (_isDay) => 
                {
                    if (m_skyMat != null)
                    {
                        SkyDayNightPar par = m_sky.GetComponent<SkyDayNightPar>();

                        if (par != null && _isDay)
                        {
                            m_skyMat.SetVector("_TintColor", par.Day);
                        }
                        else if (par != null && !_isDay)
                        {
                            m_skyMat.SetVector("_TintColor", par.Night);
                        }
                    }
                },
                (_isDay) =>
                {
                    if (m_skyMat != null)
                    {
                        float pra = _isDay ? 0.0f : 1.0f;
                        m_skyMat.SetFloat("_LerpPra", pra);
                    }
                });
        }

        public void TemplateFunForDifferentSkyBox(bool isDay, Action<bool> OneTexAct, Action<bool> TwoTexAct)
        {
            // Looks up the sky object under SceneRoot and caches its material for the coroutines.
            // Nothing happens if the object is absent.
            m_sky = UnityUtils.Find("SceneRoot/" + skyStr + "/" + skyStr);
            if (null != m_sky)
            {
                var ren = m_sky.GetComponent<MeshRenderer>();
                m_skyMat = ren.material;
                // Shaders whose name contains "SkyboxTwoTex" blend two textures by a float; all
                // others are tinted.
                if (m_skyMat.shader.name.Contains("SkyboxTwoTex"))
                {
                    TwoTexAct(isDay);
                }
                else
                {
                    OneTexAct(isDay);
                }
            }
        }

        /// <summary>
        /// Fades the sky away from the given state: a tint fade for one-texture skies, a
        /// blend-parameter fade for two-texture skies.
        /// </summary>
        public void ChangeSky(bool isDay)
        {
            TemplateFunForDifferentSkyBox(isDay, 
                (_isDay) =>
                {
                    BeginChangeSameTexture(_isDay);
                },
                (_isDay) => 
                {
                        //需要协同来做 使用新的shader
                        Root.coro.StartCoroutine(ChangeDifferentTexture(_isDay));
                    
                });
        }

        private bool IsUseSameSkyTexture(Material dayRen, Material nightRen)
        {
            return dayRen.mainTexture.name == nightRen.mainTexture.name;
        }

        /// <summary>
        /// Passing true fades from the day tint to the night tint and then shows the Night child;
        /// passing false does the reverse.
        /// </summary>
        private void BeginChangeSameTexture(bool isDay)
        {
            var par = m_sky.GetComponent<SkyDayNightPar>();
            if (par != null)
            {
                Vector4 from, to; bool isDayAfterChange;
                if (isDay)
                {
                    from = par.Day; to = par.Night; isDayAfterChange = false;
                }
                else
                {
                    from = par.Night; to = par.Day; isDayAfterChange = true;
                }
                Root.coro.StartCoroutine(ChangeSameTexture(from, to, isDayAfterChange));
            }
        }

        /// <summary>
        /// Moves _LerpPra over about 3 seconds, from 0 to 1 when leaving day and from 1 to 0 when
        /// leaving night. The clamp keeps the last frame, where currTime exceeds 3, at the end
        /// value. A map change stops the fade midway.
        /// </summary>
        private IEnumerator ChangeDifferentTexture(bool isDay)
        {
            var currTime = 0f;
            while (currTime <= 3)
            {
                if (DayNightManager.Instance.IsChangeMap)
                {
                    break;
                }
                currTime += Time.deltaTime;
                 
                float lerpPra;
                if (isDay)
                {
                    lerpPra = Mathf.Clamp01(Mathf.Lerp(0.0f, 1.0f, currTime / 3.0f));
                }
                else
                {
                    lerpPra = Mathf.Clamp01(Mathf.Lerp(1.0f, 0.0f, currTime / 3.0f));
                }
                m_skyMat.SetFloat("_LerpPra", lerpPra);

                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// Fades _TintColor over about 3 seconds; Vector4.Lerp clamps the fraction, so the last
        /// frame lands on the target.
        /// </summary>
        private IEnumerator ChangeSameTexture(Vector4 from, Vector4 to, bool isDayAfterChange)
        {

            var currTime = 0f;
            bool changeFlag = false;
            while (currTime <= 3)
            {
                if (DayNightManager.Instance.IsChangeMap)
                {
                    changeFlag = true; break;
                }
                currTime += Time.deltaTime;

                Vector4 col = Vector4.Lerp(from, to, currTime / 3);
                m_skyMat.SetVector("_TintColor", col);
                yield return new WaitForEndOfFrame();
            }

            // Day and Night sibling objects are toggled only if the fade ran to completion, not if
            // a map change interrupted it.
            if (!changeFlag)
            {
                var day = m_sky.transform.parent.FindChild("Day");
                var night = m_sky.transform.parent.FindChild("Night");
                if (isDayAfterChange)
                {
                    UnityUtils.SetGameObjectActive(day, true);
                    UnityUtils.SetGameObjectActive(night, false);
                }
                else
                {
                    UnityUtils.SetGameObjectActive(day, false);
                    UnityUtils.SetGameObjectActive(night, true);
                }
            }
        }
        #endregion
    }
}
