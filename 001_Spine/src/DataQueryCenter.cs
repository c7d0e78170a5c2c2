/*
 * Maps a category string to lookup functions in three tables: row by id, key by id and id by key,
 * and table lists register their handlers under a category. The generic getters use
 * typeof(T).ToString() as the category, so a handler must be registered under that same type name
 * to be found. GetData casts with as, so a row of another type comes back null.
 */
using System;
using UnityEngine;

public class DataQueryCenter : BehaviourEx {
	private GenericQuery<DataInfo, int> _queryCenter = new GenericQuery<DataInfo, int>();
	private GenericQuery<int, string> _idQuery = new GenericQuery<int, string>();
	private GenericQuery<string, int> _keyQuery = new GenericQuery<string, int>();
	public override void Init (BehaviourExPool pool)
	{
		base.Init (pool);
		// -1 is given as the id query's null value, kept apart from 0, the first row index.
		_idQuery.SetNullValue(() =>{ return -1; });
	}
	
	public void Register(string category, Func<int, DataInfo> handler)
	{
		_queryCenter.Register (category, handler);
	}

	public void Unregister(string category, Func<int, DataInfo> handler)
	{
		_queryCenter.Unregister (category, handler);
	}

	public void RegisterId2Key(string category, Func<int, string> func)
	{
		_keyQuery.Register 	(category, func);
	}

	public void UnregisterId2Key(string category, Func<int, string> func)
	{
		_keyQuery.Unregister(category, func);
	}

	public void RegisterKey2Id(string category, Func<string, int> func)
	{
		_idQuery.Register(category, func);
	}

	public void UnregisterKey2Id(string category, Func<string, int> func)
	{
		_idQuery.Unregister(category, func);
	}
	
	public DataInfo GetDataInfo(string category, int id)
	{
		return _queryCenter.Query (category, id);
	}
	
	public T GetData<T>(int id) where T : DataInfo
	{
		return _queryCenter.Query (typeof(T).ToString(), id) as T;
	}

	public string GetKey<T>(int id) where T: DataInfo
	{
		return _keyQuery.Query(typeof(T).ToString(), id);
	}

	public int GetId<T>(string key) where T: DataInfo
	{
		return _idQuery.Query(typeof(T).ToString(), key);
	}
}
