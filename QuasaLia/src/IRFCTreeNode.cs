using System.Collections.Generic;

namespace QuasaLia;

/// <summary>
/// A node of an <see cref="IQuasaLiaTree"/>; see <see cref="LORRAVIATreeNode"/>.
/// </summary>
public interface IRFCTreeNode
{
    int nodeID { get; set; }
    int childID { get; set; }
    int parentID { get; set; }
    IList<IRFCTreeNode> children { get; set; }
    byte filter { get; set; }
    bool forceNull { get; set; }
}
