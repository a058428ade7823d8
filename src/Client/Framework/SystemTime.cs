/*
 * Keeps clocks for the client. ServerTime extrapolates the last server-supplied millisecond
 * timestamp by the local time passed since it was set. A run-time counter advances by the deltas
 * passed to Tick. GetMilliSeconds and GetMicroSeconds measure wall time since construction. The
 * remaining helpers convert between millisecond offsets from 1970-01-01 and DateTime, and format
 * or compare dates, reading the epoch in the device's current time zone.
 */
using System;
using UnityEngine;


namespace Client.Framework
{
	public class SystemTime : TSingleton<SystemTime>
	{
		public const long DAYS_PER_WEEK             = 7;
		public const long MAX_DAYS_PER_MONTH        = 31;                     // 一个月的最大天数
		public const long SECONDS_PER_MIN           = 60;                     // 1分钟60秒
		public const long SECONDS_PER_HOUR          = SECONDS_PER_MIN * 60;   // 1小时3600秒
		public const long SECONDS_PER_DAY           = SECONDS_PER_HOUR * 24;  // 1天86400秒
		public const long SECONDS_PER_WEEK          = SECONDS_PER_DAY * 7;    // 1周604800秒

		public const long MILLISECONDS_PER_SECOND   = 1000;                   // 1秒等于1000毫秒
		public const long MICROSECONDS_PER_SECOND   = 1000000;

		public const long TICKS_PER_SECOND          = 10000000;               // 1秒等于10000000Tick		

		/// <summary>
		/// 服务器时间=utc时间
		/// utc时间=服务器时间
		/// </summary>
		public long ServerTime
		{
			get
			{ 
				// Returns 0 until a positive server time has been set. Otherwise it adds the local
				// milliseconds elapsed since the setter ran; for example, setting 1,000,000 and
				// reading 2,500 ms later gives 1,002,500.
				if( m_ServerTime <= 0 )
					return 0;
				return m_ServerTime + ConvertDateTimeToUTC(System.DateTime.Now) - m_ClientTime;
			}
			set
			{
				m_ServerTime = value;
				// Recording the local time at the moment of setting gives the getter its starting
				// point for elapsed time.
				_ResetClientTime();
			}
		}

		private long m_ServerTime;
		private long m_ClientTime;

		//////////////////////////////////////////////////////////////////////////
		private DateTime		m_BeginTime;                    //当前运行的开始时间
		private long			m_CurrentRunTime;	            //当前运行时长

		//////////////////////////////////////////////////////////////////////////
		public void Tick( long deltaTimeInMillisecond )  
        {
           // Milliseconds accumulate here and are reset to zero only during construction.
           m_CurrentRunTime += deltaTimeInMillisecond;       
        }

		//时间计数
		public long GetCurrentRunTime()
		{
			return m_CurrentRunTime;
		}

		//时间计数秒
		public int GetCurrentRunTimeSeconds()
		{
			// Integer division truncates, so 2,999 ms gives 2.
			return (int)(m_CurrentRunTime / SystemTime.MILLISECONDS_PER_SECOND);
		}

		/// <summary>
		/// 获取当前系统时间的毫秒数(从指定的开始时间到当前系统时间经过的时间)
		/// </summary>
		public long GetMilliSeconds()
		{
			long _lTicks = System.DateTime.Now.Ticks - m_BeginTime.Ticks;
			// DateTime ticks are 100 ns, so ticks × 1000 / 10,000,000 gives milliseconds.
			// Multiplying before dividing keeps sub-second precision.
			return  SystemTime.MILLISECONDS_PER_SECOND * _lTicks / SystemTime.TICKS_PER_SECOND;
		}

		public long GetMicroSeconds()
		{
			long _lTicks = System.DateTime.Now.Ticks - m_BeginTime.Ticks;
			return SystemTime.MICROSECONDS_PER_SECOND * _lTicks / SystemTime.TICKS_PER_SECOND;;
		}

