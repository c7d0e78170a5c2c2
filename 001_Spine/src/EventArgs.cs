/// <summary>
/// Represents a event argument data used by EventDispatcher.
/// </summary>
public class EventArgs
{
    /// <summary>
    /// The base versions hold no data: getters return -1 or empty, and lengths are 0. Check the
    /// length before reading.
    /// </summary>
    public virtual int   Int(int idx = 0)   { return -1; }
    public virtual float Float(int idx = 0) { return -1f; }
    public virtual string Str(int idx = 0) { return string.Empty; }

    public virtual int IntLen()   { return 0; }
    public virtual int FloatLen() { return 0; }
    public virtual int StrLen() { return 0; }
}
