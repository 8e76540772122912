/*
 * Runs a list of commands one step per tick, pausing after each command until its clock or
 * condition lets it advance. Three parallel lists hold, for each command, its main action, its
 * pass condition and its timeout clock. Each tick under the lock either runs the next action or
 * checks the current condition. When the actions run out, the state becomes END, and the following
 * tick resets everything to idle. A timeout can repeat, rewind, skip or re-arm, depending on the
 * clock's TimeOverCallBack.
 */
using System;
using System.Collections.Generic;
using Common.CommonHelper;


/// <summary>
/// 回调命令系统，队列委托系统，命令循环执行系统
/// </summary>
public class QueueDelegateSystem
{
	/// <summary>
	/// 默认构造函数初始化数据
	/// </summary>
	public QueueDelegateSystem()
	{
		m_mainQueue = new List<QueueDelegate_Void>();
		// Index 0 of the condition and clock lists is a seed entry. The entries added with main
		// command k therefore sit at index k+1, which matches the position value after that
		// command has run.
		m_offQueue = new List<QueueDelegate_Bool>() {	DefaultBoolFunc		};
		m_overTimeClockQueue = new List<TimeOveredClock>() { defaultClock };
	}


	#region 数据

	/// <summary>
	/// 主逻辑
	/// </summary>
	protected List<QueueDelegate_Void> m_mainQueue;
	/// <summary>
	/// 条件判断逻辑
	/// </summary>
	protected List<QueueDelegate_Bool> m_offQueue;
	/// <summary>
	/// 超时限制逻辑
	/// </summary>
	protected List<TimeOveredClock>	m_overTimeClockQueue;

	/// <summary>
	/// 队列ID
	/// </summary>
	protected int	m_curLoopExecutedPosition;

    /// <summary>
    /// 继续执行标识
    /// </summary>
    protected bool	goNext;

	/// <summary>
	/// 超时标识
	/// </summary>
	protected bool	timeOvered;

	/// <summary>
	/// DEFAULT means idle, TICKING means running or waiting, and END means finished, pending reset
	/// on the next tick.
	/// </summary>
	protected TickState		curTickState;

	/// <summary>
	/// Only TickQueueDelegateSystem and StartTickQueueDelegateSystemSafe take this lock, and the
	/// other public methods change the same fields without it.
	/// </summary>
	private object locker = new object();
    #endregion


    #region 接口

    /// <summary>
    /// 增加命令
    /// </summary>
    /// <param name="overTimeClock"></param>
    /// <param name="mainFunc"></param>
    /// <param name="offFunc"></param>
    public virtual void		AddFuncToLoop(QueueDelegate_Void mainFunc = null, 
											TimeOveredClock overTimeClock = null, 
											QueueDelegate_Bool offFunc = null	)
    {
        // Null arguments are replaced with defaults so each call adds exactly one entry to each
        // list and the index offset holds. The default action only clears goNext, the default
        // condition returns true, and the default clock has a duration of float.MaxValue.
        AddFuncToMainLoop(	mainFunc != null ? mainFunc : DefaultVoidFunc);
		AddOverTimeClock(	overTimeClock != null ? overTimeClock : defaultClock);
        AddFuncToOffLoop(	offFunc	!= null ? offFunc : DefaultBoolFunc);
    }


    /// <summary>
    /// 执行主命令
    /// </summary>
    void	DoFuncIteratively()
    {
        // Clearing goNext makes the next tick evaluate the condition before another command runs.
        goNext = false;
        if(m_mainQueue != null 
			&& m_mainQueue.Count > m_curLoopExecutedPosition )
        {
			curTickState = TickState.TICKING;
            m_mainQueue[m_curLoopExecutedPosition].Invoke();
			// Example: after main[0] runs, the position becomes 1, so clock[1] and condition[1]
			// are the ones added with that command.
			++m_curLoopExecutedPosition;

			if(m_overTimeClockQueue != null 
				&& m_overTimeClockQueue.Count > m_curLoopExecutedPosition 
				&& m_overTimeClockQueue[m_curLoopExecutedPosition] != null )
			{
				m_overTimeClockQueue[m_curLoopExecutedPosition].overTimeCloc.SetAlarm();
			}
        }
		else
		{
			// The position has reached the end of the main list, so the next tick will call
			// EndTickQueueDelegateSystem.
			curTickState = TickState.END;
		}
    }

