/*
 * Unity component whose lifecycle handlers are all empty, so attaching it changes no behaviour.
 */
using UnityEngine;

internal class MonoBehaviourDebugger : MonoBehaviour
{
    private void Awake()
    {
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void OnDestroy()
    {
    }
}
