/*
 * Download errors: unknown, no internet connection, or insufficient storage.
 */
namespace adsystem
{
    public enum EDLCError
    {
        DLC_ERROR_UNKNOWN = 0,
        DLC_ERROR_NO_INTERNET_CONNECTION,
        DLC_ERROR_INSUFFICIENT_STORAGE_AVAILABLE
    };
}
