/*
 * Holds one integer event argument, given directly or parsed from the first string of a parameter
 * array, and exposes it as a single integer slot.
 */
using System;

public class EventArgs1Int : EventArgs
{
	public int arg;
	public EventArgs1Int(int a)
	{
		arg = a;
	}

	public EventArgs1Int(string[] parameters)
	{
		const int Capacity = 1;
		if (parameters != null && parameters.Length >= Capacity)
		{
			arg = Convert.ToInt32(parameters[0]);
		}
		else
		{
			Log.Error("{0} need {1} parameter(s) to instantiated", GetType(), Capacity);
		}
	}

	public override int IntLen()
	{
		return 1;
	}
	public override int Int(int idx = 0)
	{
		return arg;
	}
}
