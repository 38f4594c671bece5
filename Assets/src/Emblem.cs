/*
 * Reads an emblem's id, name and sort position from a server object.
 */
using Sfs2X.Entities.Data;

public class Emblem
{
    public int id;
    public string name;
    public int sort_pos;

    public Emblem(ISFSObject o)
    {
        id = o.GetInt("id");
        name = o.GetUtfString("name");
        sort_pos = o.GetInt("sort_pos");
    }
}
