/*
 * Defines event payload classes that carry fixed counts of integers and strings, plus array forms,
 * through the IntLen, Int, StrLen and Str overrides of EventArgs. EventInfo pairs such a payload
 * with an event name. Each fixed-size class has a typed constructor and a string[] constructor
 * that parses text parameters by position, with strings first where both kinds occur. The string[]
 * constructors only check that enough entries exist; with too few or a null array they log an
 * error and keep defaults, zero or null. In the array-backed classes, Int and Str index the stored
 * array directly, so an index past the reported length throws IndexOutOfRangeException.
 */
using System;

public class EventInfo
{
    /// name of event, defines it's type 
    public string name;

    /// params
    public EventArgs args;
}

// 2 integer param
public class EventArgs2Int : EventArgs
{
    // 2
    public int[] arg;

    /// <summary>
    /// Typed form, with no parsing or checks.
    /// </summary>
    public EventArgs2Int(int a0, int a1)
    {
        arg = new int[2];
        arg[0] = a0;
        arg[1] = a1;
    }

    /// <summary>
    /// Parses parameters[0] and [1] with Convert.ToInt32, e.g. {"3","7"} gives arg {3,7}. Extra
    /// entries are ignored, a non-numeric entry throws FormatException, and a null entry becomes 0.
    /// </summary>
    public EventArgs2Int(string[] parameters)
    {
        arg = new int[2];

        var count = 2;
        // Fewer than two entries or a null array only logs, leaving arg as {0,0}.
        if(parameters!=null && parameters.Length >= count)
        {
            arg[0] = Convert.ToInt32(parameters[0]);
            arg[1] = Convert.ToInt32(parameters[1]);
        }
        else
        {
            Log.Error("{0} need {1} parameter(s) to instantiated", this.GetType().ToString(), count);
        }
    }

    /// <summary>
    /// Fixed count matching the array allocated above, whatever parsing achieved.
    /// </summary>
    public override int IntLen()
    {
        return 2;
    }

    /// <summary>
    /// An idx outside 0..1 throws IndexOutOfRangeException.
    /// </summary>
    public override int Int(int idx = 0)
    {
        return arg[idx];
    }
}

// 3 integer param
public class EventArgs3Int : EventArgs
{
    // 3
    public int[]  arg;

    public EventArgs3Int(int a0, int a1, int a2)
    {
        arg = new int[3];
        arg[0] = a0;
        arg[1] = a1;
        arg[2] = a2;
    }

    /// <summary>
    /// Same rules as the two-integer form with three entries, e.g. {"1","2","3"} gives {1,2,3}.
    /// </summary>
    public EventArgs3Int(string[] parameters)
    {
        arg = new int[3];

        var count = 3;
        if (parameters != null && parameters.Length >= count)
        {
            arg[0] = Convert.ToInt32(parameters[0]);
            arg[1] = Convert.ToInt32(parameters[1]);
            arg[2] = Convert.ToInt32(parameters[2]);
        }
        else
        {
            Log.Error("{0} need {1} parameter(s) to instantiated", this.GetType().ToString(), count);
        }
    }

    public override int IntLen()
    {
        return 3;
    }

    public override int Int(int idx = 0)
    {
        return arg[idx];
    }
}

// 4 integer param
public class EventArgs4Int : EventArgs
{
    // 4
    public int[] arg;

    public EventArgs4Int(int a0, int a1, int a2, int a3)
    {
        arg = new int[4];
        arg[0] = a0;
        arg[1] = a1;
        arg[2] = a2;
        arg[3] = a3;
    }

    /// <summary>
    /// Needs four entries; with fewer, the array stays all zeros after the logged error.
    /// </summary>
    public EventArgs4Int(string[] parameters)
    {
        arg = new int[4];

        var count = 4;
        if (parameters != null && parameters.Length >= count)
        {
            arg[0] = Convert.ToInt32(parameters[0]);
            arg[1] = Convert.ToInt32(parameters[1]);
            arg[2] = Convert.ToInt32(parameters[2]);
            arg[3] = Convert.ToInt32(parameters[3]);
        }
        else
        {
            Log.Error("{0} need {1} parameter(s) to instantiated", this.GetType().ToString(), count);
        }
    }

    public override int IntLen()
    {
        return 4;
    }

    public override int Int(int idx = 0)
    {
        return arg[idx];
    }
}

// 5 integer param
public class EventArgs5Int : EventArgs
{
    // 5
    public int[] arg;

