/*
 * DLC listener: two list events, then per-download events keyed by an int id covering start size,
 * progress as current of total, completion path, cancel, failure reason and up-to-date results.
 */
namespace adsystem.impl
{
	public interface IDLC
	{
		void OnDlcListUpdated();
		void OnDlcListLoadedFromCache();
		void OnDlcFileUpdateStart(int id, long size);
		void OnDlcFileUpdateProgress(int id, long current, long total);
		void OnDlcFileUpdateComplete(int id, string path);
		void OnDlcFileUpdateCanceled(int id);
		void OnDlcFileUpdateFailed(int id, EDLCError error);
		void OnDlcFileUpdateUpToDate(int id);
		void OnDlcIsFileUpToDate(int id, bool upToDate);
	}
}
