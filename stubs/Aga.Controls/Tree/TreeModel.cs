// Stand-in for TreeViewAdv (Aga.Controls), which no registry serves: the model side, written from the callers in part 003.
using System;
using System.Collections;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// What the tree asks its model: the items under a path, and whether an item has none.
    /// </summary>
    public interface ITreeModel
    {
        IEnumerable GetChildren(TreePath treePath);
        bool IsLeaf(TreePath treePath);
        event EventHandler<TreeModelEventArgs> NodesChanged;
        event EventHandler<TreeModelEventArgs> NodesInserted;
        event EventHandler<TreeModelEventArgs> NodesRemoved;
        event EventHandler<TreePathEventArgs> StructureChanged;
    }

    /// <summary>
    /// The items from the top of the tree down to one item; empty for the invisible root.
    /// </summary>
    public class TreePath
    {
        private readonly object[] _path;

        public TreePath(object[] path)
        {
            _path = path;
        }

        public object[] FullPath
        {
            get { return _path; }
        }

        public object FirstNode
        {
            get { return _path.Length > 0 ? _path[0] : null; }
        }

        public object LastNode
        {
            get { return _path.Length > 0 ? _path[_path.Length - 1] : null; }
        }

        public bool IsEmpty()
        {
            return _path.Length == 0;
        }
    }

    public class TreePathEventArgs : EventArgs
    {
        public TreePathEventArgs(TreePath path)
        {
            Path = path;
        }

        public TreePath Path { get; private set; }
    }

    public class TreeModelEventArgs : TreePathEventArgs
    {
        public TreeModelEventArgs(TreePath parent, object[] children)
            : base(parent)
        {
            Children = children;
        }

        public object[] Children { get; private set; }
    }

    public class TreeViewAdvEventArgs : EventArgs
    {
        public TreeViewAdvEventArgs(TreeNodeAdv node)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; private set; }
    }

    /// <summary>
    /// Gives the tooltip of a node.
    /// </summary>
    public interface IToolTipProvider
    {
        string GetToolTip(TreeNodeAdv node);
    }

    /// <summary>
    /// A column of the tree; the stand-in draws one column, as wide as the tree.
    /// </summary>
    public class TreeColumn
    {
        public int Width { get; set; }
    }
}
