/*
 * Node types for QuasaLiaTree. The abstract base holds the node's ID, its index among its parent's
 * children, its parent's ID, its child list and a filter bit mask. The two subclasses add either a
 * string value or an IQuasaLia value with an optional variable name.
 */
using System.Collections.Generic;

namespace QuasaLia;

public abstract class LORRAVIATreeNode : IRFCTreeNode
{
    public int      nodeID {get; set;}
    /// <summary>
    /// Must equal this node's index in its parent's children list, because QuasaLiaTree finds the
    /// next sibling at children[childID + 1].
    /// </summary>
    public int      childID {get; set;}
    /// <summary>
    /// QuasaLiaTree gives its root -1 here and treats -1 as having no parent.
    /// </summary>
    public int      parentID {get; set;}
    public IList< IRFCTreeNode> children {get; set;}
    public byte     filter {get; set;}
    public bool     forceNull { get; set;}

    /// <summary>
    /// The first argument is the child index, not the node ID.
    /// </summary>
    public LORRAVIATreeNode(int nodeChild, int thisNodeID, int parentNodeID, byte nodeFilter)
    {
        childID = nodeChild;
        nodeID = thisNodeID;
        parentID = parentNodeID;
        children = new List<IRFCTreeNode>();
        filter = nodeFilter;
    }
}

public class RFCIDNode : LORRAVIATreeNode
{
    public string nodeValue { get; set; }

    public RFCIDNode(string newNodeValue, int nodeChild, int thisNodeID, int parentNodeID, byte nodeFilter) 
        : base(nodeChild, thisNodeID, parentNodeID, nodeFilter) 
    {
        nodeValue = newNodeValue;
    }
}
    
public class QuasaLiaNode : LORRAVIATreeNode
{
    public IQuasaLia nodeValue {get; set;}
    public string thisVariableName { get; set; } = string.Empty;
        
    public QuasaLiaNode(IQuasaLia newNodeValue, int nodeChild, int thisNodeID, int parentNodeID, byte nodeFilter) : 
        base(nodeChild, thisNodeID, parentNodeID, nodeFilter) 
    {
        nodeValue = newNodeValue;
    }

    public QuasaLiaNode(IQuasaLia newNodeValue, string variableName, int nodeChild, int thisNodeID,
        int parentNodeID, byte nodeFilter)
        : base(nodeChild, thisNodeID, parentNodeID, nodeFilter)
    {
        nodeValue = newNodeValue;
        thisVariableName = variableName;
    }
}
