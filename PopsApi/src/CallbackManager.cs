/*
 * Declares a generic class that only holds a counter, a Hashtable and a Guid-valued object field.
 */
using System;
using System.Collections;

namespace PopsApi
{
    class CallbackManager<T>
    {
        #region Private members
            private int counter;
            private Hashtable callbacks = new Hashtable();
            private object semaphore = Guid.NewGuid();
        #endregion
    }
}
