using UnityEngine;

/// <summary>
/// Fills the attached popup list with the known languages and switches the language on selection.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : NGUIMonoBehaviour
{
    UIPopupList mList;

    void Start ()
	{
        mList = this.GetComponent<UIPopupList>();

		// Without a known language list, the items already set on the popup are kept.
		if (Localization.knownLanguages != null)
		{
            mList.items.Clear();

			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
                mList.items.Add(Localization.knownLanguages[i]);

            // Set after filling, so the current language shows as selected.
            mList.value = Localization.language;
		}

        EventDelegate.Add(mList.onChange, OnChange);
	}

    /// <summary>
    /// current is the popup raising the change.
    /// </summary>
    void OnChange() { Localization.language = UIPopupList.current.value; }
}
