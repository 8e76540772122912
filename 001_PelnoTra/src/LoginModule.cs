/*
 * Prepares cameras and panels when the login flow starts, and offers static helpers that the login
 * flow calls for networking and UI. InitModule enables the main camera and the UI cameras, stores
 * the scene and places the main camera at the view pose kept on Start. UnLoadModule runs the same
 * mask panel cleanup as InitModule. HttpWebResponseUtility builds HTTP POST and GET requests and
 * can finish them synchronously or through a callback that reads the body into a string. The
 * remaining static methods check server state, show a message box that sends the player back to
 * the start, and queue a scene animation.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

/// <summary>
/// 登陆模块，网络逻辑和ui显示，都可以在这里设计为对象了
/// </summary>
public class LoginModule
{
    public delegate void WWWDelegate(WWW www);

    protected GameObject m_mainCamera;
    protected Camera m_uiCamer;

    protected static string m_camPrefab = "UI/Panel/CameraSettingPanel/cam_prefab/Main Camera";
    protected Common.GameManager.IGameScene m_gameScene;

    /// <summary>
    /// 登录场景
    /// </summary>
    public Common.GameManager.IGameScene gameScene
    {
        get { return m_gameScene; }
        set { m_gameScene = value; }
    }
    /// <summary>
    /// 初始化模块
    /// </summary>
    /// <param name="args">场景类型</param>
    public virtual void InitModule(Common.GameManager.IGameScene gamescene, object arg)
    {

        // The camera is looked up by name only while the field is empty, so later calls reuse the
        // cached object even if the scene has changed.
        if (m_mainCamera == null)
            m_mainCamera = GameObject.Find("Main Camera");

        if (m_mainCamera != null)
        {
            NGUITools.SetActive(m_mainCamera, true);
        }

        if (m_uiCamer == null)
            m_uiCamer = Common.UIManager.Instance.camera;

        if (m_uiCamer != null)
        {
            m_uiCamer.enabled = true;
            // Depth clearing keeps the main camera's picture under the UI, so the UI camera draws
            // on top of it and does not wipe it; the background colour has no visible effect with
            // this flag.
            m_uiCamer.clearFlags = CameraClearFlags.Depth;
            m_uiCamer.backgroundColor = Color.black;
        }

        Camera uiCamera = Common.UIManager.Instance.CameraUITop;
        if(uiCamera != null)
        {
            uiCamera.enabled = true;
        }

        m_gameScene = gamescene;

        // The scene is stored and old login prompts and mask panels are cleared before the camera
        // is moved, so a re-entered login starts from a clean UI.
        LoginLogic.ClearStopLoginStepBox();
        CloseMaskPanel();

        if (m_mainCamera != null)
        {
            Camera mainCamera = m_mainCamera.GetComponent<Camera>();
            if (mainCamera != null)
            {
                // The pose comes from static fields on Start, so every call to InitModule resets
                // the main camera to the same position and Euler rotation.
                mainCamera.transform.position = Start.ms_mainCameraViewPos;
                mainCamera.transform.rotation = Quaternion.Euler(Start.ms_mainCameraViewRot);
            }
        }
    }

    /// <summary>
    /// 卸载模块
    /// </summary>
    public virtual void UnLoadModule()
    {
        // Running the same cleanup as InitModule means both entering and leaving this module close
        // the scene panels.
        CloseMaskPanel();
    }

    /// <summary>
    /// 更新模块
    /// </summary>
    /// <param name="deltaTime"></param>
    public virtual void OnUpdateModule(float deltaTime)
    {
    }

    // 启动线程
    public static void StartThread(Action instantFunc)
    {
        // A null action starts no thread. Otherwise the action runs once on a new thread, and its
        // exceptions are not caught here.
        if (instantFunc != null)
        {
            System.Threading.Thread th = null;
            th = new System.Threading.Thread(delegate()
            {
                if (instantFunc != null)
                    instantFunc();
            });

            if (th != null)
                th.Start();
        }
    }



    #region HttpPostRequest
    public static class HttpWebResponseUtility
    {
        /// <summary>
        /// These two fields are shared by every CreateInfo call: the builder collects the form body
        /// and the counter tells the cached delegate whether to put "&amp;" before the next pair.
        /// </summary>
        private static StringBuilder sb;
        private static int indexer;
        public class WrapedData
        {
            public HttpWebRequest request;
            public Action<string> func;
        }

        /// <summary>
        /// This runs on a thread-pool thread, not Unity's main thread, so func must not touch Unity
        /// objects. A WebException thrown by EndGetResponse here is caught and logged.
        /// </summary>
        public static void AsyncFunc_Default(IAsyncResult ar)  //异步方式获取web response
        {
            if (ar != null)
            {
                // The state is cast to WrapedData, so any callback passed in place of this one
                // gets the same object that the Create methods hand to BeginGetResponse.
                LoginModule.HttpWebResponseUtility.WrapedData wrapedData = (LoginModule.HttpWebResponseUtility.WrapedData)ar.AsyncState;
                if (wrapedData != null)
                {
                    HttpWebRequest request = wrapedData.request;
                    if (request != null)
                    {
                        try
                        {
                            using (var response = (HttpWebResponse)request.EndGetResponse(ar))
                            {
                                if (wrapedData.func != null)
                                {
                                    // The body is read only when a callback exists. The whole
                                    // stream is read into one string before the callback is given
                                    // it.
                                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                                    {
                                        string str = sr.ReadToEnd();
                                        wrapedData.func(str);
                                    }
                                }
                                response.Close();
                            }
                        }
                        catch (WebException e)
                        {
                            Debug.LogWarning("Http async no response : " + e);
                        }
                    }
                }
            }
        }

        public static void CustomerDefaultFunc_Async(string obj)
        {
            // This is the fallback callback when the caller gives none: it only logs the response
            // text as a warning.
            if (obj != null)
                Debug.LogWarning("HttpResponse OBJ " + obj.ToString());
        }

        /// <summary>
        /// 创建POST方式的HTTP请求
        /// </summary>
        /// <param name="url">请求的URL</param>
        /// <param name="parameters">随同请求POST的参数名称及参数值字典</param>
        /// <param name="timeout">请求的超时时间</param>
        /// <param name="userAgent">请求的客户端浏览器信息，可以为空</param>
        /// <param name="requestEncoding">发送HTTP请求时所用的编码</param>
        /// <returns></returns>
        public static HttpWebResponse CreatePostHttpResponse
            (string url,
            Common.CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<string, string> parameters,
            int? timeout,
            string userAgent,
            Encoding requestEncoding,
            CookieCollection cookies,
            bool useAsync = false,
            AsyncCallback ar = null,
            Action<string> customerFunc = null)
        {
            // An empty URL or an empty parameter set returns null before any request is built, so
            // a POST always carries a body.
            if (string.IsNullOrEmpty(url) || parameters == null || parameters.Count == 0)
            {
                return null;
            }
            try
            {
                //如果需要POST数据  
                if (requestEncoding == null)
                {
                    requestEncoding = Encoding.UTF8;
                }
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Mozilla/5.0 (Windows NT 5.1; rv:19.0) Gecko/20100101 Firefox/19.0";
                // The fixed user agent and the 10000 ms timeout are only defaults; the userAgent
                // and timeout arguments below replace them when given. In .NET, Timeout bounds
                // GetResponse and GetRequestStream but not the BeginGetResponse path.
                request.Timeout = 10000;
                request.Headers[HttpRequestHeader.Pragma] = "no-cache";
                request.Headers[HttpRequestHeader.CacheControl] = "no-cache";

                if (!string.IsNullOrEmpty(userAgent))
                {
                    request.UserAgent = userAgent;
                }
                if (timeout.HasValue)
                {
                    request.Timeout = timeout.Value;
                }
                request.KeepAlive = false;
                // The request uses HTTP/1.0 with no keep-alive, no redirects, no proxy and no
                // 100-continue handshake, so each POST opens its own connection and sends the body
                // at once.
                request.ProtocolVersion = new Version(1, 0);
                request.AllowAutoRedirect = false;
                request.Proxy = null;
                request.ServicePoint.Expect100Continue = false;
                // This sets the connection limit for the whole process, not just this request, and
                // it is set again on each POST.
                ServicePointManager.DefaultConnectionLimit = 20;
                if (cookies != null)
                {
                    request.CookieContainer = new CookieContainer();
                    request.CookieContainer.Add(cookies);
                }

                if (parameters != null && parameters.Count > 0)
                {
                    string strData = CreateInfo(parameters);
                    byte[] data = requestEncoding.GetBytes(strData.ToString());
                    // The body must be fully written and the stream closed before GetResponse or
                    // BeginGetResponse is called.
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                    }
                }
                if (useAsync == false)
                {
                    // In sync mode the caller owns the returned response and must close it. In
                    // async mode the method falls through and returns null, and the callback gets
                    // the result.
                    var response = request.GetResponse() as HttpWebResponse;
                    return response;
                }
                else
                {
                    LoginModule.HttpWebResponseUtility.WrapedData wrapedData = new LoginModule.HttpWebResponseUtility.WrapedData();
                    wrapedData.request = request;
                    wrapedData.func = (customerFunc == null ? CustomerDefaultFunc_Async : customerFunc);
                    // A given AsyncCallback replaces AsyncFunc_Default but still gets WrapedData
                    // as its state, so it can read the request and the chosen callback.
                    request.BeginGetResponse(ar == null ? AsyncFunc_Default : ar, wrapedData);
                }
            }
            catch (Exception e)
            {
                // Any failure while building, writing or sending is logged and turned into a null
                // return, so callers cannot tell failure from async mode by the return value.
                Debug.LogWarning("Http Post no response : " + e);
            }
            return null;
        }

        public static string CreateInfo(Common.CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<string, string> paramStr)
        {
            if (paramStr != null)
            {

                // The shared builder and counter are reset here, then ForEach feeds each pair to
                // the cached delegate in the order it visits them. Example: a="1", b="x y" gives
                // "a=1&b=x%20y".
                sb = Common.StringUtils.newStringBuilder;
                indexer = 0;
                paramStr.ForEach(action_CombinePostInfo);
                return sb.ToString();
            }
            return string.Empty;
        }

        private static Action<string, string> _action_CombinePostInfo;
        private static Action<string, string> action_CombinePostInfo
        {
            get
            {
                if (_action_CombinePostInfo == null)
                {
                    // The delegate is built once and cached, so every ForEach call reuses the same
                    // instance. It writes keys and values URL encoded.
                    _action_CombinePostInfo = delegate(string key, string value)
                    {
                        if (indexer > 0)
                        {
                            // Null keys or values become empty strings, so a pair with a null
                            // value is sent as "key=".
                            sb.AppendFormat("&{0}={1}", Uri.EscapeDataString(key ?? string.Empty), Uri.EscapeDataString(value ?? string.Empty));
                        }
                        else
                        {
                            sb.AppendFormat("{0}={1}", Uri.EscapeDataString(key ?? string.Empty), Uri.EscapeDataString(value ?? string.Empty));
                        }
                        indexer++;
                    };
                }
                return _action_CombinePostInfo;
            }
        }

        /// <summary>
        /// 创建GET方式的HTTP请求
        /// </summary>
        /// <param name="url">GET请求地址</param>
        /// <param name="timeout">请求超时时间</param>
        /// <param name="userAgent">U请求的客户端浏览器信息，可以为空</param>
        /// <param name="cookies">随同HTTP请求发送的Cookie信息，如果不需要身份验证可以为空</param>
        /// <returns></returns>
        public static HttpWebResponse CreateGetHttpResponse(string url, int? timeout, string userAgent, CookieCollection cookies, bool useAsync = false, AsyncCallback ar = null, Action<string> customerFunc = null)
        {
            try
            {
                // Unlike the POST method, GET checks the URL inside the try, and an empty URL
                // returns null without logging.
                if (string.IsNullOrEmpty(url))
                {
                    return null;
                }
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "GET";
                // GET sends no body, so the content type has no effect on what is sent. The
                // HTTP/1.0, proxy and redirect settings of POST are not applied, so the framework
                // defaults stay in place.
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Mozilla/5.0 (Windows NT 5.1; rv:19.0) Gecko/20100101 Firefox/19.0";
                request.Timeout = 10000;
                request.Headers[HttpRequestHeader.Pragma] = "no-cache";
                request.Headers[HttpRequestHeader.CacheControl] = "no-cache";

                if (!string.IsNullOrEmpty(userAgent))
                {
                    request.UserAgent = userAgent;
                }
                if (timeout.HasValue)
                {
                    request.Timeout = timeout.Value;
                }
                if (cookies != null)
                {
                    request.CookieContainer = new CookieContainer();
                    request.CookieContainer.Add(cookies);
                }

                if (useAsync == false)
                {
                    var response = request.GetResponse() as HttpWebResponse;
                    return response;
                }
                else
                {
                    LoginModule.HttpWebResponseUtility.WrapedData wrapedData = new LoginModule.HttpWebResponseUtility.WrapedData();
                    wrapedData.request = request;
                    wrapedData.func = (customerFunc == null ? CustomerDefaultFunc_Async : customerFunc);
                    // Async GET works like async POST: null is returned and the response is
                    // handled by the callback with WrapedData as state.
                    request.BeginGetResponse(ar == null ? AsyncFunc_Default : ar, wrapedData);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("Http Get no response : " + e);
            }
            return null;
        }
    }
    #endregion



    /// <summary>
    /// 服务器是否能连接
    /// </summary>
    public static bool GSAccessible(sbyte state)
    {
        bool result = true;
        // The signed byte is cast straight to GameServer_State. Only the three states listed block
        // access; any other value, even one that is not defined in the enum, counts as reachable.
        switch ((GameServer_State)state)
        {
            case GameServer_State.GameServer_State_ForbidLogin:  // 禁止登陆状态
            case GameServer_State.GameServer_State_Closed:  // 未创建或关闭状态
            case GameServer_State.GameServer_State_SpecCanVisable:  // 等级较高才可以登陆的状态
                result = false;
                break;
            default:
                result = true;
                break;
        }
        return result;
    }

    public static void StopStepTipsMsgBox(string btnStr, string messageStr)
    {
        // The connection is dropped before the box is shown, so the player cannot keep going while
        // the message is open. The only way out is the button, which quits to the start game.
        LoginLogic.DoNetDisconnect();
        ButtonInformation button = new ButtonInformation();
        button.buttonName = btnStr;
        // The button action is set through buttonDelegate, which gets the clicked GameObject;
        // buttonFunc is left null.
        button.buttonFunc = null;
        button.buttonDelegate = delegate(GameObject _go)
        {
            LoginLogic.QuitToStartGame(null, true, true);
        };
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, messageStr, button, null, 0, MsgPriority.Low, true);
    }

    protected static void AutoCrossFadeMainSceneAnime()
    {
        GameObject scene = GameObject.Find("SceneRoot");
        if (scene == null)
            return;

        Transform anime = scene.transform.Find("denglu_longche");
        if (anime != null)
        {
            Animation _animation = anime.GetComponent<Animation>();
            if (_animation != null)
            {
                // Animation01 is started only when no clip is playing, so a repeat call does not
                // restart it. CrossFadeQueued then waits for the running clips to end before
                // fading to Animation02.
                if (_animation.isPlaying == false)
                    _animation.Play("Animation01");
                _animation.CrossFadeQueued("Animation02");
            }
        }
    }

    protected void CloseMaskPanel()
    {
        // The panel type to keep open is asked from LoginLogic on each call, so what stays open
        // follows LoginLogic's current choice.
        Common.UIManager.Instance.CloseAllSceneButTypeOf(LoginLogic.SelectMaskPanel());
    }
}
