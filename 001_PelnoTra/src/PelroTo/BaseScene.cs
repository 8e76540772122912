/*
 * BaseScene runs one loaded map. Load reads the map's settings and those of its bit planes into
 * cached SceneParams, picks the main map's scene objects, builds a Navigator, sets up the
 * EntityContainer and Messenger, and then finds or builds the shared camera. Update ticks the
 * messenger and the entities each frame. Messages reach OnGameMessage through HandleGameMessage,
 * which passes them to one entity or handles them for the whole scene. Unload sends ExitScene to
 * every entity, destroys the cached scene objects and roots, and resets the id and names, so Load
 * must run before any query that uses the navigator or the scene objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using Common.BitMsger;
using MapElement;
using PelnoTra;
using Database;

namespace PelroTo {
/// <summary>
/// Subclasses hook in through OnCreate, OnReCreate, OnDestroy and OnGameMessage; everything else
/// here is shared map handling.
/// </summary>
public class BaseScene {
  // ----- 常用根节点名 -----
  public const string CameraBounderRootName = "[CameraBounder]";
  public const string SpawnPointRootName = "[SpawnPoint]";
  public const string MonsterStubRootName = "[MonsterStub]";
  public const string WayPointRootName = "[WayPoint]";
  public const string DynamicBlockerRootName = "[DynamicBlocker]";
  public const string CollectionRootName = "[Collection]";
  public const string CameraRootName = "[SceneCameraRoot]";
  public const string CameraName = "[SceneCamera]";

  // ----- ctor/dtor region -----
  public BaseScene() {
    // The root and the entity container exist from construction, but the container is only
    // initialized in Load, once the navigator's 2D size is known.
    var obj = new GameObject("[SceneRoot]");
    m_root = obj.transform;
    m_root.parent = Common.Root.root;
    m_entityContainer = new EntityContainer(this);
  }

  public void EnableSceneObjects(bool enable = true) {
    // Does nothing before Load has set a scene objects root, or after Unload has cleared it.
    if (m_sceneObjectsRoot != null) {
      m_sceneObjectsRoot.gameObject.SetActive(enable);
    }
  }

  // Update each frame.
  public virtual void Update(float deltaTime) {
    // Call only between Load and Unload, because Unload sets the entity container to null.
    m_msger.Tick(deltaTime);
    m_entityContainer.Update(deltaTime);
  }

  // ----- Message Handler -----
  protected virtual bool OnGameMessage(Message msg) {
    // A message with a nonzero toId is only for its target entity: the result is false when that
    // entity is missing or declines it, and the scene-level switch below never sees it.
    if (msg.toId != 0) {
      Entity entity = entities.Find(msg.toId);
      if (entity != null) {
        if (entity.HandleGameMessage(msg))
          return true;
      }
      return false;
    }

    switch (msg.msgId) {
      case MessageId.DeleteObject: {
          // The DeleteObject payload is the entity's server code. Unknown codes are ignored, and
          // every broadcast message returns true whether or not a case matched it.
          ulong serverCode = msg.Read<ulong>();
          Entity entity = entities.Find(serverCode);
          if (entity != null) {
	    // The entity's effects are stopped before it leaves the container.
	    if (entity.vfxPlayer != null) {
	      entity.vfxPlayer.StopAll();
	    }
            entities.Remove(serverCode);
          }
        }
        break;
    }
    return true;
  }

  bool HandleGameMessage(BaseMessage msg) {
    // The messenger takes a BaseMessage callback. This method group is registered in Load and
    // unregistered in Unload.
    return OnGameMessage(msg as Message);
  }

  public bool SetLocalPlayerPosition(Vector3 position) {
    Entity player = m_entityContainer.localPlayer;
    if (player != null) {
      // Pending and running action commands are dropped and the state machine is forced to Idle,
      // so nothing keeps acting on the old position after the teleport.
      player.actionCmdController.StopAction();
      player.actionCmdController.Clear();
      player.fsm.TransTo((uint)EntityState.Idle, null);
      player.transform.position = position;
      // The camera is snapped onto the player at once; see SetCameraTarget.
      SetCameraTarget(player);
      return true;
    }

    return false;
  }

  public bool SetLocalPlayerPosition(Vector2 xz) {
    // The height comes from the terrain raycast. If nothing is hit, the player is placed at y = 0.
    Vector3 pos = GetTerrainPosition(xz.x, xz.y);
    return SetLocalPlayerPosition(pos);
  }

  public bool SetLocalPlayerPosition(float x, float z) {
    Vector3 pos = GetTerrainPosition(x, z);
    return SetLocalPlayerPosition(pos);
  }

  public ActionCmdController GetLocalPlayerController() {
    if (m_entityContainer.localPlayer == null) {
      return null;
    }

    return m_entityContainer.localPlayer.actionCmdController;
  }

  public Entity GetLocalPlayer() {
    if (m_entityContainer != null) {
      return m_entityContainer.localPlayer;
    }

    return null;
  }

  /// <summary>
  /// Returns null when no entity has the code, or when the entity found is not a T.
  /// </summary>
  public T Find<T>(ulong code) where T : Entity {
    Entity obj = null;
    if (m_entityContainer != null) {
      obj = m_entityContainer.Find(code);
    }
    return obj as T;
  }

  public Entity FindEntity(ulong code) {
    Entity obj = null;
    if (m_entityContainer != null) {
      obj = m_entityContainer.Find(code);
    }
    return obj;
  }

  public List<T> FindAll<T>() where T : Entity {
    return entities.FindAll<T>();
  }

  public List<Entity> FindAll(Func<Entity, bool> predicate) {
    return m_entityContainer.FindAll(predicate);
  }

  protected virtual bool OnCreate() { return true; }
  protected virtual bool OnReCreate() { return true; }
  protected virtual void OnDestroy() { }

  void LoadSceneParams() {
    // The main map and each of its bit-plane maps are loaded through the same per-setting path, so
    // GetSceneGirdData and GetMapBody work for any of their ids.
    Mapsetting sceneSetting = Mapsetting.Get(m_id);
    LoadSceneParams(sceneSetting);

    var bitPlains = sceneSetting.GetBitPlanes();
    if (bitPlains != null) {
      for (int i = 0; i < bitPlains.Count; ++i) {
        Mapsetting setting = Mapsetting.Get(bitPlains[i].id);
        LoadSceneParams(setting);
      }
    }
  }

  void LoadSceneParams(Mapsetting setting) {
    // A bit plane id with no Mapsetting is skipped without error.
    if (setting == null) {
      return;
    }

    string levelName = setting.GetLevelName();
    string pathFileName = setting.GetPathGridSuffix();
    string sceneName = setting.name;
    SceneParams sceneParams = null;
    // Each setting id is loaded only once. Later calls with the same id reuse the cached path
    // grid, minimap body and scene objects.
    if (!m_scenesParams.TryGetValue(setting.id, out sceneParams)) {
      sceneParams = new SceneParams();
      m_scenesParams.Add(setting.id, sceneParams);
      sceneParams.m_id = setting.id;
      PathGridData pathGridData = Navigator.LoadPathGridData(levelName, pathFileName);
      sceneParams.m_pathGirdData = pathGridData;
      MapInfoData.MapBody body = MapInfoData.LoadSceneMsg(GameFilePathDef.MinimapDirPath, sceneName, null);
      sceneParams.m_mapBody = body;
      GameObject sceneObjects = MapInfoData.LoadScene(levelName, setting.GetMapInfoSuffix());
      sceneParams.m_sceneObjectName = sceneObjects.name;
      sceneParams.m_sceneObjects = sceneObjects;
      // The instance is renamed with its id while the plain name is kept, e.g. "Town" with id 12
      // becomes GameObject "Town_12" and m_sceneObjectName "Town". The instance stays inactive
      // under the scene root until GetSceneObjects picks it.
      sceneParams.m_sceneObjects.name = sceneObjects.name + "_" + setting.id.ToString();
      sceneParams.m_sceneObjects.SetActive(false);
      sceneParams.m_sceneObjects.transform.parent = m_root;
    }
  }

  public PathGridData GetSceneGirdData(int id) {
    SceneParams sceneParams = null;
    if (m_scenesParams.TryGetValue(id, out sceneParams)) {
      return sceneParams.m_pathGirdData;
    }
    return null;
  }

  public MapInfoData.MapBody GetMapBody(int id) {
    SceneParams sceneParams = null;
    if (m_scenesParams.TryGetValue(id, out sceneParams)) {
      return sceneParams.m_mapBody;
    }
    return null;
  }

  public GameObject GetSceneObjects(int id) {
    SceneParams sceneParams = null;
    GameObject retObj = null;
    // The chosen set keeps its current GameObject name in m_sceneObjectName and takes the shared
    // "[SceneObjects]" name, so its name and stored name trade places.
    if (m_scenesParams.TryGetValue(id, out sceneParams)) {
      if (sceneParams.m_sceneObjects != null) {
        sceneParams.m_sceneObjectName = sceneParams.m_sceneObjects.name;
        sceneParams.m_sceneObjects.name = m_SceneObjectsName;
      }
      retObj = sceneParams.m_sceneObjects;
      retObj.SetActive(true);
    }

    // Each other set whose stored name is not the placeholder gets the stored name back on its
    // GameObject, stores the placeholder and is deactivated. Example: with 12 ("Town_12"/"Town")
    // and 13 ("Cave_13"/"Cave"), GetSceneObjects(12) makes 12 "[SceneObjects]"/"Town_12" and
    // active, and 13 "Cave"/"[SceneObjects]" and inactive.
    foreach (var kv in m_scenesParams) {
      if (kv.Value.m_sceneObjects == null) {
        continue;
      }

      if ((kv.Value.m_sceneObjects != retObj) && (kv.Value.m_sceneObjectName != m_SceneObjectsName)) {
        kv.Value.m_sceneObjects.name = kv.Value.m_sceneObjectName;
        kv.Value.m_sceneObjectName = m_SceneObjectsName;
        kv.Value.m_sceneObjects.SetActive(false);
      }
    }
    return retObj;
  }

  void CacheSubRoots() {
    // Needs m_sceneObjectsRoot, which Load sets just before this is called. A missing child leaves
    // its field null, and the finders below then return null.
    m_wayPointRoot = m_sceneObjectsRoot.FindChild(WayPointRootName);
    m_dynamicBlockerRoot = m_sceneObjectsRoot.FindChild(DynamicBlockerRootName);
  }

  /// <summary>
  /// Only a map on the same level can be switched in place, and no change is made when the level
  /// differs. Scene params, navigator and camera are kept; only the ids and file names are updated
  /// before OnReCreate.
  /// </summary>
  public bool Reload(int id, string name, string levelName, Action hackEntitesFunc, string pathSuffix=null, string mapInfoSuffix=null) {
    if (this.m_levelName != levelName) {
      return false;
    }
    bool needReplacePath = m_name != name;

    m_id = id;
    m_name = name;
    m_levelName = levelName;

    string pathFileName = levelName;
    string mapInfoFileName = levelName;

    // File names are the level name plus an optional suffix, e.g. level "L1" with suffix "a" gives
    // "L1_a"; a null or empty suffix keeps "L1".
    if (!string.IsNullOrEmpty(pathSuffix)) {
      pathFileName = pathFileName + "_" + pathSuffix;
    }
    if (!string.IsNullOrEmpty(mapInfoSuffix)) {
      mapInfoFileName = mapInfoFileName + "_" + mapInfoSuffix;
    }
    // With no callback every remote object is removed. A caller that passes one takes over that
    // step.
    if (hackEntitesFunc == null) {
      m_entityContainer.RemoveAllRemoteObjects();
    } else {
      hackEntitesFunc();
    }
    m_pathFileName = pathFileName;
    m_mapInfoFileName = mapInfoFileName;

    return OnReCreate();
  }

  public bool Load(int id, string name, string levelName, string pathSuffix=null, string mapInfoSuffix=null) {
    m_id = id;
    m_name = name;
    m_levelName = levelName;

    string pathFileName = levelName;
    string mapInfoFileName = levelName;
    // Runs before the navigator is built, because GetSceneGirdData and GetSceneObjects read the
    // cache it fills.
    LoadSceneParams();

    string levelKey = string.Format("{0}_{1}", levelName, pathSuffix);

    if (!string.IsNullOrEmpty(pathSuffix)) {
      pathFileName = pathFileName + "_" + pathSuffix;
    }
    if (!string.IsNullOrEmpty(mapInfoSuffix)) {
      mapInfoFileName = mapInfoFileName + "_" + mapInfoSuffix;
    }
    m_pathFileName = pathFileName;
    m_mapInfoFileName = mapInfoFileName;

    PathGridData pathGridData = GetSceneGirdData(id);

    m_navigator = new Navigator();
    m_navigator.Initialize(this);
    // A missing path grid is logged, but loading goes on with a navigator that has no path data.
    if (pathGridData !=  null) {
      m_navigator.SetPathData(pathGridData);
    } else {
      ULogFile.sharedInstance.LogError("navigator data is null, please check!id:{0}, levelName:{1}, pathSuffix:{2}", id, levelName, pathSuffix);
    }

    m_msger.ClearMsgPool();
    m_msger.RegisterCallback(HandleGameMessage);

    GameObject sceneObj = GetSceneObjects(id);
    if (sceneObj != null) {
      // The chosen scene objects become the scene objects root, and every SceneObject component
      // under them is bound to this scene.
      m_sceneObjectsRoot = sceneObj.transform;
      m_sceneObjectsRoot.parent = m_root;
      SceneObject[] objs = sceneObj.GetComponentsInChildren<SceneObject>();
      foreach (SceneObject obj in objs) {
        obj.Initlaize(this);
      }
    }

    // Waypoints and the entity container are set up after the scene objects, and the container is
    // sized from the navigator's 2D size.
    m_navigator.LoadWayPointData();
    m_entityContainer.Initialize(m_root, m_navigator.Get2DSize());

    // The sub-roots and camera need the scene objects root. OnCreate runs last and its result is
    // ignored, so Load returns true.
    CacheSubRoots();
    LoadSceneCamera();
    OnCreate();
    return true;
  }

  public void Unload() {
    // An empty name means no Load has run or Unload already ran, because Unload resets the name to
    // empty; this makes a second Unload harmless.
    if (String.IsNullOrEmpty(m_name)) {
      return;    // Not exsit.
    }

    OnDestroy();
    // One ExitScene message is reused, with toId set to each entity's key before that entity
    // handles it.
    var exitSceneMsg = new Message();
    exitSceneMsg.msgId = MessageId.ExitScene;
    entities.ForEach((key, value) => {
      exitSceneMsg.toId = key;
      value.HandleGameMessage(exitSceneMsg);
    });

    // Every cached scene-object set is destroyed, the active one included, and the cache is
    // emptied so the next Load reads its settings again.
    foreach (var kv in m_scenesParams) {
      if (kv.Value.m_sceneObjects == null) {
        continue;
      }

      if (kv.Value.m_sceneObjects != null) {
        kv.Value.m_sceneObjects.SetActive(false);
        kv.Value.m_sceneObjects.transform.parent = null;
        GameObject.Destroy(kv.Value.m_sceneObjects);
      }
    }
    m_scenesParams.Clear();
    m_msger.UnregisterCallback(HandleGameMessage);
    m_wayPointRoot = null;
    m_dynamicBlockerRoot = null;

    if (m_entityContainer != null) {
      m_entityContainer.Uninitialize();
      m_entityContainer = null;
    }
    if (m_gfxController != null) {
      m_gfxController.Uninitialize();
    }
    if (m_sceneObjectsRoot != null) {
      GameObject.Destroy(m_sceneObjectsRoot.gameObject);
      m_sceneObjectsRoot = null;
    }
    if (m_root != null) {
      UnityEngine.Object.Destroy(m_root.gameObject);
      m_root = null;
    }
    if (m_navigator != null) {
      m_navigator.Uninitialize();
      m_navigator = null;
    }

    m_cameraRoot = null;
    m_sceneCamera = null;
    // An id of -1 and empty names mark the scene as unloaded, as at construction.
    m_id = -1;
    m_name = string.Empty;
    m_levelName = string.Empty;
    m_pathFileName = string.Empty;
    m_mapInfoFileName = string.Empty;
  }

  protected void SetupCameraBounds() {
    CameraControl targetCamera = Scene.GetCameraControl(m_sceneCamera);

    bool status = false;

    if ( m_sceneObjectsRoot != null){
      var wp = m_sceneObjectsRoot.gameObject.transform.FindChild( CameraBounderRootName);
      // Bounds are set only if the bounder root has at least two children and among its
      // CameraBounders there is both a Min and a Max; the first of each is used. Otherwise the
      // camera keeps its current bounds.
      if( wp != null && wp.childCount >= 2){
        var b = wp.GetComponentsInChildren<CameraBounder> ();
        var min = Array.Find(
          b, delegate(CameraBounder p){ 
            return p.m_bindType == CameraBounder.BindType.Min;
          });
        var max = Array.Find(
          b, delegate(CameraBounder p){ 
            return p.m_bindType == CameraBounder.BindType.Max;
          });
	if ((min != null) && (max != null)) {
	  targetCamera.m_minBound = min.transform.position;
	  targetCamera.m_maxBound = max.transform.position;
	  status = true;
	}
      }
    }
  }

  public void SetCameraTarget(Entity target) {
    // A null entity leaves the camera target unchanged.
    if (target != null) {
    SetCameraTarget(target.transform, target.cameraOffY);
    }
  }

  public void SetCameraTarget(Transform target, float cameraOffY=0.0f) {
    if (m_sceneCamera != null) {
      var ctrl = Scene.GetCameraControl(m_sceneCamera);
      if (ctrl != null) {
	ctrl.m_targetTransform = target;
	ctrl.m_skipFirstSmooth = true;
	// The vertical offset is 1 plus the entity's own offset, e.g. cameraOffY 0.5 gives 1.5.
	// LateUpdate is then called directly, so the camera moves in this call and not on the next
	// frame.
	ctrl.m_targetOffsetY = 1.0f + cameraOffY;
	ctrl.LateUpdate();
      }
    }
  }

  /// <summary>
  /// The camera is shared.
  /// Here returns the camera of Entry scene or Main Camera scene.
  /// </summary>
  public static Camera PreLoadCamera(out Transform root) {
    // An object named "Main Camera" is only kept if it has a Camera and the MainCamera tag.
    GameObject mainCamera = GameObject.Find("Main Camera");
    if (mainCamera != null) {
      //compatible with debug
      Camera camera = mainCamera.GetComponent<Camera>();

      if ((camera == null) || (mainCamera.tag != "MainCamera")) {
        mainCamera = null;    // Not exsit.
      }
    }

    Transform cameraRoot = Common.Root.root.FindChild(CameraRootName);
    root = null;
    // With no camera root yet, a root with a CameraControl is created and a camera goes under it:
    // the kept main camera if there is one, else a new object. The camera is reset and given the
    // MainCamera tag, the main culling mask and a skybox clear.
    if (cameraRoot == null) {
      var rootObj = new GameObject(CameraRootName);
      cameraRoot = rootObj.transform;
      cameraRoot.transform.parent = Common.Root.root;

      var control = UnityUtils.RequireComponent<CameraControl>(rootObj);
      GameObject cameraObj = null;
      if (mainCamera == null) {
        cameraObj = new GameObject(CameraName);
      } else {
        cameraObj = mainCamera;
      }
      cameraObj.transform.parent = null;
      UnityUtils.Reset(cameraObj.transform);
      cameraObj.transform.parent = cameraRoot.transform;
      Camera camera = UnityUtils.RequireComponent<Camera>(cameraObj);
      camera.tag = "MainCamera";
      camera.cullingMask = LayerUtils.MainCameraCullingMask;
      camera.clearFlags = CameraClearFlags.Skybox;
    } else {
      // A camera root already exists, so a separate main camera in the scene is a duplicate and is
      // destroyed.
      if (mainCamera != null) {
        UnityEngine.Object.Destroy(mainCamera);
      }
    }

    // The camera is returned only when the root has exactly one child with a Camera and the root
    // has a CameraControl. Otherwise the result is null and root stays null.
    if ((cameraRoot != null) && (cameraRoot.childCount == 1)) {
      Transform cameraTrans = cameraRoot.GetChild(0);
      Camera camera = cameraTrans.GetComponent<Camera>();
      camera.cullingMask = LayerUtils.MainCameraCullingMask;
      CameraControl control = cameraRoot.GetComponent<CameraControl>();
      if ((camera != null) && (control != null)) {
        root = cameraRoot;

        //20150720 特效优化，关闭开发平台水波特效
        var rip = UnityUtils.RequireComponent<RippleGen>(camera.gameObject);
        rip.enabled = false;
        return camera;
      }
    }
    return null;
  }

  private void CheckCamera() {
    // Every camera found has its AudioListener disabled, before the scene camera is chosen.
    Camera[] c = UnityEngine.Object.FindObjectsOfType(typeof(Camera)) as Camera[];
    for (int i = 0; i < c.Length; ++i) {
      if (c[i] != null) {
	AudioListener a = c[i].GetComponent<AudioListener> ();
	if (a != null) {
	  a.enabled = false;
	}
      }
    }
  }

  // Load scene camera.
  private Camera LoadSceneCamera() {
    CheckCamera ();
    Transform cameraRoot = null;
    bool useMainCamera = false;
    m_sceneCamera = PreLoadCamera(out cameraRoot);
    if (m_sceneCamera != null) {
      useMainCamera = true;
      m_cameraRoot = cameraRoot;
    }

    // The fallback path, taken when PreLoadCamera failed: an existing camera root is destroyed and
    // a fresh one is made here.
    if (!useMainCamera) {
      if (cameraRoot == null) {
        cameraRoot = Common.Root.root.FindChild(CameraRootName);
      }
      if (cameraRoot != null) {
        UnityEngine.Object.Destroy(cameraRoot.gameObject);
      }

      Camera mainCamera = null;
      GameObject[] cameras = GameObject.FindGameObjectsWithTag("MainCamera");
      if (cameras != null) {
	// Of the objects tagged MainCamera, only those with a Camera count. The first is kept and the
	// rest are deactivated.
	GameObject[] mc = Array.FindAll<GameObject>
	  (cameras, delegate(GameObject o) { bool b = (o.GetComponent<Camera>() != null);
	  return b;});
	if ((mc != null) && (mc.Length > 0)) {
	  for (int i = 1; i < mc.Length; ++i) {
	    mc [i].SetActive (false);
	  }
	  mainCamera = mc[0].GetComponent<Camera>();
	}
      }

      var rootObj = new GameObject(CameraRootName);
      m_cameraRoot = rootObj.transform;
      m_cameraRoot.transform.parent = Common.Root.root;

      // The control should be in root transform.
      if (mainCamera != null) {
        // A CameraControl on the camera itself is removed, since the control is added to the root
        // below.
        CameraControl ctrl = mainCamera.GetComponent<CameraControl>();
        if (ctrl != null) {
          UnityEngine.Object.Destroy(ctrl);
        }

	m_sceneCamera = mainCamera;
	m_sceneCamera.name = CameraName;
	m_sceneCamera.transform.parent = m_cameraRoot.transform;
	UnityUtils.Reset(m_sceneCamera.transform);
      } else {
	GameObject cameraObj = new GameObject(CameraName);
	cameraObj.transform.parent = m_cameraRoot.transform;
	mainCamera = cameraObj.AddComponent<Camera>();
	mainCamera.tag = "MainCamera";
	// A camera built here renders every layer except UI and UIRole.
	mainCamera.cullingMask = ~(LayerUtils.LayerToMask(LayerUtils.UI) | LayerUtils.LayerToMask(LayerUtils.UIRole));
	mainCamera.clearFlags = CameraClearFlags.Skybox;
 	m_sceneCamera = mainCamera;
      }
    }

    // Both paths end with a CameraControl on the camera root, which SetCameraTarget and
    // SetupCameraBounds then use.
    var ccontrol = UnityUtils.RequireComponent<CameraControl>(m_cameraRoot.gameObject);
    SetupCameraBounds();

    // A new graphics controller is created at each Load, after the camera is set.
    m_gfxController = new SceneGfxController();
    m_gfxController.Initialize(this);

    if (m_sceneCamera != null) {
      m_sceneCamera.enabled = true;
    }
    return m_sceneCamera;
  }
  
  public int mapId { get { return m_id; } }
  public string name { get { return m_name; } }
  public Transform sceneObjectsRoot { get { return m_sceneObjectsRoot; } }
  public Messenger msger { get { return m_msger; } }
  public Camera camera { get { return m_sceneCamera; } }
  /// <summary>
  /// Null after Unload.
  /// </summary>
  public EntityContainer entities { get { return m_entityContainer; } }
  public SceneGfxController gfxController { get { return m_gfxController; } }
  public Navigator navigator { get { return m_navigator; } }

  // 根据 x,z 获取地面上的点
  public static Vector3 GetTerrainPosition(float x, float z) {
    // The point is on the ground when the raycast hits, and at y = 0 when it misses.
    float y = 0.0f;
    GetHeightOnTerrain(x, z, out y);
    return new Vector3(x, y, z);
  }

  public static bool GetHeightOnTerrain(float aX, float aZ, out float aHeight) {
    Ray r = new Ray();
    // The ray starts at y = 200 and goes 1000 units down on the TerrainPath layers, so it finds
    // ground between 200 and -800. A hit adds 0.1, e.g. ground at 3.0 gives a height of 3.1.
    r.origin = new Vector3(aX, 200, aZ);
    r.direction = Vector3.down;

    RaycastHit hit;
    LayerMask lm = LayerUtils.TerrainPath_Mask;
    Physics.Raycast(r, out hit, 1000, lm);
    if (hit.collider != null) {
      aHeight = hit.point.y + 0.1f;
      return true;
    }

    aHeight = 0.0f;
    return false;
  }

  public DynamicBlocker FindDynamicBlockerByName(string name) {
    if (m_dynamicBlockerRoot != null) {
      for (int i = 0; i < m_dynamicBlockerRoot.childCount; ++i) {
	var trans = m_dynamicBlockerRoot.GetChild (i);
	// Names match case-insensitively using the current culture. A matching child without a
	// DynamicBlocker is skipped and the search goes on, and the first match with one is returned.
	if (trans.name.Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
	  var blocker = trans.GetComponent<DynamicBlocker>();
	  if (blocker != null) {
	    return blocker;
	  }
	}
      }
    }
    return null;
  }

  // for outside access to sth defined in inner GameObj
  public WayPointNode FindWayPointByName(string name) {
    if (m_wayPointRoot != null) {
      var planData = m_wayPointRoot.GetComponent<WayPointPlanData>();
      if (planData != null && planData.m_pointInfo != null) {
        for (int i = 0; i < planData.m_pointInfo.Length; ++i) {
          // Matches the node's name exactly and case-sensitively; the first match wins.
          if (planData.m_pointInfo[i].name == name) {
            return planData.m_pointInfo[i];
          }
        }
      }
    }
    return null;
  }

  public WayPointNode FindWayPointById(int id) {
    if (m_wayPointRoot != null) {
      var planData = m_wayPointRoot.GetComponent<WayPointPlanData>();
      if (planData != null && planData.m_pointInfo != null) {
        for (int i = 0; i < planData.m_pointInfo.Length; ++i) {
          // Matches the node's own index field, not its position in the array.
          if (planData.m_pointInfo[i].index == id) {
            return planData.m_pointInfo[i];
          }
        }
      }
    }
    return null;
  }

  public WayPointNode GetNearestWayPoint(ref Vector3 pos) {
    if (m_wayPointRoot != null) {
      var planData = m_wayPointRoot.GetComponent<WayPointPlanData>();
      if ( planData != null ){
        Vector2 pos2d = Vector2.zero;
        // Only the XZ plane counts: pos.z goes into the 2D y. An index of -1 means no nearest
        // point and gives null.
        pos2d.x = pos.x;
        pos2d.y = pos.z;
        int index = planData.GetNearestIndexBypos(ref pos2d);
        if (index != -1) {
          return planData.m_pointInfo[index];
        }
      }
    }
    return null;
  }


  // ----- Members -----
  const string m_SceneObjectsName = "[SceneObjects]";

  /// <summary>
  /// Each scene has its own messenger. Load clears its pool and registers the scene's handler on
  /// it.
  /// </summary>
  protected Messenger m_msger = new Messenger(0);
  /// <summary>
  /// -1 means no map is loaded.
  /// </summary>
  int m_id = -1;
  string m_name = string.Empty;
  string m_levelName = string.Empty;
  string m_pathFileName = string.Empty;
  string m_mapInfoFileName = string.Empty;
  Camera m_sceneCamera = null;

  protected Transform m_root;                     // The root trans of scene.
  protected Transform m_sceneObjectsRoot;         // The root trans of scene's objectss.
  protected Transform m_wayPointRoot;             // The root trans of scene's way point.
  protected Transform m_dynamicBlockerRoot;       // The root trans of scene's DynamicBlocker.
  /// <summary>
  /// Holds the CameraControl; the scene camera is its child.
  /// </summary>
  protected Transform m_cameraRoot;
  EntityContainer m_entityContainer;
  SceneGfxController m_gfxController;
  Navigator m_navigator;

  // Mapsetting stores Map info needed in Scene start
  SceneParamsDict m_scenesParams = new SceneParamsDict();
}  // BaseScene

}  // namespace PelroTo
