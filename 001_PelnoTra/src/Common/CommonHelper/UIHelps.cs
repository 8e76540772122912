/*
 * Static helpers for an NGUI interface: timed message boxes, child and component lookup, click
 * handlers with matching colliders, drawing sprites and textures at their native size, label text,
 * converting screen pixels to UI-root units, projecting UI positions into a 3D camera, building
 * reward item grids, a grid layout class and a weekly refresh-time calculation. Most methods read
 * shared state from Singleton<UIManager>.Instance (its root object and cameras). activeScale
 * converts screen pixels into UI-root units, and several sizing methods build on it. The
 * IEnumerator methods do nothing until a MonoBehaviour starts them as coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Common.CommonHelper
{
    public static class UIHelps
    {
        /// <summary>
        /// Fallback atlas asset names that DrawSpriteExpert and DrawSpriteExpertResize pass to
        /// UIResourPath.GetAtlas when the caller supplies no atlas.
        /// </summary>
        public static readonly string[] defaultUIAtlasAssets = new string[] { "public_0", "public_1" };
        /// <summary>
        /// One week in DateTime ticks: 7 × 864,000,000,000 = 6,048,000,000,000.
        /// GetNextRefreshTime_Weekly uses it as the period it rounds up to.
        /// </summary>
        private static long ticksOneWeek = 7/*DayofWeek*/ * TimeSpan.TicksPerDay;

        /// <summary>
        /// Coroutine that shows a system message with its buttons hidden, closes it after sec
        /// seconds and then invokes callBack. callBack still runs when no MessageBoxPanel was
        /// found.
        /// </summary>
        public static IEnumerator ShowMessageForSeconds(float sec, string msgStr, System.Action callBack = null)
        {
            // Waits two end-of-frame yields before opening the panel. This lets whatever UI change
            // started the coroutine settle first.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            // 展示简易tips
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msgStr, null, null);
            // Looks up the box that MessagePanel opened so that both of its buttons can be hidden
            // and the box can later be closed.
            MessageBoxPanel msgBox = Singleton<UIManager>.Instance.FindUISceneByType<MessageBoxPanel>();
            if (msgBox != null)
            {
                // 隐藏按钮
                GameObject tagBtn = msgBox.buttonOne;
                if (tagBtn != null)
                {
                    NGUITools.SetActive(tagBtn, false);

                }
                GameObject tagBtnTwo = msgBox.buttonTwo;
                if (tagBtnTwo != null)
                {
                    NGUITools.SetActive(tagBtnTwo, false);
                }
            }
            // The same msgBox reference is closed after the wait. If nothing was found, the method
            // only waits and then calls back.
            yield return new WaitForSeconds(sec);
            if (msgBox != null)
            {
                Singleton<UIManager>.Instance.CloseScene(msgBox);
            }
            if (callBack != null)
                callBack();
        }

        /// <summary>
        /// Coroutine that waits sec seconds after the end of the current frame, then opens a system
        /// message with one button labelled btnStr. A null second ButtonInformation is passed, so
        /// no second button is set up.
        /// </summary>
        public static IEnumerator ShowMessageAfterSeconds(float sec, string btnStr, string msg, System.Action btnFunc = null)
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForSeconds(sec);
            ButtonInformation yes = new ButtonInformation();
            yes.buttonName = btnStr;
            yes.buttonFunc = null;
            // The lambda captures btnFunc and checks it for null at click time. A null btnFunc
            // still gives a button that does nothing when clicked.
            yes.buttonDelegate = (GameObject _go) =>
            {
                if (btnFunc != null)
                    btnFunc();
            };
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg, yes, null);
        }

        /// <summary>
        /// Shows nothing itself. It overwrites the caller's ref slot with a new ButtonInformation
        /// whose click goes through buttonDelegate, while buttonFunc is left null. The caller then
        /// passes the result to a message panel.
        /// </summary>
        public static void ShowConfirmMessageBox(ref ButtonInformation yes, string yesBtnName, UIEventListener.VoidDelegate yesFunc)
        {
            yes = new ButtonInformation();
            yes.buttonName = yesBtnName;
            yes.buttonFunc = null;
            yes.buttonDelegate = yesFunc;
        }

        /// <summary>
        /// Two-button form: it fills yes through the single-button overload, then builds no the
        /// same way. Both ref arguments are replaced, not modified.
        /// </summary>
        public static void ShowConfirmMessageBox(ref ButtonInformation yes, string yesBtnName, UIEventListener.VoidDelegate yesFunc, ref ButtonInformation no, string noBtnName, UIEventListener.VoidDelegate noFunc)
        {
            ShowConfirmMessageBox(ref yes, yesBtnName, yesFunc);
            no = new ButtonInformation();
            no.buttonName = noBtnName;
            no.buttonFunc = null;
            no.buttonDelegate = noFunc;
        }

        /// <summary>
        /// Extension that resolves a slash-separated child path under parentNode with
        /// Transform.FindChild. It returns null when the parent is null or the path matches
        /// nothing.
        /// </summary>
        public static GameObject GetGameObject(this Transform parentNode, string structPath)
        {
            if (parentNode != null)
            {
                Transform tagChildTran = parentNode.FindChild(structPath);
                if (tagChildTran != null)
                {
                    return tagChildTran.gameObject;
                }
            }
            return null;
        }


        /// <summary>
        /// Returns default(T), which is null, for a null parent. Otherwise it delegates to
        /// NGUITools.FindChildComponent on the parent's transform.
        /// </summary>
        public static T GetComponentInChild<T>(this GameObject parent, string path) where T : UnityEngine.Component
        {
            if (parent != null)
            {
                return NGUITools.FindChildComponent<T>(parent.transform, path);
            }
            return default(T);
        }

        /// <summary>
        /// Unlike the GameObject overload, this one passes parent straight through with no null
        /// check. SetUILabelText checks for null before calling it.
        /// </summary>
        public static T GetComponentInChild<T>(this Transform parent, string path) where T : UnityEngine.Component
        {
            return NGUITools.FindChildComponent<T>(parent, path);
        }
        /// <summary>
        /// Finds the child at structPath and returns what UnityUtils.RequireComponent gives for
        /// that child. A null parent or a missing child yields null.
        /// </summary>
        public static T RequireComponentInChild<T>(Transform parentNode, string structPath) where T : UnityEngine.Component
        {
            if (parentNode != null)
            {
                Transform tagChildTran = parentNode.FindChild(structPath);
                if (tagChildTran != null)
                {
                    return UnityUtils.RequireComponent<T>(tagChildTran.gameObject);
                }
            }
            return default(T);
        }
        /// <summary>
        /// Destroys every child of parentNode and hands each child to appendFunc. A null parentNode
        /// does nothing.
        /// </summary>
        public static void RemoveChildren(Transform parentNode, System.Action<Transform> appendFunc = null)
        {
            if (parentNode != null)
            {
                // 删除原有子物体
                int childCount = parentNode.childCount;
                // Walks from the last index down to 0, so appendFunc sees the children in reverse
                // order. GameObject.Destroy is deferred to the end of the frame, so each childTran
                // is still valid when appendFunc receives it and childCount stays the same during
                // the loop.
                for (int count = childCount - 1; count >= 0; count--)
                {
                    Transform childTran = parentNode.GetChild(count);
                    if (childTran != null)
                    {
                        GameObject.Destroy(childTran.gameObject);
                        if (appendFunc != null)
                        {
                            appendFunc(childTran);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets onClick on the widget's UIEventListener, replacing any handler already there. A
        /// null func clears the click handler.
        /// </summary>
        public static void SetUIEventVoidDelegate(UIWidget widget, UIEventListener.VoidDelegate func, bool reset = true)
        {
            if (widget != null)
            {
                // 注册代理
                UIEventListener.Get(widget.gameObject).onClick = func;
                // With reset true, the BoxCollider is resized to the widget so that the whole
                // widget receives clicks.
                if (reset)
                {
                    AdjustColliderToMatch(widget.gameObject);
                }
            }
        }

        /// <summary>
        /// Works only for objects that carry a UIWidget. Without one, widget is null and the inner
        /// overload registers nothing.
        /// </summary>
        public static void SetUIEventVoidDelegate(this GameObject go, UIEventListener.VoidDelegate func, bool reset = true)
        {
            if (go != null)
            {
                UIWidget widget = go.GetComponent<UIWidget>();
                SetUIEventVoidDelegate(widget, func, reset);
            }
        }

        /// <summary>
        /// Closes the open panel of type T, if there is one. Calling it when the panel is not open,
        /// or when there is no UIManager, does nothing.
        /// </summary>
        public static void CloseOpenedUIPanel<T>() where T : UIScene
        {
            UIManager uiMgr = Singleton<UIManager>.Instance;
            if (uiMgr != null)
            {
                T targetPanel = uiMgr.FindUISceneByType<T>();
                if (targetPanel != null)
                {
                    Singleton<UIManager>.Instance.CloseScene(targetPanel, false);
                }
            }
        }

        /// <summary>
        /// Turns go into a full-screen click blocker by enabling a BoxCollider and sizing it to
        /// twice the screen in UI-root units.
        /// </summary>
        public static BoxCollider CreateMaskCollider(this GameObject go)
        {
            if (go != null)
            {
                BoxCollider collier = UnityUtils.RequireComponent<BoxCollider>(go);
                if (collier != null)
                {
                    collier.enabled = true;
                    // Every UIWidget on the object has autoResizeBoxCollider switched off, so NGUI
                    // does not shrink the collider back to the widget's own size.
                    UIWidget[] tagWidgets = go.GetComponents<UIWidget>();
                    if (tagWidgets != null)
                    {
                        for (int count = 0; count < tagWidgets.Length; count++)
                        {
                            // 自适应包围大小为false，不使用预设大小
                            tagWidgets[count].autoResizeBoxCollider = false;
                        }
                    }
                    // ratio converts screen pixels to UI-root units. With activeHeight 720 on a
                    // 1920x1080 screen, ratio is 0.667 and the collider becomes 2560 x 1440 x 0.
                    // That covers the screen even when the object is off centre.
                    float ratio = ((float)Singleton<UIManager>.Instance.root.GetComponent<UIRoot>().activeHeight) / Screen.height;
                    collier.size = new Vector3(Screen.width * ratio * 2f, Screen.height * ratio * 2f, 0f);
                }
                return collier;
            }
            return null;
        }

        /// <summary>
        /// The counterpart of CreateMaskCollider. It fits an enabled BoxCollider to the widget's
        /// width and height (z is 0) and turns on autoResizeBoxCollider, so NGUI keeps the collider
        /// in step with later size changes. Objects without a UIWidget get an enabled collider that
        /// is not resized.
        /// </summary>
        public static void AdjustColliderToMatch(GameObject go)
        {
            if (go != null)
            {
                BoxCollider collier = UnityUtils.RequireComponent<BoxCollider>(go);
                if (collier != null)
                {
                    collier.enabled = true;
                    UIWidget uiWidget = go.GetComponent<UIWidget>();
                    if (uiWidget != null)
                    {
                        // 获得UIWidget的宽高
                        collier.size = new Vector3(uiWidget.width, uiWidget.height);
                        uiWidget.autoResizeBoxCollider = true;
                    }
                }
            }
        }
        /// <summary>
        /// 设置UILabel字体
        /// </summary>
        /// <param name="parent">Parent.</param>
        /// <param name="path">Path.</param>
        /// <param name="info">Info.</param>
        public static void SetUILabelText(GameObject parent, string path, string info)
        {
            // Forwards to the Transform overload, which looks up a UILabel at path and sets its
            // text. A missing parent or label is ignored.
            if (parent != null)
            {
                SetUILabelText(parent.transform, path, info);
            }
        }

        public static void SetUILabelText(Transform parent, string path, string info)
        {
            if (parent == null)
            {
                return;
            }
            UILabel tagLabel = GetComponentInChild<UILabel>(parent, path);
            if (tagLabel != null)
            {
                tagLabel.text = info;
            }
        }

        /// <summary>
        /// Wraps str in NGUI colour markup: a hex code from NGUIText.EncodeColor in square
        /// brackets, then the text, then "[-]". A null or empty str gives just the tags. The label
        /// must have supportEncoding on, which WriteLabel sets, for the markup to render as colour.
        /// </summary>
        public static string GetUILabelColorStr(this string str, Color color)
        {
            // [3eb014]红ba
            string colorStr = NGUIText.EncodeColor(color);
            return "[" + colorStr + "]" + (!string.IsNullOrEmpty(str) ? str : string.Empty) + "[-]";
        }

        /// <summary>
        /// Puts uiAtlas and picName on the UISprite returned for go. When the atlas contains the
        /// sprite, the widget is resized to the sprite's pixel size from the atlas data. If the
        /// name is not found, the current size is kept.
        /// </summary>
        public static UISprite DrawSprite(GameObject go, UIAtlas uiAtlas, string picName)
        {
            UISprite uiSprite = UnityUtils.RequireComponent<UISprite>(go);
            if (uiSprite != null)
            {
                uiSprite.atlas = uiAtlas;
                uiSprite.spriteName = picName;
                UISpriteData spriteData = uiSprite.GetAtlasSprite();
                if (spriteData != null)
                {
                    uiSprite.height = spriteData.height;
                    uiSprite.width = spriteData.width;
                }
                return uiSprite;
            }
            return uiSprite;
        }

        /// <summary>
        /// Like DrawSprite, but the atlas is optional and the result is a size. With no atlas it
        /// uses the public atlas that holds picName among defaultUIAtlasAssets.
        /// </summary>
        public static Vector2 DrawSpriteExpert(GameObject go, string picName, UIAtlas uiAtlas = null, int setDepth = -1)
        {
            if (uiAtlas == null)
            {
                uiAtlas = UIResourPath.GetAtlas(ResourceType.Public, picName, defaultUIAtlasAssets);
            }
            Vector2 resizeValue = Vector2.zero;
            UISprite uiSprite = UnityUtils.RequireComponent<UISprite>(go);
            // Returns Vector2.zero without touching the sprite when either the sprite or the atlas
            // could not be obtained.
            if (uiSprite != null && uiAtlas != null)
                uiSprite.atlas = uiAtlas;
            else
                return resizeValue;

            uiSprite.spriteName = picName;


            // resizeValue stays zero when picName is missing from the atlas. A zero result
            // therefore also means the name was not found.
            UISpriteData SpriteData = uiSprite.GetAtlasSprite();
            if (SpriteData != null)
            {
                uiSprite.height = SpriteData.height;
                uiSprite.width = SpriteData.width;
                resizeValue.y = uiSprite.height;
                resizeValue.x = uiSprite.width;
            }

            // A setDepth below 0 (the default is -1) leaves the current depth unchanged.
            if (setDepth >= 0)
                uiSprite.depth = setDepth;

            return resizeValue;
        }

        /// <summary>
        /// Same lookup as DrawSpriteExpert, but it returns the sprite (or null when no sprite or
        /// atlas is available). An explicit resize overrides the atlas's native size.
        /// </summary>
        public static UISprite DrawSpriteExpertResize(GameObject go, string picName, Vector2? resize = null, UIAtlas uiAtlas = null, int setDepth = -1)
        {
            if (uiAtlas == null)
            {
                uiAtlas = UIResourPath.GetAtlas(ResourceType.Public, picName, defaultUIAtlasAssets);
            }
            Vector2 resizeValue = Vector2.zero;
            UISprite uiSprite = UnityUtils.RequireComponent<UISprite>(go);
            if (uiAtlas == null || uiSprite == null)
                return null;

            uiSprite.atlas = uiAtlas;
            uiSprite.spriteName = picName;

            //check the resize variable exist or not
            if (resize.HasValue)
            {
                // The size is cast with (int), which truncates. A resize of (99.9, 50.5) becomes
                // width 99 and height 50.
                Vector2 sizeResize = (Vector2)resize;
                uiSprite.height = (int)sizeResize.y;
                uiSprite.width = (int)sizeResize.x;
                resizeValue = sizeResize;
            }
            else
            {
                UISpriteData SpriteData = uiSprite.GetAtlasSprite();
                if (SpriteData != null)
                {
                    uiSprite.height = SpriteData.height;
                    uiSprite.width = SpriteData.width;
                    resizeValue.y = uiSprite.height;
                    resizeValue.x = uiSprite.width;
                }
            }
            
            if (setDepth >= 0)
                uiSprite.depth = setDepth;

            return uiSprite;
        }

        /// <summary>
        /// Loads resourcePath synchronously through TextureLoader and shows it on the object's
        /// UITexture. Filtering is set to bilinear, and the widget is first set to the texture's
        /// pixel size, then handed to TextureLoader.ResizeUIByObj.
        /// </summary>
        public static UITexture DrawTexture(GameObject textureObj, string resourcePath, int? depth = null)
        {
            if (textureObj != null)
            {
                Texture2D tagTexture = null;
                try
                {
                    UITexture texture = UnityUtils.RequireComponent<UITexture>(textureObj);
                    if (texture != null)
                    {
                        // depth is applied before loading, so it stays changed even when the load
                        // fails and null is returned.
                        if (depth.HasValue)
                        {
                            texture.depth = depth.Value;
                        }
                        tagTexture = TextureLoader.SyncloadTexture(resourcePath);
                        if (tagTexture != null)
                        {
                            tagTexture.filterMode = FilterMode.Bilinear;
                            texture.mainTexture = tagTexture;
                            texture.width = tagTexture.width;
                            texture.height = tagTexture.height;
                            TextureLoader.ResizeUIByObj(texture, tagTexture);
                        }
                        else
                        {
                            // A failed load returns null even though a UITexture component was
                            // obtained.
                            return null;
                        }
                        return texture;
                    }
                }
                finally
                {
                    if (tagTexture != null)
                    {
                        tagTexture = null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Asynchronous form of DrawTexture. The widget's depth is set at once, and the texture is
        /// assigned when TextureLoader.AsyncLoadTexture invokes the callback.
        /// </summary>
        public static void DrawTexture_Async(GameObject textureObj, string resourcePath, int? depth = null, System.Action<UnityEngine.Object> callBack = null, bool setSize = true)
        {
            if (textureObj != null)
            {
                UITexture texture = UnityUtils.RequireComponent<UITexture>(textureObj);

                if (texture != null)
                {
                    if (depth.HasValue)
                    {
                        texture.depth = depth.Value;
                    }
                    // The lambda captures texture, setSize and callBack. texture is checked for
                    // null again inside it because the widget can be destroyed before the load
                    // finishes.
                    System.Action<UnityEngine.Object> loadingFuncAsync = (UnityObj) =>
                    {
                        Texture2D tagTexture = UnityObj as Texture2D;
                        if (tagTexture != null)
                        {
                            tagTexture.filterMode = FilterMode.Bilinear;
                            if (texture != null)
                            {
                                texture.mainTexture = tagTexture;
                                // With setSize false, the widget keeps its current width and
                                // height and only the image changes.
                                if (setSize)
                                {
                                    texture.width = tagTexture.width;
                                    texture.height = tagTexture.height;

                                    TextureLoader.ResizeUIByObj(texture, UnityObj);
                                }
                                // callBack receives the UITexture, not the loaded asset. It runs
                                // only when the load produced a Texture2D and the widget still
                                // exists.
                                if (callBack != null)
                                {
                                    callBack(texture);
                                }
                            }
                        }
                    };
                    TextureLoader.AsyncLoadTexture(resourcePath, loadingFuncAsync);
                }
            }
        }


        // containing the item size
        public static Vector2 DrawTextureGetSize(GameObject textureObj, string resourcePath, int? depth = null)
        {
            // Synchronous load like DrawTexture, but it returns the widget's size instead of the
            // widget and does not change the filter mode. When the load fails, the widget's
            // existing size is returned. Vector2.zero comes back only for a null object or when no
            // UITexture is obtained.
            if (textureObj != null)
            {
                Texture2D tagTexture = null;

                try
                {
                    UITexture texture = UnityUtils.RequireComponent<UITexture>(textureObj);
                    if (texture != null)
                    {
                        if (depth.HasValue)
                        {
                            texture.depth = depth.Value;
                        }
                        tagTexture = TextureLoader.SyncloadTexture(resourcePath);
                        if (tagTexture != null)
                        {
                            texture.mainTexture = tagTexture;
                            texture.width = tagTexture.width;
                            texture.height = tagTexture.height;
                            TextureLoader.ResizeUIByObj(texture, tagTexture);
                        }
                    }
                    // Uses UnityEngine.Object's bool conversion, so a destroyed component counts
                    // as absent.
                    if (texture)
                        return new Vector2(texture.width, texture.height);
                }
                finally
                {
                    if (tagTexture != null)
                    {
                        tagTexture = null;
                    }
                }
            }
            return Vector2.zero;
        }

        /// <summary>
        /// Releases the image shown by a UITexture. The Texture2D goes to
        /// TextureLoader.UnloadTexture, mainTexture is cleared and the widget's material is passed
        /// to TextureLoader.UnloadMaterial. Nothing happens when no image is assigned.
        /// </summary>
        public static void UnloadTexture(ref UITexture tagTexture)
        {
            if (tagTexture != null && tagTexture.mainTexture != null)
            {
                // The as cast gives null when mainTexture is not a Texture2D. That null is what
                // reaches TextureLoader.UnloadTexture in that case.
                Texture2D tex2D = tagTexture.mainTexture as Texture2D;
                TextureLoader.UnloadTexture(ref tex2D);
                tagTexture.mainTexture = null;
                if (tagTexture.material != null)
                {
                    TextureLoader.UnloadMaterial(tagTexture.material);
                }
            }
        }

        /// <summary>
        /// Gets or adds a UISpriteAnimation, sets it to loop at frameRate frames per second and
        /// draws firstSpriteName through DrawSprite, which also sets the native size. It returns
        /// that size, or zero when nothing could be drawn.
        /// </summary>
        public static Vector2 DrawSpriteAnime(GameObject spriteAnimationObj, UIAtlas atlas, string firstSpriteName, int frameRate = 24, int? depth = null)
        {
            Vector2 spriteAnimeSize = Vector2.zero;
            if (spriteAnimationObj != null)
            {
                UISpriteAnimation spriteAnimationBase = spriteAnimationObj.GetComponent<UISpriteAnimation>();
                if (spriteAnimationBase == null)
                {
                    spriteAnimationBase = spriteAnimationObj.AddComponent<UISpriteAnimation>();
                }
                if (spriteAnimationBase != null)
                {
                    spriteAnimationBase.framesPerSecond = frameRate;
                    spriteAnimationBase.isLoop = true;
                    UISprite animeSprite = DrawSprite(spriteAnimationObj, atlas, firstSpriteName);
                    if (animeSprite != null)
                    {
                        if (depth.HasValue)
                        {
                            animeSprite.depth = depth.Value;
                        }
                        spriteAnimeSize.x = animeSprite.width;
                        spriteAnimeSize.y = animeSprite.height;
                    }
                }
            }
            return spriteAnimeSize;
        }

        /// <summary>
        /// Writes the UIRoot's manualWidth and manualHeight. These are the values activeScale
        /// reads, so this changes every later screen-to-UI conversion.
        /// </summary>
        public static void SetUIRootContentSize(int width, int height)
        {
            GameObject uiRootObj = Singleton<UIManager>.Instance.root;
            if (uiRootObj != null)
            {
                UIRoot uiRoot = uiRootObj.GetComponent<UIRoot>();
                if (uiRoot != null)
                {
                    uiRoot.manualWidth = width;
                    uiRoot.manualHeight = height;
                }
            }
        }

        /// <summary>
        /// 获得适配图片合适缩放比
        /// </summary>
        /// <value>The active scale.</value>
        public static float activeScale
        {
            // Picks the axis along which the UIRoot fits the screen. On a screen wider than the
            // root's aspect ratio, height decides; otherwise width decides. With a 1280x720 root,
            // 1920x1080 gives 1280/1920 = 0.667, and 2340x1080 (2.17 > 1.78) gives 720/1080 =
            // 0.667.
            get
            {
                float screenRationSet = (float)Screen.width / (float)Screen.height;
                UIRoot uiRoot = Singleton<UIManager>.Instance.root.GetComponent<UIRoot>();
                float uiRootWidth = 1f;
                float uiRootHeight = 1f;
                if (uiRoot != null)
                {
                    uiRootWidth = uiRoot.manualWidth;
                    uiRootHeight = uiRoot.manualHeight;
                    float uiRootAspectRatio = (float)uiRootWidth / uiRootHeight;

                    // 由此判断UIRoot在X轴上还是Y轴上进行了缩放
                    if (screenRationSet > uiRootAspectRatio)
                    {
                        return (float)uiRootHeight / (float)Screen.height;
                    }
                    else
                    {
                        return (float)uiRootWidth / (float)Screen.width;
                    }
                }
                // With no UIRoot on the root object, it assumes a 720-unit-high layout: 720 /
                // Screen.height.
                return (float)720 / (float)Screen.height;
            }
        }

        /// <summary>
        /// Returns the reciprocal of the UI root's localScale on each axis, which cancels that
        /// scale when applied to a child. A root scale of 0.5 gives 2. When there is no root, it
        /// returns Vector3.zero.
        /// </summary>
        public static Vector3 GetUIRootBaseScaleToOne()
        {

            Vector3 scale = Vector3.zero;

            GameObject uiRootObj = Singleton<UIManager>.Instance.root;
            if (uiRootObj != null)
            {
                scale.x = 1 / uiRootObj.transform.localScale.x;
                scale.y = 1 / uiRootObj.transform.localScale.y;
                scale.z = 1 / uiRootObj.transform.localScale.z;
            }
            return scale;
        }


        /// <summary>
        /// Screen size in UI-root units, rounded up. With activeScale 0.667 on 1920x1080, this
        /// gives about 1280 x 720.
        /// </summary>
        public static Vector3 AutoScaleSuitScreen()
        {
            float screenRationSet = UIHelps.activeScale;
            Vector3 maskScale = new Vector3(Mathf.Ceil(Screen.width * screenRationSet), Mathf.Ceil(Screen.height * screenRationSet), 0);

            return maskScale;
        }

        /// <summary>
        /// Largest size with baseSize's aspect ratio that fits the screen in UI-root units, scaled
        /// by enlargePercentage. On 2340x1080 with activeScale 0.667 the screen is 1560 x 720. A
        /// base of 1280x720 gives wScale 1.22 and hScale 1. The smaller value, 1, is used, so the
        /// result is 1280 x 720.
        /// </summary>
        public static Vector3 RatioAspectKeepAutoScale(Vector2 baseSize, float enlargePercentage = 1f)
        {
            float screenRationSet = UIHelps.activeScale;
            float screenWidth = (float)Screen.width * screenRationSet * enlargePercentage;
            float screenHeight = (float)Screen.height * screenRationSet * enlargePercentage;

            float wScale = screenWidth / baseSize.x;
            float hScale = screenHeight / baseSize.y;
            float currentScale = wScale > hScale ? hScale : wScale;

            Vector3 keepRatioAutoScale = new Vector3(baseSize.x * currentScale, baseSize.y * currentScale, 0);

            return keepRatioAutoScale;
        }
        /// <summary>
        /// 写入UILabel信息（设置字体）
        /// </summary>
        /// <param name="go"></param>
        /// <param name="font"></param>
        /// <param name="txt"></param>
        public static void WriteLabelUIFont(GameObject go, UIFont font, string txt)
        {
            // A null font leaves the label's font as it is and only writes the text.
            if (go != null)
            {
                UILabel label = UnityUtils.RequireComponent<UILabel>(go);
                if (label != null)
                {
                    if (font)
                    {
                        // Dynamic fonts go to trueTypeFont as their Unity Font. Bitmap fonts go to
                        // bitmapFont as the UIFont itself.
                        if (font.isDynamic)
                        {
                            label.trueTypeFont = font.dynamicFont;
                        }
                        else
                        {
                            label.bitmapFont = font;
                        }
                    }
                    WriteLabel(label, txt);
                }
            }
        }

        /// <summary>
        /// 写入UILabel信息,返回写入后字的长度
        /// </summary>
        /// <param name="go"></param>
        /// <param name="newMsg"></param>
        public static int WriteLabel(GameObject go, string newMsg)
        {
            // Returns the label widget's width after the text is set, or 0 when go is null or no
            // label is obtained.
            if (go != null)
            {
                UILabel label = UnityUtils.RequireComponent<UILabel>(go);
                if (label != null)
                {
                    WriteLabel(label, newMsg);
                    return label.width;
                }
            }
            return 0;
        }

        // Write the message to the message label
        public static void WriteLabel(GameObject parent, string path, string newMsg)
        {
            // Looks up the UILabel at path under parent. A missing label is passed on as null and
            // ignored by WriteLabel.
            if (parent != null)
            {
                UILabel label = GetComponentInChild<UILabel>(parent, path);
                WriteLabel(label, newMsg);
            }
        }


        /// <summary>
        /// Every text write goes through here. It turns on supportEncoding so that colour tags such
        /// as those from GetUILabelColorStr are applied instead of shown literally.
        /// </summary>
        public static void WriteLabel(UILabel label, string txt)
        {
            if (label != null)
            {
                label.supportEncoding = true;
                label.text = txt;
            }
        }

        /// <summary>
        /// The size is truncated to whole pixels. Objects without a UISprite are left unchanged.
        /// </summary>
        public static void UISpriteSizeChange(GameObject go, Vector2 size)
        {
            if (go != null)
            {
                UISprite sprite = go.GetComponent<UISprite>();
                if (sprite != null)
                {
                    sprite.width = (int)size.x;
                    sprite.height = (int)size.y;
                }
            }
        }

        /// <summary>
        /// Runs firstFunc at once, then lastFunc after waitFrames end-of-frame yields. With
        /// waitFrames 0 or below, both run in the same step.
        /// </summary>
        public static IEnumerator DoFuncAfterFunc(System.Action firstFunc, int waitFrames, System.Action lastFunc)
        {
            if (firstFunc != null)
            {
                firstFunc();
            }

            while (waitFrames > 0)
            {
                waitFrames--;
                yield return new WaitForEndOfFrame();
            }
            if (lastFunc != null)
            {
                lastFunc();
            }
        }

        /// <summary>
        /// Unlike the frame-count overload, this always yields once through WaitForSeconds, even
        /// for 0 seconds, before lastFunc runs.
        /// </summary>
        public static IEnumerator DoFuncAfterFunc(System.Action firstFunc, float waitSeconds, System.Action lastFunc)
        {
            if (firstFunc != null)
            {
                firstFunc();
            }

            yield return new WaitForSeconds(waitSeconds);

            if (lastFunc != null)
            {
                lastFunc();
            }
        }

        #region 2D-3DUI Position Transform Functions

        // transform Ui object's position to 3dCamera view
        private static Vector3? GetObjViewPortPosFromUICamera(GameObject uiObj, Camera uiCamera)
        {
            // Gives the object's position in uiCamera's viewport, where x and y are 0 to 1 across
            // the view and z is the distance in front of the camera. It returns null when either
            // argument is null.
            if (uiCamera != null && uiObj != null)
            {
                Vector3 objPos = uiObj.transform.position;
                return uiCamera.WorldToViewportPoint(objPos);
            }
            return null;
        }
        /// <summary>
        /// Replaces the viewport depth with z, the distance from mainCamera, before converting. The
        /// point lands at the same place on screen, z units in front of that camera.
        /// </summary>
        private static Vector3? ViewPortPosToTagCameraViewWorldPos(Camera mainCamera, Vector3 viewPortPos, float z = 10f)
        {
            if (mainCamera == null)
                return null;
            viewPortPos.z = z;
            Vector3 worldPos = mainCamera.ViewportToWorldPoint(viewPortPos);
            // 可将需显示的物体移动到该位置
            return worldPos;
        }
        /// <summary>
        /// Chains the two helpers above to place a 3D object where a UI object appears. It returns
        /// false and leaves getWorldPos unchanged when any argument needed is null.
        /// </summary>
        public static bool GetGameObjectPositionFromUICameraToTagCamera(GameObject uiObj, Camera uiCamera, Camera mainCamera, ref Vector3 getWorldPos, float zSet = 10f)
        {
            // 如何从NGUICamera界面上转移到3D相机上
            bool isTransformSuccess = false;
            Vector3? tmpVec = GetObjViewPortPosFromUICamera(uiObj, uiCamera);
            if (tmpVec != null)
            {
                tmpVec = ViewPortPosToTagCameraViewWorldPos(mainCamera, ((Vector3)tmpVec), zSet);
                if (tmpVec != null)
                {
                    getWorldPos = (Vector3)tmpVec;
                    isTransformSuccess = true;
                }
            }
            return isTransformSuccess;
        }

        /// <summary>
        /// Gets the target object world position adjusted by UI size.
        /// Keep the object size unchanged, and make the object's size similar to the UI appeared size,
        /// this is if the object is larger than UI appeared, then this object will be more far way from
        /// target camera
        /// </summary>
        /// <param name="uiAnchorObj">UI object.</param>
        /// <param name="objSize">Object size.</param>
        /// <param name="uiViewSize">UI view size.</param>
        /// <param name="uiCamera">UI camera.</param>
        /// <param name="mainCamera">Main camera.</param>
        public static void GetTargetObjectWorldPosAdjustedByUISize(GameObject uiAnchorObj, float objSize, float uiViewSize, Camera uiCamera, Camera mainCamera, ref Vector3 getWorldPos)
        {
            // Any null argument returns at once and leaves getWorldPos unchanged.
            if (uiAnchorObj == null || uiCamera == null || mainCamera == null)
                return;
            float posZ = 10f;
            float screenHeightFixed = UIHelps.activeScale * Screen.height;//固定UIRoot manualWidth&manaulHeight

            // ratioUi2World is the fraction of the screen height the UI area covers. A 180-unit
            // area on a 720-unit screen gives 0.25.
            float ratioUi2World = uiViewSize / screenHeightFixed;
            float halfObjViewLength = objSize / 2;
            float halfTargetFov = mainCamera.fieldOfView / 2;
            float viewObjectLength2World = halfObjViewLength / ratioUi2World;
            // The visible half-height at distance d is d * tan(fov/2). posZ is the distance at
            // which objSize/2 fills that fraction. With objSize 2, ratio 0.25 and fov 60°, posZ =
            // 1 / 0.25 / tan 30° ≈ 6.93. The far clip plane below is built on its current value
            // plus objSize, so each call moves it further out.
            float halfFovTan = Mathf.Tan(Mathf.Deg2Rad * halfTargetFov);
            // abstract posZ is the distance between camera and object, by calculate the half view length and the half
            // fov from the camera, this value must be the max value after obejcted zoomed
            posZ = viewObjectLength2World / halfFovTan;
            // The farclip plane must larger the distance after zoom, so the max value should give by posZ
            // 调整绘相机的远切面，以保证比距离Z轴方向远

            mainCamera.farClipPlane = System.Math.Max((mainCamera.farClipPlane + objSize), posZ) + 10f;
            Vector3? tmpVec = GetObjViewPortPosFromUICamera(uiAnchorObj, uiCamera);
            if (tmpVec != null)
            {
                Vector3? getValue = ViewPortPosToTagCameraViewWorldPos(mainCamera, (Vector3)tmpVec, posZ);

                if ((Vector3?)getValue != null)
                {
                    getWorldPos = (Vector3)getValue;
                }
            }
        }
        #endregion

        /// <summary>
        /// Turns the UIManager's Camera3D on or off, if it exists.
        /// </summary>
        public static void SetCamera3DEnable(bool camera3DEnable)
        {
            Camera tagCamera = Singleton<UIManager>.Instance.Camera3D;
            if (tagCamera != null)
            {
                tagCamera.enabled = camera3DEnable;
            }
        }

        public enum RePositionTransitionStep
        {
            DEFAULT = 0,
            REPOSITION = 1,
            WAITING = 2,
            RECENTER = 3
        }

        /// <summary>
        /// Chooses the camera that SetLookAtCamera turns toward.
        /// </summary>
        public enum UICameraType
        {
            CameraUI = 0,
            Camera3D = 1,
            CameraUITop = 2,
            CameraMain = 3
        }

        /// <summary>
        /// Turns tagTran's forward axis toward the chosen camera's position. CameraMain uses the
        /// active scene's camera. If no camera is found, the transform is left as it is.
        /// </summary>
        public static void SetLookAtCamera(Transform tagTran, UIHelps.UICameraType camType)
        {
            if (tagTran != null)
            {
                Camera targetCam = null;
                switch (camType)
                {
                    case UICameraType.Camera3D:
                        targetCam = Singleton<UIManager>.Instance.Camera3D;
                        break;
                    case UICameraType.CameraUI:
                        targetCam = Singleton<UIManager>.Instance.camera;
                        break;
                    case UICameraType.CameraUITop:
                        targetCam = Singleton<UIManager>.Instance.CameraUITop;
                        break;
                    case UICameraType.CameraMain:
                        {
                            PelnoTra.Scene scene = WorldState.activeScene;
                            if (scene != null)
                            {
                                targetCam = scene.camera;
                            }
                        }
                        break;
                    default:
                        break;
                }
                if (targetCam != null)
                {
                    tagTran.LookAt(targetCam.transform);
                }
            }
        }

        /// <summary>
        /// 点击物品响应方法
        /// </summary>
        /// <param name="go"></param>
        public static void OnClick_RewardItem(GameObject go)
        {
            // Click handler that SetRewardComponentItems attaches to each reward grid. It shows
            // the tip or panel for the grid's content, based on the grid's type.
            if (go != null)
            {
                GoodGrid gridObj = go.transform.GetComponent<GoodGrid>();
                if (gridObj == null)
                {
                    return;
                }
                switch (gridObj.type)
                {
                    case GoodGrid.TDataType.EDType_Item:
                        {
                            if (gridObj.item != null)
                            {
                                // Items whose useType is 14 open RechargeShowPetPanel. All other
                                // items show the standard tip anchored to the clicked object.
                                if (gridObj.item.useType == 14)
                                {
                                    RechargeShowPetPanel.Open(gridObj.item);
                                }
                                else
                                {
                                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(gridObj.item.id, go, false);
                                }
                            }
                            break;
                        }
                    case GoodGrid.TDataType.EDType_Equipment:
                        {
                            if (gridObj.equip != null)
                            {
                                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(gridObj.equip.id, gridObj.param, false, go);
                            }
                            break;
                        }
                    // For GoodBaseInfo grids, the as casts decide the kind. The tip is keyed by
                    // m_uid, while the other branches use table ids.
                    case GoodGrid.TDataType.EDType_GoodBaseInfo:
                        {
                            Goods.GoodsInfoBase goodsInfoBase = gridObj.good;
                            Goods.ItemInfo itemInfo = goodsInfoBase as Goods.ItemInfo;
                            Goods.EquipInfo equipInfo = goodsInfoBase as Goods.EquipInfo;
                            if (itemInfo != null)
                            {
                                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemInfo.m_uid, go);
                            }
                            else if (equipInfo != null)
                            {
                                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(equipInfo.m_uid, go);
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 刷新奖励物品列表
        /// </summary>
        /// <param name="parent">Parent.</param>
        /// <param name="id">Identifier.</param>
        /// <param name="count">Count.</param>
        public static GameObject SetRewardComponentItems(Transform parent, int id, int count, bool effect = false, UIScrollView tagUIScrollView = null)
        {
            // Builds a GoodGrid for id and count under parent, with a click handler, an optional
            // effect and optional scroll-view hookup. Ids below 30000 are looked up with
            // Database.Item.Get, all others with Database.Equipment.Get.
            if (parent == null)
            {
                return null;
            }
            Database.Item item = null;
            Database.Equipment equip = null;
            bool bItem = id < 30000;
            if (bItem)
            {
                item = Database.Item.Get(id);
            }
            else
            {
                equip = Database.Equipment.Get(id);
            }
            GoodGrid grid = null;
            if (bItem)
            {
                grid = GoodGrid.Create(item, count);
            }
            else
            {
                grid = GoodGrid.Create(equip, count);
            }
            // The grid is named with the id so that callers can find it later by name.
            grid.gameObject.name = id.ToString();
            if (grid != null)
            {
                Transform trans = grid.transform;
                // After reparenting, the local position, rotation and scale are reset so that the
                // grid sits at the parent's origin at unit scale. The parent's layer is copied so
                // that the same camera renders the grid and sends it events.
                trans.parent = parent.transform;
                trans.localPosition = Vector3.zero;
                trans.localRotation = Quaternion.identity;
                trans.localScale = Vector3.one;
                grid.gameObject.layer = parent.gameObject.layer;
                SetGoodGridTargetScrollView(grid, tagUIScrollView);
            }
            grid.OnClick = OnClick_RewardItem;
            // effect true applies the item highlight effect. An empty string applies none.
            grid.SetEffect(effect ? "UI/Skin/ItemEffect" : string.Empty);
            return grid.gameObject;
        }

        // 解决滑动列表下，无法互动的现象
        private static void SetGoodGridTargetScrollView(GoodGrid goodGrid, UIScrollView tagUIScrollView)
        {
            // Points the drag helper on the grid's "BG" child at the scroll view, so that a drag
            // starting on an item scrolls the list. Nothing happens when either argument is null
            // or there is no such child.
            if (goodGrid != null && tagUIScrollView != null)
            {
                UIDragScrollView tagUIDragScrollView = GetComponentInChild<UIDragScrollView>(goodGrid.transform, "BG");
                if (tagUIDragScrollView != null)
                {
                    tagUIDragScrollView.scrollView = tagUIScrollView;
                }
            }
        }

        /// <summary>
        /// Quieter form of SetRewardComponentItems. A failed table lookup yields no grid and
        /// returns false instead of building one. The grid is named rootName, and no click handler
        /// or scroll view is attached.
        /// </summary>
        public static bool AttachItemToContainer(Transform parent, int id, int count, bool effect = false, string rootName = "Inventory")
        {
            bool bAttached = false;
            if (parent != null)
            {
                Database.Item item = null;
                Database.Equipment equip = null;
                bool bItem = id < 30000;
                // The same id rule as SetRewardComponentItems: below 30000 means an item,
                // otherwise equipment. GoodGrid.Create is called only when the lookup returned a
                // record.
                GoodGrid grid = (bItem ? ((item = Database.Item.Get(id)) != null ? GoodGrid.Create(item, count) : null) : ((equip = Database.Equipment.Get(id)) != null ? GoodGrid.Create(equip, count) : null));
                // The assignment inside the condition stores the result, so bAttached is true
                // exactly when a grid was created.
                if (bAttached = (grid != null))
                {
		    if (grid != null) {
			    grid.gameObject.name = rootName;
			    Transform trans = grid.transform;
			    trans.parent = parent.transform;
			    trans.localPosition = Vector3.zero;
			    trans.localRotation = Quaternion.identity;
			    trans.localScale = Vector3.one;
			    grid.gameObject.layer = parent.gameObject.layer;
		    }
		    grid.SetEffect(effect ? "UI/Skin/ItemEffect" : string.Empty);
                }
            }
            return bAttached;
        }


	/// <summary>
	/// Lays out cells in rows of m_grid_col columns. Each cell's top-left position is calculated
	/// once and cached in m_myGrid.
	/// </summary>
	public class SimpleGrid {
		private int m_grid_width = 100;
		private int m_grid_height = 100;
		private int m_grid_col = 3;
		// here must create an array like [0,0]
		private int[,] m_grid_startPos = new int[1,2];
		// here must create an array like [0,0]
		private List<int[,]> m_myGrid = new List<int[,]>();
		/// <summary>
		/// The start position is the first cell's coordinates. Later cells move right by grid_width
		/// and down (y decreasing) by grid_height.
		/// </summary>
		public SimpleGrid(int grid_width, int grid_height, int grid_col, int grid_startPos_x, 
				int grid_startPos_y) {
			m_grid_width = grid_width;
			m_grid_height = grid_height;
			m_grid_col = grid_col;
			m_grid_startPos[0,0] = grid_startPos_x;
			m_grid_startPos[0,1] = grid_startPos_y;
		}

		/// <summary>
		/// Appends the positions from the current count up to and including index, so earlier
		/// entries are never recalculated.
		/// </summary>
		private void EnlargeMyGridLst(int index) {
			if (m_myGrid != null && index > m_myGrid.Count - 1) {
			    for (int count = m_myGrid.Count;count < index + 1;count++) {
				int _gridLine = (int)Mathf.Floor (count / m_grid_col);
				int _gridRow = count % m_grid_col;
				m_myGrid.Add(new int[1,2] {{m_grid_startPos[0,0] + m_grid_width * _gridRow,
					m_grid_startPos[0,1] - m_grid_height * _gridLine}});
			    }
			}
		}

		/// <summary>
		/// Extends the cache on demand and copies the cell's position into gridPos. m_myGrid is
		/// never reassigned in this class, so the result is true.
		/// </summary>
		public bool GetMyGridPosByIndex(int index,ref Vector2 gridPos) {
			bool isSuccess = false;
			if (m_myGrid != null) {
				if (index > m_myGrid.Count - 1) {
					EnlargeMyGridLst(index);
				}
				gridPos.x = m_myGrid[index][0, 0];
				gridPos.y = m_myGrid[index][0, 1];
				isSuccess = true;
			}
			return isSuccess;
		}
	}

        #region Screen Platform
        /// <summary>
        /// Returns false on every platform.
        /// </summary>
        public static bool isPlatform_PC
        {
            get
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 根据周期刷新的信息推倒一周内，下次刷新时间
        /// </summary>
        /// <param name="refreshDayOfWeek">每周的指定天</param>
        /// <param name="refreshDayOfHour">每天的，指定时</param>
        /// <param name="refreshDayOfMinutes">为止分</param>
        /// <param name="refreshDayOfSeconds">为止秒</param>
        /// <returns></returns>
        public static DateTime GetNextRefreshTime_Weekly(DayOfWeek refreshDayOfWeek, int refreshDayOfHour, int refreshDayOfMinutes, int refreshDayOfSeconds, DateTime compareData)
        {
            // Maps Sunday (0) to 7 so that days count from Monday = 1. The offset from Monday
            // 00:00 to the refresh moment is then built in ticks. For Wednesday 10:00:00 it is 2
            // days + 10 hours.
            int refreshDayOfWeek_Set = refreshDayOfWeek == 0/*C#的周日对应0,其余周一~周六对应 1-6*/ ? 7 : (int)refreshDayOfWeek; ;
            long diffToStartOfWeek = ((refreshDayOfWeek_Set - 1) * TimeSpan.TicksPerDay);
            diffToStartOfWeek += refreshDayOfHour * TimeSpan.TicksPerHour;
            diffToStartOfWeek += refreshDayOfMinutes * TimeSpan.TicksPerMinute;
            diffToStartOfWeek += refreshDayOfSeconds * TimeSpan.TicksPerSecond;
            long refreshTicks = compareData.Ticks;
            // Tick zero of DateTime falls on a Monday, so whole multiples of ticksOneWeek are
            // Monday midnights. Subtracting the offset moves each week's refresh moment onto such
            // a boundary.
            long diffRefreshTicks = refreshTicks - diffToStartOfWeek;

            long restDayOfWeek = 0;
            // Rounding up to the next whole week gives the first refresh at or after compareData.
            // For a Wednesday 10:00 refresh, Wednesday 12:00 leaves a remainder of 2 hours and
            // moves on to next Wednesday. Wednesday 08:00 rounds to this week's Wednesday 10:00. A
            // time exactly on the refresh moment returns itself.
            restDayOfWeek = diffRefreshTicks / ticksOneWeek;
            if (diffRefreshTicks % ticksOneWeek > 0)
            {
                restDayOfWeek++;
            }
            long nextRefreshTicks = ticksOneWeek * restDayOfWeek + diffToStartOfWeek;
            return new DateTime(nextRefreshTicks);
        }
    }
}
