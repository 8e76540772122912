// Stand-in for NGUI: UIAtlas, UISpriteData and UIFont, the sprite sheets and fonts widgets name;
// an atlas holds its sprite list and finds sprites by name.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x = 0;
    public int y = 0;
    public int width = 0;
    public int height = 0;

    public int borderLeft = 0;
    public int borderRight = 0;
    public int borderTop = 0;
    public int borderBottom = 0;

    public int paddingLeft = 0;
    public int paddingRight = 0;
    public int paddingTop = 0;
    public int paddingBottom = 0;

    public bool hasBorder { get { return (borderLeft | borderRight | borderTop | borderBottom) != 0; } }

    public void SetRect(int x, int y, int width, int height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }
}

public class UIAtlas : MonoBehaviour
{
    [HideInInspector][SerializeField] Material material;
    [HideInInspector][SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

    public Material spriteMaterial
    {
        get { return material; }
        set { material = value; }
    }

    public Texture texture { get { return material != null ? material.mainTexture : null; } }

    public List<UISpriteData> spriteList
    {
        get { return mSprites; }
        set { mSprites = value; }
    }

    /// <summary>
    /// No replacement atlas is consulted; NGUI's UIAtlas forwards this lookup, like texture and the
    /// sprite list, to its replacement when one is set.
    /// </summary>
    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        for (int i = 0, imax = mSprites.Count; i < imax; ++i)
        {
            UISpriteData s = mSprites[i];
            if (s != null && s.name == name) return s;
        }
        return null;
    }

    /// <summary>Names of all sprites, in list order.</summary>
    public BetterList<string> GetListOfSprites()
    {
        BetterList<string> list = new BetterList<string>();
        for (int i = 0, imax = mSprites.Count; i < imax; ++i)
        {
            UISpriteData s = mSprites[i];
            if (s != null && !string.IsNullOrEmpty(s.name)) list.Add(s.name);
        }
        return list;
    }
}

public class UIFont : MonoBehaviour
{
    [HideInInspector][SerializeField] Font mDynamicFont;
    [HideInInspector][SerializeField] int mDynamicFontSize = 16;
    [HideInInspector][SerializeField] FontStyle mDynamicFontStyle = FontStyle.Normal;
    [HideInInspector][SerializeField] int mDefaultSize = 16;

    public Font dynamicFont
    {
        get { return mDynamicFont; }
        set { mDynamicFont = value; }
    }

    public bool isDynamic { get { return mDynamicFont != null; } }

    public int defaultSize
    {
        // Without a dynamic font this returns the stored size, where NGUI's UIFont gives the
        // bitmap font's own size.
        get { return isDynamic ? mDynamicFontSize : mDefaultSize; }
        set { if (isDynamic) mDynamicFontSize = value; else mDefaultSize = value; }
    }

    public FontStyle dynamicFontStyle
    {
        get { return mDynamicFontStyle; }
        set { mDynamicFontStyle = value; }
    }
}
