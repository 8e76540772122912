/*
 * Turns this object toward the main camera around the vertical axis only, by placing the camera's
 * position at the object's own height.
 */
using UnityEngine;

public class LookAtCameraAxisY : MonoBehaviour
{

    void Start()
    {
    }

    void FixedUpdate()
    {
        if (Camera.main != null)
        {
            var a = transform.position;
            var b = Camera.main.transform.position;
            b.y = a.y;
            transform.LookAt(b);
        }
    }
}
