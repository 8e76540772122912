using UnityEngine;

namespace Common
{
    /// <summary>
    /// Sets the camera aspect to the current screen size every frame so it tracks resolution and
    /// orientation changes.
    /// </summary>
    public class CameraAutoAspector : MonoBehaviour
    {
        // Update is called once per frame
        void Update()
        {
            if (camera)
            {
                // Casts to float to avoid integer division; e.g. 1920/1080 gives 1.777 instead of
                // 1.
                camera.aspect = (float) Screen.width / (float) Screen.height;
            }
        }
    }
}
