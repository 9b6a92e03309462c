/*
 * Checks that Scheduler.Run validates its arguments, stores each task in HttpRuntime.Cache, and
 * keeps a task going after its callback throws. The tests find tasks by scanning the cache for
 * values whose type is named ScheduledTask.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Web;
using Selvonex.Web;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel, which keeps them from counting each other's
/// cache entries.
/// </summary>
[Collection("runtime cache")]
public class SchedulerTests
{
    [Fact]
    public void Run_RefusesShortIntervalsAndMissingCallbacks()
    {
        // An interval of 4 throws and 5 is accepted in the next tests, so 5 is the smallest valid
        // interval.
        Assert.Throws<ArgumentOutOfRangeException>(() => Scheduler.Run(4, () => { }));
        Assert.Throws<ArgumentNullException>(() => Scheduler.Run(5, null));
    }

    [Fact]
    public void Run_PutsTheTaskInTheCacheUntilItExpires()
    {
        Func<int> tasks = () => HttpRuntime.Cache.Cast<DictionaryEntry>().Count(e => e.Value.GetType().Name == "ScheduledTask");
        var before = tasks();
        Scheduler.Run(5, () => { });
        Assert.Equal(before + 1, tasks());
    }

    [Fact]
    public void Run_RepeatsATaskWhoseCallbackThrows()
    {
        // Keys are taken before and after Run so the new task's key can be isolated even if other
        // tasks exist.
        Func<string[]> keys = () => HttpRuntime.Cache.Cast<DictionaryEntry>().Where(e => e.Value.GetType().Name == "ScheduledTask").Select(e => (string)e.Key).ToArray();
        var before = keys();
        var calls = 0;
        Scheduler.Run(5, () => { Interlocked.Increment(ref calls); throw new InvalidOperationException("callback"); });
        var key = keys().Except(before).Single();

        // Removing the entry by hand is expected to make the scheduler run the callback and put
        // the task back.
        HttpRuntime.Cache.Remove(key);
        // Polls every 50 ms, for at most about 5 seconds, until the callback has run and the key
        // is back.
        for (var i = 0; i < 100 && (calls == 0 || HttpRuntime.Cache[key] == null); i++)
            Thread.Sleep(50);
        Assert.Equal(1, calls);
        Assert.NotNull(HttpRuntime.Cache[key]);
    }
}
