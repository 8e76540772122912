/*
 * Registers local notifications through PlatformHelper.Notifications. SetupConfigedNotificationss
 * first clears id "0". It then reads each Database.Notification row and parses its day_time and
 * param strings into date and time parts. Weekly rows go to AddWeekCycleNotification and the other
 * listed types to AddNotification. The TType overload turns the configured type into a RepeatType,
 * which reaches the platform as a uint. The shorter overloads build an id from their time values.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

public class LocalNotification
{
    /// <summary>
    /// Bit flags passed on as a uint: Year is 4, Month 8, Day 16, Hour 32, Minute 64, WeekOfYear
    /// 8192.
    /// </summary>
    public enum RepeatType
    {
        None    = 0,
        Year    = 1 << 2,
        Month   = 1 << 3,
        Day     = 1 << 4,
        Hour    = 1 << 5,
        Minute  = 1 << 6,
        WeekOfYear = 1 << 13
    }

    public static void SetupConfigedNotificationss()
    {
        RemoveNotification("0");
        List<int> keys = Database.Notification.GetKeys();
        for (int i = 0; i < keys.Count; ++i)
        {
            Database.Notification notify = Database.Notification.Get(keys[i]);

            Database.Notification.TType type = (Database.Notification.TType)notify.type;

            // Rows whose type lies outside [MIN, MAX) are skipped, as are in-range types the
            // switch below does not list.
            if (type >= Database.Notification.TType.MIN && type < Database.Notification.TType.MAX)
            {
                // -1 marks a date part the type does not use; a TryParse that fails still
                // overwrites it with 0.
                int year = -1;
                int month = -1;
                int day = -1;

                int weekday = -1;

                int utchour = 0;
                int utcmin = 0;

                // day_time holds hour and minute joined by '_', e.g. "21_30" gives 21 and 30; any
                // other number of parts leaves both at 0.
                string[] _ary = notify.day_time.Split(new char[]{'_'});

                if (_ary.Length == 2)
                {
                    Int32.TryParse(_ary[0] , out utchour);
                    Int32.TryParse(_ary[1], out utcmin);
                }

                switch (type)
                {
                    case Database.Notification.TType.At_Once:
                    case Database.Notification.TType.Every_Day: //hour min
                    case Database.Notification.TType.Every_Month://day hour min
                    case Database.Notification.TType.Every_Year:
                    case Database.Notification.TType.Every_Hour://min
                        {
                            // param depends on the type: year_month_day for At_Once, month_day for
                            // Every_Year and the day alone for Every_Month. Every_Day and
                            // Every_Hour leave all three at -1.
                            if (type == Database.Notification.TType.At_Once)
                            {
                                _ary = notify.param.Split(new char[] { '_' });
                                if (_ary.Length == 3)
                                {
                                    Int32.TryParse(_ary[0], out year);
                                    Int32.TryParse(_ary[1], out month);
                                    Int32.TryParse(_ary[2], out day);
                                }
                            }
                            else if (type == Database.Notification.TType.Every_Year)
                            {
                                _ary = notify.param.Split(new char[] { '_' });
                                if (_ary.Length == 2)
                                {
                                    Int32.TryParse(_ary[0], out month);
                                    Int32.TryParse(_ary[1], out day);
                                }
                            }
                            else if (type == Database.Notification.TType.Every_Month)
                            {
                                Int32.TryParse(notify.param, out day);
                            }

                            AddNotification(type, notify.id.ToString(), year, month, day, utchour, utcmin, notify.title, notify.desc);
                        }
                        break;
                    case Database.Notification.TType.Every_Week:
                        {
                            // A weekly row's param is the weekday number alone; text that does not
                            // parse gives 0.
                            Int32.TryParse(notify.param, out weekday);
                            AddWeekCycleNotification(notify.id.ToString(), utchour, utcmin, weekday, notify.title, notify.desc);
                        }
                        break;
                    default:break;
                }
            }
        } 
    }

    public static void RemoveNotification(string _id)
    {
        PlatformHelper.Notifications.RemoveLocalNotification(_id);
    }

    /// <summary>
    /// AddWeekCycleNotification -- 天数为weekday 例如1为周日。
    /// trigger time 为utc。
    /// </summary>
    public static void AddWeekCycleNotification(int hour, int min, int weekday, string title, string desc)
    {
        // The id is hour_min_weekday, e.g. 9, 0, 2 gives "9_0_2", so two calls with the same time
        // and weekday share one id.
        string _id = string.Format("{0}_{1}_{2}", hour, min, weekday);
        AddWeekCycleNotification(_id, hour, min, weekday, title, desc);
    }

    public static void AddWeekCycleNotification( string _id , int hour, int min, int weekday, string title, string desc)
    {
        PlatformHelper.Notifications.AddWeekLocalNotification(_id, hour, min, weekday, title, desc);
    }

    /// <summary>
    /// AddNotification
    /// trigger time 为utc。
    /// </summary>
    public static void AddNotification( int year, int month, int day, int hour, int min, string title, string desc)
    {
        // The id joins all five values with '_', and the notification is registered with no
        // repeat.
        string _id = string.Format("{0}_{1}_{2}_{3}_{4}", year, month, day, hour, min);
        AddNotification(RepeatType.None, _id, year, month, day, hour, min, title, desc);
    }

    /// <summary>
    /// Repeat type -- RepeatType Enum
    /// AddNotification
    /// notice type -- at once  repeat type is none 
    /// trigger time 为utc。
    /// </summary>
    public static void AddNotification(Database.Notification.TType type, string _id, int year, int month, int day, int hour, int min, string title, string desc)
    {
        RepeatType _realType = RepeatType.None;
        // TType values not listed keep RepeatType.None. Every_Week maps to WeekOfYear here, though
        // the configured rows send weekly entries through AddWeekCycleNotification instead.
        switch (type)
        {
            case Database.Notification.TType.At_Once:
                _realType = RepeatType.None;
                break;
            case Database.Notification.TType.Every_Year:
                _realType = RepeatType.Year;
                break;
            case Database.Notification.TType.Every_Month:
                _realType = RepeatType.Month;
                break;
            case Database.Notification.TType.Every_Day:
                _realType = RepeatType.Day;
                break;
            // Hourly repeats map to the Hour unit.
            case Database.Notification.TType.Every_Hour:
                _realType = RepeatType.Hour;
                break;
            case Database.Notification.TType.Every_Week:
                _realType = RepeatType.WeekOfYear;
                break;
            default:break;
        }
        AddNotification(_realType, _id, year, month, day, hour, min, title, desc);
    }

    /// <summary>
    /// Only the flag is converted; the id, time parts, title and text pass through unchanged.
    /// </summary>
    public static void AddNotification(RepeatType rt, string _id, int year, int month, int day, int hour, int min, string title, string desc)
    {
    	PlatformHelper.Notifications.AddLocalNotification((uint)rt, _id, year, month, day, hour, min, title, desc); 
    }
}
