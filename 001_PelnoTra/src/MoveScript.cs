/*
 * Moves this object with the keyboard relative to the main camera, at m_moveSpeed units per
 * second. W and S move along the level direction from the camera to the object, and A and D move
 * at 90 degrees to that direction.
 */
using UnityEngine;

public class MoveScript : MonoBehaviour 
{
    public float m_moveSpeed = 5f;

    Camera mainCamera;
    void Awake()
    {
        // Camera.main is cached once here, so later changes of the main camera are not followed.
        mainCamera = Camera.main;
    }

	// Update is called once per frame
	void Update () 
    {
        //w | s
        Vector3 targetPos = this.gameObject.transform.localPosition;
        Vector3 myPos = mainCamera.transform.localPosition;
        // Setting the camera point to the object's height keeps every key's movement horizontal.
        myPos.y = targetPos.y;
        if (Input.GetKey(KeyCode.W))
        {
            transform.Translate((targetPos - myPos).normalized * Time.deltaTime * m_moveSpeed, Space.World);
        }
        if (Input.GetKey(KeyCode.S))
        {
            transform.Translate((myPos - targetPos).normalized * Time.deltaTime * m_moveSpeed, Space.World);
        }
        if (Input.GetKey(KeyCode.A))
        {
            Vector3 left = (targetPos - myPos).normalized;
            left = Quaternion.Euler(0f, -90f, 0f) * left;
            transform.Translate(left * Time.deltaTime * m_moveSpeed, Space.World);
        }
        if (Input.GetKey(KeyCode.D))
        {
            Vector3 left = (targetPos - myPos).normalized;
            left = Quaternion.Euler(0f, 90f, 0f) * left;
            transform.Translate(left * Time.deltaTime * m_moveSpeed, Space.World);
        }
	}

}
