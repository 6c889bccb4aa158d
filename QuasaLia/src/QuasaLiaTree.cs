using System.Collections.Generic;
using System.Linq;

namespace QuasaLia;

/// <summary>
/// Tree of setting nodes with a movable cursor (currentNode). nodeFinder maps node IDs to nodes and
/// is rebuilt lazily by EnsureTreeFinalized whenever isTreeFinalized has been cleared by an add.
/// </summary>
public class QuasaLiaTree : IQuasaLiaTree
{
    /// <summary>
    /// Incremented after each node is created, so IDs are unique within this tree. The root always
    /// takes ID 0.
    /// </summary>
    private int nextNodeID;    // A simple way to ensure no ID conflicts
    private IRFCTreeNode rootNode;
    private IRFCTreeNode currentNode;

    private bool isTreeFinalized;
    private byte treeFilter;

    /// <summary>
    /// Only valid while isTreeFinalized is true. Every lookup path calls EnsureTreeFinalized first.
    /// </summary>
    private Dictionary<int, IRFCTreeNode> nodeFinder = new();   // starts at root node with ID of 0

    public QuasaLiaTree(string rootNodeValue)
    {
        rootNode = new RFCIDNode(rootNodeValue, 0, nextNodeID++, -1, QuasaLiaTreeFilter.NONE.Value);
        currentNode = rootNode;
        treeFilter = QuasaLiaTreeFilter.NONE.Value;
    }

    public QuasaLiaTree(IQuasaLia rootNodeValue)
    {
        rootNode = new QuasaLiaNode(rootNodeValue, 0, nextNodeID++, -1, QuasaLiaTreeFilter.NONE.Value);
        currentNode = rootNode;
        treeFilter = QuasaLiaTreeFilter.NONE.Value;
    }
        
    public QuasaLiaTree(IQuasaLia rootNodeValue, string variableName)
    {
        rootNode = new QuasaLiaNode(rootNodeValue, variableName, 0, nextNodeID++, -1, QuasaLiaTreeFilter.NONE.Value);
        currentNode = rootNode;
        treeFilter = QuasaLiaTreeFilter.NONE.Value;
    }

    /// <summary>
    /// Adopts an existing node as root. IDs added later start above the highest ID already in the
    /// adopted subtree.
    /// </summary>
    public QuasaLiaTree(IRFCTreeNode newRootNode)
    {
        rootNode = newRootNode;
        currentNode = rootNode;
        treeFilter = QuasaLiaTreeFilter.NONE.Value;
        EnsureTreeFinalized();
        nextNodeID = nodeFinder.Keys.Max() + 1;
    }

    /// <summary>
    /// The caller must have built newNode with the current nextNodeID; the returned ID is that same
    /// value. Adding marks the map stale.
    /// </summary>
    private int AddNodeToRoot(IRFCTreeNode newNode)
    {

        isTreeFinalized = false;
        rootNode.children.Add(newNode);
        return nextNodeID++;
    }

    protected int AddNodeToRoot(string newNodeValue, byte filter)
    {
        // childID is the index the node will occupy in the parent's children list. Sibling
        // stepping depends on this (children[childID + 1]).
        RFCIDNode newNode = new RFCIDNode(newNodeValue, rootNode.children.Count, nextNodeID, rootNode.nodeID, filter);
        return AddNodeToRoot(newNode);
    }

    protected int AddNodeToRoot(IQuasaLia newNodeValue, byte filter)
    {
        QuasaLiaNode newNode = new QuasaLiaNode(newNodeValue, rootNode.children.Count, nextNodeID, rootNode.nodeID, filter);
        return AddNodeToRoot(newNode);
    }

    public int AddNodeToRoot(string newNodeValue, IQuasaLiaTreeFilter? filter = null)
    {
        // A null filter falls back to NONE.
        return AddNodeToRoot(newNodeValue, filter?.Value ?? QuasaLiaTreeFilter.NONE.Value);
    }

    public int AddNodeToRoot(IQuasaLia newNodeValue, IQuasaLiaTreeFilter? filter = null)
    {
        return AddNodeToRoot(newNodeValue, filter?.Value ?? QuasaLiaTreeFilter.NONE.Value);
    }

    public int AddNodeToRoot(string newNodeValue, IRFCFilter filter)
    {
        return AddNodeToRoot(newNodeValue, filter.filter);
    }

