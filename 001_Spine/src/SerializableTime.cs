/*
 * Holds a DateTime as year, day of year and milliseconds since midnight, fields the serializer can
 * persist, and rebuilds a DateTime from them. Kind and sub-millisecond ticks are not kept.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializableTime
{
	public int year;
	public int day;
	public int milliseconds;

	public SerializableTime()
	{
		FromDateTime(DateTime.Now);
	}

	public SerializableTime(DateTime time)
	{
		FromDateTime(time);
	}

	public void FromDateTime(DateTime time)
	{
		year = time.Year;
		day = time.DayOfYear;
		// E.g. 13:05:07.250 gives 13*3600000 + 5*60000 + 7*1000 + 250 = 47107250.
		milliseconds = time.Hour * 3600000 + time.Minute * 60000 + time.Second * 1000 + time.Millisecond;
	}

	public DateTime ToDateTime()
	{
		DateTime time = new DateTime(year, 1, 1);
		time = time.AddDays((double)(day - 1));
		time = time.AddMilliseconds((double)milliseconds);
		return time;
	}
}
