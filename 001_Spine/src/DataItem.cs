/*
 * Holds a serializable key and, on Init, builds its DataItemInfo tagged with the given id and key.
 */
using System;

[Serializable]
public class DataItem
{
    /// key
    public string key;

    DataItemInfo                _dataInfo;

    public DataItemInfo Info
    {
        get { return _dataInfo; }
    }

    public void Init(int id)
    {
        // Subclasses override GetInfo to supply a derived info type; Release drops it, so
        // IsInitialized turns false again.
        _dataInfo = GetInfo();
        _dataInfo.id = id;
        _dataInfo.key = key;
    }

    protected virtual DataItemInfo GetInfo()
    {
        return new DataItemInfo();
    }

    public virtual bool IsInitialized()
    {
        return _dataInfo != null;
    }

    public void Release()
    {
        _dataInfo = null;
    }
}
