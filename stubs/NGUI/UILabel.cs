// Stand-in for NGUI: UILabel, a text widget; keeps text, font, size, style, effect and gradient
// settings. Text is measured (see NGUIText), not drawn.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
    }

    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    public enum Crispness
    {
        Never,
        OnDesktop,
        Always,
    }

    [HideInInspector][SerializeField] Font mTrueTypeFont;
    [HideInInspector][SerializeField] UIFont mFont;
    [HideInInspector][SerializeField] string mText = "";
    [HideInInspector][SerializeField] int mFontSize = 16;
    [HideInInspector][SerializeField] FontStyle mFontStyle = FontStyle.Normal;
    [HideInInspector][SerializeField] bool mEncoding = true;
    [HideInInspector][SerializeField] int mMaxLineCount = 0;
    [HideInInspector][SerializeField] Effect mEffectStyle = Effect.None;
    [HideInInspector][SerializeField] Color mEffectColor = Color.black;
    [HideInInspector][SerializeField] Vector2 mEffectDistance = Vector2.one;
    [HideInInspector][SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [HideInInspector][SerializeField] Crispness mCrispness = Crispness.OnDesktop;
    [HideInInspector][SerializeField] bool mApplyGradient = false;
    [HideInInspector][SerializeField] Color mGradientTop = Color.white;
    [HideInInspector][SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
    [HideInInspector][SerializeField] int mSpacingX = 0;
    [HideInInspector][SerializeField] int mSpacingY = 0;

    Vector2 mPrintedSize = Vector2.zero;

    public string text
    {
        get { return mText; }
        set
        {
            if (mText == value) return;
            mText = value ?? "";
            MarkAsChanged();
        }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set
        {
            value = Mathf.Clamp(value, 0, 256);
            if (mFontSize != value)
            {
                mFontSize = value;
                MarkAsChanged();
            }
        }
    }

    public UIFont bitmapFont
    {
        get { return mFont; }
        set
        {
            if (mFont != value)
            {
                mFont = value;
                MarkAsChanged();
            }
        }
    }

    /// <summary>The bitmap font, under its older name.</summary>
    public UIFont font
    {
        get { return bitmapFont; }
        set { bitmapFont = value; }
    }

    public Font trueTypeFont
    {
        get
        {
            if (mTrueTypeFont != null) return mTrueTypeFont;
            return mFont != null ? mFont.dynamicFont : null;
        }
        set
        {
            if (mTrueTypeFont != value)
            {
                mTrueTypeFont = value;
                MarkAsChanged();
            }
        }
    }

    public FontStyle fontStyle
    {
        get { return mFontStyle; }
        set
        {
            if (mFontStyle != value)
            {
                mFontStyle = value;
                MarkAsChanged();
            }
        }
    }

    public bool supportEncoding
    {
        get { return mEncoding; }
        set
        {
            if (mEncoding != value)
            {
                mEncoding = value;
                MarkAsChanged();
            }
        }
    }

    public int maxLineCount
    {
        get { return mMaxLineCount; }
        set
        {
            if (mMaxLineCount != value)
            {
                mMaxLineCount = Mathf.Max(value, 0);
                MarkAsChanged();
            }
        }
    }

    public Effect effectStyle
    {
        get { return mEffectStyle; }
        set
        {
            if (mEffectStyle != value)
            {
                mEffectStyle = value;
                MarkAsChanged();
            }
        }
    }

    public Color effectColor
    {
        get { return mEffectColor; }
        set
        {
            if (mEffectColor != value)
            {
                mEffectColor = value;
                MarkAsChanged();
            }
        }
    }

    public Vector2 effectDistance
    {
        get { return mEffectDistance; }
        set
        {
            if (mEffectDistance != value)
            {
                mEffectDistance = value;
                MarkAsChanged();
            }
        }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set
        {
            if (mOverflow != value)
            {
                mOverflow = value;
                MarkAsChanged();
            }
        }
    }

    public Crispness keepCrispWhenShrunk
    {
        get { return mCrispness; }
        set
        {
            if (mCrispness != value)
            {
                mCrispness = value;
                MarkAsChanged();
            }
        }
    }

    public bool applyGradient
    {
        get { return mApplyGradient; }
        set
        {
            if (mApplyGradient != value)
            {
                mApplyGradient = value;
                MarkAsChanged();
            }
        }
    }

    public Color gradientTop
    {
        get { return mGradientTop; }
        set
        {
            if (mGradientTop != value)
            {
                mGradientTop = value;
                MarkAsChanged();
            }
        }
    }

    public Color gradientBottom
    {
        get { return mGradientBottom; }
        set
        {
            if (mGradientBottom != value)
            {
                mGradientBottom = value;
                MarkAsChanged();
            }
        }
    }

    public int spacingX
    {
        get { return mSpacingX; }
        set
        {
            if (mSpacingX != value)
            {
                mSpacingX = value;
                MarkAsChanged();
            }
        }
    }

    public int spacingY
    {
        get { return mSpacingY; }
        set
        {
            if (mSpacingY != value)
            {
                mSpacingY = value;
                MarkAsChanged();
            }
        }
    }

    public override Material material
    {
        get
        {
            // NGUI returns the bitmap font's own material before it looks at the TrueType font.
            // This stub reads only the TrueType font, or the bitmap font's dynamic font, so a
            // purely bitmap font gives null here.
            Font ttf = trueTypeFont;
            return ttf != null ? ttf.material : null;
        }
    }

    /// <summary>Size of the text as measured with this label's settings.</summary>
    public Vector2 printedSize
    {
        get
        {
            ProcessText();
            return mPrintedSize;
        }
    }

    /// <summary>Loads this label's settings into NGUIText for measuring.</summary>
    public void UpdateNGUIText()
    {
        // NGUI also loads the font, style, alignment and other settings into NGUIText before
        // measuring. Here only size, spacing, encoding, line limit and width reach it, so a change
        // of font or style does not change the measured size.
        NGUIText.fontSize = mFontSize;
        NGUIText.spacingX = mSpacingX;
        NGUIText.spacingY = mSpacingY;
        NGUIText.encoding = mEncoding;
        NGUIText.maxLines = mMaxLineCount;
        NGUIText.rectWidth = (mOverflow == Overflow.ResizeFreely) ? 1000000 : mWidth;
    }

    /// <summary>Measures the text; labels that resize themselves take the measured size.</summary>
    void ProcessText()
    {
        UpdateNGUIText();
        mPrintedSize = NGUIText.CalculatePrintedSize(mText);
        // In NGUI, ShrinkContent lowers the font size until the text fits, and ClampContent cuts
        // the text that does not fit. This stub only measures the text under those two settings.
        // It changes the widget's size only for ResizeFreely and ResizeHeight.
        if (mOverflow == Overflow.ResizeFreely)
        {
            mWidth = Mathf.Max(minWidth, Mathf.RoundToInt(mPrintedSize.x));
            mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(mPrintedSize.y));
        }
        else if (mOverflow == Overflow.ResizeHeight)
        {
            mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(mPrintedSize.y));
        }
    }

    public override void MarkAsChanged()
    {
        ProcessText();
        base.MarkAsChanged();
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        ProcessText();
    }

    /// <summary>Drops glyphs cached from dynamic fonts; nothing is cached here.</summary>
    public static void ResetDynamicFonts() { }
}