		private SystemTime()
		{         
			_ResetTime();			
			// _ResetTime zeroes m_ClientTime, so it has to be set again after that call.
			m_ClientTime = ConvertDateTimeToUTC( System.DateTime.Now );
		}

		private void _ResetTime()
		{
			m_ServerTime       = 0;
            m_ClientTime       = 0;
            m_BeginTime        = System.DateTime.Now;            
            m_CurrentRunTime   = 0;					
		}

		private void _ResetClientTime()
		{
			m_ClientTime = ConvertDateTimeToUTC( System.DateTime.Now );
		}

		#region 时间格式
		public bool IsTheSameDay(long first, long second)
		{
			return GetDateInt(first) == GetDateInt(second);
		}

		public bool IsTheSameDay(long first, long second, long delta)
		{
			// delta shifts both timestamps before the comparison, which moves the day boundary.
			// With a delta of minus 5 hours in ms, 04:00 counts as the previous day.
			return GetDateInt(first + delta) == GetDateInt(second + delta);
		}
		/// <summary>
		/// 获取24小时格式的日期  YYYYMMDD
		/// </summary>
		public int GetDateInt(long utc)
		{
			DateTime dateTime = ConvertUTCDatetime(utc);
			// Packs the date as decimal digits: year 2017, month 5, day 26 gives 20170526.
			return dateTime.Year * 10000 + dateTime.Month * 100 + dateTime.Day;
		}

		/// <summary>
		/// 获取今天0点的时间戳（毫秒）
		/// </summary>
		public long GetZeroTime(long utc)
		{
			DateTime dateTime = ConvertUTCDatetime(utc);			
			// Subtracts the hour, minute and second parts but not the milliseconds. An input at
			// 14:52:20.250 therefore returns midnight plus 250 ms.
			utc -= (dateTime.Hour   * SECONDS_PER_HOUR   * MILLISECONDS_PER_SECOND);
			utc -= (dateTime.Minute * SECONDS_PER_MIN    * MILLISECONDS_PER_SECOND);
			utc -=  dateTime.Second * MILLISECONDS_PER_SECOND;
			return utc;
		}

		/// <summary>
		/// 获取现在日期
		/// </summary>
		public int GetCurrentDateInt()
		{
			return GetDateInt(ServerTime);
		}

		/// <summary>
		/// 将UTC时间转为C#的DateTime
		/// </summary>
		public DateTime ConvertUTCDatetime(long utc)
		{
			// The epoch is converted to local time first, so adding the milliseconds yields local
			// wall time.
			DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
			startTime = startTime.AddMilliseconds(utc);
			return startTime;
		}

		/// <summary>
		/// 将C#的DateTime转为UTC时间
		/// </summary>
		public long ConvertDateTimeToUTC(System.DateTime time)
		{
			DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
			return (long)(time - startTime).TotalMilliseconds;
		}

		/// <summary>
		/// 获取一周中的第几天
		/// </summary>
		public int GetDayOfWeek(long utc)
		{
			DateTime dateTime = ConvertUTCDatetime(utc);
			// DayOfWeek numbers Sunday as 0. It is remapped to 7 so that Monday to Sunday give 1
			// to 7.
			if (dateTime.DayOfWeek == DayOfWeek.Sunday)
				return 7;
			return (int)dateTime.DayOfWeek;
		}

		/// <summary>
		/// 获取月份的天数
		/// </summary>
		public int DaysInMonth(long utc)
		{
			DateTime dateTime = ConvertUTCDatetime(utc);
			return DateTime.DaysInMonth(dateTime.Year, dateTime.Month);
		}

		/// <summary>
		/// 与当前时间相差多少天(取整)
		/// </summary>
		public int BetweenDaysWithCurrent(long utc)
		{
			// Truncates toward zero: a timestamp 36 hours ago gives 1, and a future timestamp
			// gives zero or a negative count.
			return (int)((ServerTime - utc) / 24 / 3600 / 1000);
		}

