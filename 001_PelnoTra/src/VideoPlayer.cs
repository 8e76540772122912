/*
 * Plays a video file through a single shared GameObject named "VideoComponent". Play finds or
 * creates that object, makes sure it carries a VideoPlayer, and dispatches by platform. Android
 * shows a full-screen handheld movie, iOS only checks that the file exists under StreamingAssets,
 * and other platforms do nothing. Destory finds the object by the same name, destroys it and
 * unloads assets.
 */
using UnityEngine;
using System.IO;

public class VideoPlayer : MonoBehaviour
{
    public delegate void OnFinishDelegate(VideoPlayer vp, string fileName);

    private string m_videoFile = string.Empty;

    public static VideoPlayer Play(string file)
    {       
        // Play and Destory share the player object only through this name lookup.
        GameObject go = GameObject.Find("VideoComponent");
        if (go == null)
        {
            go = new GameObject();
            go.name = "VideoComponent";
            go.transform.position = new Vector3(0.5f, 0.5f);
        }
                
        // An existing VideoPlayer is reused, so repeated Play calls do not stack extra components.
        VideoPlayer player = NGUITools.AddMissingComponent<VideoPlayer>(go);
        if (player != null)
            player.PlayFile(file);

        return player;
    }

    public static void Destory()
    {
        GameObject go = GameObject.Find("VideoComponent");
        if (go != null)
        {
            GameObject.Destroy(go);
        }

        go = null;
        GCUtils.RunUnloadAssets();
    }
    
    /*---------------------------------------------- inner method -------------------------------------------------*/
    //------------------------------------- Mono method
    void Awake()
    {
    }

    //------------------------------------- Normal method
    private void PlayFile(string file)
    {
        // The file name is kept in a field because the platform methods read it instead of taking
        // a parameter.
        m_videoFile = file;
        switch( Application.platform )
        {
            case RuntimePlatform.IPhonePlayer:
                PlayOnIOS();
                break;
            case RuntimePlatform.Android:
                PlayOnAndroid();
                break;
            case RuntimePlatform.PS3:
            case RuntimePlatform.XBOX360:
            default:
                PlayOnDefault();
                break;
        }
    }
    
    private void PlayOnDefault()
    {
        
    }
    
    private void PlayOnIOS()
    {        
        string filePath = Application.streamingAssetsPath + "/"+ m_videoFile;
        if (!File.Exists(filePath))
        {
            Debug.Log("file not exist: " + filePath);
            return;
        }
    }

    private void PlayOnAndroid()
    {
        // Playback fills the screen with black bars, keeps the aspect ratio, and any input cancels
        // it.
        Handheld.PlayFullScreenMovie(m_videoFile, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
    }    

}
