/*
 * Builds the guild stage list by reusing the check-in panel prefab and the DailyPanel base. It
 * turns on only the first page button. InitDailyList walks the guild daily types and builds a
 * DailyObj for each one that has info. AppendDailyButton pairs each button with a content item and
 * attaches the template that fits the type. UpdateUI refreshes the multi-player stage template
 * from GuildManager's open state.
 */
namespace Guild
{
    using Daily;
    using Common;
    using UnityEngine;
    using Network.Messages;
    using Network;
    using Locale;

    public class GuildCopyPanel : DailyPanel
    {
		/// <summary>
		/// Holds the content item from the most recent AppendDailyButton call; UpdateUI reads only
		/// this one.
		/// </summary>
		private GameObject contentItem;
		public GuildCopyPanel()
        {
        }

        /// <summary>
        /// Reuses an existing instance by making it active again, so at most one panel opens
        /// through this path.
        /// </summary>
        public static GuildCopyPanel Open()
        {
            GuildCopyPanel sc = Singleton<Common.UIManager>.Instance.FindUISceneByType<GuildCopyPanel>();
            if (sc == null)
            {
                sc = Singleton<Common.UIManager>.Instance.OpenScene<GuildCopyPanel>("UI/Panel/CheckInPanel/CheckInPanel");
            }
            else
            {
                sc.gameObject.SetActive(true);
            }
            return sc;
        }

        private void Awake()
        {
            base.Awake();
            
			transform.Find("Anchor/Offset/QuestionButton").gameObject.SetActive(false);

			// Only page button index 0 stays visible; every other child under Pagebutton is
			// hidden.
			Transform btntrans = transform.Find("Anchor/Offset/Pagebutton");
			for (int i = 0; i < btntrans.childCount; i++)
			{
				btntrans.GetChild(i).gameObject.SetActive(i == 0);
			}
           
        }

		protected override void InitDailyList()
		{
			// 家族关卡
			for (DailyType type = DailyType.Daily_guildOne; type != DailyType.Daily_guildMore + 1; ++type)
			{
				DailyInfo info = GetDailyInfo(type);

				if (info != null)
				{
					Singleton<DailyManager>.Instance.ChangeDailyInfo(info.type);

					m_dailyObj[type] = new DailyObj(info, this);
				}
				else
				{
					// 不可见
					offsetTrs.Find("ScrollView/ChangeButton/" + (int)type).gameObject.SetActive(false);
				}
			}

			UpdateDailyList();
		}

		protected override GameObject AppendDailyButton(DailyInfo info)
		{
			string name = ((int)info.type).ToString();

			// btnType 0 puts the button in the PvE group; any other value puts it in the PvP
			// group.
			GameObject go = NGUITools.AddChild(info.btnType == 0 ? m_pveButtons : m_pvpButtons, m_templatebutton);
            contentItem = NGUITools.AddChild(m_content, m_contentItemTemplate);

			if (info.type == DailyType.Daily_guildOne)
			{
                ChallengePanelTemplate template = contentItem.AddComponent<ChallengePanelTemplate>();
				template.InitParam(info.type);
			}
			else if (info.type == DailyType.Daily_guildMore)
			{
				GuildCopyPanelTemplate template = contentItem.AddComponent<GuildCopyPanelTemplate>();
				template.InitParam(info.type);
			}

			go.name = name;
			contentItem.name = name;

			// Links the toggle to its content item, so choosing this button shows the matching
			// page.
			go.GetComponent<UIToggledObjects>().activate[0] = contentItem;
			go.SetActive(true);

			return go;
		}

		public void UpdateUI()
		{
			// Does nothing until at least one content item has been appended, or when the last one
			// carries no GuildCopyPanelTemplate (for example the Daily_guildOne item).
			if (null == contentItem)
				return;
			GuildCopyPanelTemplate template = contentItem.GetComponent<GuildCopyPanelTemplate>();
			if (null != template)
			{
				template.UpdateUIAcitive();
				template.UpdateUIOpen();
			}
		}
    }
}