	/// <summary>
	/// 重做当前位置的命令
	/// </summary>
    public void		DoFuncAgain()
    {
		// Steps back one place so the command that just ran, main[position-1], runs again.
		--m_curLoopExecutedPosition;
        DoFuncIteratively();
    }

	/// <summary>
	/// 执行指定位置命令
	/// </summary>
	/// <param name="index"></param>
	public void		DoTargetFunc(int index)
	{
		// The index is a main-list index, and the command there runs immediately.
		m_curLoopExecutedPosition = index;
		DoFuncIteratively();
	}

	/// <summary>
	/// 执行下一个命令
	/// </summary>
	public void		DoNextFunc()
    {
        DoFuncIteratively();
    }

	/// <summary>
	/// 检查当前命令条件
	/// </summary>
	public void		CheckFuncDecision()
	{
		timeOvered = false;
		// A timeout counts only when a clock exists at the current position and its OverTime()
		// returns true.
		if( m_overTimeClockQueue != null 
			&& m_overTimeClockQueue.Count > m_curLoopExecutedPosition 
			&& m_overTimeClockQueue[m_curLoopExecutedPosition] != null 
			&& m_overTimeClockQueue[m_curLoopExecutedPosition].overTimeCloc.OverTime() )
		{
			timeOvered = true;
		}
        if( !timeOvered )
        {
            goNext = true;
            if (m_offQueue != null 
				&& m_offQueue.Count > m_curLoopExecutedPosition )
            {
                // True lets the next tick run the next command, and false makes the next tick
                // check again.
                goNext = m_offQueue[m_curLoopExecutedPosition].Invoke(); 
            }
        }
        else
        {
            goNext = false;
			switch(m_overTimeClockQueue[m_curLoopExecutedPosition].timeOverCallBack)
			{
                case TimeOverCallBack.DEFAULT:
                    {
                        // The timeout is ignored here, and goNext stays false, so the check
                        // repeats on later ticks.
                        break;
                    }
				case TimeOverCallBack.DOAGAIN:
                    {
					    DoFuncAgain();
                        break;
                    }
				case TimeOverCallBack.DOLAST:
                    {
					    // The position is one past the command that just ran, so position-2 is the
					    // command before it, clamped to 0. Example: after main[3] the position is
					    // 4, so main[2] runs.
					    DoTargetFunc(Math.Max(0, m_curLoopExecutedPosition - 2));
                        break;
                    }
				case TimeOverCallBack.DONEXT:
                    {
					    // Runs main[position], the command after the one that timed out, without
					    // its condition passing.
					    DoTargetFunc(m_curLoopExecutedPosition);
                        break;
                    }
				case TimeOverCallBack.DOTIMER:
                    {
					    // Re-arms the same clock, so the condition keeps being checked until the
					    // next timeout.
					    m_overTimeClockQueue[m_curLoopExecutedPosition].overTimeCloc.SetAlarm();
                        break;
                    }
			}
        }
	}

	/// <summary>
	/// 进行队列系统滴答
	/// </summary>
	public void	TickQueueDelegateSystem()
	{
		lock(locker)
		{
		switch(curTickState)
		{
		case TickState.DEFAULT:
			{
				break;
			}
		case TickState.TICKING:
			{
                if(!goNext)
                {
				    // In TICKING, the ticks alternate: check until goNext is true, then run one
				    // command, which clears goNext again.
				    CheckFuncDecision();
                }
				else
				{
					DoFuncIteratively();
				}
				break;
			}
		case TickState.END:
			{
				// END resets the state to DEFAULT and the position to 0, so further ticks do
				// nothing until a restart.
				EndTickQueueDelegateSystem();
				break;
			}
		}
		}
	}


