/*
 * Reads one invitation from a server object. The sender's rank points come from the key "rp", and
 * the platoon is identified by platoon_id, which HasInvite matches.
 */
using Sfs2X.Entities.Data;

// An invitation of the player into a platoon, with who sent it
public class PlatoonsInvites : ISFSTranform
{
    public int type;
    public int platoon_id;
    public string platoon_name;
    public int emblem_id;
    public string name;
    public long rankpoints;
    public int flag_id;
    public int avatar_id;
    public int goose;

    public void Setup(ISFSObject o)
    {
        type = o.GetInt("type");
        platoon_id = o.GetInt("platoon_id");
        platoon_name = o.GetUtfString("platoon_name");
        emblem_id = o.GetInt("emblem_id");
        name = o.GetUtfString("name");
        rankpoints = o.GetLong("rp");
        flag_id = o.GetInt("flag_id");
        avatar_id = o.GetInt("avatar_id");
        goose = o.GetInt("goose");
    }
}
