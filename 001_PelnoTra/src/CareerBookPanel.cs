/*
 * Shows a paged story book for the player's career. Open reuses or opens the panel, and Awake
 * wires its clicks and loads the pages. Each page pairs a picture with a story text taken from one
 * Newplayer_Story entry. InitData keeps only the entries whose type matches the career and resets
 * to page 0. The click handlers then move currPage and let FlipEffect call ShowPageLeft and
 * ShowPageRight during the page-turn animation, so the new page appears under the turning sheet.
 */
using UnityEngine;
using Common;
using System.Collections.Generic;

public class CareerBookPanel : UIScene
{
    private List<Database.Newplayer_Story> listCfg = new List<Database.Newplayer_Story>();

    private string texturePath = "Textures/Image_sence/";
    private int totalPage = 0;
    private int currPage = 0;
    private float lastClickPageTime = 0f;

    private UILabel lblCareer;

    public static bool needOpen = false;
    // factory
    public static CareerBookPanel Open()
    {
        // An open panel is only reactivated. Awake does not run again, so its current page is kept
        // rather than reloaded.
        CareerBookPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<CareerBookPanel>();
        if (panel == null)
        {
            panel = Singleton<UIManager>.Instance.OpenScene<CareerBookPanel>("UI/Panel/CareerBook/CareerBookPanel",true,true,true);
        }
        else
		{
		    panel.gameObject.SetActive(true);
		}
		return panel;
    }
    void OnClose(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this, true);
    }

    void Awake()
    {
        UIEventListener.Get(transform.Find("ButtonClose").gameObject).onClick += OnClose;
        // Clicking the picture turns back a page and clicking the story text turns forward, as the
        // two handlers below show.
        UIEventListener.Get(transform.Find("TextureCareer").gameObject).onClick += ClickLeftColliderHandler;
        UIEventListener.Get(transform.Find("LblCareer").gameObject).onClick += ClickRightColliderHandler;

        lblCareer = transform.FindChild("LblCareer").GetComponent<UILabel>();
        // Cleared before InitData so the label stays empty if the career has no matching entries.
        lblCareer.text = string.Empty;

        this.Start();
        InitData();

        // 加载背景贴图
        string texutrePath = "Textures/UI/book";
        TextureLoader.AsyncLoadTexture(texutrePath, (retObject) =>
        {
                Texture2D exhibitionBgTex = retObject as Texture2D;
                if (exhibitionBgTex != null)
                {
                    // The load finishes later. `this != null` uses Unity's destroyed-object check,
                    // so if the panel was closed in the meantime the texture is unloaded instead
                    // of assigned.
                    if (this != null && transform != null)
                    {
                        Transform textureObj = transform.Find("TextureBg");
                        if (textureObj != null)
                        {
                            UITexture imageTexture = textureObj.GetComponent<UITexture>();
                            if (imageTexture != null)
                            {
                                imageTexture.mainTexture = exhibitionBgTex;
                            }
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref exhibitionBgTex);
                    }
                }
        });
    }

    private void InitData()
    {
        List<int> listKey = Database.Newplayer_Story.GetKeys(false, null);
        int length = listKey.Count;

        listCfg.Clear();
        Database.Newplayer_Story cfg;
        int playerCareer = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);

        for (int i = 0; i < length; i++)
        {
            cfg = Database.Newplayer_Story.Get(listKey[i]);
            // Pages follow the order GetKeys returns.
            if (cfg.type == playerCareer)
            {
                listCfg.Add(cfg);
            }
        }

        currPage = 0;
        totalPage = listCfg.Count;
        // With no matching entries neither handler can move: the right one sees 0 >= -1 and the
        // left one sees 0 <= 0.
        if (totalPage == 0)
        {
            Debug.LogError("Newplayer_Story no data with career=" + playerCareer);
            return;
        }

        ShowPageLeft();
        ShowPageRight();
    }

    private void ShowPageLeft()
    {
        // The picture name is joined to the folder path, and ResizeUIByObj then sizes the widget
        // to the loaded texture.
        TextureLoader.AsyncLoadTexture(texturePath + listCfg[currPage].picture, (retObject) =>
            {
                Texture2D exhibitionBgTex = retObject as Texture2D;
                if (exhibitionBgTex != null)
                {
                    if (this != null && transform != null)
                    {
                        Transform textureObj = transform.Find("TextureCareer");
                        if (textureObj != null)
                        {
                            UITexture imageTexture = textureObj.GetComponent<UITexture>();
                            if (imageTexture != null)
                            {
                                imageTexture.mainTexture = exhibitionBgTex;
                                TextureLoader.ResizeUIByObj(imageTexture, retObject);
                            }
                        }
                    }
                    else
                    {
						TextureLoader.UnloadTexture(ref exhibitionBgTex);
                    }
                }
            }
        );
    }

    private void ShowPageRight()
    {
        string str = listCfg[currPage].story;

        lblCareer.text = str;
    }

    private void ClickLeftColliderHandler(GameObject go)
    {
        if (currPage <= 0) return;
        // For clicks from this panel, the 0.7 s gap is longer than FlipEffect's own 0.65 s guard,
        // so an accepted click is not dropped there by that guard.
        if (Time.realtimeSinceStartup - lastClickPageTime < 0.7f) return;

        lastClickPageTime = Time.realtimeSinceStartup;
        currPage--;
        // When going back, the picture changes as the turn starts and the text changes at its end;
        // going forward below reverses this order. currPage is already updated, so both callbacks
        // read the new page.
        FlipEffect.FlipToRight(804, 528, ShowPageLeft, ShowPageRight);
    }

    private void ClickRightColliderHandler(GameObject go)
    {
        // For example, with 5 pages currPage stops at 4.
        if (currPage >= (totalPage - 1)) return;
        if (Time.realtimeSinceStartup - lastClickPageTime < 0.7f) return;

        lastClickPageTime = Time.realtimeSinceStartup;
        currPage++;
        FlipEffect.FlipToLeft(804, 528, ShowPageRight, ShowPageLeft);
    }
}
