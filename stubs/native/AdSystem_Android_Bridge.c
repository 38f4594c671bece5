/* Stand-in for the ad SDK's native bridge (libAdSystem_Android_Bridge, absent): the one entry the game
   reaches at launch. It keeps the callbacks it is handed; no ad service is behind it, so none is called. */
typedef void (*callback)(void *listener);
static callback received, failed, device_id_loaded;

void Communicator_Callbacks(callback c1, callback c2, callback c3)
{
    received = c1; failed = c2; device_id_loaded = c3;
}
