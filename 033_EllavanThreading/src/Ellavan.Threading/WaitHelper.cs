/*
 * Waits until every handle in a list is signaled. The handles are split into batches of at most
 * 60, and each batch is waited on in turn.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System;

namespace Ellavan.Threading
{
    public static class WaitHelper
    {
        public static void WaitAll<T>(List<T> waitHandles)
        {
            // An empty list returns at once without waiting.
            if (waitHandles.Count == 0)
            {
                return;
            }
            var waitParts = new List<List<WaitHandle>>();
            foreach (var waitHandle in waitHandles)
            {
                // WaitHandle.WaitAll accepts at most 64 handles, so for example 130 handles become
                // batches of 60, 60 and 10.
                if (waitParts.Count == 0 || waitParts.Last().Count >= 60)
                {
                    waitParts.Add(new List<WaitHandle>());
                }
                // Any element that is not a WaitHandle throws, and this happens before any waiting
                // starts.
                if (waitHandle is WaitHandle)
                {
                    waitParts.Last().Add(waitHandle as WaitHandle);
                }
                else
                {
                    throw new Exception();
                }
            }
            foreach (var waitPart in waitParts)
            {
                WaitHandle.WaitAll(waitPart.ToArray());
            }
        }
    }
}
