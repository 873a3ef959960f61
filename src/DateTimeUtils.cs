/*
 * Saves a DateTime to PlayerPrefs as six '#'-separated fields (year, month, day, hour, minute,
 * second), later reports the seconds left until that moment, and formats a number of seconds as a
 * clock string. Callers store a future time with PutDateTime and then poll GetDurationMinute with
 * the same key.
 */
using UnityEngine;
using System;
using System.Text;
public class DateTimeUtils : MonoBehaviour {
	private static DateTimeUtils instance; 
	// Tạo một static Instance
	public static DateTimeUtils GetInstance(){
		// Quản lý theo mô hình Singleton.
		if (instance == null) { 
			instance = new DateTimeUtils();
		}
		return instance;
	}
	void Start () {
	}
	private string GetPutDateTime(string key) {
		return	PlayerPrefs.GetString (key," ");
	}
	public void PutDateTime(DateTime dateInput,string key){
		string time = dateInput.Year + "#" + dateInput.Month + "#"  + dateInput.Day +
			"#"  + dateInput.Hour + "#" + dateInput.Minute + "#" + dateInput.Second + "";
		PlayerPrefs.SetString (key, time);
		PlayerPrefs.Save ();
	}
	public float GetDurationMinute(string key){
		// A key that is missing or holds at most one non-space character counts as unset and gives
		// about zero. Otherwise the result is positive before the stored time and negative after
		// it, in seconds despite the method name.
		if (PlayerPrefs.GetString (key).Trim ().Length > 1) {
			string[] date = GetPutDateTime (key).Split(new char[]{'#'});
			// Milliseconds are never stored, so the countdown is accurate only to the second.
			DateTime storedDate = new DateTime (int.Parse(date[0]),int.Parse(date[1]),int.Parse(date[2]),int.Parse(date[3]),int.Parse(date[4]),int.Parse(date[5]));
			TimeSpan remaining = storedDate - DateTime.Now;
			return (float)remaining.TotalSeconds;
		} else {
			DateTime now = DateTime.Now;
			TimeSpan remaining = now-DateTime.Now;
			return (float)remaining.TotalSeconds;
		}
	}
	/// <summary>
	/// Example: 3725 seconds is 1 h 2 m 5 s, giving "1:02:05", and 65 seconds gives "01:05". Days
	/// appear only when non-zero, and hours appear whenever days or hours are non-zero.
	/// </summary>
	public string GetStringDateTime(float duration){
		TimeSpan timespan = TimeSpan.FromSeconds(duration);
		string strday = string.Empty,strhour = string.Empty ,strminute = string.Empty, strsecond = string.Empty;
		int second = timespan.Seconds, minute = timespan.Minutes, hour = timespan.Hours, day = timespan.Days;
		if (day > 0) {
			strday = (day + ":");
		}
		if (day > 0 || hour > 0) {
			strhour = (hour + ":");
		}
		strminute = ((minute >= 10) ? ("" + minute) : ("0" + minute)) + ":";
		strsecond = ((second >= 10) ? ("" + second) : ("0" + second)) + "";
		if (minute == 0) {
			strminute = ("00:");
		}
		return strday + strhour + strminute + strsecond ;
	}
}
