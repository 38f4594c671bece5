using Sfs2X.Entities.Data;

public class Booster
{
    public int id;

    public Booster(ISFSObject o)
    {
        id = o.GetInt("id");
    }
}
