/*
 * Wraps analytics reporting behind virtual methods. The base class does nothing, and
 * UnityAnalyticsInstance sends each event through Unity Analytics CustomEvent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;
public class AnalyticeInstance
{
	public virtual void Init()
	{

	}
	public virtual void Destory()
	{
		
    }
	public virtual void SendEvent(string ent)
	{}
	public virtual void SendEvent(string ent, object param)
	{

	}
	public virtual void SendEvent(string ent, IList<AnalyticeEventParam> parameters)
	{
		
	}
}

public class UnityAnalyticsInstance : AnalyticeInstance
{
	public override void SendEvent(string ent)
    {
        UnityEngine.Analytics.Analytics.CustomEvent(ent);
	}

   public override void SendEvent(string ent, object param)
    {
        // A single parameter is sent under the fixed key "value".
        UnityEngine.Analytics.Analytics.CustomEvent(ent, new Dictionary<string, object>
		{
		{ "value", param}
		});
	}

	public override void SendEvent(string ent, IList<AnalyticeEventParam> parameters)
        {
            Dictionary<string, object> paramMap = new Dictionary<string, object>();
           // Dictionary.Add throws on a repeated key, so each parameter key in the list must be
           // unique.
           foreach (AnalyticeEventParam item in parameters)
            {
                paramMap.Add(item.key, item.obj);
            }
            AnalyticsResult res = UnityEngine.Analytics.Analytics.CustomEvent(ent, paramMap);
            // Only this overload checks the result, and a failure is logged as a warning rather
            // than thrown.
            if (res != AnalyticsResult.Ok)
            {
                Log.Warn("failed sending event {0} : {1}", ent, res);
            }
		}
}
