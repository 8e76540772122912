// Stand-in for NGUI: UIBasicSprite and UISprite, widgets showing one sprite of an atlas by name;
// they keep atlas, sprite name, type and fill amount.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    /// <summary>
    /// Only Simple and Sliced are defined here; NGUI's Type also has Tiled, Filled and Advanced.
    /// </summary>
    public enum Type
    {
        Simple,
        Sliced,
    }

    [HideInInspector][SerializeField] protected Type mType = Type.Simple;
    [HideInInspector][SerializeField] protected float mFillAmount = 1.0f;
    [HideInInspector][SerializeField] protected bool mInvert = false;

    public virtual Type type
    {
        get { return mType; }
        set
        {
            if (mType != value)
            {
                mType = value;
                MarkAsChanged();
            }
        }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mFillAmount != val)
            {
                mFillAmount = val;
                MarkAsChanged();
            }
        }
    }

    public bool invert
    {
        get { return mInvert; }
        set
        {
            if (mInvert != value)
            {
                mInvert = value;
                MarkAsChanged();
            }
        }
    }
}

public class UISprite : UIBasicSprite
{
    [HideInInspector][SerializeField] UIAtlas mAtlas;
    [HideInInspector][SerializeField] string mSpriteName;

    public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } }

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            if (mAtlas != value)
            {
                mAtlas = value;
                MarkAsChanged();
            }
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (mSpriteName != value)
            {
                mSpriteName = value;
                MarkAsChanged();
            }
        }
    }

    public bool isValid { get { return GetAtlasSprite() != null; } }

    /// <summary>Data of the current sprite in the atlas, or null.</summary>
    public UISpriteData GetAtlasSprite()
    {
        if (mAtlas == null || string.IsNullOrEmpty(mSpriteName)) return null;
        return mAtlas.GetSprite(mSpriteName);
    }

    /// <summary>Sizes a simple sprite to its pixels in the atlas.</summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        // Only Simple sprites are resized here; NGUI also resizes Filled and borderless sprites
        // and skips only Tiled ones.
        if (mType != Type.Simple) return;
        UISpriteData sp = GetAtlasSprite();
        if (sp == null) return;
        // The padded size is used as is; NGUI scales it by the sprite's pixelSize.
        int w = sp.width + sp.paddingLeft + sp.paddingRight;
        int h = sp.height + sp.paddingTop + sp.paddingBottom;
        if ((w & 1) == 1) ++w;
        if ((h & 1) == 1) ++h;
        width = w;
        height = h;
    }
}
