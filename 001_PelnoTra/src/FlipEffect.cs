/*
 * Plays a page-turn animation over the UI. It copies the book's screen area into two half-page
 * textures, maps them onto a MegaPageFlip mesh, and winds the mesh's turn value down from 105 to
 * 0. One shared instance is built lazily on the UITop layer. FlipToRight and FlipToLeft call
 * StartWith, which sizes and orients the mesh and starts an end-of-frame capture. Update fires the
 * caller's start and end callbacks at fixed points of the turn and then hides the object.
 */
using UnityEngine;
using PelroTo;
using Common;
using System.Collections;

/// <summary>
/// 翻页特效
/// </summary>
public class FlipEffect : MonoBehaviour
{
    private static FlipEffect _inst;
    public delegate void FlipCallback();
    FlipCallback startCallback;
    FlipCallback endCallback;
    GameObject go;
    Transform trans;
    int flipWidth;
    int flipHeight;
    float lastFlipTime;

    MegaPageFlip pageFlip;
    Material[] mats;
    
    /// <summary>
    /// Turn units per second, starting from 105. The start callback fires after about 0.025 s
    /// (below 100), the end callback after about 0.475 s (below 10), and the object hides after
    /// about 0.525 s.
    /// </summary>
    float turnTimeScale = 200;

    bool needGetTexture;
    bool isLeftToRight;
    Texture2D tex1;
    Texture2D tex2;
    static FlipEffect GetInstance()
    {
        if (_inst != null) return _inst;
        GameObject obj = new GameObject("FlipEffect");
        obj.layer = PelroTo.LayerUtils.UITop;
        _inst = obj.AddComponent<FlipEffect>();
        return _inst;
    }

    void Awake()
    {
        go = this.gameObject;
        trans = this.transform;
        MeshFilter filter = go.AddComponent<MeshFilter>();
        filter.sharedMesh = new Mesh();
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        mats = new Material[2];
        // Two materials sit on one renderer. GetTextureForFlip gives each one half of the captured
        // screen.
        mats[0] = new Material(Shader.Find("Ares/UI/PageFlip"));
        mats[1] = new Material(Shader.Find("Ares/UI/PageFlip"));
        renderer.sharedMaterials = mats;
        MegaMeshPage mp = go.AddComponent<MegaMeshPage>();
        mp.Length = 1f;
        mp.Rebuild();
        go.AddComponent<MegaModifyObject>();
        pageFlip = go.AddComponent<MegaPageFlip>();
    }

    void Update()
    {
        // Each callback runs once and is then cleared. The checks come before the decrement, so
        // the start callback fires no earlier than the frame after StartWith, after the old page
        // has been captured.
        if (startCallback != null && pageFlip.turn < 100)
        {
            startCallback();
            startCallback = null;
        }
        if (endCallback != null && pageFlip.turn < 10)
        {
            endCallback();
            endCallback = null;
        }
        pageFlip.turn -= Time.deltaTime * turnTimeScale;
        if (pageFlip.turn < 0)
        {
            // Deactivating the object stops Update, so turn stays below 0 until the next StartWith
            // resets it to 105.
            go.SetActive(false);
            mats[0].mainTexture = null;
            mats[1].mainTexture = null;
        }
    }

    void OnDestory()
    {
        _inst = null;
    }

