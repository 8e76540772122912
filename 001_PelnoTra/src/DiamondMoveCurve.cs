/*
 * Flies one copy of a diamond icon from a detail row to a target object in two legs. Begin, called
 * once m_endObj is set, picks a random midpoint near the start, builds both ComplexCurve legs,
 * clones the panel's CopyDiamond under DiamodPanel and starts UpdateCurves on a shared coroutine
 * host. Each frame UpdatePos advances the active leg and takes the next one when it ends. When
 * both legs finish or about one second passes, the copy and this component are destroyed; if the
 * AchievementPanel is gone, the coroutine stops without that cleanup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using EasyMath;
using UnityEngine;

public class DiamondMoveCurve : MonoBehaviour
{
    List<ComplexCurve> allCurves = new List<ComplexCurve>();
    private const float SecontCurveTime = 1.3f;
    private const float Radius = 0.8f;//半径
    private const float Radius_up = 0.5f;//半径
    private const float TotalCurveTime = 1f;
    private const float FirstCurveTime = 0.5f;
    private const float SecondCurveTime = 0.5f;
    Vector3 m_startPos;
    public GameObject m_endObj;
    Vector3 m_endPos;
    GameObject newDia;
    GameObject m_dia;
    ComplexCurve m_tickingCurves;
    int curCurveIndex;
    public void Begin()
    {
        var achPanel = Singleton<UIManager>.Instance.FindUISceneByType<AchievementPanel>();
        // A random direction scaled to 0.6..1; after Radius * 0.5 the midpoint lands 0.24 to 0.4
        // world units from the start.
        Vector2 tempPos = UnityEngine.Random.insideUnitCircle.normalized * UnityEngine.Random.Range(0.6f, 1f);

        m_dia = transform.FindChild("DiamdFrame/DiamdSp").gameObject;
        m_startPos = m_dia.transform.position;
        m_endPos = m_endObj.transform.position;

        Vector2 randomkPos = m_startPos + new Vector3(tempPos.x * Radius * 0.5f, tempPos.y * Radius * 0.5f);

        // Each leg lasts 0.5 s, so both fit within TotalCurveTime.
        allCurves.Add(new ComplexCurve(0.5f, m_startPos, randomkPos, ComplexCurve.iTweenType.Linear, ComplexCurve.iTweenType.EaseInCubic));
        allCurves.Add(new ComplexCurve(0.5f, randomkPos, m_endPos, ComplexCurve.iTweenType.Linear, ComplexCurve.iTweenType.EaseInCubic));

        GameObject go = achPanel.transform.FindChild("Offset/CopyDiamond").gameObject;
        newDia = NGUITools.AddChild(achPanel.transform.FindChild("Offset/DiamodPanel").gameObject, go);
        newDia.transform.position = m_startPos;
        newDia.transform.localScale = new Vector3(1, 1, 1);
        curCurveIndex = 0;
        // Runs on Common.Root's coroutine host rather than on this component.
        Common.Root.coro.StartCoroutine(UpdateCurves());
    }

    /// <summary>
    /// run down the current path and give back true when it has ended and the next one is taken
    /// </summary>
    bool UpdatePos(float deltaTime)
    {
        // On the first call m_tickingCurves is null, so the call only selects leg 0 and returns
        // true; a leg that yields no position counts as finished and the index moves on.
        bool needRealloc = true;
        if (null != m_tickingCurves)
        {
            var pos = m_tickingCurves.UpdateCurvePosByDeltaTime(deltaTime);
            if (pos.HasValue)
            {
                newDia.transform.position = pos.Value;
                needRealloc = false;
            }
            else
            {
                curCurveIndex++;
                needRealloc = true;
            }
        }
        if (needRealloc)
        {
            if (curCurveIndex < allCurves.Count)
            {
                m_tickingCurves = allCurves[curCurveIndex];
            }
            else
            {
                m_tickingCurves = null;
            }
        }
        return needRealloc;
    }

    /// <summary>
    /// Down all Curve paths here
    /// </summary>
    IEnumerator UpdateCurves()
    {
        float beiginTime = 0;
        // Waits for a frame end before moving, so the copy starts at m_startPos.
        yield return new WaitForEndOfFrame();
        // Time-capped: after TotalCurveTime of summed frame time the copy is removed even if the
        // second leg has not finished.
        while (beiginTime < TotalCurveTime)
        {
            beiginTime += Time.deltaTime;
            AchievementPanel achiPanel = Singleton<UIManager>.Instance.FindUISceneByType<AchievementPanel>();
            if (null == achiPanel)
            {
                yield break;
            }
            if (UpdatePos(Time.deltaTime))
            {
                // Breaks only once the index has passed the last leg, not when leg 0 has just been
                // selected.
                if (curCurveIndex == allCurves.Count)
                {
                    break;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        allCurves.Clear();
        m_tickingCurves = null;
        GameObject.Destroy(newDia);
        // Destroying this removes only the component, leaving the row object in place.
        GameObject.Destroy(this);
    }
}
