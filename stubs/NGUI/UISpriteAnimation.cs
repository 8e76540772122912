// Stand-in for NGUI: UISpriteAnimation, which steps the sprite of a UISprite through a list of
// sprite names at a frame rate; and UITypeWriter, which reveals the text of a UILabel a few
// characters at a time and removes itself when the whole text shows.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool isLoop = true;

    /// <summary>Number of passes to play when looping; 0 plays on without end.</summary>
    public int loop = 0;
    public bool snap = true;

    protected UISprite mSprite;
    protected float mDelta = 0f;
    protected int mIndex = 0;
    protected int mPasses = 0;
    protected bool mActive = true;
    protected List<string> mSpriteNames = new List<string>();

    public bool isPlaying { get { return mActive; } }

    public int frames { get { return mSpriteNames.Count; } }

    /// <summary>Plays exactly these sprites, in this order.</summary>
    public void SetSprites(List<string> sprites)
    {
        mSpriteNames.Clear();
        if (sprites != null) mSpriteNames.AddRange(sprites);
        mIndex = 0;
        mPasses = 0;
        mDelta = 0f;
        mActive = true;
    }

    /// <summary>Takes the atlas sprites whose names start with namePrefix, in name order.</summary>
    public void RebuildSpriteList()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mSpriteNames.Clear();
        if (mSprite != null && mSprite.atlas != null)
        {
            List<UISpriteData> sprites = mSprite.atlas.spriteList;
            for (int i = 0, imax = sprites.Count; i < imax; ++i)
            {
                UISpriteData sprite = sprites[i];
                if (string.IsNullOrEmpty(namePrefix) || sprite.name.StartsWith(namePrefix)) mSpriteNames.Add(sprite.name);
            }
            mSpriteNames.Sort(string.CompareOrdinal);
        }
    }

    protected virtual void Start()
    {
        if (mSpriteNames.Count == 0) RebuildSpriteList();
    }

    protected virtual void Update()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        if (!mActive || mSpriteNames.Count < 2 || framesPerSecond <= 0 || mSprite == null) return;
        mDelta += Mathf.Min(1f, Time.unscaledDeltaTime);
        float rate = 1f / framesPerSecond;
        while (rate < mDelta)
        {
            mDelta = (rate > 0f) ? mDelta - rate : 0f;
            if (++mIndex >= mSpriteNames.Count)
            {
                mIndex = 0;
                ++mPasses;
                mActive = isLoop && (loop <= 0 || mPasses < loop);
            }
            if (mActive)
            {
                mSprite.spriteName = mSpriteNames[mIndex];
                if (snap) mSprite.MakePixelPerfect();
            }
        }
    }

    public void Play() { mActive = true; }

    public void Pause() { mActive = false; }

    public void ResetToBeginning()
    {
        mActive = true;
        mIndex = 0;
        mPasses = 0;
        if (mSprite != null && mSpriteNames.Count > 0)
        {
            mSprite.spriteName = mSpriteNames[mIndex];
            if (snap) mSprite.MakePixelPerfect();
        }
    }
}

public class UITypeWriter : MonoBehaviour
{
    public int charsPerSecond = 20;

    UILabel mLabel;
    string mFullText;
    int mOffset = 0;
    float mNextChar = 0f;

    /// <summary>Shows one more character when its time has come; the first call starts typing.</summary>
    public void Update()
    {
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
            if (mLabel == null)
            {
                Destroy(this);
                return;
            }
            mFullText = mLabel.text ?? "";
            mOffset = 0;
            mNextChar = Time.time;
            mLabel.text = "";
        }

        while (mOffset < mFullText.Length && mNextChar <= Time.time)
        {
            // Colour and style tags are taken whole, so a tag never shows half typed.
            if (mFullText[mOffset] == '[')
            {
                int close = mFullText.IndexOf(']', mOffset);
                if (close > mOffset && NGUIText.StripSymbols(mFullText.Substring(mOffset, close - mOffset + 1)).Length == 0)
                {
                    mOffset = close + 1;
                    continue;
                }
            }
            ++mOffset;
            mNextChar += 1f / Mathf.Max(1, charsPerSecond);
        }
        mLabel.text = mFullText.Substring(0, mOffset);

        if (mOffset >= mFullText.Length) Destroy(this);
    }
}
