using UnityEngine;

/// <summary>
/// The game clock. Each hour set dispatches timerEventHourChange; hour 24 rolls over to hour 0 of
/// the next day and dispatches the day, week and month changes it causes.
/// </summary>
public class TimerManager
{
	// Real seconds of one game hour.
	public static float secondEquivalenceHour = 10f;

	private static int _hour = 8;
	public static int day = 1;
	// 1 is Sunday and 7 Saturday, so 2 to 6 are the working days.
	public static int weekday = 2;
	public static int month = 1;
	public static int year = 2016;

	public static int hour {
		get { return _hour; }
		set {
			_hour = value;
			if (_hour > 23) {
				_hour = 0;
				nextDay ();
			}
			CylerexActivity.dispatchListener (new CylerexEvent ("timerEventHourChange"));
		}
	}

	private static void nextDay ()
	{
		bool weekChange = false;
		bool monthChange = false;

		weekday++;
		if (weekday > 7) {
			weekday = 1;
			weekChange = true;
		}

		day++;
		if (day > endMonth ()) {
			day = 1;
			month++;
			monthChange = true;
			if (month > 12) {
				month = 1;
				year++;
			}
		}

		CylerexActivity.dispatchListener (new CylerexEvent ("timerEventDayChange"));
		if (weekChange) {
			CylerexActivity.dispatchListener (new CylerexEvent ("timerEventWeekChange"));
		}
		if (monthChange) {
			CylerexActivity.dispatchListener (new CylerexEvent ("timerEventMonthChange"));
		}
	}

	/// <summary>
	/// Sets the clock without dispatching any event, as a load does.
	/// </summary>
	public static void setTime (int _h, int _d, int _wd, int _m, int _y)
	{
		_hour = _h;
		day = _d;
		weekday = _wd;
		month = _m;
		year = _y;
	}

	public static void setDefault ()
	{
		setTime (8, 1, 2, 1, 2016);
	}

	// Days in the current month.
	public static int endMonth ()
	{
		return System.DateTime.DaysInMonth (year, month);
	}
}
