using System;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TapjoyUnity
{
    /**
     * Sample Tapjoy callbacks.
     */
    public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
    {
        /// <summary>
        /// Returns an empty id so no user identity is exposed.
        /// </summary>
        public override string GetFyberUserId()
        {
            // Please refrain from returning the UserId that will be considered as a Personal
            // Identifiable Information and reveal the users identity.
            return String.Empty;
        }
    }
}
