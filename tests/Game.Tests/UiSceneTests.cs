using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UiSceneTests
    {
        // Prefabs are engine assets: each test tree holds only the children the code looks up.
        internal static GameObject Tree(string name, params string[] paths)
        {
            var root = new GameObject(name);
            foreach (var path in paths)
            {
                Transform parent = root.transform;
                foreach (var part in path.Split('/'))
                {
                    Transform child = parent.Find(part);
                    if (child == null)
                    {
                        child = new GameObject(part).transform;
                        child.parent = parent;
                    }
                    parent = child;
                }
            }
            return root;
        }

        // The client's teardown (ClientProxy, as a test of the start program runs it) destroys its
        // singletons for good; a destroyed one is brought back to "never created" for later tests.
        // With uninitializeAll, every singleton (destroyed or not) initializes again when next used.
        internal static void ReviveDestroyedSingletons(bool uninitializeAll = false)
        {
            foreach (Type type in typeof(UIScene).Assembly.GetTypes())
            {
                Type single = type.BaseType;
                if (single == null || !single.IsGenericType || single.GetGenericTypeDefinition() != typeof(Singleton<>) || single.ContainsGenericParameters)
                    continue;
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
                bool destroyed = (bool)single.GetField("_destroied", flags).GetValue(null);
                if (destroyed)
                {
                    single.GetField("_destroied", flags).SetValue(null, false);
                    single.GetField("_created", flags).SetValue(null, false);
                }
                if (destroyed || uninitializeAll)
                    single.GetField("_intialized", flags).SetValue(null, false);
            }
        }

        // UIManager.Initialize finds three cameras by child name and the canvas on the root.
        static void StartUIManager()
        {
            ReviveDestroyedSingletons();
            var root = Tree("UIRoot", "Camera_UI", "Camera_UITop", "Camera_3D", "Canvas");
            foreach (var cam in new[] { "Camera_UI", "Camera_UITop", "Camera_3D" })
                root.transform.Find(cam).gameObject.AddComponent<Camera>();
            root.transform.Find("Canvas").gameObject.AddComponent<UICanvas>();
            Resources.Register("Default/UI/UIRoot", root);

            // Initialize runs on every call: each test's engine world is new (EngineLoop.Reset), while
            // the singleton lives on, so it must take up the new root.
            Type manager = typeof(UIScene).Assembly.GetType("Common.UIManager");
            object instance = typeof(Singleton<>).MakeGenericType(manager).GetProperty("Instance").GetValue(null);
            manager.GetMethod("Initialize").Invoke(instance, null);
        }

        [Fact]
        public void MainMenuOpensBussyPanelAndItsCloseButtonDestroysItWithOnPreDestroy()
        {
            EngineLoop.Reset();
            Resources.Register("UI/Panel/Bussiness/BussyPanel", Tree("BussyPanel", "Anchor/Offset/ButtonClose"));
            var digits = new string[12];
            for (int i = 0; i < digits.Length; i++)
                digits[i] = "Anchor/Offset/" + i;
            Resources.Register("UI/Panel/Bussiness/NumberInputPanel", Tree("NumberInputPanel", digits));
            StartUIManager();

            MainMenuPanel.MainMenuFunc(TMenuType.Bussy);
            var bussy = UnityEngine.Object.FindObjectOfType<Bussiness.BussyPanel>();
            Assert.True(bussy != null);
            Assert.True(bussy.gameObject.activeInHierarchy);
            Assert.Same(bussy, Bussiness.BussyPanel.Open());

            // BussyPanel's OnPreDestroy closes the number input it may have opened.
            NumberInputPanel input = NumberInputPanel.Open(4);
            EngineLoop.Step(0.02f);
            Assert.True(input != null);

            GameObject close = bussy.transform.Find("Anchor/Offset/ButtonClose").gameObject;
            UIEventListener.Get(close).onClick(close);
            Assert.Null(bussy.transform.parent);
            EngineLoop.Step(0.02f);
            Assert.True(bussy == null);
            EngineLoop.Step(0.02f);
            Assert.True(input == null);
        }
    }
}
