/*
 * Enumerates controller states, with NONE as the default value zero and RELOAD as four.
 */
using UnityEngine;
#pragma warning disable 0109
#pragma warning disable 0219
#pragma warning disable 0162
#pragma warning disable 0105

namespace Belderix.Controller
{
    #region State
    public enum State
    {
        NONE,
        IDLE,
        RUN,
        FIRE,        
        RELOAD,        
    }
    #endregion
}
