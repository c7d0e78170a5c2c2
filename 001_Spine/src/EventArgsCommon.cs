/// <summary>
/// Event argument types: one that carries a single string, and a plain integer key/value pair.
/// </summary>
public class EventArgs1Str : EventArgs
{
    public string str;

    public EventArgs1Str(string s) { str = s; }
    public EventArgs1Str(string[] parameters)
    {
        int exceptLen = 1;
        // Null or empty input logs an error and leaves str null.
        if (parameters != null && parameters.Length >= exceptLen)
            str = parameters[0];
        else
            Log.Error("{0} need {1} parameter(s) to instantiated", GetType().ToString(), exceptLen);
    }

    public override int StrLen()
    {
        return 1;
    }

    /// <summary>
    /// idx is ignored, and the one string is always returned.
    /// </summary>
    public override string Str(int idx = 0)
    {
        return str;
    }
}

public class IntIntPair
{
    public int key;
    public int val;

    public IntIntPair(int k, int v) { key = k; val = v; }
}
