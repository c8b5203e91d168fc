/*
 * Tests NetTimer firing counts and its default interval, and that MyNetTimerHashtable stops timers
 * it replaces or removes.
 */
using System.Diagnostics;
using System.Threading;
using CommunicationThirdService.Common;
using Xunit;

namespace CommunicationThirdService.Tests
{
    public class CommonTests
    {
        [Fact]
        public void NetTimerWithCountFiresThatManyTimesThenStops()
        {
            int fired = 0;
            NetTimer timer = new NetTimer(this) { Interval = 20, Count = 3 };
            timer.Elapsed += (sender, e) => Interlocked.Increment(ref fired);
            timer.Enabled = true;

            // A timer with Count 3 disables itself after its third firing.
            Assert.True(TestPorts.Until(() => !timer.Enabled));
            // 100 ms is five more 20 ms intervals; any extra firing would show up in the count.
            Thread.Sleep(100);
            Assert.Equal(3, fired);
        }

        [Fact]
        public void NetTimerWithoutAnIntervalFiresAfterThreeSeconds()
        {
            long firedAt = -1;
            Stopwatch watch = Stopwatch.StartNew();
            NetTimer timer = new NetTimer(this) { Count = 1 };
            // CompareExchange keeps only the first firing's time.
            timer.Elapsed += (sender, e) => Interlocked.CompareExchange(ref firedAt, watch.ElapsedMilliseconds, -1);
            timer.Enabled = true;

            Assert.True(TestPorts.Until(() => Interlocked.Read(ref firedAt) >= 0));
            // Allows 100 ms under three seconds for timer jitter.
            Assert.True(firedAt >= 2900, "fired after " + firedAt + " ms");
        }

        [Fact]
        public void NetTimerHashtableStopsTheTimerItReplacesAndTheOneItRemoves()
        {
            MyNetTimerHashtable timers = new MyNetTimerHashtable();
            // A null owner is accepted here.
            NetTimer first = new NetTimer(null) { Enabled = true };
            NetTimer second = new NetTimer(null) { Enabled = true };

            timers.Add("key", first);
            // A second Add under the same key stops the timer it replaces.
            timers.Add("key", second);
            Assert.False(first.Enabled);
            Assert.True(second.Enabled);

            timers.Remove("key");
            Assert.False(second.Enabled);
            Assert.Empty(timers.Hash);
        }
    }
}