	/// <summary>
	/// 启动系统
	/// </summary>
	public void	StartTickQueueDelegateSystem()
	{
        EndTickQueueDelegateSystem();
		// Runs main[0] now and leaves the state as TICKING with goNext false, or as END if the
		// list is empty.
		DoFuncIteratively();
	}
	/// <summary>
	/// 启动系统 线程安全
	/// </summary>
	public void StartTickQueueDelegateSystemSafe()
	{
		lock(locker)
	    {	
            EndTickQueueDelegateSystem();

            curTickState = TickState.TICKING;
			// With goNext true, the first tick runs main[0] instead of checking a condition.
			goNext = true;
		}
	}
	/// <summary>
	/// 结束系统
	/// </summary>
	public void	EndTickQueueDelegateSystem()
	{
		curTickState = TickState.DEFAULT;
		goNext = false;
		m_curLoopExecutedPosition = 0;
	}

	/// <summary>
	/// 执行ID标识
	/// </summary>
	public int nextLoopExecutedPosition
	{
		// Equals the number of commands already run since the last reset, which is also the index
		// of the next main command.
		get { return m_curLoopExecutedPosition; }
	}
    #endregion
    #region 队列函数

    /// <summary>
    /// 插入主逻辑函数
    /// </summary>
    /// <param name="voidFunc"></param>
    protected virtual void	AddFuncToMainLoop(QueueDelegate_Void voidFunc)
    {
        if(voidFunc != null && m_mainQueue != null)
        {
            m_mainQueue.Add(voidFunc);
        }
    }

    /// <summary>
    /// 插入条件判断逻辑函数
    /// </summary>
    /// <param name="boolFunc"></param>
    protected virtual void	AddFuncToOffLoop(QueueDelegate_Bool boolFunc)
    {
        if(boolFunc != null && m_offQueue != null)
        {
            m_offQueue.Add(boolFunc);
        }
    }

    /// <summary>
    /// 插入超时时间限制定时器
    /// </summary>
    /// <param name="overTimeClock"></param>
    protected virtual void	AddOverTimeClock(TimeOveredClock overTimeClock)
    {
        if(overTimeClock != null && m_overTimeClockQueue != null)
        {
            m_overTimeClockQueue.Add(overTimeClock);
        }
    }
	#endregion


	#region 默认函数
	protected virtual void			DefaultVoidFunc()
	{
		goNext = false;
	}
	protected virtual bool			DefaultBoolFunc()
	{
		return true;
	}
	
    /// <summary>
    /// 默认计时器参数
    /// </summary>
    protected TimeOveredClock defaultClock
	{
		get
		{
			// A new clock object is built on every read, so seed and default entries never share
			// one.
			return new TimeOveredClock(new Common.CommonHelper.Clocks(float.MaxValue, true, null, null), TimeOverCallBack.DEFAULT);
		}
	}
    #endregion
    /// <summary>
    /// 超时计时器编号
    /// </summary>
    public class TimeOveredClock
    {
        /// <summary>
        /// 超时计时器
        /// </summary>
        public	Common.CommonHelper.Clocks			overTimeCloc;
        /// <summary>
        /// Read by CheckFuncDecision to choose what happens when overTimeCloc reports a timeout.
        /// </summary>
        public	TimeOverCallBack	timeOverCallBack;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="clock"></param>
        /// <param name="callBack"></param>
        public TimeOveredClock(Common.CommonHelper.Clocks clock, TimeOverCallBack callBack)
        {
            overTimeCloc = clock;
            timeOverCallBack = callBack;
        }
    }
	
	public delegate bool QueueDelegate_Bool();
	public delegate void QueueDelegate_Void();
	/// <summary>
	/// 队列系统执行数据标识
	/// </summary>
	public enum TickState
	{
		DEFAULT		= 0,
		TICKING		= 1,
		END			= 2,
	}

	/// <summary>
	/// 超时回调编码
	/// </summary>
	public enum TimeOverCallBack
	{
		DEFAULT		= 0,
		DOLAST		= 1,
		DOAGAIN		= 2,
		DONEXT		= 3,
		DOTIMER		= 4,
	}
}
