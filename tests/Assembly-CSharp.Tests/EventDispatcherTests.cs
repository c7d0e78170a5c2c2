/*
 * Checks EventDispatcher's ordering and stopping rules. The handlers record their names in one
 * shared list, which is cleared between calls.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The dispatcher the whole game talks through.
public class EventDispatcherTests
{
    [Fact]
    public void HandlersRunByPriorityUntilOneConsumesAndUnregisteredOnesStop()
    {
        EventDispatcher dispatcher = new GameObject("Dispatcher").AddComponent<EventDispatcher>();
        List<string> calls = new List<string>();
        System.Func<EventArgs, bool> late = e => { calls.Add("late"); return false; };
        System.Func<EventArgs, bool> first = e => { calls.Add("first"); return false; };
        System.Func<EventArgs, bool> second = e => { calls.Add("second"); return false; };
        System.Func<EventArgs, bool> stopper = e => { calls.Add("stopper"); return true; };
        // Lower priority numbers run first, and equal priorities keep registration order, so late
        // runs last although it was registered first.
        dispatcher.Register("Evt", late, 300);
        dispatcher.Register("Evt", first, 100);
        dispatcher.Register("Evt", second, 100);

        dispatcher.Call("Evt", new EventArgs());
        Assert.Equal(new[] { "first", "second", "late" }, calls);

        calls.Clear();
        // Returning true consumes the event: stopper at 200 runs after both 100s and keeps late at
        // 300 from running.
        dispatcher.Register("Evt", stopper, 200);
        dispatcher.Call("Evt", new EventArgs());
        Assert.Equal(new[] { "first", "second", "stopper" }, calls);

        calls.Clear();
        dispatcher.Unregister("Evt", stopper);
        // Removing two handlers leaves the remaining ones in their original order.
        dispatcher.Unregister("Evt", first);
        dispatcher.Call("Evt", new EventArgs());
        Assert.Equal(new[] { "second", "late" }, calls);
    }
}
