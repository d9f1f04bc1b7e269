// Stand-in for TreeViewAdv (Aga.Controls), which no registry serves: written from the callers in part 003, a WinForms TreeView underneath.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// Shows the items of its ITreeModel: the top level when the model is set, the children of a
    /// node when it is first expanded. Text, icon and tooltip of each node come from its
    /// NodeControls and are read again whenever the tree is painted.
    /// </summary>
    public class TreeViewAdv : Control
    {
        private readonly InnerTree _tree;
        private readonly ImageList _images = new ImageList();
        private readonly Dictionary<Image, string> _imageKeys = new Dictionary<Image, string>();
        private readonly Collection<TreeColumn> _columns = new Collection<TreeColumn>();
        private readonly NodeControlCollection _nodeControls;
        private ITreeModel _model;
        private TreeNodeAdv _root;
        private TreeNodeAdv _selected;
        private SpecialEditableControl _editor;
        private int _changing;

        public TreeViewAdv()
        {
            _nodeControls = new NodeControlCollection(this);
            _root = new TreeNodeAdv(this, null, null);
            _images.ColorDepth = ColorDepth.Depth32Bit;
            _images.ImageSize = new Size(16, 16);
            _tree = new InnerTree(this);
            _tree.Dock = DockStyle.Fill;
            _tree.HideSelection = false;
            _tree.LabelEdit = true;
            _tree.ImageList = _images;
            _tree.BeforeExpand += delegate(object sender, TreeViewCancelEventArgs e)
            {
                TreeNodeAdv node = (TreeNodeAdv)e.Node.Tag;
                if (!node.expandedOnce)
                    LoadChildren(node);
            };
            _tree.AfterExpand += delegate(object sender, TreeViewEventArgs e)
            {
                if (Expanded != null)
                    Expanded(this, new TreeViewAdvEventArgs((TreeNodeAdv)e.Node.Tag));
            };
            _tree.AfterCollapse += delegate(object sender, TreeViewEventArgs e)
            {
                if (Collapsed != null)
                    Collapsed(this, new TreeViewAdvEventArgs((TreeNodeAdv)e.Node.Tag));
            };
            _tree.AfterSelect += delegate(object sender, TreeViewEventArgs e)
            {
                if (_changing == 0)
                    SelectedNode = e.Node == null ? null : e.Node.Tag as TreeNodeAdv;
            };
            _tree.BeforeLabelEdit += Tree_BeforeLabelEdit;
            _tree.AfterLabelEdit += Tree_AfterLabelEdit;
            _tree.Click += delegate { OnClick(EventArgs.Empty); };
            Controls.Add(_tree);
        }

        public event EventHandler SelectionChanged;
        public event EventHandler<TreeViewAdvEventArgs> Expanded;
        public event EventHandler<TreeViewAdvEventArgs> Collapsed;

        public ITreeModel Model
        {
            get { return _model; }
            set
            {
                // Setting the model does not subscribe to its change events in this stub, unlike
                // Aga.Controls, which updates its nodes when the model raises NodesChanged,
                // NodesInserted, NodesRemoved or StructureChanged; here the model is read only by
                // RefreshModel and by the first expansion of a node.
                _model = value;
                RefreshModel();
            }
        }

        /// <summary>
        /// The invisible node above the top level.
        /// </summary>
        public TreeNodeAdv Root
        {
            get { return _root; }
        }

        public TreeNodeAdv SelectedNode
        {
            get { return _selected; }
            set
            {
                if (value == _selected)
                    return;
                _selected = value;
                BeginChange();
                try
                {
                    _tree.SelectedNode = value == null ? null : value.inner;
                }
                finally
                {
                    EndChange();
                }
                if (SelectionChanged != null)
                    SelectionChanged(this, EventArgs.Empty);
            }
        }

        public Collection<NodeControl> NodeControls
        {
            get { return _nodeControls; }
        }

        public Collection<TreeColumn> Columns
        {
            // Columns added here are kept but never drawn in this stub, unlike Aga.Controls, which
            // draws a header and a column for each one when UseColumns is set.
            get { return _columns; }
        }

        public bool FullRowSelect
        {
            get { return _tree.FullRowSelect; }
            set { _tree.FullRowSelect = value; }
        }

        public Color LineColor
        {
            get { return _tree.LineColor; }
            set { _tree.LineColor = value; }
        }

        public bool ShowNodeToolTips
        {
            get { return _tree.ShowNodeToolTips; }
            set { _tree.ShowNodeToolTips = value; }
        }

        /// <summary>
        /// Children are always read when a node is first expanded.
        /// </summary>
        public bool LoadOnDemand { get; set; }

        /// <summary>
        /// Kept for the designer: one column is drawn.
        /// </summary>
        public bool UseColumns { get; set; }

        /// <summary>
        /// Kept for the designer: the tree has no drag and drop.
        /// </summary>
        public Color DragDropMarkColor { get; set; }

        /// <summary>
        /// Reads the top level again from the model; every other node is dropped.
        /// </summary>
        public void RefreshModel()
        {
            SelectedNode = null;
            _root = new TreeNodeAdv(this, null, null);
            if (_model != null)
                LoadChildren(_root);
            else
                _tree.Nodes.Clear();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            _tree.BackColor = BackColor;
        }

        internal void BeginChange()
        {
            _changing++;
        }

        internal void EndChange()
        {
            _changing--;
        }

        /// <summary>
        /// Replaces the children of node with the model's items under it.
        /// </summary>
        internal void LoadChildren(TreeNodeAdv node)
        {
            TreeNodeCollection nodes = node.inner == null ? _tree.Nodes : node.inner.Nodes;
            bool wasExpanded = node.inner != null && node.inner.IsExpanded;
            BeginChange();
            try
            {
                nodes.Clear();
                node.children.Clear();
                node.expandedOnce = true;
                foreach (object item in _model.GetChildren(GetPath(node)))
                {
                    TreeNodeAdv child = new TreeNodeAdv(this, node, item);
                    child.isLeaf = _model.IsLeaf(GetPath(child));
                    if (!child.isLeaf)
                        child.inner.Nodes.Add(new TreeNode());
                    node.children.Add(child);
                    nodes.Add(child.inner);
                    UpdateNode(child);
                }
                if (node.inner != null)
                {
                    node.isLeaf = _model.IsLeaf(GetPath(node));
                    UpdateNode(node);
                    if (wasExpanded)
                        node.inner.Expand();
                }
            }
            finally
            {
                EndChange();
            }
            // A selected node that was dropped with the old children is no longer selected.
            TreeNodeAdv n = _selected;
            while (n != null && n != node)
                n = n.Parent;
            if (_selected != null && _selected != node && n == node)
                SelectedNode = null;
        }

        private TreePath GetPath(TreeNodeAdv node)
        {
            List<object> path = new List<object>();
            for (; node != null && node.Parent != null; node = node.Parent)
                path.Insert(0, node.Tag);
            return new TreePath(path.ToArray());
        }

        /// <summary>
        /// Shows the current text, icon and tooltip of node's item.
        /// </summary>
        internal void UpdateNode(TreeNodeAdv node)
        {
            if (node.inner == null)
                return;
            string text = "";
            string toolTip = "";
            Image icon = null;
            foreach (NodeControl control in _nodeControls)
            {
                if (control is NodeStateIcon)
                    icon = icon ?? ((NodeStateIcon)control).GetIcon(node);
                else if (text == "")
                    text = Convert.ToString(control.GetValue(node));
                if (toolTip == "" && control.ToolTipProvider != null)
                    toolTip = control.ToolTipProvider.GetToolTip(node) ?? "";
            }
            if (node.inner.Text != text)
                node.inner.Text = text;
            if (node.inner.ToolTipText != toolTip)
                node.inner.ToolTipText = toolTip;
            string key = "";
            if (icon != null && !_imageKeys.TryGetValue(icon, out key))
            {
                key = "i" + _imageKeys.Count;
                _imageKeys.Add(icon, key);
                _images.Images.Add(key, icon);
            }
            if (node.inner.ImageKey != key)
            {
                node.inner.ImageKey = key;
                node.inner.SelectedImageKey = key;
            }
        }

        private void UpdateAll(TreeNodeAdv node)
        {
            foreach (TreeNodeAdv child in node.children)
            {
                UpdateNode(child);
                UpdateAll(child);
            }
        }

        /// <summary>
        /// Opens editor's editor on the selected node.
        /// </summary>
        internal void BeginEdit(SpecialEditableControl editor)
        {
            if (_selected == null || _selected.inner == null)
                return;
            _editor = editor;
            _selected.inner.BeginEdit();
        }

        private void Tree_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (_editor == null)
            {
                foreach (NodeControl control in _nodeControls)
                {
                    if (control is SpecialEditableControl && ((SpecialEditableControl)control).EditEnabled)
                    {
                        _editor = (SpecialEditableControl)control;
                        break;
                    }
                }
            }
            if (_editor == null || !_editor.OnEditorShowing())
            {
                e.CancelEdit = true;
                _editor = null;
            }
        }

        private void Tree_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // The label shown always comes from the item, never from the edit box.
            e.CancelEdit = true;
            SpecialEditableControl editor = _editor;
            _editor = null;
            TreeNodeAdv node = (TreeNodeAdv)e.Node.Tag;
            if (editor == null || e.Label == null || (editor.EditValidation != null && !editor.EditValidation(e.Label)))
                return;
            editor.SetValue(node, e.Label);
            UpdateNode(node);
            // Raised once the edit box has gone, so a handler may open it again.
            BeginInvoke(new MethodInvoker(delegate
            {
                editor.OnEditorHided();
                UpdateNode(node);
            }));
        }

        /// <summary>
        /// The WinForms tree under the control: it hands its mouse down to the control before
        /// selecting, and reads the items again before each paint.
        /// </summary>
        private class InnerTree : TreeView
        {
            private readonly TreeViewAdv _owner;

            public InnerTree(TreeViewAdv owner)
            {
                _owner = owner;
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                _owner.OnMouseDown(e);
                base.OnMouseDown(e);
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == 0x000F) // WM_PAINT
                    _owner.UpdateAll(_owner._root);
                base.WndProc(ref m);
            }
        }

        private class NodeControlCollection : Collection<NodeControl>
        {
            private readonly TreeViewAdv _owner;

            public NodeControlCollection(TreeViewAdv owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, NodeControl item)
            {
                item.Parent = _owner;
                base.InsertItem(index, item);
            }
        }
    }
}
