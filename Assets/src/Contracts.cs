/*
 * Keeps a static list of contracts. A server array replaces the whole list, and single objects are
 * appended to it. Callers get a read-only view and a count of the active contracts.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sfs2X.Entities.Data;

// The employer's mercenary contracts, as the server last listed them
public static class Contracts
{
	private static List<Contract> contracts = new List<Contract>();

	public static void SetContracts(ISFSArray arr)
	{
		contracts.Clear();
		foreach (ISFSObject o in arr)
			contracts.Add(new Contract(o));
	}

	public static void AddContract(ISFSObject o)
	{
		contracts.Add(new Contract(o));
	}

	public static ReadOnlyCollection<Contract> GetContracts() { return contracts.AsReadOnly(); }

	public static int CountActive() { return contracts.FindAll(c => c.IsActive()).Count; }
}
