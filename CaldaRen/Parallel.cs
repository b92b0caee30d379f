/*
 * Runs an action over every item of a sequence on thread-pool threads, in consecutive batches of
 * up to 64 items. A batch must finish before the next one starts. The input is copied to an array
 * first, so it is enumerated once and then sliced with Skip/Take. Zero items return at once, and a
 * single item runs on the calling thread. Each queued work item signals its own ManualResetEvent
 * whether or not the action threw. After a batch, the first exception recorded in it is rethrown
 * on the caller with its original stack, and later batches are not started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace CaldaRen
{
    /// <summary>
    /// Implements methods used only when .Net 4.0 is not availabe, so Parallel are not available either.
    /// </summary>
    public static class Parallel
    {
        private const int BatchSize = 64;

        public static void EachParallel<T>(IEnumerable<T> list, Action<T> action)
        {
            list = list.ToArray();
            
            int N = list.Count();
            switch (N)
            {
                case 0:
                    return;
                case 1:
                    action(list.First());
                    return;
            }

            // The loop runs N/64 + 1 times. For example, N=130 gives batches of 64, 64 and 2,
            // while N=128 gives a third, empty batch whose waiter array is empty, so it does
            // nothing.
            for (int i = 0; i <= N/BatchSize; i++)
            {
                WaitCallback wc = null;
                Exception firstError = null;
                var jobsBatch = list.Skip(i * BatchSize).Take(BatchSize);
                var waiter = new ManualResetEvent[jobsBatch.Count()];
                int j = 0;
                foreach (var x in jobsBatch)
                {
                    waiter[j] = new ManualResetEvent(false);
                    // One delegate is built per batch, capturing that batch's waiter array and
                    // firstError. The slot index travels in the state array rather than being
                    // captured, because j keeps changing while work items are queued.
                    if (wc == null) wc = (state) =>
                    {
                        var info = (object[])state;
                        int k = (int) info[0];
                        try
                        {
                            action((T)info[1]);
                        }
                        catch (Exception ex)
                        {
                            // Only the first exception of the batch is stored; later ones are
                            // dropped.
                            Interlocked.CompareExchange(ref firstError, ex, null);
                        }
                        finally
                        {
                            waiter[k].Set();
                        }
                    };

                    ThreadPool.QueueUserWorkItem(wc, new object[] { j, x });
                    j++;
                }

                // Blocks until every item in the batch has set its event, so no two batches
                // overlap.
                foreach (var e in waiter)
                    e.WaitOne();
                // An exception thrown by action on a pool thread is raised here once the batch is done.
                if (firstError != null)
                    ExceptionDispatchInfo.Capture(firstError).Throw();
            }
        }
    }
}
