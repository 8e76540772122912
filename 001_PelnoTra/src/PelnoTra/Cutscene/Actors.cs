/*
 * Full-screen cutscene UI scene. On Start it converts the screen size into UI units and puts an
 * empty Margin object under the Offset child, with a screen-sized box collider that takes clicks.
 * It then opens the skip button panel if skipping is allowed, and hides every other UI scene and
 * the mission panel. On destruction it runs the onClose handlers once and shows that UI again.
 * ActorInfo only pairs a code with a 2D position.
 */
using System;
using UnityEngine;
using Common;
using PelroTo;
using NewMission;

namespace PelnoTra.Cutscene
{
	//------------------------Cutsene-----------------------------------

	//---------------------------------------------------------------
	public class Cutscenepanel : UIScene
	{
		public event Action onClose
		{
			add { m_onClose += value; }
			remove { m_onClose -= value; }
		}

		private const string TexturePath = "Default/Texture/ef_huanjin01";

		private int m_screenWidth;
		private int m_screenHeight;

		private bool m_skipAble = true;   // 是否显示跳过按钮
		private Transform m_offset;
		private GameObject m_margin;

		private SkipBtnPanel m_skip = null;   //跳过按钮
		private Action m_onClose = null;

		//-------------------------------------------
		void Start()
		{
			m_offset = this.transform.FindChild("Offset");
			// Converts pixels to UI units. For example, 1920x1080 with manualHeight 720 gives a
			// ratio of 1.5, so the collider is 1280x720.
			float ratio = Screen.height / (float)UIManager.Instance.root.transform.GetComponent<UIRoot>().manualHeight;
			m_screenWidth = (int)(Screen.width / ratio);
			m_screenHeight = (int)(Screen.height / ratio);

			// AddCollider reads m_margin and the sizes computed above, so this order must hold;
			// with no margin, no collider is added.
			AddMargin();
			AddCollider();

			// 添加跳过按钮
			OpenSkipPanel();
			UIManager.Instance.HideAllExclude("Cutscenepanel", "SkipBtnPanel");
			//隐藏任务攻击按钮
            MissionManager.Instance.MissUI.SetMissionPanelVisible(false);
		}

		// 添加跳过按钮
		private void OpenSkipPanel()
		{
			if (m_skipAble)
			{
				m_skip = SinglePanelMgr.Instance.SkipPanel;
				m_skip.OwnerPanel = this;
				// Clears any action another owner left on the skip panel.
				m_skip.ActBeforeClose = () => { };
				m_skip.gameObject.SetActive(true);
            }
		}

		/// <summary>
		/// Before Start this only decides whether OpenSkipPanel fetches the skip panel at all.
		/// After Start it shows or hides the panel already taken.
		/// </summary>
		public void EnableSkip(bool enabled = true)
		{
			m_skipAble = enabled;
			if (m_skip != null)
				m_skip.gameObject.SetActive(enabled);
		}

		//-------------------------------------------
		void OnClick(UnityEngine.GameObject go)
		{
		}

		//-------------------------------------------
		protected override void OnPreDestroy()
		{
			if (m_onClose != null)
			{
				m_onClose();
				// Cleared after the call so the handlers run at most once.
				m_onClose = null;
			}
			UIManager.Instance.ShowAll();
            MissionManager.Instance.MissUI.CloseShowOnePanel();

            //显示任务攻击按钮
            MissionManager.Instance.MissUI.SetMissionPanelVisible(true);
		}

		//-------------------------------------------
		public void ClosePanel()
		{
			UIManager.Instance.CloseScene(this, true);
			if (m_skip != null)
			{
				UIManager.Instance.CloseScene(m_skip, true);
			}
		}

		#region 边框
		//-------------------------------------------
		private void AddMargin()
		{
			//边框
			m_margin = new UnityEngine.GameObject();
			m_margin.name = "Margin";
			UIPanel panel = this.transform.GetComponent<UIPanel>();
			m_margin.layer = panel.gameObject.layer;
			m_margin.transform.parent = m_offset;
			m_margin.transform.localPosition = UnityEngine.Vector3.zero;
		}

		//-------------------------------------------
		private void AddCollider()
		{
			if (m_margin != null)
			{
				BoxCollider collider = m_margin.GetComponent<BoxCollider>();
				if (collider == null)
				{
					collider = m_margin.AddComponent<BoxCollider>();
					UIEventListener.Get(m_margin).onClick += OnClick;
				}
				UnityEngine.Vector3 size = new UnityEngine.Vector3(m_screenWidth, m_screenHeight, 0);
				UnityEngine.Vector3 pos = m_margin.transform.localPosition;

				// Offsets the box by the margin's local position so it stays centered on Offset.
				// With the zero position set in AddMargin, the center is the origin.
				collider.center = new UnityEngine.Vector3(-pos.x, -pos.y, 0);
				collider.size = size;
			}
		}


		#endregion
	}

    public class ActorInfo
    {
        public uint code;
        public Vector2 position2d;

        public ActorInfo()
        {
            position2d = Vector2.zero;
        }
    }
}
