/*
 * Keeps a stack of key-to-value handlers for each string category; Query calls only the newest
 * handler for that category and falls back to the null-value function, which returns default(T)
 * unless replaced.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GenericQuery<T,Key>
{
    public GenericQuery()
    {
        _null = Null;
    }

    Func<T> _null;
    public void SetNullValue(Func<T> func)
    {
        _null = func == null ? Null : func;
    }

    Dictionary<string, List<Func<Key, T>>> _DataQueryHandlers = new Dictionary<string, List<Func<Key, T>>>();

    public void Register(string key, Func<Key, T> handler)
    {
        List<Func<Key, T>> _List = null;

        if (!_DataQueryHandlers.TryGetValue(key, out _List))
        {
            _List = new List<Func<Key, T>>();
            _DataQueryHandlers.Add(key, _List);
        }

        // Inserting at index 0 makes the newest handler win, and unregistering it exposes the
        // previous one again.
        _List.Insert(0, handler);
    }

    public void Unregister(string key, Func<Key, T> handler)
    {
        List<Func<Key, T>> _List = null;

        if (_DataQueryHandlers.TryGetValue(key, out _List))
        {
            _List.Remove(handler);
            // Dropping empty lists keeps Query from indexing an empty list.
            if (_List.Count == 0)
            {
                _DataQueryHandlers.Remove(key);
            }
        }
    }

    public T Query(string category, Key id)
    {
        List<Func<Key, T>> _List = null;
        if (_DataQueryHandlers.TryGetValue(category, out _List))
        {
            return _List[0](id);
        }

        return _null();
    }

    protected virtual T Null()
    {
        return default(T);
    }
}
