/*
 * Attaches a click sound, and for help buttons a help-panel opener, to a button according to its
 * type.
 */
using System;
using UnityEngine;

public class UIButtonDefine:MonoBehaviour
{
    public enum TBtnType
    {
        Close = 0,
        Skill,
        Normal,
        Help,
        Open,
        Change,
        OpenBag,
        Add,
        Dimax,
        Buy,
        Sold,
        Diput,
        ItemSelect,
        ItemClick1,
        ItemClick2,
        ItemClick3,
        ItemClick4,
        Message,
        No,
        Yes
    }

    public TBtnType type = TBtnType.Normal;

    void Start()
    {
        if (type == TBtnType.Help)
        {
        }

        // Open plays the open-bag sound once at start and gets no click handler; Normal gets
        // nothing.
        if (type == TBtnType.Open)
            EventSound.play(EventSound.TEvent.OpenBag, false);
        else if (type != TBtnType.Normal)
        {
            UIEventListener.Get(gameObject).onClick += (GameObject _go) =>
            {
                // Sound config IDs are the enum value plus one, so Close (0) uses 1 and Yes (19)
                // uses 20.
                Database.UiSoundCfg cfg = Database.UiSoundCfg.Get((int)type + 1);
                if (cfg != null && !string.IsNullOrEmpty(cfg.sound))
                {
                    EventSound.play(cfg.sound);
                }

                if (type == TBtnType.Help)
                {
                    UIScene scene = transform.GetComponentInParent<UIScene>();
                    if (scene)
                    {
                        string name = scene.name;
                        // The help key is the scene name between the first underscore and
                        // "(Clone)", e.g. "UI_Bag(Clone)" gives "Bag".
                        name = name.Substring(name.IndexOf("_") + 1);
                        name = name.Substring(0,name.IndexOf("(Clone)"));
                        HelpManager.OpenHelpPanel(false, name);
                    }
                }
            };
        }

    }

}
