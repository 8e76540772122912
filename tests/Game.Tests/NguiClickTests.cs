using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class NguiClickTests
    {
        // ScrollPrompt (001_PelnoTra/src/ScrollPrompt.cs) hooks its page arrows through
        // UIEventListener; a click on the right arrow must reach its handler, which then steps the
        // scroll bar frame by frame to the end and the bar's onChange hides that arrow.
        [Fact]
        public void ClickOnRightArrowScrollsBarToEndThroughListener()
        {
            EngineLoop.Reset();
            var root = new GameObject("Prompt");
            var bar = new GameObject("Bar").AddComponent<UIScrollBar>();
            var left = new GameObject("Left").transform;
            var right = new GameObject("Right").transform;
            bar.transform.parent = root.transform;
            left.parent = root.transform;
            right.parent = root.transform;
            bar.value = 0f;

            var prompt = root.AddComponent<ScrollPrompt>();
            prompt.uiScrollBar = bar;
            prompt.leftProTrs = left;
            prompt.rightProTrs = right;
            EngineLoop.Step(0.02f);
            EngineLoop.Step(0.02f);
            Assert.Equal(0f, bar.value);

            UICamera.Notify(right.gameObject, "OnClick", null);
            for (int i = 0; i < 30; ++i) EngineLoop.Step(0.02f);

            Assert.True(bar.value > 0.99f);
            Assert.Equal(Vector3.zero, right.localScale);
            Assert.Equal(Vector3.one, left.localScale);
        }
    }
}
