/*
 * Draws a row of atlas sprites as one NGUI widget, such as a number or a short code string.
 * SetNumText and SetStrContent store a string, and UpdateNumText turns each known character into a
 * sprite name through charSpellDictionary. SetSpriteContent edits the sprite name list directly.
 * drawingDimensions trims sprite padding, applies the draw region, forces the widget size to the
 * per-character font size times the sprite count, then recenters. SimpleFill then lays out one
 * quad per sprite in equal-width columns across that rectangle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 用来组合多张图片的UI类
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/NGUI ArrayTexture")]
public class UIArrayTexture : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
    }    

    public enum FillDirection
    {
        Horizontal,
        Vertical,
        Radial90,
        Radial180,
        Radial360,
    }

    /// <summary>
    /// SetCurProgresser and SetSpecial share the values of Add and Delete, so either name picks the
    /// same branch.
    /// </summary>
    public enum SpriteSetMethod {Add,Delete,SetCurProgresser = Add,SetSpecial = Delete}

    //该文字类型的头格式固定，定义字典加习俗力度速度
    private static Dictionary<char, string> charSpellDictionary = new Dictionary<char, string>() { 
        {'1' ,"1"},{'2', "2"},{'3',"3"},{'4' ,"4"},{'5' ,"5"},{'6' ,"6"},{'7',"7"},{'8', "8" },
        {'9' ,"9"} ,{'0', "0" },{'+',"+"}, {'-' ,"-"} ,{'a' ,"hui"} ,{'b' ,"fu"},{'c',"ming"}, 
        {'d' ,"zhong" } ,{'e', "zhi" },{'f',"liao"},{'g' ,"shan"} ,{'h' ,"bi"} ,{'i' ,"bao"},
        {'j',"ji"}, {'k' ,"ge"} ,{'l' ,"dang" } ,{'m', "zhao" } ,{'n',"jia"},{'o' ,"qi"} ,{'p' ,"chong"},
    };

    [SerializeField][HideInInspector] UIAtlas mAtlas;
    [SerializeField][HideInInspector] string mShowStr;
    [HideInInspector][SerializeField] string mColorStr;	
    [HideInInspector][SerializeField] Type mType = Type.Simple;
    /// <summary>
    /// Per-sprite size used in drawingDimensions: the widget width becomes mFontWidth times the
    /// sprite count, and the height becomes mFontHeight.
    /// </summary>
    [SerializeField][HideInInspector] private float mFontWidth = 40f;
    [HideInInspector][SerializeField] private float mFontHeight = 40f;

    //这个就是数字纹理中用到的数据，查找大小用
    protected BetterList<string> mSprites = new BetterList<string>(16);
    protected Rect mInnerUV = new Rect();
    protected Rect mOuterUV = new Rect();

    /// <summary>
    /// Material used by the atlas.
    /// </summary>
    public override Material material { get { return (mAtlas != null) ? mAtlas.spriteMaterial : null; } }

    /// <summary>
    /// Atlas used by this widget.
    /// </summary>
    public UIAtlas atlas
    {
        get
        {
            return mAtlas;
        }
        set
        {
            mAtlas = value;
        }
    }

    /// <summary>
    /// Sprite count times font width; for example, 3 sprites at 40 give 120. textureHeight also
    /// multiplies the count, here by the font height.
    /// </summary>
    public float textureWidgh
    {
        get
        {
            return mSprites.size * mFontWidth;
        }
    }
    public float textureHeight
    {
        get
        {
            return mSprites.size * mFontHeight;
        }
    }
    //是否为空
    public bool isEmpty
    {
        get { return mSprites == null || mSprites.size == 0; } 
    }
    /// <summary>
    /// Widget's visible type. By default it's "Simple", but it can be set to Sliced or Tiled instead.
    /// </summary>

    public virtual Type type
    {
        get
        {
            return mType;
        }
        set
        {
            if (mType != value)
            {
                mType = value;
                MarkAsChanged();
            }
        }
    }

    private void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnFinish()
    {
        base.OnFinish();
    }

    /// <summary>
    /// 如果设置调用此函数不设置尺寸
    /// </summary>
    public void SetFontSize(float width,float height)
    {
        // Equal sizes skip MarkAsChanged and avoid a rebuild.
        if (mFontWidth == width && mFontHeight == height)
        { }
        else
        {
            mFontWidth = width;
            mFontHeight = height;
            MarkAsChanged();
        }
    }

    /// <summary>
    /// 设置数字
    /// </summary>    
    public void SetNumText(int  sn)
    {
        string tmpstr = sn.ToString();
        // Only a changed string rebuilds the sprites; the rebuild also clears mColorStr.
        if (string.Compare(mShowStr, tmpstr) != 0 )
        {
            mShowStr = tmpstr;
            mColorStr = string.Empty;
            UpdateNumText();
            MarkAsChanged();
        }
    }

    /// <summary>
    /// set str content
    /// </summary>
    /// <param name="str"></param>
    /// <param name="setColor"></param>
    public void SetStrContent(string str, Color setColor)
    {
        // Unlike SetNumText, this always rebuilds, even for an unchanged string, and applies the
        // colour to the whole widget.
        mShowStr = str;
        this.color = setColor;
        UpdateNumText();
        MarkAsChanged();
    }

    /// <summary>
    /// set sprite content
    /// </summary>
    /// <param name="spriteNames"></param>
    /// <param name="setMethod"></param>
    /// <param name="canRepeat"></param>
    public void SetSpriteContent(List<string> spriteNames , SpriteSetMethod setMethod, bool canRepeat = false)
    {
        if (spriteNames != null)
        {
            for (int i = 0; i < spriteNames.Count; ++i)
            {
                string tmpstr = spriteNames[i];
                if (!string.IsNullOrEmpty(tmpstr))
                {
                    // Entries are trimmed; null or empty entries are skipped before reaching the
                    // single-name overload.
                    SetSpriteContent(tmpstr.Trim() , setMethod, canRepeat);
                }
            }
        }
    }
    
    /// <summary>
    /// set sprite content
    /// </summary>
    /// <param name="curName"></param>
    /// <param name="setMethod"></param>
    /// <param name="canRepeat"></param>
    public void SetSpriteContent(string curName , SpriteSetMethod setMethod , bool canRepeat = false)
    {
        if (!string.IsNullOrEmpty(curName))
        {
            if (setMethod == SpriteSetMethod.Add)
            {
                // With canRepeat the same name can appear many times; otherwise adding a name
                // already present does nothing.
                if (canRepeat)
                {
                    mSprites.Add(curName);
                }
                else
                {
                    if (!mSprites.Contains(curName))
                    {
                        mSprites.Add(curName);
                    }
                }
            }

            if (setMethod == SpriteSetMethod.Delete)
            {
                if (canRepeat)
                {
                    // Removes a single matching entry.
                    mSprites.Remove(curName);
                }
                else
                {
                    // Removes every match by copying the last element into its slot and dropping
                    // the last, so order is not kept. Scanning from the end means the element
                    // moved in was already checked. Example: deleting A from [A,B,A], j=2 drops
                    // the tail to give [A,B], then j=0 copies B in and drops the tail to give [B].
                    int last = 0;
                    for (int j = mSprites.size - 1; j >= 0; --j)
                    {
                        if (mSprites[j] == curName)
                        {
                            last = mSprites.size - 1;
                            if (j != last)
                            {
                                mSprites[j] = mSprites[last];
                            }
                            mSprites.RemoveAt(last);
                        }
                    }
                }
            }
            // Marks the widget changed whenever the name is non-empty, even if Add or Delete left
            // the list as it was.
            MarkAsChanged();
        }
    }
    /// <summary>
    /// 通过 字符串 和 图片表 来决定文字显示， 这些都是预置的数据
    /// </summary>
    public void UpdateNumText()
    {        
        // Without a string, an atlas, or any atlas sprite, the previous sprite list is kept.
        if (!string.IsNullOrEmpty(mShowStr) && mAtlas != null && (mAtlas.spriteList.Count > 0))
        {
            mSprites.Clear();
            //查找块资源将图片加入队列
            string tmpsprite = string.Empty;
            for (int i = 0, max = mShowStr.Length; i < max; ++i)
            {
                char key = mShowStr[i];
                if (charSpellDictionary.TryGetValue(key,out tmpsprite))
                {
                    // 'p' and 'j' are in the dictionary but are never drawn.
                    if (key == 'p' || key == 'j')
                        continue;
                    mSprites.Add(tmpsprite);
                }                
            }
        }
    }

    /// <summary>
    /// 注意这里的pivot是有别于原版pivot的，原版的pivot用在NGUI布局的锚点上，这里是调整数字纹理的邻接方式
    /// </summary>
    /// <param name="pivot"></param>
    public void SetPrivot(UIWidget.Pivot pivot)
    {
        // The pivot sets pivotOffset, which places the starting rectangle in drawingDimensions
        // before it is recentered.
        this.pivot = pivot;
    }

    /// <summary>
    /// 绘制范围
    /// </summary>

    public override Vector4 drawingDimensions
    {
        get
        {
            // 布局中锚点的设置 ， 即起始的左下角
            Vector2 offset = pivotOffset;
            // Starts from the widget rect placed by the pivot; a center pivot (offset 0.5) with
            // width 100 gives left -50 and right 50.
            float left = -offset.x * mWidth;
            float bottom = -offset.y * mHeight;
            float right = left + mWidth;
            float top = bottom + mHeight;
            
            for (int i = 0,max = mSprites.size; i < max; ++ i)
            {
                UISpriteData sprite = mAtlas.GetSprite(mSprites[i]);
                if (sprite != null)
                {
                    int padding_left = sprite.paddingLeft;
                    int padding_low = sprite.paddingBottom;
                    int padding_right = sprite.paddingRight;
                    int padding_top = sprite.paddingTop;
                    // Padded size of the sprite; an odd total adds one pixel to the right or top
                    // padding.
                    int width = sprite.width + padding_left + padding_right;
                    int height = sprite.height + padding_low + padding_top;

                    if ((width & 1) != 0) ++padding_right;                    
                    if ((height & 1) != 0) ++padding_top;

                    // Widget units per sprite pixel, using the integer column width mWidth /
                    // count; for example, mWidth 120 with 3 sprites of 40 pixels gives 1.
                    float x = 1f / width * (mWidth / mSprites.size);
                    float y = 1f / height * mHeight;

                   // Only the first sprite trims bottom and top, while every sprite trims left and
                   // right. Simple and Filled scale the padding by x and y; Sliced and Tiled
                   // subtract raw pixels.
                   if (i == 0)
                   {
                        if (mType != Type.Sliced && mType != Type.Tiled)
                        {
                            left += padding_left*x;
                            right -= padding_right*x;
                            bottom += padding_low*y;
                            top -= padding_top*y;
                        }
                        else
                        {
                            left += padding_left;
                            right -= padding_right;
                            bottom += padding_low;
                            top -= padding_top;
                        }
                    }
                    else
                    {
                        if (mType != Type.Sliced && mType != Type.Tiled)
                        {
                            left += padding_left * x;
                            right -= padding_right * x;                                                        
                        }
                        else
                        {
                            left += padding_left;
                            right -= padding_right;                            
                        }
                    }
                }  
            }
            // mDrawRegion fractions crop the rect; the defaults 0, 0, 1, 1 leave it as it is.
            Vector4 v = new Vector4(
                mDrawRegion.x != 0f ? Mathf.Lerp(left, right, mDrawRegion.x) : left,
                mDrawRegion.y != 0f ? Mathf.Lerp(bottom, top, mDrawRegion.y) : bottom,
                mDrawRegion.z != 1f ? Mathf.Lerp(left, right, mDrawRegion.z) : right,
                mDrawRegion.w != 1f ? Mathf.Lerp(bottom, top, mDrawRegion.w) : top);

            // The getter overwrites mWidth and mHeight with font size times count, so the next
            // read starts from that size.
            float fw = mFontWidth * mSprites.size;
            float fh = mFontHeight;
            this.mWidth = (int)fw;
            this.mHeight = (int)fh;

            // Recenters the rect to exactly fw wide with a rounded left edge; v.x -50 and v.z 50
            // with fw 120 give -60 and 60. Height is handled the same way with fh.
            if (v.z - v.x != fw)
            {
                float center = (v.x + v.z) * 0.5f;
                v.x = Mathf.Round(center - fw * 0.5f);
                v.z = v.x + fw;
            }
            if (v.w - v.y != fh)
            {
                float center = (v.y + v.w) * 0.5f;
                v.y = Mathf.Round(center - fh * 0.5f);
                v.w = v.y + fh;
            }   
            return v;
        }
    }    

    /// <summary>
    /// Whether there is something to draw. Useful if you want to disable an empty widget but not disable its components.
    /// </summary>

    public bool isValid { get { return mAtlas != null; } }
    /// <summary>
    /// 每次更新区域后需要重新排版
    /// </summary>
    public override void MakePixelPerfect()
    {
        // With no atlas there is nothing to size against, so pixel-perfect is skipped.
        if (!isValid) return;
        base.MakePixelPerfect();
    }

    /// <summary>
    /// 数字纹理的网格绘制在这里进行
    /// </summary>    
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        if (mAtlas == null) return;

        switch (type)
        {
            case Type.Simple:
                SimpleFill(verts,uvs,cols);
                break;
            case Type.Sliced:
                SlicedFill(verts, uvs, cols);
                break;
            case Type.Filled:
                FilledFill(verts, uvs, cols);
                break;
            case Type.Tiled:
                TiledFill(verts, uvs, cols);
                break;
        }
    }
    /// <summary>
    /// 局部填充
    /// </summary>
    /// <param name="verts"></param>
    /// <param name="uvs"></param>
    /// <param name="cols"></param>
    protected void SimpleFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        for (int index = 0, max = mSprites.size; index < max; ++index)
        {
            // A missing texture, sprite list or sprite data stops the loop, keeping the quads
            // already added for earlier sprites.
            if (mainTexture == null) return;
            //这里将纹理设置为主纹理  magic?
            Texture tex = mainTexture;
            if (mSprites.size == 0) return;

            UISpriteData sprite = mAtlas.GetSprite(mSprites[index]);
            if (sprite == null) return;

            //计算纹理UV的大小是传入图片显示内容
            mOuterUV.Set(sprite.x, sprite.y, sprite.width, sprite.height);
            mInnerUV.Set(sprite.x + sprite.borderLeft, sprite.y + sprite.borderTop,
                        sprite.width - sprite.borderLeft - sprite.borderRight,
                        sprite.height - sprite.borderBottom - sprite.borderTop);


            // Converts the pixel rects into 0–1 texture coordinates using the atlas texture size.
            mOuterUV = NGUIMath.ConvertToTexCoords(mOuterUV, tex.width, tex.height);
            mInnerUV = NGUIMath.ConvertToTexCoords(mInnerUV, tex.width, tex.height);

            Vector2 uv0 = new Vector2(mOuterUV.xMin, mOuterUV.yMin);
            Vector2 uv1 = new Vector2(mOuterUV.xMax, mOuterUV.yMax);


            // The rect is recomputed for every sprite through the drawingDimensions getter.
            Vector4 v = drawingDimensions;
            //八股文的写法
            var w = (v.z- v.x)/mSprites.size;
            // Vertices go bottom-left, top-left, top-right, bottom-right, and the UVs below follow
            // the same corners.
            verts.Add(new Vector3(v.x + w * index, v.y));
            verts.Add(new Vector3(v.x + w * index, v.w));
            verts.Add(new Vector3(v.x + w * (index + 1), v.w));
            verts.Add(new Vector3(v.x + w * (index + 1), v.y));

            uvs.Add(uv0);
            uvs.Add(new Vector2(uv0.x, uv1.y));
            uvs.Add(uv1);
            uvs.Add(new Vector2(uv1.x, uv0.y));

            // The widget colour on all four corners tints every sprite the same.
            cols.Add(color);
            cols.Add(color);
            cols.Add(color);
            cols.Add(color);
        }
    }

    protected void SlicedFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
    }
    protected void TiledFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
    }
    protected void FilledFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
    }
}
