using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace CaldaRen
{
    public static class Parallel
    {
        /// <summary>
        /// Executes an operation on each item from a list in parallel.
        /// </summary>
        /// <typeparam name="T">Type of IEnumerable/list.</typeparam>
        /// <param name="list">List of iterable items.</param>
        /// <param name="action">Action to execute against each item in the list.</param>
        public static void EachParallel <T>(IEnumerable <T> list, Action <T> action)
        {
            // The input is copied to an array once so the repeated Count, Skip and Take below walk
            // a fixed in-memory set and never re-run a lazy source.
            list = list.ToArray();
            var totalCnt = list.Count();
            if (totalCnt == 0)
            {
                return;
            }
            if (totalCnt == 1)
            {
                action(list.First());
                return;
            }

            int batchSize = 64;
            int skipCount = 0;
            // Batches of 64 run one after another; each batch is fully waited on before the next
            // starts. Uses <= so a trailing partial batch is covered, e.g. 130 items gives batches
            // 0, 1 and 2 (64, 64, 2). When the count divides evenly the last pass gets an empty
            // set and does nothing.
            for (; skipCount <= totalCnt / batchSize; skipCount++)  // SKIP+TAKE method gives much better performance than creating a Queu and then doing DQ's in a while loop,
            {                                           // mainly because you can avoid the ThreadPool "step-up threads" mechanism
                var localSet = list.Skip(skipCount * batchSize).Take(batchSize);

                WaitHandle[] autoEvents = new WaitHandle[localSet.Count()];

                int autoCnt = 0;
                Exception firstError = null;
                WaitCallback callbackdel = null;
                foreach (var item in localSet)
                {
                    autoEvents[autoCnt] = new ManualResetEvent(false);
                    if (callbackdel == null)
                        callbackdel = new WaitCallback((ia) =>
                                                       {
                                                           // Index and item travel in the state array, so the
                                                           // single shared callback still signals the event
                                                           // belonging to its own item.
                                                           int ctxNdx = (int) ((object[]) ia)[0];
                                                           var ctxTItem = (T) ((object[]) ia)[1];
                                                           try
                                                           {
                                                               action(ctxTItem);
                                                           }
                                                           catch (Exception ex)
                                                           {
                                                               Interlocked.CompareExchange(ref firstError, ex, null);
                                                           }
                                                           finally
                                                           {
                                                               ((ManualResetEvent) autoEvents[ctxNdx]).Set();
                                                           }
                                                       }    // Action
                                    );

                    ThreadPool.QueueUserWorkItem(callbackdel, new object[] {autoCnt, item});

                    autoCnt++;
                }

                // An exception thrown by action on a pool thread is kept and raised here once the
                // whole batch has signalled.
                foreach (WaitHandle h in autoEvents)
                    h.WaitOne();
                if (firstError != null)
                    ExceptionDispatchInfo.Capture(firstError).Throw();
            } //for 
        } // Each (..) { }
    } // class Parallel
}
