using Sfs2X.Entities.Data;

// The reward of a place in a platoon war
public class PlatoonsRewards : ISFSTranform
{
    /// <summary>
    /// The finishing place in the war, and what it earns.
    /// </summary>
    public int place;
    public int reward;

    public void Setup(ISFSObject o)
    {
        place = o.GetInt("place");
        reward = o.GetInt("reward");
    }
}
