/*
 * Save listener for player connect, disconnect and errors, module readiness, and conflicts
 * carrying data, timestamp and device id.
 */
namespace adsystem.impl
{
	public interface ISaves
	{
		void OnPlayerConnect(string playerId);
		void OnPlayerDisconnect();
		void OnPlayerConnectionError();
		void OnSavesConflict(int conflictId, byte[] conflictData, int conflictTimestamp, string conflictDeviceId);
		void OnSavesModuleReady();
	}
}
