/*
 * A registration record read from a server object. War.UpdateRegistrations attaches each one to
 * its territory, which is what makes that territory count as registered.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class WarTerritoryRegInfo : ISFSTranform
{
    public int territory_id;
    public int alliance_id;
    public int user_id;
    public int squad_id;
    public string name;
    public string squad_name;

    public void Setup(ISFSObject o)
    {
        this.territory_id = o.GetInt("territory_id");
        this.alliance_id = o.GetInt("alliance_id");
        this.user_id = o.GetInt("user_id");
        this.squad_id = o.GetInt("squad_id");
        this.name = o.GetUtfString("name");
        this.squad_name = o.GetUtfString("squad_name");
    }
}
