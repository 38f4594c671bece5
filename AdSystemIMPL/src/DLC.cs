/*
 * Every method returns a fixed value: -1 from the update, up-to-date and size queries, false from
 * DlcFileExists and null from GetPathToDlcFolder, while Release and CancelDlcUpdate are empty.
 * GetPathToDlcFolder is static, so it needs no DLC instance.
 */
namespace adsystem.impl
{
	public class DLC
	{
		public DLC(Communicator communicator, IDLC idlc, Parameters config) {}
		public void Release() {}

	    public int UpdateDlcFile(string name, bool forceUpdate) { return -1; }
	    public int UpdateDlcFile(string originalName, string customName, bool forceUpdate) { return -1; }
	    public void CancelDlcUpdate(int id) {}

	    public bool DlcFileExists(string name) { return false; }
	    public int DlcFileUpToDate(string name) { return -1; }
	    public int DlcFileUpToDate(string originalName, string customName) { return -1; }
	    public int DlcFileSize(string name) { return -1; }
	    public static string GetPathToDlcFolder() { return null; }
	}
}