    public EventArgs5Int(int a0, int a1, int a2, int a3, int a4)
    {
        arg = new int[5];
        arg[0] = a0;
        arg[1] = a1;
        arg[2] = a2;
        arg[3] = a3;
        arg[4] = a4;
    }

    /// <summary>
    /// Needs five entries, parsed by position.
    /// </summary>
    public EventArgs5Int(string[] parameters)
    {
        arg = new int[5];

        var count = 5;
        if (parameters != null && parameters.Length >= count)
        {
            arg[0] = Convert.ToInt32(parameters[0]);
            arg[1] = Convert.ToInt32(parameters[1]);
            arg[2] = Convert.ToInt32(parameters[2]);
            arg[3] = Convert.ToInt32(parameters[3]);
            arg[4] = Convert.ToInt32(parameters[4]);
        }
        else
        {
            Log.Error("{0} need {1} parameter(s) to instantiated", this.GetType().ToString(), count);
        }
    }

    public override int IntLen()
    {
        return 5;
    }

    public override int Int(int idx = 0)
    {
        return arg[idx];
    }
}

/// 6 integer param
public class EventArgs6Int : EventArgs
{
    // 6
    public int[] arg = new int[6];

    /// <summary>
    /// The array comes from the field initializer, so both constructors find it ready.
    /// </summary>
    public EventArgs6Int(int a0, int a1, int a2, int a3, int a4, int a5)
    {
        arg[0] = a0;
        arg[1] = a1;
        arg[2] = a2;
        arg[3] = a3;
        arg[4] = a4;
        arg[5] = a5;
    }

    /// <summary>
    /// Needs six entries; with fewer, all six stay zero.
    /// </summary>
    public EventArgs6Int(string[] parameters)
    {
        var count = 6;
        if (parameters != null && parameters.Length >= count)
        {
            arg[0] = Convert.ToInt32(parameters[0]);
            arg[1] = Convert.ToInt32(parameters[1]);
            arg[2] = Convert.ToInt32(parameters[2]);
            arg[3] = Convert.ToInt32(parameters[3]);
            arg[4] = Convert.ToInt32(parameters[4]);
            arg[5] = Convert.ToInt32(parameters[5]);
        }
        else
        {
            Log.Error("{0} need {1} parameter(s) to instantiated", this.GetType().ToString(), count);
        }
    }

    public override int IntLen()
    {
        return 6;
    }

    public override int Int(int idx = 0)
    {
        return arg[idx];
    }
}

// int array param
public class EventArgsIntArray : EventArgs
{
    /// array of ints params
    public int[] args;

    /// <summary>
    /// Converts each object with Convert.ToInt32, so "5", 5L and 5.0 all give 5 and a null element
    /// gives 0. A null array throws NullReferenceException.
    /// </summary>
    public EventArgsIntArray(object[] parameters)
    {
        args = new int[parameters.Length];

        for (var i = 0; i < parameters.Length; i++)
        {
            args[i] = Convert.ToInt32(parameters[i]);
        }
    }

    /// <summary>
    /// Copies element by element, so later changes to the caller's array do not reach args.
    /// </summary>
    public EventArgsIntArray(int[] parameters)
    {
        args = new int[parameters.Length];

        for (var i = 0; i < parameters.Length; i++)
        {
            args[i] = parameters[i];
        }
    }

    /// <summary>
    /// Reports however many values were passed, possibly 0.
    /// </summary>
    public override int IntLen()
    {
        return args.Length;
    }

    public override int Int(int idx = 0)
    {
        return args[idx];
    }
}

// 2 string param
public class EventArgs2Str : EventArgs
{
    // 2
    public string[] str = new string[2];

    /// <summary>
    /// str already has two slots from its initializer.
    /// </summary>
    public EventArgs2Str(string s0, string s1)
    {
        str[0] = s0;
        str[1] = s1;
    }

    /// <summary>
    /// Strings are stored as given, null entries included; with fewer than two entries both slots
    /// stay null.
    /// </summary>
    public EventArgs2Str(string[] parameters)
    {
        var count = 2;
        if (parameters != null && parameters.Length >= count)
        {
            str[0] = parameters[0];
            str[1] = parameters[1];
        }
        else
        {
            Log.Error("{0} need {1} parameter(s) to instantiated", this.GetType().ToString(), count);
        }
    }

    public override int StrLen()
    {
        return 2;
    }

    public override string Str(int idx = 0)
    {
        return str[idx];
    }
}

