/*
 * Drives the quiz activity panel as a four-state view (None, ShowResult, QAPrepare, QATime), with
 * the state chosen each frame from DailyManager's phase. ChangeTo switches the visible child
 * groups and runs the matching setup only when the state changes. For that reason, RefresState,
 * OnEnable and the end of ShowTick force a rebuild by resetting m_state to None. Awake subscribes
 * the question, answer-info, answer-result and last-result signals, and OnDestroy removes them. A
 * click sends the chosen slot through DailyManager; the result handler then marks the choice,
 * reveals the right letter and runs a 3-2-1 countdown that blocks clicks and ends by forcing a
 * rebuild.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network.Messages;
using Daily;

public class QAPanel : MonoBehaviour
{
    private const string KEffectPrefab = "VFX/ui/g_26";


    /// <summary>
    /// Cleared in OnDestroy. ShowTick runs on Common.Root.coro rather than on this panel, so it
    /// checks this flag after each wait before touching m_tick.
    /// </summary>
    private static bool s_isExist = false;
    private UILabel m_rate;
    private UILabel m_remainTime;
    private UILabel m_remainTimeDesc;
    private UILabel m_rewardExp;
    private UILabel m_rewardGold;
    private UILabel m_rightAnswer;
    private UISprite m_tick;
    private Transform m_title;
    private Transform m_result;
    private Transform m_prepare;
    private Transform m_finish;
    private Transform m_selectAnswer;
    private Transform m_effect;


    /// <summary>
    /// Slot paths for A to D. A click on slot i carries the parameter i + 1.
    /// </summary>
    private string[] m_answerPath;


    /// <summary>
    /// Update never passes None to ChangeTo. None only marks the view as stale, so the next Update
    /// reapplies a real state.
    /// </summary>
    enum TState
    {
        None,
        ShowResult,
        QAPrepare,
        QATime,
    }

    private TState m_state;
    /// <summary>
    /// IDs of questions already sent since the last SetupQuestion, which clears the list. The list
    /// blocks duplicate sends.
    /// </summary>
    private List<uint> m_answered = new List<uint>();
    /// <summary>
    /// ID of the question on screen, or 0 when none is set up.
    /// </summary>
    private uint m_curQuestion = 0;
    private ulong m_startTime;
    /// <summary>
    /// Seconds until the remaining-time label is refreshed. It starts at 0, so the first Update in
    /// a timed state refreshes at once.
    /// </summary>
    private float m_timer;
    /// <summary>
    /// True while ShowTick runs; answer clicks are ignored meanwhile.
    /// </summary>
    private bool m_isInTick = false;

    void Awake()
    {
        s_isExist = true;
        m_answerPath = new string[] { "Answer/A", "Answer/B", "Answer/C", "Answer/D" };
        m_rate = transform.FindChild("Rate/Val").GetComponent<UILabel>();
        m_remainTime = transform.FindChild("Time/Val").GetComponent<UILabel>();
        m_remainTimeDesc = transform.FindChild("Time/Desc").GetComponent<UILabel>();
        m_rewardExp = transform.FindChild("Reward/Exp").GetComponent<UILabel>();
        m_rewardGold = transform.FindChild("Reward/Money").GetComponent<UILabel>();
        m_tick = transform.FindChild("Tick").GetComponent<UISprite>();
        m_rightAnswer = transform.FindChild("Title/Answer/right").GetComponent<UILabel>();

        UILabel txt = transform.FindChild("Desc").GetComponent<UILabel>();
        txt.text = Locale.TextManager.GetText_S(Locale.TextDef.QAPanel_1);

        m_title = transform.FindChild("Title");
        m_result = transform.FindChild("LastResult");
        m_prepare = transform.FindChild("Prepare");
        m_finish = transform.FindChild("Finish");

        Game.Sig.QA.slot_OnRecvAnswerResult += OnAnswerResult;
        Game.Sig.QA.slot_OnRecvAnswerInfo += OnAnswerInfo;
        Game.Sig.QA.slot_OnRecvQuestion += RefresState;
        Game.Sig.QA.slot_OnRecvLastResult += RefresState;


        // When resuming mid-quiz (at least one question answered and some left) while the quiz
        // runs, the prepare view is shown. m_state is then set to QATime directly, skipping
        // SetupQuestion, and the countdown is started. Its end resets m_state to None so a later
        // Update builds the question.
        GS2U_AnswerQuestion msg = Singleton<DailyManager>.Instance.m_questions;
        if (msg != null && msg.m_answerNum > 0 && msg.m_answerNum < msg.m_questionList.Count)
        {
            if (Singleton<DailyManager>.Instance.isInQA())
            {
                ChangeTo(TState.QAPrepare);
                m_state = TState.QATime;
                Common.Root.coro.StartCoroutine(ShowTick());
            }
        }
    }

    void OnDestroy()
    {
        s_isExist = false;
        Game.Sig.QA.slot_OnRecvAnswerResult -= OnAnswerResult;
        Game.Sig.QA.slot_OnRecvAnswerInfo -= OnAnswerInfo;
        Game.Sig.QA.slot_OnRecvQuestion -= RefresState;
        Game.Sig.QA.slot_OnRecvLastResult -= RefresState;
    }

    void OnEnable()
    {
        // Resetting to None makes the next Update rebuild whichever view the current phase needs.
        m_state = TState.None;
    }

    void Update()
    {
        // Phases are checked in order: preparation, then answering, otherwise results.
        if (Singleton<DailyManager>.Instance.isInQAPrepare())
        {
            ChangeTo(TState.QAPrepare);
        }
        else if (Singleton<DailyManager>.Instance.isInQA())
        {
            ChangeTo(TState.QATime);
        }
        else if (m_state != TState.ShowResult)
        {
            ChangeTo(TState.ShowResult);
        }

        if (m_state == TState.QAPrepare ||
            m_state == TState.QATime)
        {
            // Counts down with the frame delta so the label is refreshed about once per second
            // rather than every frame.
            m_timer -= Time.deltaTime;
            if (m_timer < 0)
            {
                m_timer = 1f;
                ulong time = 0;
                if (m_state == TState.QAPrepare)
                {
                    // The prepare phase ends at start + prepare time, and the answering phase at
                    // start + prepare + answer time. Example: start 1000, prepare 60, answer 300
                    // and now 1100 give 260 s, shown as "04:20".
                    time = Singleton<DailyManager>.Instance.m_questions.m_startTime + (ulong)Singleton<DailyManager>.Instance.m_qaPrepareTime - GameTime.GetCurTime;
                }
                else
                {
                    time = Singleton<DailyManager>.Instance.m_questions.m_startTime + (ulong)Singleton<DailyManager>.Instance.m_qaTime + (ulong)Singleton<DailyManager>.Instance.m_qaPrepareTime - GameTime.GetCurTime;
                }
                ulong m = time / 60;
                ulong s = time % 60;
                m_remainTime.text = string.Format("{0}:{1}", m.ToString("00"), s.ToString("00"));
            }
        }
    }

   
    /// <summary>
    /// Returns early when the state is unchanged, which is why setup only reruns after m_state is
    /// reset to None. Title and Finish are both switched on for QATime, and SetupQuestion then
    /// shows only one of them depending on whether questions remain.
    /// </summary>
    private void ChangeTo(TState st)
    {
        if (m_state == st)
            return;

        m_state = st;
        if (m_result)
        {
            m_result.gameObject.SetActive(m_state == TState.ShowResult);
        }
        if (m_title)
        {
            m_title.gameObject.SetActive(m_state == TState.QATime);
        }
        if (m_prepare)
        {
            m_prepare.gameObject.SetActive(m_state == TState.QAPrepare);
        }
        if (m_finish)
        {
            m_finish.gameObject.SetActive(m_state == TState.QATime);
        }

        switch (m_state)
        {
            case TState.QATime:
                {
                    SetupQuestion();
                }
                break;
            case TState.QAPrepare:
                {
                    SetupPrepare();
                }
                break;
            case TState.ShowResult:
                {
                    SetupResult();
                }
                break;
        }
    }


    /// <summary>
    /// Shows the results caption, clears the timer text and zeros the rewards through
    /// OnAnswerInfo(null).
    /// </summary>
    private void SetupResult()
    {
        if (m_remainTimeDesc)
        {
            m_remainTimeDesc.text = Locale.TextManager.GetText_S(Locale.TextDef.QAPanel_7);
        }
        if (m_remainTime)
        {
            m_remainTime.text = string.Empty;
        }
        OnAnswerInfo(null);

        // Name 0 is the top player and the rest fill the lucky list. Example: four names put name
        // 0 in Top/Name and names 1 to 3 in three rows. With no message or no names, the top slot
        // shows the Notice_1 text.
        GS2U_AnswerFirstAndLuckyPlayer msg = Singleton<DailyManager>.Instance.m_lastQAResult;
        if (m_result)
        {
            UILabel l = m_result.FindChild("Top/Name").GetComponent<UILabel>();
                l.text = msg == null || msg.m_playerName.Count <= 0 ? Locale.TextManager.GetText_S(Locale.TextDef.Notice_1): msg.m_playerName[0];

            Transform list = m_result.FindChild("Lucky/List/Grid");
            // Child 0 is both the clone template and the first row. Existing rows are reused
            // before new ones are cloned, and leftover rows are hidden, so with one name or none
            // even the template is hidden.
            Transform tmpl = list == null ? null : list.GetChild(0);
            if (tmpl)
            {
                int i = 0;
                for (int j = 1; msg != null && j < msg.m_playerName.Count; j++)
                {
                    GameObject go = null;
                    if (i < list.childCount)
                    {
                        go = list.GetChild(i).gameObject;
                    }
                    else
                    {
                        go = NGUITools.AddChild(list.gameObject, tmpl.gameObject);
                    }
                    go.SetActive(true);
                    go.name = j.ToString();

                    UILabel n = go.transform.FindChild("Name").GetComponent<UILabel>();
                    n.text = msg.m_playerName[j];

                    ++i;
                }
                for (; i < list.childCount; i++)
                {
                    list.GetChild(i).gameObject.SetActive(false);
                }
                // The grid is repositioned and the scroll view reset after rows are added or
                // hidden.
                list.GetComponent<UIGrid>().repositionNow = true;
                list.parent.GetComponent<UIScrollView>().ResetPosition();
            }
        }
    }


    /// <summary>
    /// Rebuilds the answering view. m_answerNum is the index of the next unanswered question; once
    /// it reaches the list count, Finish is shown instead of the title.
    /// </summary>
    private void SetupQuestion()
    {
        m_answered.Clear();

        OnAnswerInfo(Singleton<DailyManager>.Instance.m_answerInfo);
        if (m_remainTimeDesc)
        {
            m_remainTimeDesc.text = Locale.TextManager.GetText_S(Locale.TextDef.QAPanel_3);
        }
        if (m_rightAnswer)
        {
            m_rightAnswer.gameObject.SetActive(false);
        }
        m_selectAnswer = null;

        m_curQuestion = 0;

        GS2U_AnswerQuestion msg = Singleton<DailyManager>.Instance.m_questions;
        if (m_title != null && msg != null)
        {
            if (m_finish)
            {
                m_finish.gameObject.SetActive(msg.m_answerNum >= msg.m_questionList.Count);
            }

            m_title.gameObject.SetActive(msg.m_answerNum < msg.m_questionList.Count);

            if (msg.m_answerNum < msg.m_questionList.Count)
            {
                Question q = msg.m_questionList[(int)msg.m_answerNum];
                Database.Question cfg = Database.Question.Get((int)q.m_questionID);
                m_curQuestion = q.m_questionID;
                UILabel t = m_title.FindChild("Question").GetComponent<UILabel>();
                // A missing config shows "no config" plus the ID, and GetAnswer then returns empty
                // for every option.
                t.text = cfg == null ? "no config " + q.m_questionID : cfg.question;

                // Fills up to four slots. m_answers[i] is the config answer number shown in slot
                // i, while the click parameter is the slot position 1 to 4, so clicking slot C
                // sends 3 whatever it displays.
                for (int i = 0; i < m_answerPath.Length && i < q.m_answers.Count; i++)
                {
                    UILabel l = m_title.FindChild(m_answerPath[i] + "/Val").GetComponent<UILabel>();
                    l.text = GetAnswer(cfg, q.m_answers[i]);
                    // Hides the result and selection markers left from the previous question.
                    l.transform.parent.FindChild("Result").gameObject.SetActive(false);
                    UIEventListener li = UIEventListener.Get(l.transform.parent.gameObject);
                    li.parameter = i + 1;
                    li.onClick = OnClickAnswer;
                    l.transform.parent.FindChild("Sel").gameObject.SetActive(false);
                }
            }
        }
    }

    private void SetupPrepare()
    {
        if (m_remainTimeDesc)
        {
            m_remainTimeDesc.text = Locale.TextManager.GetText_S(Locale.TextDef.QAPanel_10);
        }
        OnAnswerInfo(null);

        if (m_prepare)
        {
            UILabel t = m_prepare.FindChild("Val").GetComponent<UILabel>();
            t.text = Locale.TextManager.GetText_S(Locale.TextDef.QAPanel_2);
        }
    }

    /// <summary>
    /// Maps 1 to 4 to answer1 to answer4. Any other number, or a null config, gives an empty
    /// string.
    /// </summary>
    private string GetAnswer(Database.Question q, byte idx)
    {
        if (q == null)
            return string.Empty;

        string ret = string.Empty;
        switch (idx)
        {
            case 1:
                ret = q.answer1;
                break;
            case 2:
                ret = q.answer2;
                break;
            case 3:
                ret = q.answer3;
                break;
            case 4:
                ret = q.answer4;
                break;
        }
        return ret;
    }

    private void OnClickAnswer(GameObject go)
    {
        // The clicked slot is recorded before the guard runs. OnAnswerResult puts its result
        // sprite and effect on this slot.
        m_selectAnswer = go.transform;
        UIEventListener li = go.GetComponent<UIEventListener>();
        int ans = (int)li.parameter;

        // Clicks are ignored during the countdown and after this question's answer was sent, so
        // each question is sent once per setup.
        if (m_isInTick ||
            m_answered.Exists(o => o == m_curQuestion))
        {
            return;
        }

        Singleton<DailyManager>.Instance.SendAnswer(m_curQuestion, ans);
        m_answered.Add(m_curQuestion);
    }


    /// <summary>
    /// Called on new-question and last-result signals. Clearing m_state lets the next Update
    /// rebuild the view for the current phase.
    /// </summary>
    private void RefresState()
    {
        m_state = TState.None;
    }

    /// <summary>
    /// A null message shows 0 rewards and a blank rate. The rate's total falls back to 3 when no
    /// question set is loaded. Example: 2 correct out of 5 questions shows "2/5".
    /// </summary>
    private void OnAnswerInfo(GS2U_PlayerAnswerInfo msg)
    {
        GS2U_AnswerQuestion q = Singleton<DailyManager>.Instance.m_questions;
        int qCount = q == null ? 3 : q.m_questionList.Count;

        if (m_rewardExp)
        {
            m_rewardExp.text = msg == null ? "0" : msg.m_totalExp.ToString();
        }
        if (m_rewardGold)
        {
            m_rewardGold.text = msg == null ? "0" : msg.m_totalCoin.ToString();
        }
        if (m_rate)
        {
            m_rate.text = msg == null ? string.Empty : msg.m_trueNum + "/" + qCount;
        }
    }

    private void OnAnswerResult(GS2U_PlayerAnswerResult msg)
    {
        if (msg == null)
            return;

        if (m_selectAnswer)
        {
            UISprite res = m_selectAnswer.FindChild("Result").GetComponent<UISprite>();
            res.gameObject.SetActive(true);
            // m_result 0 selects the Choose_c3 sprite; any other value selects Choose_c1.
            UIResourPath.SetAllSprite(ResourceType.Public, res, msg.m_result == 0 ? "Choose_c3" : "Choose_c1");

            PlayEffect(m_selectAnswer);
        }


        if (m_rightAnswer)
        {
            m_rightAnswer.gameObject.SetActive(true);
            // Turns the 1-based right answer number into a letter: 1 gives A, 3 gives C.
            char ans = (char)('A' + (msg.m_trueAnswer - 1));
            m_rightAnswer.text = Locale.TextManager.GetText_S(Locale.TextDef.QAPanel_9) + ": " + ans.ToString();
        }

        // Blocks further clicks until ShowTick resets the state and the view is rebuilt.
        Common.Root.coro.StartCoroutine(ShowTick());

        string message = string.Empty;
        if (msg.m_result != 0)
        {
            message = Locale.TextManager.GetText_S(Locale.TextDef.QAPanel_5);
        }
        else
        {
            message = Locale.TextManager.GetText_S(Locale.TextDef.QAPanel_17);
        }
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, message, null, null, 0, MsgPriority.Low, true);
    }

    /// <summary>
    /// Shows 3, 2 and 1 in turn. Each digit appears at scale 8 after a wait, holds 0.2 s, then
    /// shrinks to zero over 0.7 s. The whole run takes about 4.6 s: 1 s, then 0.2 + 1 s three
    /// times.
    /// </summary>
    private IEnumerator ShowTick()
    {
        m_isInTick = true;
        yield return new WaitForSeconds(1.0f);
        if (!s_isExist)
            yield break;

        m_tick.spriteName = "3";
        m_tick.transform.localScale = new Vector3(8f, 8f, 8f);
        yield return new WaitForSeconds(0.2f);
        if (!s_isExist)
            yield break;
        TweenScale.Begin(m_tick.gameObject, 0.7f, Vector3.zero);

        yield return new WaitForSeconds(1.0f);
        if (!s_isExist)
            yield break;

        m_tick.spriteName = "2";
        m_tick.transform.localScale = new Vector3(8f, 8f, 8f);

        yield return new WaitForSeconds(0.2f);
        if (!s_isExist)
            yield break;
        TweenScale.Begin(m_tick.gameObject, 0.7f, Vector3.zero);

        yield return new WaitForSeconds(1.0f);
        if (!s_isExist)
            yield break;
        m_tick.spriteName = "1";
        m_tick.transform.localScale = new Vector3(8f, 8f, 8f);

        yield return new WaitForSeconds(0.2f);
        if (!s_isExist)
            yield break;
        TweenScale.Begin(m_tick.gameObject, 0.7f, Vector3.zero);

        yield return new WaitForSeconds(1.0f);
        // Setting m_state to None makes the next Update rebuild the current phase's view; clicks
        // are accepted again after m_isInTick is cleared.
        m_state = TState.None;

        m_isInTick = false;
    }

    /// <summary>
    /// A single effect instance is created on first use and then moved under each answered slot. If
    /// the load callback has not set m_effect by the time the call returns, nothing plays this
    /// time.
    /// </summary>
    void PlayEffect(Transform parent)
    {
        if (m_effect == null)
        {
            ResourcesManager.sharedInstance.SyncLoadAsset(KEffectPrefab, AssetsUtils.m_extPrefab,
                                (Object go) =>
                                {
                                    if (go)
                                    {
                                        m_effect = (Object.Instantiate(go) as GameObject).transform;
                                        m_effect.name = "effect";
                                        Common.UnityUtils.SetLayer(m_effect, this.gameObject.layer, true);
                                    }
                                }, AresResources.ClassesType.NONE);
        }
        if (m_effect != null)
        {
            m_effect.parent = parent;
            m_effect.localPosition = Vector3.zero;
            m_effect.localScale = Vector3.one;
            m_effect.gameObject.SetActive(true);

            // Every particle system under the effect is restarted so the reused instance replays.
            ParticleSystem[] ps = m_effect.GetComponentsInChildren<ParticleSystem>();
            foreach (var p in ps)
            {
                p.Play();
            }
        }
    }
}
