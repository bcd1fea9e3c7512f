/*
 * Checks that ThreadTimer raises Tick on a thread-pool thread and stops ticking once Enabled is
 * set to false.
 */
using System.Threading;
using GaldaRex.Valridor;
using Xunit;

namespace GaldaRex.Valridor.Tests
{
    public class ThreadTimerTests
    {
        [Fact]
        public void TicksOnAThreadPoolThreadUntilDisabled()
        {
            // Not disposed: a tick already under way may still set it.
            ManualResetEvent ticked = new ManualResetEvent(false);
            bool onThreadPool = false;
            using (ThreadTimer timer = new ThreadTimer { Interval = 10 })
            {
                timer.Tick += (sender, e) =>
                {
                    onThreadPool = Thread.CurrentThread.IsThreadPoolThread;
                    ticked.Set();
                };
                timer.Enabled = true;

                // Five seconds leaves a wide margin for a 10 ms interval on a busy machine.
                Assert.True(ticked.WaitOne(5000));
                Assert.True(onThreadPool);

                timer.Enabled = false;
                // The pause lets a tick already under way finish before the reset, so only a tick
                // after disabling could set the event during the 200 ms wait.
                Thread.Sleep(100);
                ticked.Reset();
                Assert.False(ticked.WaitOne(200));
            }
        }
    }
}
