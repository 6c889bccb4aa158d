/*
 * A tree of string or IQuasaLia nodes with a cursor. Nodes are added under the root or under a
 * parent ID, whole subtrees can be grafted in, and the Get, Set and Is members move or inspect the
 * current node, while a filter byte mask skips nodes during traversal.
 */
namespace QuasaLia;

public interface IQuasaLiaTree
{
    /// <summary>
    /// The add methods return the new node's ID; in QuasaLiaTree the child variants return -1 when
    /// the parent ID is unknown.
    /// </summary>
    int AddNodeToRoot(string newNodeValue, IQuasaLiaTreeFilter? filter = null);
    int AddNodeToRoot(IQuasaLia newNodeValue, IQuasaLiaTreeFilter? filter = null);
    int AddNodeToRoot(string newNodeValue, IRFCFilter filter);
    int AddNodeToRoot(IQuasaLia newNodeValue, IRFCFilter filter);

    void AddSubTreeToRoot(IQuasaLiaTree subTree);

    int AddNodeAsChild(int parentID, string newNodeValue, IQuasaLiaTreeFilter? filter = null);
    int AddNodeAsChild(int parentID, IQuasaLia newNodeValue, string variableName, IQuasaLiaTreeFilter? filter = null);
    int AddNodeAsChild(int parentID, IQuasaLia newNodeValue, string variableName, IRFCFilter filter);

    void AddSubTreeAsChild(int parentID, IQuasaLiaTree subTree);
    void AddNodeAsChild(int parentID, IRFCTreeNode node);

    bool MoveCurrentToParent();
    /// <summary>
    /// In QuasaLiaTree, fromChild true means the cursor has just climbed from a child, so it moves
    /// on to the next sibling instead of descending again.
    /// </summary>
    IRFCTreeNode? GetNextContentNode(bool fromChild = false);
        
    IRFCTreeNode SetRootNodeAsCurrent();

    IRFCTreeNode SetParentAsCurrent();

    IRFCTreeNode? GetNextNodeInSubTree();
    IRFCTreeNode? GetNextSiblingNode();

    bool IsCurrentNodeLeaf();
    bool IsCurrentNodeBranch();

    bool IsCurrentNodeRoot();

    bool IsParentNodeRoot();

    int GetContentNodeCount();

    IRFCTreeNode GetRootNode();
        
    void SetFilter(IQuasaLiaTreeFilter newFilter);
}
