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

            Assert.True(TestPorts.Until(() => !timer.Enabled));
            Thread.Sleep(100);
            Assert.Equal(3, fired);
        }

        [Fact]
        public void NetTimerHashtableStopsTheTimerItReplacesAndTheOneItRemoves()
        {
            MyNetTimerHashtable timers = new MyNetTimerHashtable();
            NetTimer first = new NetTimer(null) { Enabled = true };
            NetTimer second = new NetTimer(null) { Enabled = true };

            timers.Add("key", first);
            timers.Add("key", second);
            Assert.False(first.Enabled);
            Assert.True(second.Enabled);

            timers.Remove("key");
            Assert.False(second.Enabled);
            Assert.Empty(timers.Hash);
        }
    }
}
