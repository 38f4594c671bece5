/*
 * Communicator listener for responses, failed responses and a loaded device id.
 */
namespace adsystem.impl
{
	public interface ICommunicator
	{
		void OnCommunicatorResponseReceived();
		void OnCommunicatorResponseReceiveFailed();
		void OnCommunicatorDeviceIdLoaded();
	}}
