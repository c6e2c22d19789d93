/*
 * Implements IAsyncResult around a manual-reset event. A producer stores Result and then calls
 * SetCompleted, which raises the completed flag and sets the event so that threads blocked on
 * AsyncWaitHandle resume.
 */
using System;
using System.Threading;

namespace PopsApi
{
    class PopsApiAsyncResult : IAsyncResult
    {
        private bool completed;
        private EventWaitHandle handle;

        private object result;
        public object Result
        {
            get { return result; }
            set { result = value; }
        }

        public PopsApiAsyncResult()
        {
            // Manual reset keeps the event signalled after SetCompleted, so every waiter is
            // released, including one that starts waiting afterwards.
            handle = new EventWaitHandle(false, EventResetMode.ManualReset);
        }

        public void SetCompleted()
        {
            // The flag is raised before the event is set, so a woken waiter already sees
            // IsCompleted as true.
            completed = true;

            // Signal the waiting thread that the operation
            // has completed.
            if (handle != null)
                handle.Set();
        }

        public bool IsCompleted
        {
            get { return completed; }
        }

        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get
            {
                if (handle == null)
                    handle = new EventWaitHandle(false, EventResetMode.ManualReset);

                return handle;
            }
        }

        public object AsyncState
        {
            get { return completed; }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }
    }
}
