/*
 * Plays UI sounds raised through the slot_PlaySound signal: each instance subscribes in Awake and
 * unsubscribes in OnDestroy, and one static flag mutes all instances.
 */
using UnityEngine;
using System;

public class NGUIEventListener : MonoBehaviour
{
    void PlaySound(String sound)
    {
        if (ms_muteEnable) return;
        //当s_audioPlayer为空时将会自动创建
        SFXPlayer s_audioPlayer = NGUITools.AddMissingComponent<SFXPlayer>(this.gameObject);
        if (s_audioPlayer != null && !string.IsNullOrEmpty(sound))
        {
            s_audioPlayer.Play(sound, false);
        }
    }
    /// <summary>
    /// 禁用音效
    /// </summary>
    /// <param name="muteEnable"></param>
    public static void Mute(bool muteEnable)
    {
        ms_muteEnable = muteEnable;
    }
    static bool ms_muteEnable = false;
    // Use this for initialization
    void Awake()
    {
        Game.Sig.UI.slot_PlaySound += PlaySound;
    }

    void OnDestroy()
    {
        Game.Sig.UI.slot_PlaySound -= PlaySound;
    }
}
