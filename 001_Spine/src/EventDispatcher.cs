/*
 * Keeps, for each string key, a list of handlers sorted by priority, and on Call runs them in
 * order until one returns true. Register inserts a new handler after every entry whose priority is
 * equal or lower, so lower numbers run first and equal priorities run in the order they were
 * registered. While a key's handlers are running, the list is locked, and Register or Unregister
 * for that key only logs a warning, so the list never changes during the loop.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EventDispatcher : BehaviourEx
{
    class EventRecord
    {
        public Func<EventArgs, bool> evt;
        public int priority = 0;
    };

    class EventRecordList
    {
        public bool locked = false;
        public List<EventRecord> list = new List<EventRecord>();
    };

    Dictionary<string, EventRecordList> _events = new Dictionary<string, EventRecordList>();
    /// <summary>
    /// For example, with priorities [100, 200, 200, 300], registering at the default 200 gives pos
    /// 3, which places it after both 200 entries and before 300.
    /// </summary>
    public void Register(string key, Func<EventArgs, bool> e, int priority = 200)
    {
        if (!_events.ContainsKey(key))
        {
            _events.Add(key, new EventRecordList());
        }
        
        if(_events[key].locked)
        {
            Log.Warn("event {0} is invoking, can not register it now.", key);
            return;
        }

        List<EventRecord> list = _events[key].list;
        int pos = 0;
        foreach (EventRecord r in list)
        {
            // Delegate equality compares target and method, so the same method on the same
            // instance cannot be registered twice under one key, whatever its priority.
            if (r.evt == e)
            {
                Log.Error("{0}:same action {1} has been registered.", e, key);
                return;
            }
            else if (r.priority <= priority)
            {
                ++pos;
            }
        }

        EventRecord record = new EventRecord();
        record.evt = e;
        record.priority = priority;
        list.Insert(pos, record);
    }

    public void Unregister(string key, Func<EventArgs, bool> e)
    {
        if (_events.ContainsKey(key))
        {
            if (_events[key].locked)
            {
                Log.Warn("event {0} is invoking, can not unregister it now.", key);
                return;
            }

            List<EventRecord> list = _events[key].list;
            for (int i = 0; i < list.Count; i++)
            {
                // Only the first match is removed; the duplicate check in Register ensures there
                // is at most one.
                if (list[i].evt == e)
                {
                    list.RemoveAt(i);
                    break;
                }
            }
        }
    }

    public void Call(string key, EventArgs eargs)
    {
        if (_events.ContainsKey(key))
        {
            // The lock is given back as it was, even when a handler throws, so a nested Call of the
            // same key leaves it held for the outer one.
            bool wasLocked = _events[key].locked;
            _events[key].locked = true;
            List<EventRecord> list = _events[key].list;
            try
            {
                foreach (EventRecord record in list)
                {
                    // A handler that returns true consumes the event, and any later handlers with
                    // equal or higher priority numbers are skipped.
                    if (record.evt(eargs))
                    {
                        break;
                    }
                }
            }
            finally
            {
                _events[key].locked = wasLocked;
            }
        }
    }
}
