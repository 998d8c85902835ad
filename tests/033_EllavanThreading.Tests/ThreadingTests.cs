using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ellavan.Threading;
using Xunit;

namespace Ellavan.Threading.Tests
{
    // The child process a watch dog starts: mono <this assembly> heartbeat|hang|fail
    public static class Child
    {
        public static int Main(string[] args)
        {
            switch (args[0])
            {
                case "heartbeat":
                    var signal = new WatchDogSignal();
                    for (int i = 0; i < 12; i++)
                    {
                        signal.Signal();
                        Thread.Sleep(250);
                    }
                    return 0;
                case "hang":
                    Thread.Sleep(30000);
                    return 0;
                default:
                    return 3;
            }
        }
    }

    public class WatchDogTests
    {
        private static bool Run(string mode, int maxNonRespondTime, out TimeSpan took)
        {
            bool wasTerminated;
            var clock = Stopwatch.StartNew();
            WatchDog.StartProcessAndWait("mono", "\"" + new Uri(typeof(Child).Assembly.CodeBase).LocalPath + "\" " + mode, maxNonRespondTime, out wasTerminated);
            took = clock.Elapsed;
            return wasTerminated;
        }

        [Fact]
        public void AChildThatSignalsRunsPastTheWatchDogsTime()
        {
            TimeSpan took;
            Assert.False(Run("heartbeat", 2, out took));
            Assert.True(took > TimeSpan.FromSeconds(2.5));
        }

        [Fact]
        public void AHungChildIsKilledAndAFailedOneCountsAsTerminated()
        {
            TimeSpan took;
            Assert.True(Run("hang", 2, out took));
            Assert.True(took < TimeSpan.FromSeconds(20));

            Assert.True(Run("fail", 10, out took));
        }
    }

    public class SynchronizationTests
    {
        [Fact]
        public void WaitAllWaitsForMoreHandlesThanOneWaitTakesAndRefusesOtherObjects()
        {
            var events = Enumerable.Range(0, 100).Select(i => new ManualResetEvent(false)).ToList();
            var waiter = new Thread(() => WaitHelper.WaitAll(events));
            waiter.Start();
            events.Take(99).ToList().ForEach(e => e.Set());
            Assert.False(waiter.Join(300));
            events[99].Set();
            Assert.True(waiter.Join(5000));

            Assert.Throws<Exception>(() => WaitHelper.WaitAll(new List<object> { new object() }));
        }

        [Fact]
        public void NamedMutexAndSemaphoreAreSharedByName()
        {
            string name = "EllaVanTest" + Guid.NewGuid().ToString("N");
            Mutex mutex = SynchronizationPrimitives.CreateMutex(name);
            Assert.True(mutex.WaitOne(0));
            bool otherGotIt = true;
            var other = new Thread(() => otherGotIt = SynchronizationPrimitives.CreateMutex(name).WaitOne(0));
            other.Start();
            other.Join();
            Assert.False(otherGotIt);
            mutex.ReleaseMutex();

            Semaphore semaphore = SynchronizationPrimitives.CreateSemaphore(1, 1, name + "s");
            Assert.True(semaphore.WaitOne(0));
            Assert.False(SynchronizationPrimitives.CreateSemaphore(1, 1, name + "s").WaitOne(0));
            semaphore.Release();
        }
    }
}
