/*
 * Base ScriptableObject that plugs one data table into a DataQueryCenter. SetQueryCenter registers
 * GetData, GetKey and GetId under GetClassName, first removing them from any center set before.
 * Subclasses override the three lookups; the defaults log a failure and return null, -1 or an
 * empty string.
 */
using UnityEngine;

public class DataObject : ScriptableObject 
{
    protected DataQueryCenter _dataQueryCenter;

    /// <summary>
    /// Unregisters under the same name it registered with, so GetClassName has to return the same
    /// value on every call for the old entries to be removed.
    /// </summary>
    public virtual void SetQueryCenter(DataQueryCenter center)
    {
        if(_dataQueryCenter != null)
        {
            _dataQueryCenter.Unregister(GetClassName(), GetData);
            _dataQueryCenter.UnregisterId2Key(GetClassName(), GetKey);
            _dataQueryCenter.UnregisterKey2Id(GetClassName(), GetId);
        }
        if(center != null)
        {
            center.Register(GetClassName(), GetData);
            center.RegisterId2Key(GetClassName(), GetKey);
            center.RegisterKey2Id(GetClassName(), GetId);
        }

        _dataQueryCenter = center;
    }

    public virtual DataInfo GetData(int id)
    {
        Log.Fail("{0} have not overrided method 'GetData'",this.GetType().ToString());
        return null;
    }

    public virtual int GetId(string key)
    {
        Log.Fail("{0} have not overrided method 'GetId'",this.GetType().ToString());
        return -1;
    }

    public virtual string GetKey(int id)
    {
        Log.Fail("{0} have not overrided method 'GetKey'",this.GetType().ToString());
        return string.Empty;
    }

    /// <summary>
    /// Defaults to the runtime type's full name; the list subclasses return their Info type's name
    /// instead, so queries are keyed by the info type.
    /// </summary>
    protected virtual string GetClassName()
    {
        return this.GetType().ToString();
    }
}