    public int AddNodeToRoot(IQuasaLia newNodeValue, IRFCFilter filter)
    {
        return AddNodeToRoot(newNodeValue, filter.filter);
    }
        
    public void AddSubTreeToRoot(IQuasaLiaTree subTree)
    {
        // Technically you could just call AddSubTreeAsChild(rootNode.nodeID, subTree) and it would behave
        // the same but this is a bit clearer in the calling code

        AddSubTreeAsChild(rootNode.nodeID, subTree);
    }

    /// <summary>
    /// Finalizes first so that parentID can be looked up. Returns -1 if the parent ID is unknown,
    /// in which case nothing is added and nextNodeID is not consumed.
    /// </summary>
    protected int AddNodeAsChild(int parentID, string newNodeValue, byte filter)
    {
        EnsureTreeFinalized();
        if (nodeFinder.ContainsKey(parentID))
        {
            IRFCTreeNode parentNode = nodeFinder[parentID];

            // Clears the flag because the new node is not in nodeFinder yet. The next lookup
            // rebuilds the map.
            isTreeFinalized = false;
            parentNode.children.Add(new RFCIDNode(newNodeValue, parentNode.children.Count, nextNodeID, parentNode.nodeID, filter));

            return nextNodeID++;
        }
        else
        {
            return -1;
        }
    }

    protected int AddNodeAsChild(int parentID, IQuasaLia newNodeValue, string variableName, byte filter)
    {
        EnsureTreeFinalized();
        if (nodeFinder.ContainsKey(parentID))
        {
            IRFCTreeNode parentNode = nodeFinder[parentID];

            isTreeFinalized = false;
            parentNode.children.Add(new QuasaLiaNode(newNodeValue, variableName, 
                parentNode.children.Count, nextNodeID, parentNode.nodeID, filter));

            return nextNodeID++;
        }
        else
            return -1;
    }

    public int AddNodeAsChild(int parentID, string newNodeValue, IQuasaLiaTreeFilter? filter = null)
    {
        return AddNodeAsChild(parentID, newNodeValue, filter?.Value ?? QuasaLiaTreeFilter.NONE.Value);
    }

    public int AddNodeAsChild(int parentID, IQuasaLia newNodeValue, string variableName, IQuasaLiaTreeFilter? filter = null)
    {
        return AddNodeAsChild(parentID, newNodeValue, variableName, filter?.Value ?? QuasaLiaTreeFilter.NONE.Value);
    }

    public int AddNodeAsChild(int parentID, IQuasaLia newNodeValue, string variableName, IRFCFilter filter)
    {
        return AddNodeAsChild(parentID, newNodeValue, variableName, filter.filter);
    }

    /// <summary>
    /// Moves the subtree's cursor to its root, then copies the nodes into this tree with fresh IDs.
    /// The subtree's own ID numbering is not reused.
    /// </summary>
    public void AddSubTreeAsChild(int parentID, IQuasaLiaTree subTree)
    {
        IRFCTreeNode subRoot = subTree.SetRootNodeAsCurrent();
        // All fine by default, since tree objects are built from the root
        AddNodeAsChild(parentID, subRoot);
    }

    /// <summary>
    /// Recursive deep copy. Each copied node gets a new ID under parentID, and its children are
    /// attached beneath that new ID. Node types other than RFCIDNode and QuasaLiaNode are skipped
    /// together with their whole subtree.
    /// </summary>
    public void AddNodeAsChild(int parentID, IRFCTreeNode node)
    {
        int newnodeID = -1;
        if (node is RFCIDNode lorraviaIDNode)
        {
            newnodeID = AddNodeAsChild(parentID, lorraviaIDNode.nodeValue, lorraviaIDNode.filter);
        }
        else if (node is QuasaLiaNode quasaLiaNode)
        {
            newnodeID = AddNodeAsChild(parentID, quasaLiaNode.nodeValue, quasaLiaNode.thisVariableName, 
                quasaLiaNode.filter);
        }
        else
        {
            return;
        }

        // The loop variable is typed LORRAVIATreeNode, so a child implementing only IRFCTreeNode
        // would throw InvalidCastException here.
        foreach(LORRAVIATreeNode subNode in node.children)
        {
            AddNodeAsChild(newnodeID, subNode);
        }
    }

