using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EngineLoopTests
    {
        // The frame loop through two behaviours of the first commit:
        // EvadeBossSkillGuide (Guide/EvadeBossSkillGuide.cs): Awake on activation, then OnEnable, whose
        // coroutine on Common.Root.coro plays each stage only after its WaitForSeconds(0.3).
        // ForceChange (ForceChange.cs, added as ForceChangePanel adds it): Awake at AddComponent, Update from
        // the first frame starts its own coroutine, which shows the change only after WaitForSeconds(1) and
        // then counts it up frame by frame.
        [Fact]
        public void AwakeOnEnableUpdateAndCoroutineWaitsRunInFrameOrder()
        {
            EngineLoop.Reset();

            var guideObj = new GameObject("BossSkillGuide");
            guideObj.SetActive(false);
            guideObj.AddComponent<UISprite>();
            var alpha = guideObj.AddComponent<TweenAlpha>();
            var position = guideObj.AddComponent<TweenPosition>();
            guideObj.AddComponent<TweenScale>();
            guideObj.AddComponent<Guide.EvadeBossSkillGuide>();
            // The start program's teardown (StartTests) destroys singletons for good; they (the guide
            // manager among them) are brought back to "never created".
            UiSceneTests.ReviveDestroyedSingletons();
            Singleton<Guide.GuideManager>.Instance.IsInBossSkillGuide = false;
            Assert.Equal(1f, alpha.duration);

            // Inactive: no Awake yet. Activation runs Awake (tweens stopped, durations set), then OnEnable.
            guideObj.SetActive(true);
            Assert.Equal(0.3f, alpha.duration);
            Assert.False(alpha.enabled);
            Assert.False(position.enabled);
            Assert.True(Singleton<Guide.GuideManager>.Instance.IsInBossSkillGuide);

            EngineLoop.Step(0.25f);
            Assert.False(alpha.enabled);
            EngineLoop.Step(0.25f);
            Assert.True(alpha.enabled);
            Assert.False(position.enabled);
            // The next stage waits 0.3 s from t = 0.5, not from the start.
            EngineLoop.Step(0.25f);
            Assert.False(position.enabled);
            EngineLoop.Step(0.25f);
            Assert.True(position.enabled);

            // ForceChange is internal to the game assembly.
            var roleObj = UiSceneTests.Tree("Role", "Change/Val", "Change/ValEx", "Change/Flag");
            Transform changeObj = roleObj.transform.Find("Change");
            UILabel val = changeObj.Find("Val").gameObject.AddComponent<UILabel>();
            UILabel valEx = changeObj.Find("ValEx").gameObject.AddComponent<UILabel>();
            UISprite flag = changeObj.Find("Flag").gameObject.AddComponent<UISprite>();
            Type forceChange = typeof(UIScene).Assembly.GetType("ForceChange");
            Component script = roleObj.AddComponent(forceChange);
            Assert.False(val.gameObject.activeSelf);
            Assert.False(valEx.gameObject.activeSelf);
            Assert.False(flag.gameObject.activeSelf);

            // m_force holds the new total; the change is counted up from 1000 to 1025.
            forceChange.GetMethod("Init").Invoke(script, new object[] { 1025L, "Power" });
            forceChange.GetMethod("OnForceChanged").Invoke(script, new object[] { 25L });
            EngineLoop.Step(0.25f);
            for (int i = 0; i < 3; ++i)
                EngineLoop.Step(0.25f);
            Assert.False(val.gameObject.activeSelf);

            EngineLoop.Step(0.25f);
            EngineLoop.Step(0.25f);
            Assert.True(val.gameObject.activeSelf);
            Assert.True(flag.gameObject.activeSelf);
            Assert.Equal("Power: 1000    ", val.text);
            Assert.Equal("  00", valEx.text);

            for (int i = 0; i < 100 && flag.gameObject.activeSelf; ++i)
                EngineLoop.Step(0.25f);
            Assert.False(flag.gameObject.activeSelf);
            Assert.True(val.gameObject.activeSelf);
            Assert.Equal("Power: 1025", val.text);
        }

        // ScrollTween (ScrollTween.cs) forces its 0.2 s duration in Start: Start runs at the first frame,
        // before that frame's Update, so the 5 s that Begin asked for never applies: the
        // first 0.1 s frame already moves the bar half way.
        [Fact]
        public void StartRunsBeforeTheFirstUpdate()
        {
            EngineLoop.Reset();

            var bar = new GameObject("Bar").AddComponent<UIScrollBar>();
            bar.value = 1f;
            var go = new GameObject("Tween");
            go.AddComponent<ScrollTween>().scrollBar = bar;
            ScrollTween tween = ScrollTween.Begin(go, 5f, 0f);
            Assert.Equal(5f, tween.duration);

            EngineLoop.Step(0.1f);
            Assert.Equal(0.2f, tween.duration);
            Assert.Equal(0.5, bar.value, 3);
            for (int i = 0; i < 3; i++)
            {
                EngineLoop.Step(0.1f);
            }
            Assert.Equal(0f, bar.value);
        }
    }
}
