/*
 * Reads one avatar entry's id, name, required level and sort position from a server object.
 */
using Sfs2X.Entities.Data;

public class Avatar
{
    public int id;
    public string name;
    public int req_level;
    public int sort_pos;

    public Avatar(ISFSObject o)
    {
        id = o.GetInt("id");
        name = o.GetUtfString("name");
        req_level = o.GetInt("req_level");
        sort_pos = o.GetInt("sort_pos");
    }
}
