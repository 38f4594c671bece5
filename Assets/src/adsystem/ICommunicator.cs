/*
 * Three parameterless callbacks: response received, response failed and device id loaded.
 */
namespace adsystem
{
	public interface ICommunicator
	{
		void OnCommunicatorResponseReceived();
		void OnCommunicatorResponseReceiveFailed();
		void OnCommunicatorDeviceIdLoaded();
	}
}