		/// <summary>
		/// 获取一个月第几周
		/// </summary>
		/// <param name="utc"></param>
		/// <returns></returns>
		public int GetWeekOfMonth(long utc)
		{
			// Weeks start on Monday. The first day of the month is found by stepping back day − 1
			// days, and add1 counts the days before the first Monday. For a month starting on
			// Wednesday (3), add1 = 5. On day 20, day2 = 15, so 15 / 7 = 2, plus 1 for the
			// remainder, plus 1 for the leading partial week, gives week 4.
			int day = GetDateInt(utc) % 100;
			long firstDayTime = (day - 1) * SECONDS_PER_DAY * MILLISECONDS_PER_SECOND;
			int firstDayWeekday = GetDayOfWeek(utc - firstDayTime);
			int add1 = 0;
			if (1 != firstDayWeekday)
			{
				add1 = 7 - firstDayWeekday + 1;
			}

			int day2 = day - add1;
			// Days inside the leading partial week belong to week 1.
			if (day2 <= 0)
				return 1;
			int wk = day2 % 7 == 0 ? 0 : 1;
			int add = 0 < add1 ? 1 : 0;
			return day2 / 7 + wk + add;
		}

		/// <summary>
		/// 获取24小时制时分秒(HH:MM:SS) （参数为总秒）
		/// </summary>
		public static string GetTimeFormat(long time)
		{
			// Hours are not wrapped at 24, so 90,061 seconds gives 25:01:01.
			return string.Format("{0:D2}:{1:D2}:{2:D2}", time / SECONDS_PER_HOUR, time % SECONDS_PER_HOUR / SECONDS_PER_MIN, time % SECONDS_PER_HOUR % SECONDS_PER_MIN);
		}

		/// <summary>
		/// 分秒数一求秒 (参数为总秒)
		/// </summary>
		public static string GetTimeMinFormat(long time)
		{
			// Minutes are not wrapped at 60, so 3,725 seconds gives 62:05.
			return string.Format("{0:D2}:{1:D2}", time / SECONDS_PER_MIN, time % SECONDS_PER_MIN);
		}

		/// <summary>
		/// 自定义时间
		/// </summary>
		public string GetDateByFormat(long utc, string format)
		{
			return ConvertUTCDatetime(utc).ToString(format);
		}

		public string GetStrByFormat(string timeStamp, string format)
		{
			System.DateTime time = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
			long lTime;
			// A 10-digit stamp is read as seconds and padded with seven zeros to reach 100 ns
			// ticks. Any other length is read as milliseconds and padded with four zeros.
			if(timeStamp.Length.Equals(10))
			{
				lTime = long.Parse(timeStamp + "0000000");
			}
			else
			{
				lTime = long.Parse(timeStamp + "0000");
			}
			System.TimeSpan toNow = new TimeSpan(lTime);
			System.DateTime dateTime = time.Add(toNow);
			return dateTime.ToString(format);
		}

		/// <summary>
		/// 需要时间格式（2017-5-26 14:52:20）
		/// </summary>
		public long ParseDate( string date )
		{
			// Returns -1 for null, empty or "-1" input.
			if( string.IsNullOrEmpty(date) || date.Equals("-1"))
				return -1;
			long serverTime = ServerTime;
			long clientTime = ConvertDateTimeToUTC( System.DateTime.Now );
			// dif is the server clock's offset from the device clock. It is added at the end so
			// the parsed local time is expressed on the server's clock.
			long dif = serverTime - clientTime;

			string getDate = string.Empty;
			// A value without '-' is treated as a time of day and prefixed with the server's
			// current year, month and day.
			if( !date.Contains("-") )
			{
				int now = GetDateInt(serverTime);
				int day = now%100;
				int year = now/10000;
				int month = now/100%100;
				getDate = year + "-" + month + "-" + day + " ";
			}

			DateTime _date = DateTime.Parse(getDate + date);
			return ConvertDateTimeToUTC(_date) + dif;
		}

		#endregion
	}
}