// 3 string param
public class EventArgs3Str : EventArgs
{
    // 3
    public string[] str = new string[3];

    public EventArgs3Str(string s0, string s1, string s2)
    {
        str[0] = s0;
        str[1] = s1;
        str[2] = s2;
    }

    /// <summary>
    /// Three entries needed; with fewer, all slots stay null after the log.
    /// </summary>
    public EventArgs3Str(string[] parameters)
    {
        var count = 3;
        if (parameters != null && parameters.Length >= count)
        {
            str[0] = parameters[0];
            str[1] = parameters[1];
            str[2] = parameters[2];
        }
        else
        {
            Log.Error("{0} need {1} parameter(s) to instantiated", this.GetType().ToString(), count);
        }
    }

    public override string Str(int idx = 0)
    {
        return str[idx];
    }

    public override int StrLen()
    {
        return 3;
    }
}

// 4 string param
public class EventArgs4Str : EventArgs
{
    // 4
    public string[] str = new string[4];

    public EventArgs4Str(string s0, string s1, string s2, string s3)
    {
        str[0] = s0;
        str[1] = s1;
        str[2] = s2;
        str[3] = s3;
    }

    /// <summary>
    /// Four entries needed, taken by position.
    /// </summary>
    public EventArgs4Str(string[] parameters)
    {
        var count = 4;
        if (parameters != null && parameters.Length >= count)
        {
            str[0] = parameters[0];
            str[1] = parameters[1];
            str[2] = parameters[2];
            str[3] = parameters[3];
        }
        else
        {
            Log.Error("{0} need {1} parameter(s) to instantiated", this.GetType().ToString(), count);
        }
    }

    public override int StrLen()
    {
        return 4;
    }

    public override string Str(int idx = 0)
    {
        return str[idx];
    }
}

// array of string params
public class EventArgsStrArray : EventArgs
{
    // array of strings params
    public string[]  args;

    /// <summary>
    /// Chosen when callers pass strings; a string[] argument is copied, not shared.
    /// </summary>
    public EventArgsStrArray(params string[] parameters)
    {
        args = new string[parameters.Length];

        for (var i = 0; i < parameters.Length; i++)
        {
            args[i] = parameters[i];
        }
    }

    /// <summary>
    /// Each value goes through Convert.ToString, so 42 becomes "42" and null becomes an empty
    /// string.
    /// </summary>
    public EventArgsStrArray(params object[] parameters)
    {
        args = new string[parameters.Length];

        for (var i = 0; i < parameters.Length; i++)
        {
            args[i] = Convert.ToString(parameters[i]);
        }
    }

    /// <summary>
    /// Equals the number of values given, possibly 0.
    /// </summary>
    public override int StrLen()
    {
        return args.Length;
    }

    public override string Str(int idx = 0)
    {
        return args[idx];
    }
}

// 1 string & 1 integer param
public class EventArgs1Str1Int : EventArgs
{
    // params
    public string       str;
    public int          arg;

    public EventArgs1Str1Int(string s, int a)
    {
        str = s;
        arg = a;
    }

    /// <summary>
    /// Expects the string first, then the integer, e.g. {"gold","50"} gives str "gold" and arg 50.
    /// </summary>
    public EventArgs1Str1Int(string[] parameters)
    {
        var count = 2;
        if (parameters != null && parameters.Length >= count)
        {
            str = parameters[0];
            arg = Convert.ToInt32(parameters[1]);
        }
        else
        {
            Log.Error("{0} need {1} parameter(s) to instantiated", this.GetType().ToString(), count);
        }
    }

    public override int IntLen()
    {
        return 1;
    }

    public override int StrLen()
    {
        return 1;
    }

    /// <summary>
    /// idx is ignored, since only one integer is stored.
    /// </summary>
    public override int Int(int idx = 0)
    {
        return arg;
    }

    /// <summary>
    /// idx is ignored; every index returns str.
    /// </summary>
    public override string Str(int idx = 0)
    {
        return str;
    }
}

/// 1 string & 2 integer param
public class EventArgs1Str2Int : EventArgs
{
    // 3
    public string str;
    public int[] args = new int[2];

    public EventArgs1Str2Int(string s, int a0, int a1)
    {
        str = s;
        args[0] = a0;
        args[1] = a1;
    }

