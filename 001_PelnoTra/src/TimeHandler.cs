/*
 * Keeps a game clock that is seeded from server time and advanced by local system seconds, and
 * schedules callbacks against it. SetCurTime marks the clock synced and runs callbacks that
 * AddFunc queued before sync. AddFunc turns a time-of-day or weekday string into a due time on the
 * GetCurTime scale and keeps one entry per ActionType. Tick, polled every few seconds, fires due
 * entries and interval counters and then pushes them forward. The remaining methods convert
 * between these seconds, DateTime values and display strings.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;
using Welfare;
using Daily;

/// <summary>
/// A repeating trigger read by GameTime.Tick: when GetCurTime reaches m_beginTime, a TimeInterval
/// signal is emitted and m_beginTime advances by m_intervalSeconds.
/// </summary>
public class TimeIntervalConter
{
	public ulong m_beginTime;
	public ulong m_intervalSeconds;

	public TimeIntervalConter( ulong beginTime, ulong intervalSeconds )
	{
		m_beginTime = beginTime;
		m_intervalSeconds = intervalSeconds;
	}
}

public static class GameTime
{
	/// <summary>
	/// A scheduled callback: time is its due moment on the GetCurTime scale, and addTime is how far
	/// it moves forward after each run.
	/// </summary>
	private class TimeAction
	{
		public ActionType type;

		public string timeStr;

		public ulong time;

		public Action action;

		public ulong addTime = 86400uL;
	}

	public const uint oneDaySecond = 86400u;

	public const uint oneHourSecond = 3600u;

	public const uint oneMinuteSecond = 60u;

	private const string StrTimeZero = "00:00";

	// 1970到设定为0的秒
	public static readonly System.DateTime beginAt = new System.DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );

	private static ulong totalSecond = (ulong)(beginAt - System.DateTime.MinValue).TotalSeconds;

	/// <summary>
	/// Server value from the previous SetCurTime, used to decide whether pending actions may run.
	/// </summary>
	private static ulong lastCheckTime = 0uL;

	private static ulong lastGameTime = 0uL;

	private static ulong lastSystemTime = 0uL;

	private static List<TimeAction> actions = new List<TimeAction>();

	private static int gameStartTime = 0;

	public static List<TimeIntervalConter> lstInterCounter = new List<TimeIntervalConter>();

	// 设定本地为0的偏移
	private const ulong daysFrom = 62167219200uL;

	public static void Startup()
	{
		gameStartTime = Utils.GetSystemTicksMS();
	}

	public static double GetNowTimeMillisecond()
	{
		return (double)(Utils.GetSystemTicksMS() - gameStartTime);
	}

	public static System.DateTime GetYouWantTime( double time )
	{
		return beginAt.AddSeconds( time - 62167219200 );
	}

	private static bool isSyncServerTime = false;

	private static List<Action> actionList = new List<Action>();

	public static bool isSyncTime
	{
		get{return isSyncServerTime;}
	}
	
	public static uint SetCurTime
	{
		set
		{
			isSyncServerTime = true;
			lastGameTime = value;
			lastSystemTime = (ulong)Utils.GetSystemTicksSec();

			// 执行等待中的方法
			if( actionList.Count > 0 && ( value - lastCheckTime ) < 60 )
			{
				// Pending actions run only when the new value is less than 60 seconds after the
				// previous one. A first set with a large server value compares against zero, and a
				// value below the previous one wraps in unsigned arithmetic, so neither case runs
				// them. They run newest first, and each is removed after it runs.
				int count = actionList.Count;
				for(int i = count -1;i>=0;i--)
				{
					if( null != actionList[i] )
					{
						actionList[i]();
					}
					actionList.RemoveAt( i );
				}
			}

			lastCheckTime = value;
		}
	}
	
	public static ulong GetCurTime
	{
		get {
			// Example: the server sent 1000 when the local clock read 50; at local 80 this returns
			// 1030.
			return lastGameTime + (ulong)Utils.GetSystemTicksSec() - lastSystemTime;
		}
	}

	/// <summary>
	/// 获取当前绝对时间
	/// </summary>
	/// <value>The get current absolute time.</value>
	public static ulong GetCurAbsoluteTime
	{
		get {
			return GetCurTime + totalSecond;
		}
	}

	public static ulong GetCurServeTime
	{
		get {
			return GetCurTime + daysFrom;
		}
	}

	public static System.DateTime GetCurDateTime
	{
		get {
		        try
		        {
		            // AddSeconds throws when the result falls outside DateTime's range; the catch
		            // logs this and falls back to the local UTC clock.
		            return beginAt.AddSeconds(GetCurTime);    
		        }
		        catch(Exception e)
		        {
		            ULogFile.sharedInstance.Log(e);
		            return System.DateTime.UtcNow;
		        }

		}
	}

	/// <summary>
	/// 得到时间差
	/// </summary>
	private static long GetDifTime( string time, ulong second )
	{
		// Both strings are parsed with today's date, so the difference is purely between times of
		// day, and it is negative when the target has already passed today.
		System.DateTime dst = System.Convert.ToDateTime( time );
		System.DateTime src;
		src = System.Convert.ToDateTime( beginAt.AddSeconds( second ).ToLongTimeString() );
		
		return (long)( dst - src ).TotalSeconds;
	}

	/// <summary>
	/// 添加自定义方法
	/// </summary>
	/// 设置定时做一些事情,不要在函数内部调用GameTime.AddFunc会崩溃
	public static void AddFunc( ActionType type, Action action, string time )
	{
		// 如果已同步服务器时间
		if (isSyncTime == true )
		{
			AddFunc( type, GetCurServeTime, action, time );
		}
		else
		{
			// Deferred until SetCurTime runs it, at which point the call takes the synced branch.
			actionList.Add( () => { AddFunc( type, action, time );} );
		}
	}

	public static void AddFunc( ActionType type, ulong setTime, Action action, string time )
	{
		if( ( action != null ) && ( time != null ) )
		{
			// Removing every entry of the same type first keeps at most one scheduled action per
			// type, so adding again replaces the old one.
			for( int i = actions.Count - 1; 0 <= i; --i )
			{
				if( actions[i].type == type )
				{
					actions.RemoveAt( i );
				}
			}
			
			TimeAction timeAction = new TimeAction();
			timeAction.action = action;
			timeAction.timeStr = time;
			timeAction.type = type;
			// Example: "08:00" with the clock at 09:30 gives -5400, which CheckTime wraps to
			// 81000, so the action is due 22.5 hours from now.
			timeAction.time = CheckTime( GetDifTime( time, setTime ) ) + GetCurTime;
			
			actions.Add( timeAction );
		}
	}

	public static void AddFunc( ActionType type, ulong setTime, Action action, string time, System.DayOfWeek day )
	{
		if( ( action != null ) && ( time != null ) )
		{
			for( int i = actions.Count - 1; 0 <= i; --i )
			{
				if( actions[i].type == type )
				{
					actions.RemoveAt( i );
				}
			}

			System.DateTime curServeTime = GetCurDateTime;
			// Weeks start on Monday here: Sunday steps back six days, and other days step back to
			// day 1.
			System.DateTime monday = curServeTime.AddDays( curServeTime.DayOfWeek == System.DayOfWeek.Sunday ? -6 : 1 - Convert.ToInt32( curServeTime.DayOfWeek.ToString( "d" ) ) );
			// tuesday holds whichever weekday was requested, with Sunday six days after Monday.
			// Example: on Wednesday at 10:00, asking for Monday "09:00" gives a target of -176400
			// seconds, which the weekly wrap lifts to 428400, the next Monday.
			System.DateTime tuesday = monday.AddDays( day == System.DayOfWeek.Sunday ? 6 : (int)day - 1 );
			System.TimeSpan ts = Convert.ToDateTime( time ) - Convert.ToDateTime( "0:00" );
			tuesday = tuesday.Date.AddSeconds( (ulong)ts.TotalSeconds );
			
			TimeAction timeAction = new TimeAction();
			timeAction.action = action;
			timeAction.timeStr = time;
			timeAction.type = type;
			timeAction.time = CheckTime( ( tuesday - curServeTime ).TotalSeconds, oneDaySecond * 7 ) + GetCurTime;
			
			actions.Add( timeAction );
		}
	}

	public static ulong CheckTime( double time, uint TimeInterval = oneDaySecond )
	{
		// Adds whole intervals until the value is non-negative; the cast truncates any fraction.
		while( time < 0 )
		{
			time += TimeInterval;
		}
		return (ulong)time;
	}

	public static void TransSecondsToTime( int seconds, out int hour, out int minute, out int second )
	{
		hour = 0;
		minute = 0;
		second = 0;
		// Example: 3725 gives 1 hour, 2 minutes and 5 seconds; zero or negative input gives all
		// zeros.
		if( seconds > 0 )
		{
			hour = seconds / (int)oneHourSecond;
			int gonSeconds = seconds % (int)oneHourSecond;
			if( gonSeconds > 0 )
			{
				minute = gonSeconds / (int)oneMinuteSecond;
				second = gonSeconds % (int)oneMinuteSecond;
			}
		}
	}

	/// <summary>
	/// 根据服务器时间戳获取改时间
	/// </summary>
	/// <returns>The data time by ser time.</returns>
	/// <param name="time">Time.</param>
	public static System.DateTime GetDataTimeBySerTime( ulong time )
	{
		return beginAt.AddSeconds( time - daysFrom );
	}

	// 时间区间
	public static bool IsInTimeSection( int startMinu, int endMinu, List<DayOfWeek> weeksDay = null )
	{
		DateTime now = GetCurDateTime;

		bool isWeekOpen = (weeksDay != null) ? weeksDay.Contains( now.DayOfWeek ) : true;
		int curMinu = now.Hour*60 + now.Minute;
		// Half-open range in minutes since midnight: 600 to 720 covers 10:00 to 11:59. A range
		// whose start is not below its end never matches.
		bool isTimeOpen = (curMinu >= startMinu) && ( curMinu < endMinu );

		return isWeekOpen && isTimeOpen;
	}
	
	static float nextTickTime = 0f;
	public static float waitTickTime = 5f;
	public static void Tick()
	{
		if( Time.time >  nextTickTime )
		{
			// The next slot is booked before the sync check, so unsynced ticks are throttled too.
			nextTickTime = Time.time + waitTickTime;
			// 如果不同步时间...不进行下面动作
			if( false == isSyncTime ) return ;

			ulong time = GetCurTime;
			for( int i = 0 ; i < actions.Count ; i++ )
			{
				if( actions[i].time <= time )
				{

					actions[i].action();
					// Only one period is added per tick, so an action that is far behind fires
					// again on later ticks until it catches up.
					actions[i].time += actions[i].addTime;
				}
				if( actions[i].type == ActionType.PartnerDay )
				{
					// Debug 
					ULogFile.sharedInstance.LogError( string.Format( "距离更新还剩：{0}秒",(actions[i].time - time)) );
				}
			}

			//环境时间
			for( int i = 0; i < lstInterCounter.Count; i++ )
			{
				if( lstInterCounter[i].m_beginTime <= time )
				{
					Game.Sig.Time.emit_TimeInterval( lstInterCounter[i].GetHashCode(), lstInterCounter[i].m_beginTime );
					lstInterCounter[i].m_beginTime += lstInterCounter[i].m_intervalSeconds;
				}
			}

			// 每天轮换一次
			Singleton<WelfareManager>.Instance.CalculationLotteryTime();

		}

	}

	//Test
	public static string GetTime()
	{
		DateTime nowDateTime = GetCurDateTime;
		string dataStr = nowDateTime.ToString( "yyyy/MM/dd" );
		string timeStr = nowDateTime.ToString( "HH/mm/ss" );

		string str = string.Format( "GS Time --> Data {0} Time {1}", dataStr, timeStr );

		return str;
	}

	public static string GetTimeDescrip( ulong timeData )
	{
		ulong days = timeData / oneDaySecond;

		timeData = timeData % oneDaySecond;
		ulong hours = timeData / oneHourSecond;

		timeData = timeData % oneHourSecond;
		ulong minutes = timeData / oneMinuteSecond;

		ulong seconds = timeData % oneMinuteSecond;

		// Minutes and seconds are always included, even when zero.
		string str = string.Format( "{0}{1}{2}{3}", minutes, Locale.TextManager.GetText_S( Locale.TextDef.TimeHandler_18 ), seconds,
		                           Locale.TextManager.GetText_S( Locale.TextDef.RiseDif_Miao ) );
		              
		if( hours > 0 )
		{
			str = hours.ToString() + Locale.TextManager.GetText_S( Locale.TextDef.Welfare_FewHouer ) + str;
		}

		// Example: 93784 seconds is 1 day, 2 hours, 3 minutes and 4 seconds; once a day is
		// present, only the day count is kept.
		if( days > 0 ){
			str = days.ToString() + Locale.TextManager.GetText_S( Locale.TextDef.Common_Day );
		}

		return str;
	}

	/// <summary>
	/// 获取Time_Displayer格式的时间 
	/// dd.MM HH:mm
	/// </summary>
	/// <returns>The time m.</returns>
	/// <param name="time">Time.</param>
	public static string GetTimeMDHM( System.DateTime time )
	{
		string str = string.Empty;
		str = time.ToString( "dd.MM HH:mm" );
		return str;
	}
	
	/// <summary>
	/// 获取Time_Displayer格式的时间 
	/// dd.MM.yyyy
	/// </summary>
	/// <returns>The time m.</returns>
	/// <param name="time">Time.</param>
	public static string GetTimeYMD( System.DateTime time )
	{
		string str = string.Empty;
		str = time.ToString( "dd.MM.yyyy" );
		return str;
	}
	
	/// <summary>
	/// 获取Time_Displayer格式的时间 
	/// dd.MM.yyyy HH:mm
	/// </summary>
	/// <returns>The time M d.</returns>
	/// <param name="time">Time.</param>
	public static string GetTimeYMDHM( System.DateTime time )
	{
		string str = string.Empty;
		str = time.ToString( "dd.MM.yyyy HH:mm" );
		return str;
	}
}
