using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UiSceneTests
    {
        // Prefabs are engine assets: each test tree holds only the children the code looks up.
        static GameObject Tree(string name, params string[] paths)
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

        // UIManager.Initialize finds three cameras by child name and the canvas on the root.
        static void StartUIManager()
        {
            var root = Tree("UIRoot", "Camera_UI", "Camera_UITop", "Camera_3D", "Canvas");
            foreach (var cam in new[] { "Camera_UI", "Camera_UITop", "Camera_3D" })
                root.transform.Find(cam).gameObject.AddComponent<Camera>();
            root.transform.Find("Canvas").gameObject.AddComponent<UICanvas>();
            Resources.Register("Default/UI/UIRoot", root);

            Type manager = typeof(UIScene).Assembly.GetType("Common.UIManager");
            typeof(Singleton<>).MakeGenericType(manager).GetMethod("Create").Invoke(null, null);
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
    }
}
