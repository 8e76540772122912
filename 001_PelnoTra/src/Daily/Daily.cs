/*
 * Models daily activity entries, holds a name/rank/kill-count record, and runs a timer-driven
 * helper that posts correct answers for a timed question activity as system chat messages.
 * DailyInfo reads one DailyInterface config row for its type and evaluates its validity once
 * through the supplied delegate. TQARobot is polled each frame through Update after Reset (or the
 * constructor) arms it. It reads the question list, answer window and activity state from the
 * DailyManager singleton, and stops itself once time runs out, the activity is no longer in its
 * question phase, or every question has been handled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CommonTools;
using Network.Messages;
using UICommon;
using Locale;
namespace Daily
{
    #region 类别定义

    //个人活动信息
    public class DailyInfo
    {
        /// <summary>
        /// 活动类型
        /// </summary>
        public DailyType type;
        /// <summary>
        /// 排序ID
        /// </summary>
        public int sortId;
        /// <summary>
        /// 开启条件类型
        /// </summary>
        public int openconditions;
        /// <summary>
        /// 参数
        /// </summary>
        public int parameter;
        /// <summary>
        /// 剩余次数
        /// </summary>
        public int remainCount;
        /// <summary>
        /// 活动名称
        /// </summary>
        public string name;
        /// <summary>
        /// 是否有效
        /// </summary>
        public bool isValid;
        /// <summary>
        /// 是否需要特效: 有挑战星的需要
        /// </summary>
        public bool needVfx = false;

        public CheckIsValid ckeckDel;

        public int btnType;

        /// <summary>
        /// isValid is evaluated once here through the delegate; the delegate is stored, but later
        /// state changes are not reflected unless something calls it again. If no config row exists
        /// for the type, name stays null and the numeric fields stay 0.
        /// </summary>
        public DailyInfo(DailyType type, CheckIsValid ckeckDel)
        {
            this.type = type;
            this.ckeckDel = ckeckDel;
            this.isValid = ckeckDel(type);

            Database.DailyInterface daInf = Database.DailyInterface.Get((int)type);
            if (daInf != null)
            {
                // A nonzero star count in the config turns on the effect.
                needVfx = daInf.stars != 0;
                this.name = daInf.name;
                this.sortId = daInf.sort;
                this.openconditions = daInf.openconditions;
                btnType = daInf.ispvp;
                // parameter is copied only for open-condition types 1 and 2; any other type leaves
                // it at 0.
                switch (daInf.openconditions)
                {
                    case 1:
                        this.parameter = daInf.parameter;
                        break;
                    case 2:
                        this.parameter = daInf.parameter;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Plain record of a name, a rank position and a kill count, filled through the second
    /// constructor or left at defaults by the first.
    /// </summary>
    public class BattleInfo
    {
        public int m_killCount;
        public int m_rankPos;
        public string m_name;

        public BattleInfo() {}

        public BattleInfo(string name, int rankPos, int killCount)
        {
            this.m_name = name;
            this.m_rankPos = rankPos;
            this.m_killCount = killCount;
        }
    }
    #endregion

    #region 天谴问答
    public class TQARobot
    {
        #region attribute
        /// <summary>
        /// Shared counter, so each robot created gets the next number starting from 1.
        /// </summary>
        static int s_id = 1;  // 用于辨识同时有多个机器人存在的情况
        int id = 0;           //本对象的id

        /// <summary>
        /// Starts at 0, so the first Update after construction runs a check at once.
        /// </summary>
        float m_timer = 0; //循环计时器
        bool m_working = false; //当前是否工作中
        List<int> m_rbAnswered = new List<int>(); //已经回答的问题
        uint m_rbAnswerStep = 5; //回答问题步长
        ulong m_rbAnswerStart = 10; //回答问题开始于这个时间
        #endregion

        #region logic
        /// <summary>
        /// 回答问题机器人
        /// </summary>
        /// <param name="start">开始回答的时间(s)</param>
        /// <param name="step">两个问题回答的时间差(s)</param>
        public TQARobot(ulong start, uint step)
        {
            Reset(start, step);
            id = s_id++;
        }

        /// <summary>
        /// 重启设置时间
        /// </summary>
        public void Reset(ulong start, uint step)
        {
            this.m_rbAnswerStart = start;
            this.m_rbAnswerStep = step;
            this.m_working = true;
        }

        public void Clear()
        {
            this.m_working = false;
        }

        public void Update()
        {
            if (!m_working) return;

            // Work runs at most every half second; between checks the method only counts the timer
            // down.
            m_timer -= UnityEngine.Time.deltaTime;
            if (m_timer < 0)
            {
                m_timer = 0.5f;

                ulong curTime = GameTime.GetCurTime;
                if (m_rbAnswerStart > curTime) return; //还没到时间

                // Elapsed time beyond the DailyManager answer window, or the activity leaving its
                // question phase, stops the robot for good until Reset is called.
                if ((curTime - m_rbAnswerStart) > Singleton<DailyManager>.Instance.m_qaTime || !Singleton<DailyManager>.Instance.isInQA())
                {
                    m_working = false;  //倒计时结束 或者活动处于回顾 则不再自动回答
                    return;
                }

                GS2U_AnswerQuestion questions = Singleton<DailyManager>.Instance.m_questions;
                ulong rbTimes = curTime - m_rbAnswerStart;
                // Each question gets a window of step seconds, and answers are posted only in its
                // first four seconds (remainder 0 to 3). Example: start 10, step 5, now 22 gives
                // 12 elapsed, remainder 2, so it answers.
                uint mod = (uint)rbTimes % m_rbAnswerStep;
                if (mod > 3) return; //不到答题时间则不回答

                if (questions == null) return; //没有从后端接收到 问题列表 不回答
                // Index of the current question from elapsed time; with 12 elapsed and step 5 this
                // is 2, shown to players as question 3.
                int idx = (int)rbTimes / (int)m_rbAnswerStep;

                if (idx < questions.m_questionList.Count) //有问题则回答
                {
                    char optionName = ' ';
                    int i = 0;
                    var q = questions.m_questionList[idx];
                    // Polls inside the same window hit the same question several times, so
                    // answered IDs are kept to post each one once.
                    if (m_rbAnswered.Exists(o => o == q.m_questionID))
                        return;  //该问题已经答过

                    //找到问题的正确答案
                    for (; i < q.m_answers.Count; ++i)
                        if (1 == q.m_answers[i])
                        {
                            // The first answer flagged 1 becomes the option letter (index 0 is A,
                            // 1 is B); if none is flagged, the letter stays a space.
                            optionName = (char)('A' + i);
                            break;
                        }
                    m_rbAnswered.Add((int)q.m_questionID);
                    string strDesc = Locale.TextManager.GetText_S(Locale.TextDef.S_COMMON_TIPS_18583);
                    // The localized template takes the 1-based question number and the option
                    // letter.
                    strDesc = System.String.Format(strDesc, idx + 1, optionName);
                    ChatPanel.SystemMsg(strDesc);
                }
                else
                {
                    //回答完毕
                    m_working = false;
                }
            }
        }
        #endregion
    }
    #endregion
}
