/*
 * Reads a booster's id and name from a server object by key.
 */
using Sfs2X.Entities.Data;

public class Booster
{
    public int id;
    public string name;

    public Booster(ISFSObject o)
    {
        id = o.GetInt("id");
        name = o.GetUtfString("name");
    }
}
