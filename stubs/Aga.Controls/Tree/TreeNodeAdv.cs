// Stand-in for TreeViewAdv (Aga.Controls), which no registry serves: a node of the tree, over a WinForms TreeNode.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// One item of the model in the tree. Its children are read from the model the first time it
    /// is expanded (or refreshed).
    /// </summary>
    public class TreeNodeAdv
    {
        internal readonly List<TreeNodeAdv> children = new List<TreeNodeAdv>();
        internal readonly TreeNode inner;
        internal bool isLeaf;
        internal bool expandedOnce;

        internal TreeNodeAdv(TreeViewAdv tree, TreeNodeAdv parent, object tag)
        {
            Tree = tree;
            Parent = parent;
            Tag = tag;
            if (parent != null)
                inner = new TreeNode() { Tag = this };
        }

        public TreeViewAdv Tree { get; private set; }

        public TreeNodeAdv Parent { get; private set; }

        public object Tag { get; private set; }

        public ReadOnlyCollection<TreeNodeAdv> Children
        {
            get { return children.AsReadOnly(); }
        }

        /// <summary>
        /// 0 for the invisible root, 1 for the top-level nodes.
        /// </summary>
        public int Level
        {
            get { return Parent == null ? 0 : Parent.Level + 1; }
        }

        public bool IsLeaf
        {
            get { return isLeaf; }
        }

        public bool IsExpandedOnce
        {
            get { return expandedOnce; }
        }

        public bool IsExpanded
        {
            get { return inner == null || inner.IsExpanded; }
            set
            {
                if (inner == null)
                    return;
                if (value)
                {
                    if (!expandedOnce)
                        Tree.LoadChildren(this);
                    inner.Expand();
                }
                else
                    inner.Collapse();
            }
        }

        /// <summary>
        /// Reads the children again from the model, if they were read before.
        /// </summary>
        public void Refresh()
        {
            if (expandedOnce)
                Tree.LoadChildren(this);
        }

        /// <summary>
        /// Asks isLeaf again whether this node has children, and shows or hides its expander.
        /// </summary>
        public void RefreshIsLeaf(Func<TreeNodeAdv, bool> isLeaf)
        {
            this.isLeaf = isLeaf(this);
            if (!expandedOnce && inner != null)
            {
                Tree.BeginChange();
                try
                {
                    inner.Nodes.Clear();
                    if (!this.isLeaf)
                        inner.Nodes.Add(new TreeNode());
                }
                finally
                {
                    Tree.EndChange();
                }
            }
            Tree.UpdateNode(this);
        }
    }
}
