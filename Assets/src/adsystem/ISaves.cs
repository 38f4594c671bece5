/*
 * Save callbacks for module readiness, player connection and errors, ESaveState changes, and
 * conflicts carrying an id, bytes, an int timestamp and a device id.
 */
namespace adsystem
{
    public interface ISaves
    {
		void OnSavesModuleReady();
        void OnPlayerConnect(string playerId);
        void OnPlayerDisconnect();
        void OnPlayerConnectionError();
        void OnSavesConnectionError();
        void OnSavesConflict(int conflictId, byte[] conflictData, int conflictTimestamp, string conflictDeviceId);
        void OnSavesStateChange(ESaveState state);
    }
}
