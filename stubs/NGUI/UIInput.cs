// Stand-in for NGUI: UIInput, an editable text field shown through a label, and UIPopupList, a
// choice among string items; both keep their value and run onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    /// <summary>The input whose event list is running.</summary>
    public static UIInput current;

    /// <summary>The input that has the focus.</summary>
    public static UIInput selection;

    public UILabel label;
    public int characterLimit = 0;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onCancel = new List<EventDelegate>();
    public OnValidate onValidate;

    [HideInInspector][SerializeField] protected string mValue = "";
    protected string mDefaultText = null;

    UILabel Label()
    {
        if (label == null) label = GetComponentInChildren<UILabel>();
        return label;
    }

    /// <summary>Text the label shows while the input is empty.</summary>
    public string defaultText
    {
        get
        {
            if (mDefaultText == null)
            {
                UILabel lbl = Label();
                mDefaultText = (lbl != null && string.IsNullOrEmpty(mValue)) ? lbl.text : "";
            }
            return mDefaultText;
        }
        set
        {
            mDefaultText = value;
            UpdateLabel();
        }
    }

    public string value
    {
        get { return mValue; }
        set { Set(value, true); }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (!value)
            {
                if (isSelected) selection = null;
            }
            else selection = this;
        }
    }

    protected void Set(string value, bool notify)
    {
        if (value == null) value = "";
        if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
        if (mDefaultText == null) mDefaultText = defaultText;
        if (mValue == value)
        {
            UpdateLabel();
            return;
        }
        mValue = value;
        UpdateLabel();
        if (notify) ExecuteOnChange();
    }

    void UpdateLabel()
    {
        UILabel lbl = Label();
        if (lbl == null) return;
        lbl.text = string.IsNullOrEmpty(mValue) ? (mDefaultText ?? "") : mValue;
    }

    /// <summary>Adds typed text, one character at a time through onValidate and the limit.</summary>
    public void Insert(string text)
    {
        if (string.IsNullOrEmpty(text)) return;
        System.Text.StringBuilder sb = new System.Text.StringBuilder(mValue);
        for (int i = 0; i < text.Length; ++i)
        {
            if (characterLimit > 0 && sb.Length >= characterLimit) break;
            char c = text[i];
            if (onValidate != null) c = onValidate(sb.ToString(), sb.Length, c);
            if (c != 0) sb.Append(c);
        }
        value = sb.ToString();
    }

    protected void ExecuteOnChange()
    {
        // NGUI runs this list only when no input's list is already running (current is null) and
        // then sets current back to null; this stub always runs it, so lists can nest, and it puts
        // back whatever input was current before.
        UIInput prev = current;
        current = this;
        try
        {
            EventDelegate.Execute(onChange);
        }
        finally
        {
            current = prev;
        }
    }

    /// <summary>Runs the onSubmit list.</summary>
    public void Submit()
    {
        // Unlike NGUI, this stub does not check that the input is active, does not skip the call
        // when another input is current, and saves nothing to player prefs.
        UIInput prev = current;
        current = this;
        try
        {
            EventDelegate.Execute(onSubmit);
        }
        finally
        {
            current = prev;
        }
    }

    protected virtual void OnSelect(bool isSelected)
    {
        this.isSelected = isSelected;
    }

    protected virtual void OnKey(KeyCode key)
    {
        if (key == KeyCode.Return || key == KeyCode.KeypadEnter) Submit();
        else if (key == KeyCode.Escape)
        {
            UIInput prev = current;
            current = this;
            try
            {
                EventDelegate.Execute(onCancel);
            }
            finally
            {
                current = prev;
            }
            isSelected = false;
        }
    }

    protected virtual void OnDisable()
    {
        if (isSelected) selection = null;
    }
}

public class UIPopupList : MonoBehaviour
{
    /// <summary>The list whose onChange is running.</summary>
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [HideInInspector][SerializeField] string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            if (mSelectedItem == null) return;
            UIPopupList prev = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = prev;
            }
        }
    }
}