    public void SetFilter(IQuasaLiaTreeFilter newFilter)
    {
        treeFilter = newFilter?.Value ?? QuasaLiaTreeFilter.NONE.Value;
    }

    /// <summary>
    /// A node is skipped when its filter bits overlap the tree's filter bits. With NONE as the tree
    /// filter, nothing is filtered, provided NONE.Value is 0.
    /// </summary>
    protected bool CheckFilter(byte nodeFilter)
    {
        return (nodeFilter & treeFilter) != 0;
    }
    
    /// <summary>
    /// Rebuilds the ID map from the root by walking the whole tree recursively. This costs O(n)
    /// after each batch of adds.
    /// </summary>
    private void EnsureTreeFinalized()
    {
        if (!isTreeFinalized)
        {
            nodeFinder.Clear();
            AddNodeToMap(rootNode);
            isTreeFinalized = true;
        }
    }

    private void AddNodeToMap(IRFCTreeNode node)
    {
        nodeFinder[node.nodeID] = node;
        foreach(IRFCTreeNode childNode in node.children)
        {
            AddNodeToMap(childNode);
        }
    }

    public bool MoveCurrentToParent()
    {
        EnsureTreeFinalized();
        if (currentNode.parentID != -1)
        {
            currentNode = nodeFinder[currentNode.parentID];
            return true;
        }

        return false;
    }

    public bool IsCurrentNodeLeaf()
    {
        return !IsCurrentNodeRoot() && !currentNode.children.Any();
    }

    public bool IsCurrentNodeBranch()
    {
        return !IsCurrentNodeRoot() && currentNode.children.Any();
    }

    public bool IsCurrentNodeRoot()
    {
        EnsureTreeFinalized();
        return currentNode.parentID == -1;
    }
        
    public bool IsParentNodeRoot()
    {
        // Not quite. This checks if the parent's node id (We jump to parent, process, then move to next sibling, 
        // this means we need a way to tell if we are retreating back to root)
        EnsureTreeFinalized();
        // The parentID >= 0 guard prevents a lookup of -1 when the current node is the root
        // itself.
        return currentNode.parentID >= 0 && nodeFinder[currentNode.parentID].parentID == -1;
    }

    /// <summary>
    /// Depth-first pre-order walk. fromChild=true means the walk has just climbed back to a parent
    /// that was already visited, so it goes to that parent's next sibling instead of its children.
    /// Returns null once it climbs back to a direct child of the root.
    /// </summary>
    public IRFCTreeNode? GetNextContentNode(bool fromChild = false)
    {
        EnsureTreeFinalized();
        if (currentNode.children.Any() && !fromChild)
        {
            // If the node has children, jump to the first, unless we have just jumped up from 
            // a child node to its parent in which case move back to the next parent 
            // (Note: parents which jumped from will not be called by GetNextContentNode() again)
            currentNode = currentNode.children[0];
        }
        else 
        {
            // With fromChild at the root and no children, the cursor stays on the root and the
            // root itself is returned (or checked against the filter).
            if (currentNode.parentID != -1) // Root node (by definition has a parentID of -1)
            {
                if (nodeFinder[currentNode.parentID].children.Count > currentNode.childID + 1)
                {
                    // Move to next sibling
                    currentNode = nodeFinder[currentNode.parentID].children[currentNode.childID + 1];
                }
                else
                {
                    // Move to parent
                    currentNode = nodeFinder[currentNode.parentID];

                    // First set of branches (which have children which are only containers 
                    // (have no content of their own) are a special case, need to detect 
                    // if the parent is the root, and if so, we stop
                    if (currentNode.parentID == -1)
                    {
                        return null;
                    }

                    // Recursion depth grows with tree depth on the climb back up.
                    return GetNextContentNode(true);
                }
            }
        }

        // If the current node is set to be filtered out, move to next Node
        if (CheckFilter(currentNode.filter))
        {
            // A filtered node is skipped, but its children are still visited, because fromChild is
            // false.
            return GetNextContentNode(false);
        }

        // If we reach this point currentNode has been set to a valid content value, return it
        return currentNode;
    }

    public IRFCTreeNode GetCurrentNode()
    {
        return currentNode;
    }

