/* Stand-in for the ad SDK's native bridge (libAdSystem_Android_Bridge, absent): the one entry the game
   reaches at launch. It keeps the callbacks it is handed; no ad service is behind it, so none is called.
   StandIn_CommunicatorCallbacks tells a run how many it keeps. */
typedef void (*callback)(void *listener);
static callback received, failed, device_id_loaded;

void Communicator_Callbacks(callback c1, callback c2, callback c3)
{
    received = c1; failed = c2; device_id_loaded = c3;
}

int StandIn_CommunicatorCallbacks(void)
{
    return (received != 0) + (failed != 0) + (device_id_loaded != 0);
}
