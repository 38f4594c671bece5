using Sfs2X.Entities.Data;

// A prime time of a platoon war, HHMM (UTC)
public class PlatoonsTimes : ISFSTranform
{
    /// <summary>
    /// For example, 1930 is 19:30 and 930 is 09:30, with no leading zero.
    /// </summary>
    public int time;

    public void Setup(ISFSObject o)
    {
        time = o.GetInt("time");
    }
}
