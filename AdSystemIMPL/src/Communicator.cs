/*
 * Communicator that the other modules take in their constructors; here IsTestMode is always false,
 * both time getters return 0, GetDeviceID returns null, and the rest are empty.
 */
namespace adsystem.impl
{
	public sealed class Communicator {
		public Communicator(ICommunicator iCommunicator, Parameters config) {}
		public void Release() {}

		public void Start() {}
		public bool IsTestMode() { return false; }
		public long GetTimeStamp() { return 0; }
		public long GetServerTime() { return 0; }
		public string GetDeviceID() { return null; }
		public void SetLanguage(string lang) {}
		public void ReportError(string message, bool block) {}
	}
}
