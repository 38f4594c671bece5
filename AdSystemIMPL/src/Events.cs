/*
 * Event sender with overloads for a name, a name plus string parameters, or an int and a count;
 * every body is empty.
 */
using System.Collections.Generic;

namespace adsystem.impl
{
	public sealed class Events
	{
		public Events(Communicator communicator, Parameters parameters) {}
		public void Release(){}

		public void SendEvent(string ev) {}
		public void SendEvent(string ev, IDictionary<string, string> parameters) {}
		public void SendEvent(int ev, int count) {}
		public void SetStoreLocale(string locale) {}
	}
}
