/*
 * Turns this object to face the main camera on every physics step, whenever a main camera exists.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour 
{
    void Start()
    {
    }
    
    void FixedUpdate()
    {
        if (Camera.main != null)
        {
                transform.LookAt(Camera.main.transform);
        }
    }
}
