/*
 * Generic store for one table of DataItem rows. The serialized list holds rows in order, and each
 * row's index in it is its id. A key-to-index dictionary is built only when a query center is
 * attached, so GetId finds nothing until SetQueryCenter has run with a center. GetData initializes
 * a row the first time it is asked for and returns that row's Info.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataListObject<T> : DataObject where T:DataItem
{
    [SerializeField]
    protected List<T> _dataList = new List<T>();

    /// <summary>
    /// Filled only by BuildDictionary; AddItem and Clear leave it unchanged, so it reflects the
    /// list as it stood when the center was attached.
    /// </summary>
    protected Dictionary<string, int> _dataDict = new Dictionary<string, int>();
    public int Count { get { return _dataList.Count; } }
    /// <summary>
    /// The base call registers the lookups. A non-null center then builds the key map, while null
    /// releases every row.
    /// </summary>
    public override void SetQueryCenter(DataQueryCenter center)
    {
        base.SetQueryCenter(center);
        if (_dataQueryCenter != null)
        {
            BuildDictionary();
        }
        else
        {
            ReleaseData();
        }
    }
    /// <summary>
    /// Ids are list indexes: with three rows, id 2 returns the last row's Info, and 3 or -1 returns
    /// null. Init(id) runs only when the item reports it is not initialized.
    /// </summary>
    public override DataInfo GetData(int id)
    {
        if(id >=0 && id <_dataList.Count)
        {
            T item = _dataList[id];
            if (!item.IsInitialized())
            {
                item.Init(id);
            }
            return _dataList[id].Info;
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// A missing key is logged at info level with the table name and returns -1, the same value as
    /// DataObject's default.
    /// </summary>
    public override int GetId(string key)
    {
        if (_dataDict.ContainsKey(key))
        {
            return _dataDict[key];
        }
        Log.Info("{1}:can not find id for {0}.", key,GetClassName());
        return -1;
    }

    /// <summary>
    /// An out-of-range id gives an empty string, not null.
    /// </summary>
    public override string GetKey(int id)
    {
        if (id >= 0 && id < _dataList.Count)
        {
            return _dataList[id].key;
        }
        else
        {
            return string.Empty;
        }
    }

    public void Clear()
    {
        _dataList.Clear();
    }

    /// <summary>
    /// Rows with a null or empty key are dropped without a log, so every stored row has a key that
    /// BuildDictionary can add.
    /// </summary>
    public void AddItem(T item)
    {
        if (item != null && !string.IsNullOrEmpty(item.key))
        {
            _dataList.Add(item);
        }
    }


    /// <summary>
    /// Dictionary.Add throws on a repeated key, so two rows sharing a key make attaching a center
    /// fail partway through the map.
    /// </summary>
    protected void BuildDictionary()
    {
        _dataDict.Clear();
        for(int i=0;i<_dataList.Count;i++)
        {
            DataItem item = _dataList[i];
            _dataDict.Add(item.key, i);
        }
    }
    /// <summary>
    /// Calls Release on each row; the list and the key map are left in place.
    /// </summary>
    protected void ReleaseData()
    {
        foreach(T item in _dataList)
        {
            item.Release();
        }
    }
}
