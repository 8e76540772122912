/*
 * Loads UI atlases, fonts and font skins through ResourcesManager and applies them to NGUI
 * widgets. For sprites, SetAllIcon and SetAllSprite turn a resource type and icon name into the
 * atlas that holds it. GetAtlas builds, on first use per type, a sprite-name → atlas index by
 * loading numbered atlases until one is missing, and keeps it in allAtlas from then on. For fonts,
 * the dynamic font is created once as a persistent GameObject, the per-type skin labels are cached
 * after their first load, and SetFontSkin and SetNormalFont copy these settings onto a label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class UIResourPath
{

    private const string loadPath = "UI/Atlas/NewAtlas/";
    private const string defaultAtlasLoadPath = "Default/UI/Atlas/";

    private static UIAtlas m_sprintAnimeDragonAtlas = null;

#region Atlas
    /// <summary>
    /// Each access issues a fresh SyncLoadUIAsset call; nothing is cached in this class.
    /// </summary>
    public static UIAtlas expression
    {
        get {
            return ResourcesManager.sharedInstance.SyncLoadUIAsset<UIAtlas>(loadPath + "Expression");
        }
    }

    public static UIAtlas numberAtlas
    {
        get
        {
            return ResourcesManager.sharedInstance.SyncLoadUIAsset<UIAtlas>(loadPath + "Number");
        }
    }

    public static UIAtlas textureFont
    {
        get
        {
            return ResourcesManager.sharedInstance.SyncLoadUIAsset<UIAtlas>(loadPath + "TextureFont");
        }
    }

    public static UIAtlas panelBg
    {
        get
        {
            return ResourcesManager.sharedInstance.SyncLoadUIAsset<UIAtlas>(loadPath + "PanelBg");
        }
    }

    public static UIAtlas sprintAnimeDragonAtlas
    {
        get
        {
            return ResourcesManager.sharedInstance.SyncLoadUIAsset<UIAtlas>(loadPath + "LoadingAnime_Dragon");
        }
    }

    public static UIAtlas defaultAtlas
    {
        get
        {
            return ResourcesManager.sharedInstance.SyncLoadUIAsset<UIAtlas>(defaultAtlasLoadPath+"DefaultAtlas");
        }
    }

    public static UIAtlas GetAtlas(string path)
    {
        return ResourcesManager.sharedInstance.SyncLoadUIAsset<UIAtlas>(path);
    }

#endregion

#region font & skin
    protected static UIFont yahei24
    {
        get
        {
            return ResourcesManager.sharedInstance.SyncLoadUIAsset<UIFont>("UI/Font/yahei24");
        }
    }
#region Dynamic_font
    private static UIFont s_dynamicFont = null;
    protected static UIFont dynamicFont
    {
        get {
            // Built on first access only. The DynamicFont object goes under "[ProgramRoot]" when
            // that object exists, is marked DontDestroyOnLoad, and holds a UIFont with default
            // size 24 that wraps the loaded TTF asset.
            if (s_dynamicFont == null)
            {          
                Font asset = ResourcesManager.sharedInstance.SyncLoadUIAsset<Font>("Default/UI/Font/DynamicFont", AssetsUtils.m_extTtf);
                GameObject ga = GameObject.Find("[ProgramRoot]");
                GameObject go = new GameObject("DynamicFont");
                if (ga)
                    go.transform.parent = ga.transform;
            
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_dynamicFont = go.AddComponent<UIFont>();
                
                s_dynamicFont.defaultSize = 24;
                s_dynamicFont.dynamicFont = asset;
            }

            return s_dynamicFont;
        }
    }

    /// <summary>
    /// Indexed by the TBoldFontType value cast to int; a slot stays null until a skin loads for
    /// that type.
    /// </summary>
    private static UILabel[] s_dynamicBoldFontSkin = new UILabel[6];
    private static Dictionary<TBoldFontType, string> s_dynamicFontPath = null;

    public static UIFont normalFont
    {
        get { return dynamicFont; }
    }

    public static UIFont GetNormalFont()
    {
        return normalFont;
    }

    #endregion
    private static Dictionary<TBoldFontType, string> s_bmpFontPath = null;

    /// <summary>
    /// The path table is built on the first call. Types outside the open range between None and
    /// End, or without a path, give null. The font is loaded on every call.
    /// </summary>
    protected static UIFont GetBmpFont(TBoldFontType type)
    {
        if (s_bmpFontPath == null)
        {
            s_bmpFontPath = new Dictionary<TBoldFontType, string>();
            s_bmpFontPath.Add(TBoldFontType.Button, "UI/Font/ButtonFont");
            s_bmpFontPath.Add(TBoldFontType.Corner, "UI/Font/CornerFont");
            s_bmpFontPath.Add(TBoldFontType.Icon, "UI/Font/IconFont");
            s_bmpFontPath.Add(TBoldFontType.Title, "UI/Font/TitleFont");
            s_bmpFontPath.Add(TBoldFontType.Yellow, "UI/Font/YellowFont");
            s_bmpFontPath.Add(TBoldFontType.Default, "Default/UI/Font/DefaultFont");
        }

        string path = string.Empty;
        if (type > TBoldFontType.None && type < TBoldFontType.End && s_bmpFontPath.TryGetValue(type, out path))
        {
            return ResourcesManager.sharedInstance.SyncLoadUIAsset<UIFont>(path);
        }

        return null;
    }

    protected static UILabel GetDynamicFontSkin(TBoldFontType type)
    {
        if (s_dynamicFontPath == null)
        {
            s_dynamicFontPath = new Dictionary<TBoldFontType, string>();
            s_dynamicFontPath.Add(TBoldFontType.Button, "UI/Skin/font/Dynamic_ButtonFont");
            s_dynamicFontPath.Add(TBoldFontType.Corner, "UI/Skin/font/Dynamic_CornerFont");
            s_dynamicFontPath.Add(TBoldFontType.Icon, "UI/Skin/font/Dynamic_IconFont");
            s_dynamicFontPath.Add(TBoldFontType.Title, "UI/Skin/font/Dynamic_TitleFont");
            s_dynamicFontPath.Add(TBoldFontType.Yellow, "UI/Skin/font/Dynamic_YellowFont");
            s_dynamicFontPath.Add(TBoldFontType.Default, "UI/Skin/font/Dynamic_DefaultFont");
        }

        string path = string.Empty;

        if (type > TBoldFontType.None && type < TBoldFontType.End && s_dynamicFontPath.TryGetValue(type,out path))
        {
            // A failed load leaves the slot null, so the load is retried on the next call.
            if (s_dynamicBoldFontSkin[(int)type] == null)
            {
                GameObject skinObj = null;
                skinObj = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>(path);
            
                if (skinObj != null)
                    s_dynamicBoldFontSkin[(int)type] = skinObj.GetComponent<UILabel>();
            }

            return s_dynamicBoldFontSkin[(int)type];
        }

        return null;
    }

    public static void SetFontSkin(UILabel src, TBoldFontType type)
    {
        // None resets the label to the dynamic font with white text, a gray shadow and a white
        // gradient.
        if (type == TBoldFontType.None)
        {
            SetNormalFont(src);
            src.color = Color.white;
            src.effectStyle = UILabel.Effect.Shadow;
            src.effectColor = Color.gray;
            src.gradientTop = Color.white;
            src.gradientBottom = Color.white;
        }
        else
        {
            UILabel skin = GetDynamicFontSkin(type);
            if (src && skin)
            {
                // bitmapFont is cleared before trueTypeFont is assigned so the label uses the
                // skin's TTF. If either src or skin is missing, the label is left unchanged.
                src.bitmapFont = null;
                src.trueTypeFont = skin.trueTypeFont;
                src.color = skin.color;
                src.fontSize = skin.fontSize;
                src.fontStyle = skin.fontStyle;
                src.spacingX = skin.spacingX;
                src.spacingY = skin.spacingY;
                src.supportEncoding = skin.supportEncoding;
                src.applyGradient = skin.applyGradient;
                src.gradientTop = skin.gradientTop;
                src.gradientBottom = skin.gradientBottom;
                src.effectStyle = skin.effectStyle;
                src.effectColor = skin.effectColor;
                src.effectDistance = skin.effectDistance;
                src.keepCrispWhenShrunk = skin.keepCrispWhenShrunk;
            }
        }
    }

    public static void SetNormalFont(UILabel lab, FontStyle fs = FontStyle.Normal)
    {
        if (lab)
        {
            var font = normalFont;
            // Takes its size from the font's defaultSize, which is 24 for the dynamic font. A
            // dynamic font is assigned as trueTypeFont with crispness Never; otherwise the UIFont
            // is assigned as bitmapFont with crispness OnDesktop.
            lab.fontSize = font.defaultSize;
            if (font.isDynamic)
            {
                lab.keepCrispWhenShrunk = UILabel.Crispness.Never;
                lab.trueTypeFont = font.dynamicFont;
                lab.fontStyle = fs;
            }
            else
            {
                lab.keepCrispWhenShrunk = UILabel.Crispness.OnDesktop;
                lab.bitmapFont = font;
                lab.fontStyle = fs;
            }
        }
    }
#endregion

#region Helper
    /// <summary>
    /// Careers 1 to 5 map to Public-atlas sprite names. Any other value leaves the name null, and
    /// SetAllSprite then returns early without touching the sprite.
    /// </summary>
    public static void GetHeadByCareer(UISprite spr, int career)
    {
        string iconName = null;
        switch (career)
        {
            case 1:
                iconName = "player_knight";
                break;
            case 2:
                iconName = "player_wizard";
                break;
            case 3:
                iconName = "player_ass";
                break;
            case 4:
                iconName = "player_devil";
                break;
            case 5:
                iconName = "player_pn";
                break;
        }

        SetAllSprite(ResourceType.Public, spr, iconName);
    }

    public static void GetTragetHead(UISprite spr, TragetDefine role)
    {
        string iconName = null;
        switch (role)
        {
            case TragetDefine.Knight:
                iconName = "Traget_Knight";
                break;
            case TragetDefine.Magician:
                iconName = "Traget_wizard";
                break;
            case TragetDefine.Bravo:
                iconName = "Traget_ass";
                break;
            case TragetDefine.SoulReaper:
                iconName = "Traget_devil";
                break;
            case TragetDefine.Mechanic:
                iconName = "Traget_pn";
                break;
            case TragetDefine.Pet:
                iconName = "pet_head";
                break;
            case TragetDefine.Npc:
                iconName = "Traget_NPC";
                break;
            case TragetDefine.Monster:
                iconName = "Traget_moster";
                break;
            case TragetDefine.Boss:
                iconName = "Traget_boss";
                break;
            case TragetDefine.Atcion:
                iconName = "Traget_atcion";
                break;
        }

        SetAllSprite(ResourceType.Public, spr, iconName);
    }

    /// <summary>
    /// The sprite name is built from the number, so quality 3 looks up "Grid_3" in the Public
    /// atlases.
    /// </summary>
    public static void GetQualityGrid(UISprite spr, int quality)
    {
        string iconName = "Grid_" + quality;
        SetAllSprite(ResourceType.Public, spr, iconName);
    }

    public static void GetQualityBgGrid(UISprite spr, int quality)
    {
        string iconName = "Gridbak_" + quality;
        SetAllSprite(ResourceType.Public, spr, iconName);
    }

    /// <summary>
    /// Returns only a sprite name, without loading anything. Codes other than the three listed give
    /// null.
    /// </summary>
    public static string GetMoneyIcon(int type)
    {
        switch (type)
        {
            case 100:
                return "GoldLock";
            case 101:
                return "Money";
            case 102:
                return "Diamond";
        }

        return null;
    }

    public static GameObject iconBox
    {
        get 
        {
            return ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Panel/RolePackagePanel/BoxForClone");
        }
    }
#endregion

    static Dictionary<string, UIAtlas> m_publicSprites = null;

    /// <summary>
    /// Scans the project files for public*.prefab under Resources/UI/Atlas/NewAtlas and turns each
    /// file path into a Resources-relative load path. For example, dataPath +
    /// "/Resources/UI/Atlas/NewAtlas/public_0.prefab" becomes "UI/Atlas/NewAtlas/public_0" once the
    /// ".prefab" suffix (7 characters) is dropped.
    /// </summary>
    static void InitPublicAtlas()
    {
        if(m_publicSprites == null)
        {
            m_publicSprites = new Dictionary<string, UIAtlas>();
            foreach (string bundPath in Directory.GetFiles(Application.dataPath + "/Resources/UI/Atlas/NewAtlas/", "public*.prefab", SearchOption.AllDirectories))
            {
                string rbundPath = bundPath.Substring(Application.dataPath.Length);
                rbundPath = rbundPath.Substring("/Resources/".Length);
                rbundPath = rbundPath.Substring(0, rbundPath.Length - 7);

                UIAtlas atlas = ResourcesManager.sharedInstance.SyncLoadUIAsset<UIAtlas>(rbundPath);
                if (atlas)
                {
                    for (int i = 0; i < atlas.spriteList.Count; i++)
                    {
                        UIAtlas t;
                        // On a duplicate sprite name the atlas found first is kept and the clash
                        // is written to the log.
                        if(m_publicSprites.TryGetValue(atlas.spriteList[i].name,out t))
                        {
                            Common.ULogFile.sharedInstance.Log(atlas.name + "->" + atlas.spriteList[i].name + "==" + t.name + "->" + atlas.spriteList[i].name);
                        }
                        else
                        {
                            m_publicSprites[atlas.spriteList[i].name] = atlas;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Prefixes the name by type, for example Item with "1001" gives "item_1001"; other types use
    /// the icon name unchanged. The result then goes through SetAllSprite.
    /// </summary>
    public static UISpriteData SetAllIcon(ResourceType type, UISprite spr, string icon)
    {
        string name = icon;

        switch (type)
        {
            case ResourceType.Item:
                {
                    name = "item_" + icon;
                    break;
                }

            case ResourceType.Equip:
                {
                    name = "equip_" + icon;
                    break;
                }

            case ResourceType.Skill:
                {
                    name = "Skill_" + icon;
                    break;
                }
        }

        return SetAllSprite(type, spr, name);
    }

    /// <summary>
    /// Each wealth type maps to an item icon name, so Gold resolves to "item_3" in the item
    /// atlases. An unmapped type gives a null name, and the sprite is left untouched.
    /// </summary>
    public static UISpriteData SetMoneyIcon(WealthType type,UISprite spr)
    {
        string iconName = null;
        switch (type)
        {
            case WealthType.Gold:
                iconName = "3";
                break;
            case WealthType.BindGold:
                iconName = "4";
                break;
            case WealthType.Diamond:
                iconName = "6";
                break;
            case WealthType.Prestige:
                iconName = "145";
                break;
            case WealthType.Honor:
                iconName = "140";
                break;
            case WealthType.BindDiamond:
                iconName = "5";
                break;
            case WealthType.PurpleEssence:
                iconName = "121";
                break;
            case WealthType.GoldenEssence:
                iconName = "120";
                break;
            case WealthType.Exploit:
                iconName = "177";
                break;
            default:
                break;
        }

        return SetAllIcon(ResourceType.Item, spr, iconName);
    }

	public static UISpriteData SetAllSprite(ResourceType type,UISprite spr,string sprName)
	{
        // A null sprite or empty name returns before any change, so the sprite keeps its current
        // image.
        if (spr == null || string.IsNullOrEmpty(sprName))
        {
            return null;
        }

        UIAtlas atlas = null;

        // Each type names the atlas families to search. Expression instead uses the single
        // expression atlas, kept only if it holds the sprite. Types not listed leave atlas null,
        // which clears the sprite name below.
        switch(type)
        {
            case ResourceType.Item:
                {
                    atlas = GetAtlas(type, sprName, new string[] { "Itemicon_0", "Gemicon_0" });
                    break;
                }
            case ResourceType.Equip:
                {
                    atlas = GetAtlas(type, sprName, new string[] { "Equipicon_0" });
                    break;
                }
            case ResourceType.Skill:
                {
                    atlas = GetAtlas(type, sprName, new string[] { "Skillicon_0" });
                    break;
                }
            case ResourceType.Public:
                {
                    atlas = GetAtlas(type, sprName, new string[] { "public_0" });
                    break;
                }
            case ResourceType.Expression:
                {
                    atlas = expression;
                    if (atlas != null && atlas.GetSprite(sprName) == null)
                        atlas = null;
                    break;
                }
            case ResourceType.Login:
                {
                    atlas = GetAtlas(type, sprName, new string[] { "LoginUI_0" });
                    break;
                }
            case ResourceType.MainMenu:
                {
                    atlas = GetAtlas(type, sprName, new string[] { "Menu_0" });
                    break;
                }
            case ResourceType.Tittle:
                {
                    atlas = GetAtlas(type, sprName, new string[] { "tittle_0" });
                    break;
                }
        }

        if(atlas != null)
        {
            spr.atlas = atlas;
            spr.spriteName = sprName;
			if(spr.keepAspectRatio == UIWidget.AspectRatioSource.BasedOnWidth) 
			{
                UISpriteData sprData = atlas.GetSprite(sprName);
				if (sprData != null) 
				{
					// The ratio includes padding, so a sprite 60 wide with 2 padding on each side
					// and 30 tall with 1 on each side gives 64/32 = 2.
					spr.aspectRatio = (float)(sprData.width + sprData.paddingLeft + sprData.paddingRight) / (float)(sprData.height + sprData.paddingTop + sprData.paddingBottom);
					int width = spr.width;
					// Toggling the width by one and back puts the widget through a width change
					// with the new aspectRatio in place while leaving it at its old width.
					spr.width = width + 1;
					spr.width = width;
				}
			}
            return atlas.GetSprite(sprName);
        }

        spr.spriteName = string.Empty;
        return null;
	}

    /// <summary>
    /// One sprite-name → atlas index per ResourceType, indexed by the enum value cast to int;
    /// GetAtlas returns null for values of 8 or more.
    /// </summary>
    private static Dictionary<string, UIAtlas>[] allAtlas = new Dictionary<string, UIAtlas>[8];

    /// <summary>
    /// The index for a type is built only on its first call, so the atlasName list passed on that
    /// first call decides the contents; lists passed on later calls are ignored. Returns null when
    /// the icon is in no atlas.
    /// </summary>
    public static UIAtlas GetAtlas(ResourceType type, string iconName,params string[] atlasName)
    {
        int index = (int)type;
        if (index >= allAtlas.Length)
        {
            return null;
        }

        if (allAtlas[index] == null)
        {
            InitAtlas(index, atlasName);
        }

        UIAtlas atlas = null;

        allAtlas[index].TryGetValue(iconName, out atlas);

        return atlas;
    }

	/// <summary>
	/// Each family name such as "Itemicon_0" is split on '_', and the number after the underscore
	/// gives the first suffix (0 if there is no underscore). Atlases Itemicon_0, Itemicon_1 and so
	/// on then load until one is missing. A suffix that is not numeric makes Convert.ToInt32 throw
	/// FormatException.
	/// </summary>
	static void InitAtlas(int index,params string[] atlasName)
	{
		if(allAtlas[index] == null) 
		{
			Dictionary<string,UIAtlas> atlases = new Dictionary<string, UIAtlas>();

			for(int j = 0; j<atlasName.Length; j++) 
			{
				if(atlasName[j] != null) 
				{
					bool hasAtlas = true;
					int offset = 0;
					string[] arrName = atlasName[j].Split(new char[] { '_' });
					if(arrName.Length >= 2) 
					{
						offset = Convert.ToInt32(arrName[1]);
					}

					while(hasAtlas == true) 
					{
						UIAtlas atlas = ResourcesManager.sharedInstance.SyncLoadUIAsset<UIAtlas>(loadPath+ arrName[0]+ "_" + offset);

                        // Falls back to the default atlas folder when the new-atlas folder has no
                        // atlas for this suffix. The family ends only when neither folder has one.
                        if (!atlas)
                        {
                            atlas = ResourcesManager.sharedInstance.SyncLoadUIAsset<UIAtlas>(defaultAtlasLoadPath + arrName[0] + "_" + offset);
                        }
						offset += 1;
						if(atlas != null) 
						{
							for(int i = 0; i<atlas.spriteList.Count; i++) 
							{
								UIAtlas t;

								// As in InitPublicAtlas, on a duplicate sprite name the first
								// atlas wins and the clash is logged.
								if(atlases.TryGetValue(atlas.spriteList[i].name,out t))
								{
									Common.ULogFile.sharedInstance.Log(atlas.name + "->" + atlas.spriteList[i].name + "==" + t.name + "->" + atlas.spriteList[i].name);
								}
								else
								{
									atlases[atlas.spriteList[i].name] = atlas;
								}
							}
						}
						else
						{
							hasAtlas = false;
						}
					}
				}
			}

			// Stored even when empty, so a type whose atlases are all missing is not scanned
			// again.
			allAtlas[index] = atlases;
		}
	}
}
