/*
 * A UI scene whose Close hands it to the UI manager to close.
 */
using UnityEngine;

public class LogoTexAnimation : UIScene
{
    private void Start()
    {
        base.Start();
    }

    private void Update()
    {
    }

    public void Close()
    {
        Singleton<Common.UIManager>.Instance.CloseScene(this, true);
    }
}
