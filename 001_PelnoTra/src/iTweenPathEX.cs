using UnityEngine;

/// <summary>
/// A camera path of the scene view: an iTween path that also carries how long the camera takes
/// to run it and whether the camera turns along it by itself. Renaming it moves its entry in the
/// iTween path list, so iTweenPath.GetPath finds it by the new name.
/// </summary>
public class iTweenPathEX : iTweenPath
{
    public float totalePlayTime = 1.0f;
    public bool adjustViewDirAuto = false;

    public string PathName
    {
        get { return pathName; }
        set
        {
            bool registered = isActiveAndEnabled;
            if (registered)
            {
                OnDisable();
            }
            pathName = value;
            if (registered)
            {
                OnEnable();
            }
        }
    }
}
