/*
 * Defines EventArgs subclasses that carry fixed mixes of ints, floats and strings. Each is built
 * either from typed values or from a parameter array. The string-array constructors parse floats
 * with the invariant culture. When too few entries arrive, they log an error instead of throwing
 * and leave the fields at their defaults. Each class overrides the count methods and accessors
 * only for the kinds it holds.
 */
using System;
using System.Globalization;

/* EventArgsStr3Int
 * 三个字符串参数，一个整形参数
 */
public class EventArgs3Str1Int : EventArgs
{
	public int arg;
	public string[] str = new string[3];

	public EventArgs3Str1Int(string s0, string s1, string s2, int a)
	{
		this.str[0] = s0;
		this.str[1] = s1;
		this.str[2] = s2;
		this.arg = a;
	}

	public EventArgs3Str1Int(string[] parameters)
	{
		// Three strings plus one int make four entries; any extra entries are ignored.
		int n = 3 + 1;
		if(parameters != null && parameters.Length >= n)
		{
			str[0] = parameters[0];
			str[1] = parameters[1];
			str[2] = parameters[2];
			// Convert.ToInt32 throws on non-numeric text, which the length check does not catch.
			arg = Convert.ToInt32(parameters[3]);
		}
		else
		{
			Log.Error("{0} need {1} parameter(s) to instantiated", GetType().ToString(), n);
		}
	}

	public override int IntLen()
	{
		return 1;
	}

	public override int StrLen()
	{
		return 3;
	}

	public override int Int(int idx = 0)
	{
		// idx is ignored because only one int is held.
		return arg;
	}

	public override string Str(int idx = 0)
	{
		// idx must be 0 to 2; any other value throws from the array.
		return str[idx];
	}
}

/* EventArgsFloat
 * 浮点数参数类型 
 */
public class EventArgs1Float : EventArgs
{
	public float arg;

	public EventArgs1Float(float f)
	{
		arg = f;
	}

	public EventArgs1Float (string[] parameters)
	{
		int n = 1;
		if (parameters != null && parameters.Length >= n) {
			// Invariant culture makes "1.5" parse the same on devices whose locale uses a comma as
			// decimal separator.
			arg = (float)Convert.ToDouble (parameters [0], CultureInfo.InvariantCulture);
		} else {
			Log.Error ("{0} need {1} parameter(s) to instantiated", GetType().ToString(), n);
		}
	}

	public override int FloatLen ()
	{
		return 1;
	}

	public override float Float(int idx = 0)
	{
		return arg;
	}
}

public class EventArgs2Float : EventArgs
{
	public float[] args = new float[2];
	public EventArgs2Float (float f0, float f1) {
		args [0] = f0;
		args [1] = f1;
	}

	public EventArgs2Float(string[] parameters)
	{
		int n = 2;
		if (parameters != null && parameters.Length >= n) {
			// Only the first n entries are parsed, in order.
			for (int i = 0; i < n; i++) {
				args [i] = (float)Convert.ToDouble (parameters [i], CultureInfo.InvariantCulture);
			}
		} else {
			Log.Error ("{0} need {1} parameter(s) to instantiated", GetType().ToString(), n);
		}
	}

	public override int FloatLen()
	{
		return 2;
	}
	public override float Float(int idx = 0)
	{
		// idx outside 0 to 1 throws IndexOutOfRangeException.
		return args[idx];
	}
}

public class EventArgs3Float : EventArgs
{
	public float[] args = new float[3];
	public EventArgs3Float (float f0, float f1, float f2) {
		args [0] = f0;
		args [1] = f1;
		args [2] = f2;
	}

	public EventArgs3Float(string[] parameters)
	{
		int n = 3;
		if (parameters != null && parameters.Length >= n) {
			for (int i = 0; i < n; i++) {
				args [i] = (float)Convert.ToDouble (parameters [i], CultureInfo.InvariantCulture);
			}
		} else {
			Log.Error ("{0} need {1} parameter(s) to instantiated", GetType().ToString(), n);
		}
	}

	public override int FloatLen()
	{
		return 3;
	}
	public override float Float(int idx = 0)
	{
		return args[idx];
	}
}

public class EventArgsFloatArray : EventArgs
{
	public float[] args;
	public EventArgsFloatArray(float[] parameters)
	{
		// Values are copied into a new array, so later changes to the caller's array do not show
		// here.
		args = new float[parameters.Length];
		for(int i = 0; i < parameters.Length; i ++)
		{
			args[i] = parameters[i];
		}
	}

	public EventArgsFloatArray(params object[] parameters)
	{
		args = new float[parameters.Length];
		for(int i = 0; i < parameters.Length; i ++)
		{
			args[i] = (float)Convert.ToDouble(parameters[i], CultureInfo.InvariantCulture);
		}
	}

	public override int FloatLen()
	{
		return args.Length;
	}
	public override float Float(int idx = 0)
	{
		return args[idx];
	}
}

public class EventArgs1Int1Float1Str : EventArgs
{
	public int e0;
	public float e1;
	public string e2;
	public EventArgs1Int1Float1Str (int a0, float a1, string a2)
	{
		this.e0 = a0;
		this.e1 = a1;
		this.e2 = a2;
	}

	public EventArgs1Int1Float1Str(string[] parameters)
	{
		int n = 3;
		if(parameters != null && parameters.Length >= n)
		{
			e0 = Convert.ToInt32(parameters[0]);
			e1 = (float)Convert.ToDouble(parameters[1], CultureInfo.InvariantCulture);
			e2 = parameters[2];
		}
		else
		{
			Log.Error("{0} need {1} parameter(s) to instantiated", GetType().ToString(), n);
		}
	}

	/// <summary>
	/// Each accessor ignores idx, since each kind holds a single value.
	/// </summary>
	public override float Float(int idx = 0)
	{
		return e1;
	}
	public override int FloatLen()
	{
		return 1;
	}
	public override int Int(int idx = 0)
	{
		return e0;
	}
	public override int IntLen()
	{
		return 1;
	}
	public override string Str(int idx = 0)
	{
		return e2;
	}
	public override int StrLen()
	{
		return 1;
	}
}

public class EventArgs1Float2Int : EventArgs
{
	public float arg;
	public int[] args = new int[2];
	public EventArgs1Float2Int (float f, int a1, int a2) {
		arg = f;
		args [0] = a1;
		args [1] = a2;
	}

	public EventArgs1Float2Int(string[] parameters)
	{
		int n = 1 + 2;
		if(parameters != null && parameters.Length >= n)
		{
			// Entry 0 is the float, and entries 1 and 2 are the two ints.
			arg = (float)Convert.ToDouble(parameters[0], CultureInfo.InvariantCulture);
			args[0] = Convert.ToInt32(parameters[1]);
			args[1] = Convert.ToInt32(parameters[2]);
		}
		else
		{
			Log.Error("{0} need {1} parameter(s) to instantiated", GetType().ToString(), n);
		}
	}

	public override int FloatLen()
	{
		return 1;
	}
	public override float Float(int idx = 0)
	{
		return arg;
	}
	public override int IntLen()
	{
		return 2;
	}
	public override int Int(int idx = 0)
	{
		return args[idx];
	}
}
