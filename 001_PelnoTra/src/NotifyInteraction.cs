/*
 * Receives the path of a taken or chosen photo and hands it to the personality panel logic.
 */
using UnityEngine;

public class NotifyInteraction : MonoBehaviour
{
    void Start()
    {

    }
    void Update()
    {

    }

    /// <summary>
    /// 拍照或者选照片回调函数
    /// </summary>
    /// <param name="path">图片路径</param>
    void NotifyChoosedPhoto(string path)
    {
        PersonalityPanelLogic.GetPictureDoneFromLocal(path);
    }
}
