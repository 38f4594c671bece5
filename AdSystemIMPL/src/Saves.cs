/*
 * Save storage: the three state checks return false, Read and GetDeviceId return null and
 * GetTimestamp returns 0, while SetPlayerId, UnsetPlayerId, Write, ResolveConflict, Flush and
 * Release all have empty bodies.
 */
namespace adsystem.impl
{
	public class Saves {
		public Saves(Communicator communicator, ISaves iSaves) {}
		public void Release() {}

		public bool IsPlayerSet() { return false; }
		public bool IsConflictPending() { return false; }
		public bool IsSavePending() { return false; }

		public void SetPlayerId(string newPid) {}
		public void UnsetPlayerId() {}

		public string GetDeviceId() { return null; }
		public long GetTimestamp() { return 0; }

		public byte[] Read() { return null; }
		public void Write(byte[] saveData) {}
		public void ResolveConflict(int conflictId, byte[] resolvedData, bool local, bool conflictPreserve) {}

		public void Flush() {}
	}
}