    public IRFCTreeNode GetRootNode()
    {
        return rootNode;
    }

    /// <summary>
    /// Counts by walking the whole tree with GetNextContentNode until the cursor comes back to the
    /// root. The cursor is restored afterwards.
    /// </summary>
    public int GetContentNodeCount()
    {
        // The number of content nodes (nodes which return something when GetNextContentNode() is called)

        int count = 1;  // By default, every node has a least 1 content node, if it is a branch then it has its content node (any given node with sub nodes has that node's content node if it is a branch) and all the all the sub branch nodes content nodes, etc. Thus by default start with count = 1
        IRFCTreeNode? savedCurrentNode = currentNode;
        // SetRootNodeAsCurrent never returns null, so this early return never happens.
        if (SetRootNodeAsCurrent() == null)
        {
            return 0;
        }

        GetNextContentNode();
        // GetNextContentNode returns null on a direct child of the root without moving to the
        // root. If that case is reached, this loop never ends.
        while (!IsCurrentNodeRoot())
        {
            count++;
            GetNextContentNode();
        }

        currentNode = savedCurrentNode!; // Rest back to original
        return count;
    }
        
    public IRFCTreeNode SetRootNodeAsCurrent()
    {
        currentNode = rootNode;
        return rootNode;
    }

    public IRFCTreeNode SetParentAsCurrent()
    {
        EnsureTreeFinalized();
        if (!IsCurrentNodeRoot())
        {
            currentNode = nodeFinder[currentNode.parentID];
        }

        return currentNode;
    }

    /// <summary>
    /// Goes down to the first child, then steps across siblings. It returns null at the end of a
    /// sibling run instead of climbing, which lets a caller process one level and decide when to go
    /// up.
    /// </summary>
    public IRFCTreeNode? GetNextNodeInSubTree()
    {
        // Iterates over all child nodes in a sub tree - without moving up to parent in the main tree hierarchical structure
        // It works via moving down to children (from parent), then to siblings only

        EnsureTreeFinalized();
        if (currentNode.children.Any())
        {
            currentNode = currentNode.children[0];
        }
        else 
        {
            if (currentNode.parentID != -1)
            {
                if (nodeFinder[currentNode.parentID].children.Count > currentNode.childID + 1)
                {
                    // Move to next sibling
                    currentNode = nodeFinder[currentNode.parentID].children[currentNode.childID + 1];
                }
                else
                {
                    // No more siblings, end
                    return null;
                }
            }
            else
            {
                // Hit root - at this stage there is only a root node
                return null;
            }
        }

        // If the current node is set to be filtered out, move to next Node
        if (CheckFilter(currentNode.filter))
        {
            return GetNextNodeInSubTree();
        }

        // If we reach this point currentNode has been set to a valid content value, return it
        return currentNode;
    }

    /// <summary>
    /// Steps to the next sibling. When there are no more siblings it moves the cursor to the parent
    /// and returns null, so that parent counts as already processed. If the parent is filtered, it
    /// keeps climbing and tries the parent's siblings.
    /// </summary>
    public IRFCTreeNode? GetNextSiblingNode()
    {
        // Used after moving up to parent BEFORE calling GetNextNodeInSubTree() again
        EnsureTreeFinalized();
        if (IsCurrentNodeRoot())
        {
            // Reached root again, after visiting all sibling nodes
            return null;
        }
        if (nodeFinder[currentNode.parentID].children.Count > currentNode.childID + 1)
        {
            // Move to next sibling
            currentNode = nodeFinder[currentNode.parentID].children[currentNode.childID + 1];
        }
        else
        {
            if (CheckFilter(nodeFinder[currentNode.parentID].filter))
            {
                // Parent node was filtered out (but no other nodes exist in it branch):
                // Move to the parent and filter it's parent node
                currentNode = nodeFinder[currentNode.parentID];
                return GetNextSiblingNode();
            }
            else
            {
                // Move to parent - assumes the parent of this node has already been processed (e.g. this is a leaf node)
                currentNode = nodeFinder[currentNode.parentID];
                return null;
            }
        }

        // If the current node is set to be filtered out, move to next Node
        if (CheckFilter(currentNode.filter))
        {
            return GetNextSiblingNode();
        }

        // If we reach this point currentNode has been set to a valid content value, return it
        return currentNode;
            

    }
}