    void StartWith(int w, int h,bool _isLeftToRight, FlipCallback _startCallback = null, FlipCallback _endCallback = null)
    {
        // A call within 0.65 s of the last accepted one is ignored entirely, and its callbacks
        // never run.
        if (Time.realtimeSinceStartup - lastFlipTime < 0.65f) return;

        lastFlipTime = Time.realtimeSinceStartup;
        isLeftToRight = _isLeftToRight;
        startCallback = _startCallback;
        endCallback = _endCallback;
        int screenWidth = UnityEngine.Screen.width;
        int screenHeight = UnityEngine.Screen.height;
        // Scales the requested size from a 1024x720 reference by the screen's limiting side. For
        // 804x528 on a 1920x1080 screen, 1.78 is wider than 1.42, so height rules and the size
        // becomes 1080*804/720 = 1206 by 1080*528/720 = 792.
        if (((float)screenWidth / (float)screenHeight) <= 1024.0f / 720.0f)
        {
            flipWidth = screenWidth * w / 1024;
            flipHeight = screenWidth * h / 1024;
        }
        else
        {
            flipWidth = screenHeight * w / 720;
            flipHeight = screenHeight * h / 720;
        }

		trans.localScale = new Vector3((float)flipWidth / (float)screenHeight, 0, (float)flipHeight / (float)screenHeight * 2);
        trans.localPosition = Vector3.forward * 5f;
        trans.rotation = Quaternion.identity;
        if (isLeftToRight)
        {
            trans.Rotate(new Vector3(-90, 0, 0));
        }
        else
        {
            trans.Rotate(new Vector3(90, 180, 0));
        }
        pageFlip.turn = 105;
        go.SetActive(true);
        needGetTexture = true;
        Common.Root.coro.StartCoroutine(GetTextureForFlip());
    }

    IEnumerator GetTextureForFlip()
    {
        yield return new WaitForEndOfFrame();
        // Only the first pending coroutine after a StartWith does the capture.
        if (needGetTexture)
        {
            needGetTexture = false;
            if (tex1 != null)
            {
                // Textures are reused across flips and rebuilt only when the half-page size
                // changes, for example to 603x792 for the 1206x792 case.
                if (tex1.width != flipWidth / 2 || tex1.height != flipHeight)
                {
                    DestroyImmediate(tex1);
                    DestroyImmediate(tex2);
                    tex1 = tex2 = null;
                }
            }
            if (tex1 == null)
            {
                tex1 = new Texture2D(flipWidth / 2, flipHeight, UnityEngine.TextureFormat.RGB24, true);
                tex2 = new Texture2D(flipWidth / 2, flipHeight, UnityEngine.TextureFormat.RGB24, true);
            }
            // The captured area is centred on the screen. With 1206 pixels on a 1920-wide screen,
            // the left half starts at x 357 and the right half at 960. For a left-to-right turn
            // tex1 takes the left half; otherwise tex1 takes the right half, and tex2 always takes
            // the other.
            tex1.ReadPixels(new Rect( isLeftToRight ? (Screen.width - flipWidth) * 0.5f : Screen.width * 0.5f, (Screen.height - flipHeight) * 0.5f, flipWidth / 2, flipHeight), 0, 0);
            tex1.Apply();
            mats[1].mainTexture = tex1;
            mats[1].SetFloat("_Reverse", isLeftToRight? 0 : 1);

            tex2.ReadPixels(new Rect(isLeftToRight ? Screen.width * 0.5f : (Screen.width - flipWidth) * 0.5f, (Screen.height - flipHeight) * 0.5f, flipWidth / 2, flipHeight), 0, 0);
            tex2.Apply();
            mats[0].mainTexture = tex2;
            mats[0].SetFloat("_Reverse", isLeftToRight ? 0 : 1);

            // The mesh moves from +5 to -5 on local z only after both textures are set.
            go.transform.localPosition = Vector3.back * 5 + Vector3.up * 0.001f; 
        }
    }

    public static void FlipToRight(int width, int height, FlipCallback _startCallback = null, FlipCallback _endCallback = null)
    {
        FlipEffect inst = GetInstance();
        inst.StartWith(width, height, true, _startCallback, _endCallback);
    }

    public static void FlipToLeft(int width, int height, FlipCallback _startCallback = null, FlipCallback _endCallback = null)
    {
        FlipEffect inst = GetInstance();
        inst.StartWith(width, height, false, _startCallback, _endCallback);
    }
}
