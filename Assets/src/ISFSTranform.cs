using Sfs2X.Entities.Data;

// A type that fills itself from a server object (see ISFSObjectExtensions).
public interface ISFSTranform {
    /// <summary>
    /// Called once on a new instance, right after the parameterless constructor.
    /// </summary>
    void Setup(ISFSObject response);
}
