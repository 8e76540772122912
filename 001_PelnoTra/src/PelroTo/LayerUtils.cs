using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// The render/physics layers the game puts its objects on, looked up by the layer name, and
    /// the masks built from them: what the main and cutscene cameras draw, what a touch can pick,
    /// and the walkable ground.
    /// </summary>
    public static class LayerUtils
    {
        public static readonly int Default = LayerMask.NameToLayer("Default");
        public static readonly int IgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
        public static readonly int UI = LayerMask.NameToLayer("UI");
        public static readonly int UITop = LayerMask.NameToLayer("UITop");
        public static readonly int UIRole = LayerMask.NameToLayer("UIRole");
        public static readonly int Role = LayerMask.NameToLayer("Role");
        public static readonly int LocalPlayer = LayerMask.NameToLayer("LocalPlayer");
        public static readonly int RemotePlayer = LayerMask.NameToLayer("RemotePlayer");
        public static readonly int SceneObject = LayerMask.NameToLayer("SceneObject");
        public static readonly int MissionObjection = LayerMask.NameToLayer("MissionObjection");
        public static readonly int UnselectableObj = LayerMask.NameToLayer("UnselectableObj");
        public static readonly int CutsceneActor = LayerMask.NameToLayer("CutsceneActor");
        public static readonly int Trigger = LayerMask.NameToLayer("Trigger");
        public static readonly int Terrain = LayerMask.NameToLayer("Terrain");
        public static readonly int TerrainObj = LayerMask.NameToLayer("TerrainObj");
        public static readonly int TerrainMesh = LayerMask.NameToLayer("TerrainMesh");
        // Put on a UI scene being destroyed, so lookups skip it.
        public static readonly int Destroyed = LayerMask.NameToLayer("Destroyed");

        public static readonly int UI_Mask = LayerToMask(UI);
        public static readonly int Joystick_UI_Mask = LayerToMask(UI) | LayerToMask(UITop);
        // The ground paths are found on.
        public static readonly int TerrainPath_Mask = LayerToMask(Terrain) | LayerToMask(TerrainMesh);
        // What a touch on the scene can pick: characters, objects and the ground.
        public static readonly int SceneObject_Mask = LayerToMask(Role) | LayerToMask(RemotePlayer) | LayerToMask(SceneObject)
            | LayerToMask(MissionObjection) | TerrainPath_Mask;
        // Everything but the UI layers, cutscene actors and destroyed scenes.
        public static readonly int MainCameraCullingMask = ~(LayerToMask(UI) | LayerToMask(UITop) | LayerToMask(UIRole)
            | LayerToMask(CutsceneActor) | LayerToMask(Destroyed));
        public static readonly int CutsceneCameraCullingMask = MainCameraCullingMask | LayerToMask(CutsceneActor);

        public static int LayerToMask(int layer)
        {
            if (layer < 0 || layer > 31)
            {
                return 0;
            }
            return 1 << layer;
        }

        public static bool ContainLayer(int layer, int mask)
        {
            return (mask & LayerToMask(layer)) != 0;
        }
    }
}
