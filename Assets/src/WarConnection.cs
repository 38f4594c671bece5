/*
 * An undirected edge between two nodes of a territory map, read from server data or copied field
 * by field when a territory is cloned.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class WarConnection
{
    public int id;
    public int territory_id;
    public int node_1;
    public int node_2;


	public WarConnection(WarConnection a)
	{
	id=a.id;
	territory_id=a.territory_id;
	node_1=a.node_1;
	node_2=a.node_2;
	}

    public WarConnection(ISFSObject o)
    {
        this.id = o.GetInt("id");
        this.territory_id = o.GetInt("territory_id");
        this.node_1 = o.GetInt("node_1");
        this.node_2 = o.GetInt("node_2");
    }
}
