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
            Assert.NotNull(bussy.transform.parent.GetComponent<UISceneChain>());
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
            [Fact]
        public void MainMenuOpensResourceMakePanelWhoseTabsSwitchItsTwoCraftingPages()
        {
            EngineLoop.Reset();
            var paths = new System.Collections.Generic.List<string> { "Anchor/Offset/ButtonItems", "Anchor/Offset/ButtonEquips", "Anchor/Offset/ButtonClose" };
            foreach (var page in new[] { "Anchor/Offset/MakeItems/", "Anchor/Offset/MakeEquips/" })
            {
                foreach (var child in new[] { "Detail/TargetItem", "Detail/MakeButton", "Detail/BgTexture", "ItemList/Panel/List/Item/Name", "ItemList/Panel/List/Item/CanMake" })
                    paths.Add(page + child);
                for (int i = 0; i < 6; i++)
                    paths.Add(page + "Detail/NeedMaterial/" + i + "/GetBtn/Name");
                for (int i = 0; i < 2; i++)
                {
                    paths.Add(page + "Detail/NeedMoney/" + i + "/Num");
                    paths.Add(page + "Detail/NeedMoney/" + i + "/Icon");
                }
            }
            var tree = Tree("ResourceMakePanel", paths.ToArray());
            Resources.Register("UI/Panel/ResourceMake/ResourceMakePanel", tree);
            StartUIManager();

            MainMenuPanel.MainMenuFunc(TMenuType.ResourceMake);
            var panel = UnityEngine.Object.FindObjectOfType<ResourceMakePanel>();
            Assert.True(panel != null);
            Assert.Same(panel, ResourceMakePanel.Open());
            Transform offset = panel.transform.Find("Anchor/Offset");
            GameObject items = offset.Find("MakeItems").gameObject;
            GameObject equips = offset.Find("MakeEquips").gameObject;
            Assert.NotNull(items.GetComponent<MakeItemsPanel>());
            Assert.NotNull(equips.GetComponent<MakeEquipsPanel>());
            Assert.True(items.activeSelf);
            Assert.False(equips.activeSelf);

            GameObject equipsTab = offset.Find("ButtonEquips").gameObject;
            UIEventListener.Get(equipsTab).onClick(equipsTab);
            Assert.False(items.activeSelf);
            Assert.True(equips.activeSelf);

            GameObject close = offset.Find("ButtonClose").gameObject;
            UIEventListener.Get(close).onClick(close);
            EngineLoop.Step(0.02f);
            Assert.True(panel == null);
        }
    }
}
