using System;
using System.Collections;
using System.Linq;
using System.Web;
using Selvonex.Web;
using Xunit;

[Collection("runtime cache")]
public class SchedulerTests
{
    [Fact]
    public void Run_RefusesShortIntervalsAndMissingCallbacks()
    {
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
}