    /// <summary>
    /// Needs three entries, the string and then two integers, e.g. {"pos","4","9"} gives str "pos"
    /// and args {4,9}.
    /// </summary>
    public EventArgs1Str2Int(string[] parameters)
    {
        var count = 3;
        if (parameters != null && parameters.Length >= count)
        {
            str = parameters[0];
            args[0] = Convert.ToInt32(parameters[1]);
            args[1] = Convert.ToInt32(parameters[2]);
        }
        else
        {
            Log.Error("{0} need {1} parameter(s) to instantiated", this.GetType().ToString(), count);
        }
    }

    public override int IntLen()
    {
        return 2;
    }

    public override int StrLen()
    {
        return 1;
    }

    public override int Int(int idx = 0)
    {
        return args[idx];
    }

    public override string Str(int idx = 0)
    {
        // Returns str for any idx.
        return str;
    }
}

/// 1 string & 4 integer param
public class EventArgs1Str4Int : EventArgs
{
    // params
    public string str;
    public int[] args = new int[4];

    public EventArgs1Str4Int(string s, int a0, int a1, int a2, int a3)
    {
        str = s;
        args[0] = a0;
        args[1] = a1;
        args[2] = a2;
        args[3] = a3;
    }

    /// <summary>
    /// Needs five entries: the string followed by four integers.
    /// </summary>
    public EventArgs1Str4Int(string[] parameters)
    {
        var count = 5;
        if (parameters != null && parameters.Length >= count)
        {
            str = parameters[0];
            args[0] = Convert.ToInt32(parameters[1]);
            args[1] = Convert.ToInt32(parameters[2]);
            args[2] = Convert.ToInt32(parameters[3]);
            args[3] = Convert.ToInt32(parameters[4]);
        }
        else
        {
            Log.Error("{0} need {1} parameter(s) to instantiated", this.GetType().ToString(), count);
        }
    }

    public override int IntLen()
    {
        return 4;
    }

    public override int StrLen()
    {
        return 1;
    }

    public override int Int(int idx = 0)
    {
        return args[idx];
    }

    public override string Str(int idx = 0)
    {
        return str;
    }
}

// 2 string & 1 integer param
public class EventArgs2Str1Int : EventArgs
{
    // 3
    public int      arg;
    public string[] str = new string[2];

    public EventArgs2Str1Int(string s0, string s1,  int a)
    {
        str[0] = s0;
        str[1] = s1;
        arg = a;
    }

    /// <summary>
    /// Order is two strings and then the integer, e.g. {"a","b","3"} gives str {"a","b"} and arg 3.
    /// </summary>
    public EventArgs2Str1Int(string[] parameters)
    {
        var count = 3;
        if (parameters != null && parameters.Length >= count)
        {
            str[0] = parameters[0];
            str[1] = parameters[1];
            arg = Convert.ToInt32(parameters[2]);
        }
        else
        {
            Log.Error("{0} need {1} parameter(s) to instantiated", this.GetType().ToString(), count);
        }
    }

    public override int IntLen()
    {
        return 1;
    }

    public override int StrLen()
    {
        return 2;
    }

    /// <summary>
    /// Returns arg for any idx.
    /// </summary>
    public override int Int(int idx = 0)
    {
        return arg;
    }

    public override string Str(int idx = 0)
    {
        return str[idx];
    }
}

// 2 string & 2 integer param
public class EventArgs2Str2Int : EventArgs
{
    // 4
    public string[] str = new string[2];
    public int[]    args = new int[2];

    public EventArgs2Str2Int(string s0, string s1, int a0, int a1)
    {
        str[0] = s0;
        str[1] = s1;
        args[0] = a0;
        args[1] = a1;
    }

    /// <summary>
    /// Two strings and then two integers, four entries in all.
    /// </summary>
    public EventArgs2Str2Int(string[] parameters)
    {
        var count = 4;
        if (parameters != null && parameters.Length >= count)
        {
            str[0] = parameters[0];
            str[1] = parameters[1];
            args[0] = Convert.ToInt32(parameters[2]);
            args[1] = Convert.ToInt32(parameters[3]);
        }
        else
        {
            Log.Error("{0} need {1} parameter(s) to instantiated", this.GetType().ToString(), count);
        }
    }

    public override int IntLen()
    {
        return 2;
    }

    public override int StrLen()
    {
        return 2;
    }

    public override int Int(int idx = 0)
    {
        return args[idx];
    }

    /// <summary>
    /// idx must be 0 or 1.
    /// </summary>
    public override string Str(int idx = 0)
    {
        return str[idx];
    }
}
