/*
 * Shows a treasure map item: a map picture with the treasure's marker on it, quality, level and
 * location text, and a Go button that queues movement and digging goals. SetInfo must run before
 * Unity calls Start, because Start reads the stored item to fill the labels, place the marker and
 * begin loading the map texture. Awake only caches child objects and wires the Go and Close
 * buttons. When the texture arrives, ResetMap scales it to fit a fixed frame and publishes the
 * final size through WorldMap statics. Map sizes are also written to those statics while the
 * marker is placed.
 */
using Common;
using Database;
using Goods;
using Locale;
using NewMission;
using System.Collections.Generic;
using UnityEngine;

namespace Treasure {
    public class TreasurePanel : UIScene {

        /// <summary>
        /// Largest size the map may be shown at. Bigger textures are scaled down to fit while
        /// keeping their aspect ratio, and smaller ones keep their size.
        /// </summary>
        private const int borderWidth = 566;
        private const int borderHeight = 503;
        /// <summary>
        /// Added once to each dimension, so the frame is this many units wider and taller than the
        /// map.
        /// </summary>
        private const int borderMargin = 20;
        private GameObject m_mapSlot;

        /// <summary>
        /// Static, so every panel shares the last sizes written by DrawTreasurePos.
        /// </summary>
        public static float map_x_size;
        public static float map_z_size;
        /// <summary>
        /// Yaw fed to the world-to-map conversion. It stays at 0 unless the map size config is
        /// found.
        /// </summary>
        private float camera_domain_curYaw;
        private Vector3 camera_domain_center = Vector3.zero;

        private GameObject m_treasure;
        private UISprite m_mapBorder;

        private GoodsInfoBase m_treasureInfo;

        private int m_mapId;
        private int m_posX;
        private int m_posY;

        /// <summary>
        /// Built in SetInfo with the item's second parameter as X, the third as Z, and Y fixed at
        /// 0.
        /// </summary>
        private Vector3 m_treasurePos;

        private void Awake() {
            Transform centerAnchor = transform.FindChild("CenterAnchor");
            Transform button = centerAnchor.FindChild("Button_Offset");
            UIEventListener.Get(button.FindChild("Go_Btn").gameObject).onClick += MoveToTreasure;
            UIEventListener.Get(button.FindChild("Close_Btn").gameObject).onClick += (GameObject _go) => {
                Singleton<Common.UIManager>.Instance.CloseScene(this, true);
            };

            Transform maps = centerAnchor.FindChild("Maps_Offset");
            m_mapSlot = maps.FindChild("CurrentMap").gameObject;
            m_mapBorder = maps.FindChild("MapFrame").GetComponent<UISprite>();

            m_treasure = m_mapSlot.transform.FindChild("CurrentMap_Mod/Treasure").gameObject;
        }

        private void Start () {
            SetTreasureInfo();
            DrawCurrentMap();
            DrawTreasurePos();
        }

        private void SetTreasureInfo() {
            Transform labels = transform.FindChild("CenterAnchor/Text_Offset");
            UILabel quality = labels.FindChild("Quality").GetComponent<UILabel>();
            UILabel level = labels.FindChild("Level").GetComponent<UILabel>();
            UILabel location = labels.FindChild("Location").GetComponent<UILabel>();

            Item item = Item.Get((int)m_treasureInfo.m_id);
            if(item != null) {
                quality.text = item.name.Substring(0, 2);
                level.text = item.level.ToString();

                // Location is filled only when both the item and its map setting exist. Otherwise
                // the labels keep their prefab text.
                Mapsetting mapsetting = Mapsetting.Get(m_mapId);
                if(mapsetting != null) {
                    location.text = mapsetting.show_name;
                }
            }
        }

