using Sfs2X.Entities.Data;

// A row of the cup rating (cup_rating "rating")
public class CupRating
{
    public int flag_id;
    public long rankpoints;
    public int cup1;
    public int cup2;

    /// <summary>
    /// Each field is read from the row's key of the same name.
    /// </summary>
    public CupRating(ISFSObject o)
    {
        flag_id = o.GetInt("flag_id");
        rankpoints = o.GetLong("rankpoints");
        cup1 = o.GetInt("cup1");
        cup2 = o.GetInt("cup2");
    }
}
