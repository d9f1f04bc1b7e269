// Stand-in for TreeViewAdv's node controls (Aga.Controls), which no registry serves: written from the callers in part 003.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

namespace Aga.Controls.Tree.NodeControls
{
    /// <summary>
    /// Shows one property of each node's item, named by DataPropertyName ("A|B": A, or B when A is empty).
    /// </summary>
    public abstract class NodeControl
    {
        public string DataPropertyName { get; set; }

        public IToolTipProvider ToolTipProvider { get; set; }

        public TreeViewAdv Parent { get; internal set; }

        internal object GetValue(TreeNodeAdv node)
        {
            if (node.Tag == null || DataPropertyName == null)
                return null;
            foreach (string name in DataPropertyName.Split('|'))
            {
                PropertyInfo p = node.Tag.GetType().GetProperty(name);
                object value = p == null ? null : p.GetValue(node.Tag, null);
                if (value != null && value.ToString() != "")
                    return value;
            }
            return null;
        }

        internal void SetValue(TreeNodeAdv node, object value)
        {
            node.Tag.GetType().GetProperty(DataPropertyName.Split('|')[0]).SetValue(node.Tag, value, null);
        }
    }

    /// <summary>
    /// The node's icon: the Image in DataPropertyName.
    /// </summary>
    public class NodeStateIcon : NodeControl
    {
        internal Image GetIcon(TreeNodeAdv node)
        {
            return GetValue(node) as Image;
        }
    }

    /// <summary>
    /// A node control whose value can be edited in place.
    /// </summary>
    public abstract class SpecialEditableControl : NodeControl
    {
        public bool EditEnabled { get; set; }

        /// <summary>
        /// When set, an edited value is written back only if this accepts it.
        /// </summary>
        public Predicate<string> EditValidation { get; set; }

        /// <summary>
        /// Raised before the editor opens; cancel it to keep the node from being edited.
        /// </summary>
        public event CancelEventHandler EditorShowing;

        /// <summary>
        /// Raised after an edit has been written back to the item and the editor has closed.
        /// </summary>
        public event EventHandler EditorHided;

        /// <summary>
        /// Opens the editor on the selected node.
        /// </summary>
        public void BeginEdit()
        {
            if (Parent != null && EditEnabled)
                Parent.BeginEdit(this);
        }

        internal bool OnEditorShowing()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (EditorShowing != null)
                EditorShowing(this, e);
            return !e.Cancel;
        }

        internal void OnEditorHided()
        {
            if (EditorHided != null)
                EditorHided(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The node's text, editable in place; a committed edit is written to the item's first property.
    /// </summary>
    public class SpecialNodeTextBox : SpecialEditableControl
    {
    }
}
