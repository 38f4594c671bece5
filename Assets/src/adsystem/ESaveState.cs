/*
 * Save-state values reported through ISaves.OnSavesStateChange, numbered from 0 (IDLE) to 5
 * (CONFLICT).
 */
using AOT;

namespace adsystem
{
    public enum ESaveState
    {
        SAVE_STATE_IDLE = 0,
        SAVE_STATE_DISCONNECTED,
        SAVE_STATE_CONNECTING,
        SAVE_STATE_WRITE_PENDING,
        SAVE_STATE_WRITING,
        SAVE_STATE_CONFLICT
    };
}
