using Sfs2X.Entities.Data;

// The server's series table from the login data ("seriesarray"), kept as it came.
public static class Series
{
    public static ISFSArray series;

    public static void SetupSeries(ISFSArray data)
    {
        // Each call replaces the previous table; the array is held as given.
        series = data;
    }
}
