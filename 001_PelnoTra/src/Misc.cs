/*
 * Holds a garbage-collection coroutine that runs in stages, and an FPS label that is drawn while
 * InitHelper.showFPS is on.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Common;

public static class Misc
{
    private static float m_lastDoGCTime = 0f;
    private static float m_lastSystemGCTime = 0f;

    /// <summary>
    /// Collects each generation from 0 to MaxGeneration, waiting 1.5 seconds between passes.
    /// m_lastSystemGCTime is held at float.MaxValue while this runs and set back to 0 afterwards.
    /// </summary>
    private static IEnumerator DoGC()
    {
        m_lastSystemGCTime = float.MaxValue;
        int g = System.GC.MaxGeneration;
        for (int i = 0; i <= g; ++i)
        {
            System.GC.Collect(i, System.GCCollectionMode.Optimized);
            yield return new WaitForSeconds(1.5f);
        }        

        m_lastSystemGCTime = 0;
    }

    public static void UpdateGC()
    {
    }

    public static void DrawDebugInfo()
    {
        if (InitHelper.showFPS)            
        {
            // 200 pixel @ ipad
            int height = Screen.height / 5;


            // 18 pixel @ ipad， 
            // 30 pixel @ iphone6
            GUIStyle bb = new GUIStyle();
            // Sizes scale with screen height: at 1080 pixels, height is 216, which gives a font
            // size of 41 in a 266 by 37 rectangle.
            bb.fontSize = 5 + height / 6;
            bb.fontStyle = FontStyle.Bold;
            Rect r = new Rect(0, 0, 50 + height, 10 + height/8);
            GUI.Label(r, "FPS:" + Common.FPSCounter.fps.ToString("f2"), bb);
        }
    }
}