        public void MoveToTreasure(GameObject go) {
            Mapsetting mapsetting = Mapsetting.Get(m_mapId);
            if(mapsetting == null) {
                return;
            }
            // Goals are queued only when the target map's scene asset file is available.
            // Otherwise, if a server flag is set, a prompt is shown instead and nothing moves.
            if (ResourcePatch.CheckSceneAssetFile(mapsetting.GetLevelName(), null)) {
                List<SubGole> golelist = null;
                // On the current map, a path of move goals to the treasure is built and a dig goal
                // is appended. On another map the order is fly to that map, move to the position,
                // then dig.
                if (WorldState.activeScene.mapId == m_mapId) {
                    golelist = MissionUtils.MoveToPosition(m_treasurePos, WorldState.activeScene.name);
                    golelist.Add(new DigTreasureGole(m_treasureInfo.m_uid));
                }
                else {
                    golelist = new List<SubGole>();
                    golelist.Add(new FlyToTreasureMapGole((uint)m_mapId));
                    golelist.Add(new MoveToPoistionGole(m_treasurePos));
                    golelist.Add(new DigTreasureGole(m_treasureInfo.m_uid));
                }

                MissionUtils.WriteMoveGolesToBlackboard(golelist);
            }
            else if (Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673611u)) {
                string content = TextManager.GetText_S(TextDef.personality_noPicFunc);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, content, null, null, 0, MsgPriority.Low, true);
            }
        }

        public void SetInfo(GoodsInfoBase info) {
            m_treasureInfo = info;

            Item item = Item.Get((int)m_treasureInfo.m_id);
            if(item != null) {
                // The item's use parameters carry the map id and the treasure coordinates. If the
                // item is not found, the previous map and position stay.
                m_mapId = item.useParam1;
                m_posX = (int)item.useParam2;
                m_posY = item.useParam3;

                m_treasurePos = new Vector3((float)m_posX, 0, (float)m_posY);
            }
        }

        private void DrawTreasurePos() {

            var _mapsetting = Mapsetting.Get(m_mapId);

            int offsetx = 0, offsetz = 0;
            float default_yaw_offset = 0.0f;
            // Out parameters are assigned on return even when the call reports false. Only a true
            // result updates the yaw and copies the sizes into WorldMap's statics.
            if (WorldMap.GetConfigMapSize(WorldMap.GetMapResName(m_mapId), out map_x_size, out map_z_size, out camera_domain_center, out offsetx, out offsetz, out default_yaw_offset))
            {
                camera_domain_curYaw = _mapsetting.cam_yaw;
                WorldMap.map_x_size = map_x_size;
                WorldMap.map_z_size = map_z_size;
            }
            // Converts the world position to map coordinates using the yaw and camera centre. The
            // Vector2 becomes the marker's local position with z set to 0.
            Vector2 realworld_pos = WorldMap.WorldPosToMapPos(camera_domain_curYaw, camera_domain_center, m_treasurePos);

            m_treasure.transform.localPosition = realworld_pos;
        }

        private void DrawCurrentMap() {
            if(m_mapSlot != null) {
                // Loading is asynchronous, so the resize happens in the callback, possibly after
                // Start has returned.
                Common.CommonHelper.UIHelps.DrawTexture_Async(m_mapSlot, "Textures/map/" + WorldMap.GetMapResName(m_mapId), 1, (UnityEngine.Object _texture) => {
                    ResetMap(_texture as UITexture);
                }, true);
            }
        }

        private int AddBorderWidth(int num) {
            return num + borderMargin;
        }

        private void ResetByWidth(UITexture map) {
            // Multiplies before dividing so integer math keeps precision: a 1132x503 map becomes
            // 566x251, with a 586x271 frame.
            map.height = map.height * borderWidth / map.width;
            map.width = borderWidth;

            m_mapBorder.width = AddBorderWidth(map.width);
            m_mapBorder.height = AddBorderWidth(map.height);
        }

        private void ResetByHeight(UITexture map) {
            // Same rule against the height limit: a 400x1006 map becomes 200x503, with a 220x523
            // frame.
            map.width = borderHeight * map.width / map.height;
            map.height = borderHeight;

            m_mapBorder.width = AddBorderWidth(map.width);
            m_mapBorder.height = AddBorderWidth(map.height);
        }

        private void ResetMap(UITexture map) {
            // A map that fits on both sides keeps its size, and only the frame is sized around it.
            if (map.width <= borderWidth && map.height <= borderHeight) {
                m_mapBorder.width = AddBorderWidth(map.width);
                m_mapBorder.height = AddBorderWidth(map.height);
            } else if (map.width > borderWidth && map.height <= borderHeight) {
                ResetByWidth(map);
            } else if (map.width <= borderWidth && map.height > borderHeight) {
                ResetByHeight(map);
            } else if (map.width > borderWidth && map.height > borderHeight) {
                // When both sides are too big, the side exceeding its limit by the larger ratio
                // decides. For 1000x600 the ratios are 1.77 against 1.19, so it scales by width to
                // 566x339.
                if (map.width / (float)borderWidth >= map.height / (float)borderHeight) {
                    ResetByWidth(map);
                } else {
                    ResetByHeight(map);
                }
            }

            // Publishes the final displayed size, after any scaling, in WorldMap's statics.
            WorldMap.curMap_x_size = map.width;
            WorldMap.curMap_y_size = map.height;
        }
    }
}
