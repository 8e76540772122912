/*
 * Base for timed reading states. On enable it parses the command, lets subclasses set duration and
 * text, opens the progress bar panel and loops the battle-ready clip. OnUpdate accumulates elapsed
 * time for subclasses to compare with m_maxReadTime. On exit it closes the panel and, when
 * auto-miss is off, clears the blackboard's miss-handling flag.
 */
using System;
using UnityEngine;

using Locale;

using Common;

namespace PelnoTra
{
    public class ReadBar : PelroTo.TransitionState
    {
        protected float m_readTime = 0.0f;  
        protected UInt64 m_code = 0;
        protected string m_readBarStr = string.Empty;

        /// <summary>
        /// Defaults to 3 seconds unless SetMaxReadTime changes it.
        /// </summary>
        protected float m_maxReadTime = 3.0f;

        public ReadBar(PelroTo.EntityState id, PelroTo.EntityState dest)
            : base(id, dest)
        {
            // Default bar text; a subclass replaces it in SetReadBarStr.
            m_readBarStr = TextManager.GetText_S(TextDef.UseItem_1445);//读取中
        }

        protected virtual void SetParmas()
        {
            using (PelroTo.DataReader dr = m_cmd.CreateReader())
            {
                if (dr != null)
                {
                    m_code = dr.Read<UInt64>();
                }
            }
        }

        protected virtual void SetMaxReadTime() { }

        protected virtual void SetReadBarStr() { }

        protected override bool OnEnable()
        {
            m_code = 0;
            m_readTime = 0;
            // Fields are reset before SetParmas, so a subclass that does not read m_code leaves it
            // 0.
            SetParmas();
            
            SetMaxReadTime();
            SetReadBarStr();

            // 设定读条界面
            ProgressBarPanel progePanel = Singleton<SinglePanelMgr>.Instance.ProgressBarPanel;
            // The panel is set up after the hooks, so it shows the subclass's duration and text.
            progePanel.SetInfo(m_readBarStr, m_maxReadTime, true, null);
            progePanel.m_code = m_code;

			// 设置角色播放动画
			bww.Play("battleready", UnityEngine.WrapMode.Loop, true, 0.2f, 1f, 0f);
            return true;
        }

        protected override bool OnUpdate(float dt)
        {
            // 保证在m_maxReadTime时间之后再做切换状态
            m_readTime += dt;

            return true;
        }

        protected override void OnDestroy()
        {
            m_cmd = null;
        }

        protected override void OnExit()
        {
            ProgressBarPanel progressBarPanel = Singleton<SinglePanelMgr>.Instance.TryGetProgressBarPanel();
            if( null != progressBarPanel )
            {
                progressBarPanel.Close();
            }
			// 捡道具读条，autoMiss开关关
            var blackboard = (bww.actionCmdController as PelnoTra.PlayerController).blackboard;
            // The miss-handling flag is reset only when auto-miss is off.
            if( false == blackboard.IsAutoMiss )
            {
                blackboard.IsHandlingMissObj = false;
            }
            base.OnExit();
        }
    }
}
