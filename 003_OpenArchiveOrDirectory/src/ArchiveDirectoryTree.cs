using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using System.IO;
using OpenArchiveOrDirectory.Properties;

namespace OpenArchiveOrDirectory
{
    /// <summary>
    /// Control to select a folder or a archive.
    /// </summary>
    public partial class ArchiveDirectoryTree : UserControl
    {
        /// <summary>
        /// The text of the archive before editing or regenerating
        /// </summary>
        private static string _oldText = ""; 
        /// <summary>
        /// The pattern of "A/B/C" using in adapt pourpose
        /// </summary>
        private static string _clonePattern = "";
        /// <summary>
        /// The pattern of "A/B/C" using in adapt pourpose
        /// </summary>
        private static FolderPath _folderPathClonePattern;
        /// <summary>
        /// These are static. A value set through HiddenFolder or PreDefinedArchive on one instance
        /// applies to every instance, and the nested ToolTipProvider reads _hiddenFolder without an
        /// instance.
        /// </summary>
        private bool _onlyArchive = false;
        /// <summary>
        /// Readonly the string to use as hiden folder
        /// </summary>
        private static string _hiddenFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData); 
        /// <summary>
        /// Readonly the string to use as Pyroshow Archive folder
        /// </summary>
        private static string _preDefinedArchive = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Path.DirectorySeparatorChar + Resources.PredefParentArchive + Path.DirectorySeparatorChar + Resources.ArchiveFolderName;

        /// <summary>
        /// Tho old select node
        /// </summary>
        private Aga.Controls.Tree.TreeNodeAdv oldSelected;
        /// <summary>
        /// The node that is chaenged
        /// </summary>
        private Aga.Controls.Tree.TreeNodeAdv onChanging;
        /// <summary>
        /// The node that contain the node that is chaenged
        /// </summary>
        private Aga.Controls.Tree.TreeNodeAdv rootOfChanging;
        /// <summary>
        /// Possible soution of node. Used in Adapt
        /// </summary>
        private enum ResultOfSerch { IsClone, IsnTParent, IsParent, IsFarParent }
        /// <summary>
        /// The editor
        /// </summary>
        private SpecialEditableControl editor; 
        /// <summary>
        /// Path of a folder before modify name - using in rename
        /// </summary>
        private string oldFullPath;
        /// <summary>
        /// Path of a folder before modify name - using in rename
        /// </summary>
        private string oldShortPath;
        /// <summary>
        /// Used font in double context
        /// </summary>
        private Font noneFont;
        /// <summary>
        /// Perfomance property
        /// </summary>
        private Font storStdFont;

        /// <summary>
        /// Gets or sets a value indicating if in the tree are only a archive
        /// </summary>
        /// <value><c>true</c> if [only archive]; otherwise, <c>false</c>.</value>
        public bool OnlyArchive
        {
            get { return _onlyArchive; }
            set
            {
                _onlyArchive = value;
            }
        }
        /// <summary>
        /// The folder where load hidden default folder.
        /// With all sub folder
        /// The value MUST be a existing folder.
        /// The right string usually is "Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)", but I don't want force
        /// </summary>
        public string HiddenFolder
        {
            get { return _hiddenFolder; }
            set
            {
                _hiddenFolder = value; 
            }
        }
        /// <summary>
        /// The pyroshow archive folder
        /// Any folder metch cloan pattern in InitialDirectory's folders will change
        /// The value MUST be one of the predefined Archive folder in InitialDirectory folder
        /// The right string usually is "Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Path.DirectorySeparatorChar + Resources.PredefParentArchive + Path.DirectorySeparatorChar + Resources.ArchiveFolder", but I don't want force
        /// </summary>
        public string PreDefinedArchive
        {
            get { return _preDefinedArchive; }
            set
            {
                _preDefinedArchive = value;
            }
        }
        /// <summary>
        /// Gets a value indicating whether is a predefined archive 
        /// </summary>
        /// <value>
        ///   <c>true</c> if is a predefined archive; otherwise, <c>false</c>.
        /// </value>
        public bool IsPreDefinedArchive
        {
            get { return DefaultArchive.Equals(_preDefinedArchive, StringComparison.InvariantCultureIgnoreCase); }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [shoh file] adding a folder to InitialDirectory, that conteins at less a ".xml" file.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [shoh file]; otherwise, <c>false</c>.
        /// </value>
        public bool ShohFile
        {
            get
            {
                ArchiveDirectoryTreeModel tmp = (ArchiveDirectoryTreeModel)_treeView.Model;
                return tmp.ShowFile;
            }
            set
            {
                // Without a model, a model for the current default archive is created and the
                // value passed in is not stored.
                if (_treeView.Model != null)
                {
                    ((ArchiveDirectoryTreeModel)_treeView.Model).ShowFile = value;
                }
                else
                { _treeView.Model = new ArchiveDirectoryTreeModel(defaultArchive); }
            }
        }
        public string DefaultArchive
        {
            get
            {

                return defaultArchive;
            }
            set
            {
                // The default archive can be written once. Assignments are accepted while it is
                // still "", so assigning "" keeps it writable. A later different value throws
                // ArgumentException, and the same value only rebuilds the model.
                if (defaultArchive == "")
                {
                    defaultArchive = value;
                    _treeView.Model = new ArchiveDirectoryTreeModel(defaultArchive);
                }
                else
                {
                    if (defaultArchive != value)
                    {
                        throw new ArgumentException();
                    }
                }
                // Every accepted assignment replaces the model, so the tree reloads from scratch.
                // On the first assignment this happens twice.
                _treeView.Model = new ArchiveDirectoryTreeModel(defaultArchive);
            }
        }
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get { return lbl_Description.Text; }
            set { lbl_Description.Text = value; }
        }
        /// <summary>
        /// Gets the folder selected.
        /// If no folder is selected, string.Empty is returned
        /// </summary>
        /// <value>
        /// The folder selected.
        /// </value>
        public string SelectedFolder
        {
            get
            {
                if (txt_Selection.Text == "" || !Directory.Exists((string)txt_Selection.Tag)) { return ""; }
                return (string)txt_Selection.Tag;
            }

        }
        private DialogResult toReturn = DialogResult.Abort;
        private string defaultArchive = "";
        /// <summary>
        /// Initializes a new instance of the <see cref="ArchiveDirectoryTree"/> class.
        /// </summary>
        public ArchiveDirectoryTree()
        {
            InitializeComponent();

            // The designer leaves Model null, so this creates the first model with an empty
            // default archive.
            if (_treeView.Model == null) { DefaultArchive = ""; }
            nodeTextBox.ToolTipProvider = new ToolTipProvider();
            nodeStateIcon1.ToolTipProvider = new ToolTipProvider();
            // The designer font is captured here, before the empty-selection branch switches the
            // box to the italic font. It is what selecting a node restores.
            storStdFont = this.txt_Selection.Font;
            noneFont = new Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        }
        /// <summary>
        /// Handles the MouseDown event of the Tree control.
        /// To avoid selezion.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        private void Tree_MouseDown(object sender, MouseEventArgs e)
        {
            // The selection before the click is kept so the Expanded and Collapsed handlers can
            // restore it. Clearing it raises SelectionChanged with no node, which disables the
            // action buttons.
            oldSelected = _treeView.SelectedNode;
            _treeView.SelectedNode = null;
        }
        /// <summary>
        /// Handles the SelectionChanged event of the _treeView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void _treeView_SelectionChanged(object sender, EventArgs e)
        {
            
            
            if (_treeView.SelectedNode == null)
            {
                btn_OK.Enabled = false;
                btn_newArchive.Enabled = false;
                btn_newFolder.Enabled = false;
                btn_Rigenerate.Enabled = false;
                txt_Selection.Text = Properties.Resources.None;
                txt_Selection.Text = "";
                txt_Selection.Font = noneFont;
                
            }
            else
            {
                if (!((BaseItem)(_treeView.SelectedNode.Tag)).Selectionable)
                {
                    // Setting null re-enters this handler through the empty-selection branch,
                    // which disables the buttons. The return keeps the rest of this call from
                    // running for a node that is no longer selected.
                    _treeView.SelectedNode = null; 
                    return;
                }
                txt_Selection.Font = storStdFont;
                if (OnlyArchive)
                {
                    if (_treeView.SelectedNode.Tag is FolderItem)
                    {
                        btn_OK.Enabled = ((FolderItem)(_treeView.SelectedNode.Tag)).IsArchive;
                    }
                    else if (_treeView.SelectedNode.Tag is SpecialFolderItem)
                    {
                        btn_OK.Enabled = ((SpecialFolderItem)(_treeView.SelectedNode.Tag)).IsDefautArchive;
                    }
                    else
                    { btn_OK.Enabled = false; }
                }
                else
                { btn_OK.Enabled = true; }

                // Items with IsObjPyroShow cannot hold new folders or archives. Regenerate is
                // offered only when their directory exists.
                if (((BaseItem)(_treeView.SelectedNode.Tag)).IsObjPyroShow)
                {
                    btn_newArchive.Enabled = false;
                    btn_newFolder.Enabled = false;
                    try
                    {
                        if (Directory.Exists(((BaseItem)(_treeView.SelectedNode.Tag)).ItemPath))
                        {
                            btn_Rigenerate.Enabled = true;
                        }
                        else
                        {
                            btn_Rigenerate.Enabled = false;
                        }
                    }
                    catch
                    { btn_Rigenerate.Enabled = false; }
                }
                else
                {
                    btn_newArchive.Enabled = !((BaseItem)(_treeView.SelectedNode.Tag)).IsObjPyroShow;
                    btn_newFolder.Enabled = true;
                    btn_Rigenerate.Enabled = false;
                }
                if (_treeView.SelectedNode.Tag is RootItem)
                {
                    if (_treeView.SelectedNode.Tag is SpecialFolderItem)
                    {
                        SpecialFolderItem tmp = _treeView.SelectedNode.Tag as SpecialFolderItem;
                        if (tmp.IsDefautArchive) { txt_Selection.Text = "Default Archive: " + tmp.Text + " - " + tmp.ItemPath; }
                        else { txt_Selection.Text = "Special Folder: " + tmp.Text; }
                        txt_Selection.Tag = tmp.ItemPath;
                    }
                    else 
                    { txt_Selection.Text = "Root: " + ((RootItem)_treeView.SelectedNode.Tag).ItemPath;
                        txt_Selection.Tag = ((RootItem)_treeView.SelectedNode.Tag).ItemPath;
                    }
                }
                else if (_treeView.SelectedNode.Tag is FolderItem)
                {
                    FolderItem item = _treeView.SelectedNode.Tag as FolderItem;
                    // This matches the check in btn_DelteFolder_Click: only folders created in
                    // this session can be deleted.
                    if (item.CreatedNow) { btn_DelteFolder.Enabled = true; }
                    else { btn_DelteFolder.Enabled = false; }
                    //If is a Archives
                    if (item.IsArchive)
                    {
                        // The path comparison ignores case, so "C:\ARCH" and "c:\arch" are both
                        // shown as the default archive.
                        if (item.ItemPath.Equals(defaultArchive,StringComparison.InvariantCultureIgnoreCase))
                        { txt_Selection.Text = "Default Archive: " + item.Text + " - " + item.ItemPath; }
                        else
                        { txt_Selection.Text = "Archive: " + item.Text + " - " + item.ItemPath; }
                    }
                    else
                    {
                        txt_Selection.Text = "Folder: " + item.ItemPath;
                    }
                    txt_Selection.Tag = (item.ItemPath);
                }
                else
                { btn_DelteFolder.Enabled = false; }
            }
        }

        /// <summary>
        /// Handles the Load event of the ArchiveDirectoryTree control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ArchiveDirectoryTree_Load(object sender, EventArgs e)
        {
            // This assumes the model yields at least one top-level node. Children[0] throws on an
            // empty root.
            _treeView.SelectedNode = _treeView.Root.Children[0];
        }
        /// <summary>
        /// Handles the Click event of the btn_newFolder control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btn_newFolder_Click(object sender, EventArgs e)
        {
            
            string path = "";
            string otherPAth = "";
            //Check null selection
            if (_treeView.SelectedNode == null)
            {
                btn_newFolder.Enabled = false;
                btn_newArchive.Enabled = false;
                return;
            }//Checl if selcted is a pyroshow archive
            if (((BaseItem)(_treeView.SelectedNode.Tag)).IsObjPyroShow)
            {
                btn_newFolder.Enabled = false;
                btn_newArchive.Enabled = false;
                return;
            }
            path = ((BaseItem)(_treeView.SelectedNode.Tag)).ItemPath;
            // The first free name is used, and numbering starts at 2. If "New Folder" and "New
            // Folder (2)" exist, "New Folder (3)" is created.
            if (!Directory.Exists(path + "\\New Folder"))
            { otherPAth = path + "\\New Folder"; }
            else
            {
                int index = 2;
                while (Directory.Exists(path + "\\New Folder (" + index + ")"))
                {
                    index++;
                }
                otherPAth = path + "\\New Folder (" + index + ")";
                
            }
            try
            { Directory.CreateDirectory(otherPAth); }
            catch
            {
                btn_newFolder.Enabled = false;
                btn_newArchive.Enabled = false;
                return;
            }
            //Path della cartella che comparirà nel tree
            //Nodo che conterrà la cartella
            onChanging = _treeView.SelectedNode;
            //Nodo di livello 1
            rootOfChanging = onChanging;
            //Impostazioni dell'adattamento
            _clonePattern = ((BaseItem)(onChanging.Tag)).ItemPath;
            // The pattern is the path of the selected parent, not of the new folder. ReloadAncle
            // searches the other top-level branches for that parent.
            _folderPathClonePattern = new FolderPath(_clonePattern);
            //Il selected node è una cartello con figli
            //Il nodo sarà il parent
            while (rootOfChanging.Level != 1)
            { rootOfChanging = rootOfChanging.Parent; }
            ((ArchiveDirectoryTreeModel)_treeView.Model).AddNewFolderAtList(otherPAth);
            // The Expanded and Collapsed handlers put back the selection remembered at mouse down.
            // They are detached here so that refreshing and expanding the node in code cannot
            // overwrite the selection of the new folder below. They must be attached again only
            // after that selection is made.
            _treeView.Expanded -= new EventHandler<TreeViewAdvEventArgs>(_treeView_Expanded);
            _treeView.Collapsed -= new EventHandler<TreeViewAdvEventArgs>(_treeView_Collapsed);
            TreeNodeAdv oldSelect = _treeView.SelectedNode;
            // With LoadOnDemand, a node that was never expanded has no children to refresh. Only
            // its IsLeaf flag is recomputed so the expand glyph shows for the new child.
            if (_treeView.SelectedNode.IsExpandedOnce) { _treeView.SelectedNode.Refresh(); }
            else if (_treeView.SelectedNode.IsLeaf) { _treeView.SelectedNode.RefreshIsLeaf(((ArchiveDirectoryTreeModel)_treeView.Model).IsLeaf); }
            // This runs after the folder is added to the model and before expanding. Other
            // top-level branches that show a node matching the clone pattern are reloaded so they
            // list the new folder too.
            ReloadAncle();
            oldSelect.IsExpanded = true;
            foreach (TreeNodeAdv node in oldSelect.Children)
            {
                if (new FolderPath(((BaseItem)node.Tag).ItemPath).IsClone(new FolderPath(otherPAth)))
                {
                    // The node is selected before editing starts because nodeTextBox_EditorShowing
                    // decides from _treeView.SelectedNode whether the edit is allowed. For a
                    // folder it allows the edit only when CreatedNow is set.
                    _treeView.SelectedNode = node;
                    ((SpecialEditableControl)node.Tree.NodeControls[1]).BeginEdit();
                    break;
                }
                 
            }
            _treeView.Expanded += new EventHandler<TreeViewAdvEventArgs>(_treeView_Expanded);
            _treeView.Collapsed += new EventHandler<TreeViewAdvEventArgs>(_treeView_Collapsed);
        }
        /// <summary>
        /// Handles the Click event of the btn_DelteFolder control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btn_DelteFolder_Click(object sender, EventArgs e)
        {
            if (_treeView.SelectedNode != null && (_treeView.SelectedNode.Tag is FolderItem) && (((FolderItem)_treeView.SelectedNode.Tag).CreatedNow))
            {
                // The folder is removed from the session list before it is deleted from disk.
                // Delete failures are ignored, so the tree is refreshed even if the folder is
                // still on disk.
                string folderPath = ((FolderItem)_treeView.SelectedNode.Tag).ItemPath;
                ((ArchiveDirectoryTreeModel)_treeView.Model).DeleteFolderFromList(folderPath);
                // Deleting an archive folder clears the archive mark on its parent.
                if (((FolderItem)_treeView.SelectedNode.Tag).IsArchive && _treeView.SelectedNode.Parent != null && _treeView.SelectedNode.Parent.Tag is BaseItem)
                { ((BaseItem)(_treeView.SelectedNode.Parent.Tag)).IsArchiveParent = false; }
                try
                {
                    Directory.Delete(folderPath, true);
                }
                catch
                { }
                // The parent is captured before the selection is cleared, because it is reached
                // through the selected node.
                TreeNodeAdv selectParent = _treeView.SelectedNode.Parent;
                onChanging = _treeView.SelectedNode;
                //Nodo di livello 1
                rootOfChanging = onChanging;
                //Impostazioni dell'adattamento
                _clonePattern = ((BaseItem)(onChanging.Tag)).ItemPath;
                _folderPathClonePattern = new FolderPath(_clonePattern);
                //Il selected node è una cartello con figli
                //Il nodo sarà il parent
                while (rootOfChanging.Level != 1)
                { rootOfChanging = rootOfChanging.Parent; }

                // The selection is cleared before the refresh so the deleted node is never left
                // selected. This also disables the buttons through SelectionChanged.
                _treeView.SelectedNode = null;
                _treeView.Expanded -= new EventHandler<TreeViewAdvEventArgs>(_treeView_Expanded);
                _treeView.Collapsed -= new EventHandler<TreeViewAdvEventArgs>(_treeView_Collapsed);
                ReloadAncle();
                selectParent.Refresh();
                selectParent.IsExpanded = true;
                _treeView.Expanded += new EventHandler<TreeViewAdvEventArgs>(_treeView_Expanded);
                _treeView.Collapsed += new EventHandler<TreeViewAdvEventArgs>(_treeView_Collapsed);
            }
        }
        /// <summary>
        /// Handles the Click event of the btn_refresh control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btn_refresh_Click(object sender, EventArgs e)
        {
            _treeView.Expanded -= new EventHandler<TreeViewAdvEventArgs>(_treeView_Expanded);
            _treeView.Collapsed -= new EventHandler<TreeViewAdvEventArgs>(_treeView_Collapsed);
            // The handlers are detached so the reload cannot restore a node that no longer belongs
            // to the new tree. Afterwards the selection is reset to the first top-level node.
            _treeView.RefreshModel();
            _treeView.Expanded += new EventHandler<TreeViewAdvEventArgs>(_treeView_Expanded);
            _treeView.Collapsed += new EventHandler<TreeViewAdvEventArgs>(_treeView_Collapsed);
            _treeView.SelectedNode = _treeView.Root.Children[0];
        }
        /// <summary>
        /// Handles the Click event of the btn_newArchive control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btn_newArchive_Click(object sender, EventArgs e)
        {
            string path = "";
            string otherPAth = "";
            //Check null selection
            if (_treeView.SelectedNode == null)
            {
                btn_newFolder.Enabled = false;
                btn_newArchive.Enabled = false;
                return;
            }
            //Checl if selcted is a pyroshow archive
            if (((BaseItem)(_treeView.SelectedNode.Tag)).IsObjPyroShow)
            {
                btn_newFolder.Enabled = false;
                btn_newArchive.Enabled = false;
                return;
            }
            path = ((BaseItem)(_treeView.SelectedNode.Tag)).ItemPath;
            //Selezionare una cartella in cui non esiste "Pyroshow Show Archive"
            if (!Directory.Exists(path + "\\" + Resources.ArchiveFolderName))
            { otherPAth = path + "\\" + Resources.ArchiveFolderName; 
            }
            else {
                 MessageBox.Show("In this folder, isn't possible create a archive.");
                btn_newArchive.Enabled = false;
                return; }
            //Creazione cartella
            try
            { Directory.CreateDirectory(otherPAth); }
            catch
            {
                btn_newFolder.Enabled = false;
                btn_newArchive.Enabled = false;
                return;
            }
            
            //Path della cartella che comparirà nel tree
            //Nodo che conterrà la cartella
            onChanging = _treeView.SelectedNode;
            //Nodo di livello 1
            rootOfChanging = onChanging;
            //Impostazioni dell'adattamento
            _clonePattern = ((BaseItem)(onChanging.Tag)).ItemPath;
            _folderPathClonePattern = new FolderPath(_clonePattern);
            //Il selected node è una cartello con figli
            //Il nodo sarà il parent
            while (rootOfChanging.Level != 1)
            { rootOfChanging = rootOfChanging.Parent; }
            ((ArchiveDirectoryTreeModel)_treeView.Model).AddNewFolderAtList(otherPAth);
            _treeView.Expanded -= new EventHandler<TreeViewAdvEventArgs>(_treeView_Expanded);
            _treeView.Collapsed -= new EventHandler<TreeViewAdvEventArgs>(_treeView_Collapsed);
            TreeNodeAdv oldSelect = _treeView.SelectedNode;
            if (_treeView.SelectedNode.IsExpandedOnce) { _treeView.SelectedNode.Refresh(); }
            else if (_treeView.SelectedNode.IsLeaf) { _treeView.SelectedNode.RefreshIsLeaf(((ArchiveDirectoryTreeModel)_treeView.Model).IsLeaf); }
            ReloadAncle();
            oldSelect.IsExpanded = true;
            foreach (TreeNodeAdv node in oldSelect.Children)
            {
                if (new FolderPath(((BaseItem)node.Tag).ItemPath).IsClone(new FolderPath(otherPAth)))
                {
                    _treeView.SelectedNode = node;
                    ((SpecialEditableControl)node.Tree.NodeControls[1]).BeginEdit();
                    break;
                }
                continue;
            }
            _treeView.Expanded += new EventHandler<TreeViewAdvEventArgs>(_treeView_Expanded);
            _treeView.Collapsed += new EventHandler<TreeViewAdvEventArgs>(_treeView_Collapsed);
        }
        /// <summary>
        /// This restores the node remembered at mouse down, so expanding by click does not change
        /// the selection.
        /// </summary>
        void _treeView_Expanded(object sender, TreeViewAdvEventArgs e)
        {
            if (oldSelected != null)
            {
                _treeView.SelectedNode = oldSelected;
            }
        }
        void _treeView_Collapsed(object sender, TreeViewAdvEventArgs e)
        {
            if (oldSelected != null)
            {
                // A case-insensitive test by whole path segments decides whether the remembered
                // node lies inside the collapsed one, or is it. So "C:\A2" is not inside "C:\A".
                FolderPath collapsed = new FolderPath(((BaseItem)(e.Node.Tag)).ItemPath), remembered = new FolderPath(((BaseItem)(oldSelected.Tag)).ItemPath);
                if (collapsed.IsClone(remembered) || collapsed.IsParent(remembered) || collapsed.IsFarParent(remembered))
                {
                    //A carica premuta:
                    //Se un nodo è cliusto 
                    TreePath oldPath = ((ArchiveDirectoryTreeModel)_treeView.Model).GetFullPath((BaseItem)(oldSelected.Tag));
                    TreePath newPath = ((ArchiveDirectoryTreeModel)_treeView.Model).GetFullPath((BaseItem)(e.Node.Tag));
                    //C'è una soluzione raggiungendo l'ntento selezionato nel primo livvello...
                    if (oldPath.FirstNode == newPath.FirstNode)
                    { _treeView.SelectedNode = e.Node; }
                    else
                    { _treeView.SelectedNode = oldSelected; }
                }
                else
                {
                    
                    _treeView.SelectedNode = oldSelected;
                }
            }
        }
        /// <summary>
        /// Handles the EditorShowing event of the nodeTextBox control.
        /// If is a folder and ha been creted, It can be renamed
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void nodeTextBox_EditorShowing(object sender, CancelEventArgs e)
        {
            //Don't permit edtiting
            e.Cancel = true;
            // Each edit attempt starts from a cleared state, so a cancelled edit leaves no path,
            // node or editor from an earlier one. The edit opens only for these cases: archives in
            // Archive or PreferedArchive state, folders created in this session, and
            // default-archive special folders in PreferedArchive state.
            oldFullPath = "";
            onChanging = null;
            editor = null;
            //Controllo folder creata adesso
            if (_treeView.SelectedNode != null)
            {
                if (_treeView.SelectedNode.Tag is FolderItem)
                {
                    if (((FolderItem)_treeView.SelectedNode.Tag).IsArchive)
                    {
                        switch (((FolderItem)_treeView.SelectedNode.Tag).ArchivaState)
                        {
                            case ArchivaState.Archive:
                            case ArchivaState.PreferedArchive:
                                editor = (SpecialEditableControl)sender;
                                _oldText = ((FolderItem)_treeView.SelectedNode.Tag).Text;
                                oldFullPath = ((FolderItem)_treeView.SelectedNode.Tag).ItemPath;
                                _clonePattern = ((FolderItem)_treeView.SelectedNode.Tag).ItemPath;
                                _folderPathClonePattern = new FolderPath(_clonePattern);
                                onChanging = this._treeView.SelectedNode;
                                e.Cancel = false;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        if (((FolderItem)_treeView.SelectedNode.Tag).CreatedNow)
                        {
                            editor = (SpecialEditableControl)sender;
                            oldFullPath = ((FolderItem)_treeView.SelectedNode.Tag).ItemPath;
                            _clonePattern = ((FolderItem)_treeView.SelectedNode.Tag).ItemPath;
                            _folderPathClonePattern = new FolderPath(_clonePattern);
                            onChanging = this._treeView.SelectedNode;
                            e.Cancel = false;
                        }
                    }
                }
                else
                {
                    if (_treeView.SelectedNode.Tag is SpecialFolderItem)
                    {
                        if (((SpecialFolderItem)_treeView.SelectedNode.Tag).IsDefautArchive)
                        {
                            ArchivaState state = ((SpecialFolderItem)_treeView.SelectedNode.Tag).ArchivaState;
                            if (state == ArchivaState.PreferedArchive)
                            {
                                editor = (SpecialEditableControl)sender;
                                oldFullPath = ((SpecialFolderItem)_treeView.SelectedNode.Tag).ItemPath;
                                _clonePattern = ((SpecialFolderItem)_treeView.SelectedNode.Tag).ItemPath;
                                _folderPathClonePattern = new FolderPath(_clonePattern);
                                onChanging = this._treeView.SelectedNode;
                                e.Cancel = false;
                            }
                        }
                    }
                }
            }
            //Setto nodo root
            if (onChanging != null)
            {
                // rootOfChanging is the level 1 ancestor, that is, a child of the invisible Root.
                // ReloadAncle and AdaptClone skip this branch and search only its siblings.
                rootOfChanging = onChanging;
                while (rootOfChanging.Level != 1)
                { rootOfChanging = rootOfChanging.Parent; }
            }
        }
        /// <summary>
        /// Handles the EditorHided event of the nodeTextBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void nodeTextBox_EditorHided(object sender, EventArgs e)
        {
            // This assumes onChanging was set by a successful EditorShowing. The default-archive
            // special folder is no FolderItem and is taken as an archive. oldFullPath is the source
            // path and the item's ItemPath is the target.
            FolderItem f = onChanging.Tag as FolderItem;
            //Modifico affetivamente la cartelle
            if (f == null || f.IsArchive)
            { MessageBox.Show("Da fare: cambio proprità dell'xml"); }
            else if (f.ItemPath != oldFullPath)
            {
                // If the target already exists, the old name is put back from the last segment of
                // oldFullPath. For example, "C:\X\New Folder" gives "New Folder". The editor is
                // then reopened so another name can be typed.
                if (Directory.Exists(f.ItemPath))
                {
                    MessageBox.Show(Properties.Resources.FolderAlreadyExisting);
                    DirectoryInfo tmp = new DirectoryInfo(oldFullPath);
                    f.Text = tmp.Name;
                    this.editor.BeginEdit();
                }
                else
                {
                    try
                    {
                        Directory.Move(oldFullPath, f.ItemPath);
                    }
                    catch (Exception)
                    {
                        DirectoryInfo tmp = new DirectoryInfo(oldFullPath);
                        f.Text = tmp.Name;
                        MessageBox.Show(Properties.Resources.FaliedChange); 
                    }
                }
            }
        }
        /// <summary>
        /// Reloads the ancle.
        /// </summary>
       private void ReloadAncle()
        {
            //Variabili d'appoggio
            TreeNodeAdv parentOfRoot = rootOfChanging.Parent;
            // The caller must set rootOfChanging and _folderPathClonePattern first. Only siblings
            // of rootOfChanging whose search result is IsClone are reloaded.
            TreeNodeAdv clone;
            //i è il nodo che conterrà il nodo clone (il nodo appartiene lui compreso) se esiste
            foreach (TreeNodeAdv i in parentOfRoot.Children)
            {
                if (i != rootOfChanging)
                {

                    switch (FindCloneInRoot(i, out clone))
                    {
                        case ResultOfSerch.IsClone:
                            // Loaded nodes are refreshed. A node never expanded only gets its
                            // IsLeaf flag recomputed, because it has no children yet.
                            if (i.IsExpandedOnce) { i.Refresh(); }
                            else if (i.IsLeaf) { i.RefreshIsLeaf(((ArchiveDirectoryTreeModel)_treeView.Model).IsLeaf); }
                            break;
                        default:

                            break;
                    }
                }
            }
        }
        
        /// <summary>
        /// This copies icon, ArchivaState and text from onChanging to every match found in the
        /// other top-level branches. The state stays NoArchive when onChanging is neither a
        /// SpecialFolderItem nor a FolderItem.
        /// </summary>
        private void AdaptClone(string newText)
        {
            TreeNodeAdv parentOfRoot = rootOfChanging.Parent;
            TreeNodeAdv clone;
            Image newIcon = ((BaseItem)onChanging.Tag).Icon;
            ArchivaState state = ArchivaState.NoArchive; 
            if (onChanging.Tag is SpecialFolderItem)
            { state = ((SpecialFolderItem)onChanging.Tag).ArchivaState; }
            else if (onChanging.Tag is FolderItem)
            { state = ((FolderItem)onChanging.Tag).ArchivaState; }
            //i è il nodo che conterrà il nodo clone (il nodo appartiene lui compreso) se esiste
            foreach (TreeNodeAdv i in parentOfRoot.Children)
            {
                if (i != rootOfChanging)
                {
                    
                    switch (FindCloneInRoot(i, out clone))
                    {
                        case ResultOfSerch.IsClone:
                            if (clone.Tag is BaseItem)
                            { 
                                BaseItem tmp = (clone.Tag as BaseItem);
                                tmp.Icon = newIcon;
                                if (tmp is SpecialFolderItem)
                                { (tmp as SpecialFolderItem).ArchivaState = state; }
                                else if (tmp is FolderItem)
                                { (tmp as FolderItem).ArchivaState = state; }
                                tmp.LoadText(newText); 
                            }
                            break;
                        default:

                            break;
                    }
                }
            }
        }
        /// <summary>
        /// This overload updates only text and ItemPath of each match. Icon and state are left
        /// unchanged.
        /// </summary>
        private void AdaptClone(string newText, string newPath)
        {
            TreeNodeAdv parentOfRoot = rootOfChanging.Parent;
            TreeNodeAdv clone;
            //i è il nodo che conterrà il nodo clone (il nodo appartiene lui compreso) se esiste
            foreach (TreeNodeAdv i in parentOfRoot.Children)
            {
                if (i != rootOfChanging)
                {
                    switch (FindCloneInRoot(i, out clone))
                    {
                        case ResultOfSerch.IsClone:
                            if (clone.Tag is BaseItem)
                            { BaseItem tmp = (clone.Tag as BaseItem);
                              tmp.LoadText(newText);
                              tmp.ItemPath = newPath;
                            }
                            break;
                        default:

                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Finds the clone in root.
        /// If there is a clone in sub parent, it is retrieved and the sub parent is returned.
        /// If there is't. It return null
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="clone">The clone found in root (retrieved and returned).</param>
        /// <returns>One of the possibilities</returns>
        private ResultOfSerch FindCloneInRoot(TreeNodeAdv root, out TreeNodeAdv clone)
        {
            // clone is null only when the result is IsnTParent on the first check. For IsParent
            // and IsFarParent it holds the deepest loaded node on the way to the pattern.
            clone = null;
            BaseItem objRoot = root.Tag as BaseItem;
            if (objRoot != null)
            {
                FolderPath fRoot = new FolderPath(objRoot.ItemPath);
                if (fRoot.IsClone(_folderPathClonePattern))
                {
                    clone = root;
                    return ResultOfSerch.IsClone;
                }
                else if (fRoot.IsParent(_folderPathClonePattern) || fRoot.IsFarParent(_folderPathClonePattern))
                {
                    clone = root;
                    // Only already loaded children are searched. An unexpanded node ends the
                    // search with IsParent or IsFarParent and is itself returned as clone.
                    if (root.Children.Count != 0)
                    {
                        //Scnodo i figli per la clone
                        foreach (TreeNodeAdv i in root.Children)
                        {
                            objRoot = i.Tag as BaseItem;
                            fRoot = new FolderPath(objRoot.ItemPath);
                            if (fRoot.IsClone(_folderPathClonePattern) || fRoot.IsParent(_folderPathClonePattern) || fRoot.IsFarParent(_folderPathClonePattern))
                            {
                                // Only the first child that is the pattern or leads toward it is followed.
                                // Later siblings are not examined.
                                return FindCloneInRoot(i, out clone);
                            }
                        }
                    }
                    else
                    {
                        if (fRoot.IsParent(_folderPathClonePattern))
                        { return ResultOfSerch.IsParent; }
                        else { return ResultOfSerch.IsFarParent; }
                    }
                }

                else
                { return ResultOfSerch.IsnTParent; }
            }
            else
            { return ResultOfSerch.IsnTParent; }
            // This is reached when the node has loaded children but none of them leads toward the
            // pattern. clone then stays set to root.
            return ResultOfSerch.IsnTParent;
        }
        private bool isParent()
        { return false; }

        /// <summary>
        /// Handles the Click event of the btn_OK control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btn_OK_Click(object sender, EventArgs e)
        {
            if (txt_Selection.Text != Properties.Resources.None)
            {
                if (Directory.Exists((string)txt_Selection.Tag))
                { toReturn = DialogResult.OK; }
                else
                { toReturn = DialogResult.Abort; }
            }
            else
            { toReturn = DialogResult.Abort; }
        }
        /// <summary>
        /// Handles the Click event of the btn_Cancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            toReturn = DialogResult.Cancel;
        }
        /// <summary>
        /// Handles the Click event of the btn_Rigenerate control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btn_Rigenerate_Click(object sender, EventArgs e)
        {
            {
                if (_treeView.SelectedNode == null)
                {
                    return;
                }
                
                //recupero dati sul nodo 
                onChanging = _treeView.SelectedNode;
                _oldText = ((BaseItem)onChanging.Tag).Text;
                bool isArchive = false;
                string path = "";
                if (onChanging.Tag is SpecialFolderItem)
                {
                    if (((SpecialFolderItem)onChanging.Tag).IsDefautArchive)
                    {
                        path = ((SpecialFolderItem)onChanging.Tag).ItemPath;
                        isArchive = true;
                    }
                }
                else
                {
                    if (onChanging.Tag is FolderItem)
                    {
                        if (((FolderItem)onChanging.Tag).IsArchive)
                        {
                            path = ((FolderItem)onChanging.Tag).ItemPath;
                            isArchive = true;
                        }
                    }
                    else
                    {
                        btn_Rigenerate.Enabled = false;
                        return;
                    }
                }
                XMLtool.GenerateArchiveXmlResult result = XMLtool.GenerateArchiveXmlResult.ErrorUnknow;
                if (isArchive)
                {
                    Wait.Visible = true;
                    this.Cursor = Cursors.WaitCursor;

                    lbl_work.Visible = true;
                    progressBar1.Visible = true;
                    try
                    {
                        result = XMLtool.GenerateArchiveXml(path, new Version(1, 1, 1, 1));
                    }
                    finally
                    {
                        lbl_work.Visible = false;
                        progressBar1.Visible = false;
                    }
                    Wait.Visible = false;
                    this.Cursor = Cursors.Default;
                }

                if (onChanging.Tag is SpecialFolderItem)
                {
                    if (result != XMLtool.GenerateArchiveXmlResult.OK)
                    {
                        MessageBox.Show(Properties.Resources.Err_Regeneration_filed);
                        ((SpecialFolderItem)onChanging.Tag).ArchivaState = ArchivaState.Unknow;
                        ((SpecialFolderItem)onChanging.Tag).Icon = Resources.problemi;
                        ((SpecialFolderItem)onChanging.Tag).Text = _oldText;
                        return;
                    }
                    // This comparison is case-sensitive, unlike the one in
                    // _treeView_SelectionChanged.
                    if (path.Equals(((ArchiveDirectoryTreeModel)_treeView.Model).DefaultArchive))
                    {
                        ((SpecialFolderItem)onChanging.Tag).ArchivaState = ArchivaState.PreferedArchive;
                        ((SpecialFolderItem)onChanging.Tag).Icon = Resources.archivefolderDEf;
                    }
                    else
                    {
                        ((SpecialFolderItem)onChanging.Tag).ArchivaState = ArchivaState.Archive;
                        ((SpecialFolderItem)onChanging.Tag).Icon = Resources.ArchiveFolder;
                    }
                    ((SpecialFolderItem)onChanging.Tag).Text = XMLtool.GetArchiveName(path + Path.DirectorySeparatorChar + Resources.ArchiveFileName);
                }
                else
                {
                    if (result != XMLtool.GenerateArchiveXmlResult.OK)
                    {   
                     MessageBox.Show("Regeneration filed!"); 
                     ((FolderItem)onChanging.Tag).ArchivaState = ArchivaState.Unknow;
                     ((FolderItem)onChanging.Tag).Icon = Resources.problemi;
                     ((FolderItem)onChanging.Tag).Text = _oldText; return; }
                    if (path.Equals(((ArchiveDirectoryTreeModel)_treeView.Model).DefaultArchive))
                    {
                        ((FolderItem)onChanging.Tag).ArchivaState = ArchivaState.PreferedArchive;
                        ((FolderItem)onChanging.Tag).Icon = Resources.archivefolderDEf;
                    }
                    else
                    {
                        ((FolderItem)onChanging.Tag).ArchivaState = ArchivaState.Archive;
                        ((FolderItem)onChanging.Tag).Icon = Resources.ArchiveFolder;
                    }
                    ((FolderItem)onChanging.Tag).Text = XMLtool.GetArchiveName(path + Path.DirectorySeparatorChar + Resources.ArchiveFileName);
                }

            }
        }
        private void _treeView_Click(object sender, EventArgs e)
        {

        }

        private void _treeView_Resize(object sender, EventArgs e)
        {
            // The single column follows the client width so it always fills the tree.
            _treeView.Columns[0].Width = _treeView.DisplayRectangle.Width;
        }

        /// <summary>
        /// Provides the tool tips of the nodes of the tree
        /// </summary>
        private class ToolTipProvider : IToolTipProvider
        {
            /// <summary>
            /// Gets the tool tip of a node.
            /// </summary>
            /// <param name="node">The node.</param>
            /// <returns>The tool tip text</returns>
            public string GetToolTip(TreeNodeAdv node)
            {
                string toolTip = "";
                if (node.Tag is RootItem)
                {
                    if (node.Tag is SpecialFolderItem)
                    {
                        if (((SpecialFolderItem)node.Tag).IsDefautArchive)
                        {
                            // For a default archive below the hidden folder, the tooltip shows
                            // Resources.PathHidden in place of the path. This prefix test is
                            // case-sensitive.
                            if (((BaseItem)node.Tag).ItemPath.StartsWith(_hiddenFolder))
                            { toolTip = Resources.ElementDefaultArchive + ":\n\tName: " + ((BaseItem)node.Tag).Text + "\n\tPath: " + Resources.PathHidden; }
                            else
                            { toolTip = Resources.ElementDefaultArchive + ":\n\tName: " + ((BaseItem)node.Tag).Text + "\n\tPath: " + ((BaseItem)node.Tag).ItemPath; }
                        }
                        else
                        { toolTip = Resources.ElementSpecialFolder + ":\n\tName: " + ((BaseItem)node.Tag).Text; }
                    }
                    else if (((RootItem)node.Tag).IsPyroSD)
                    { toolTip = Resources.ElementMasterArchive + " (" + ((BaseItem)node.Tag).ItemPath + ")"; }
                    else
                    { toolTip = Resources.ElemntDrive + ":\n\t" + ((BaseItem)node.Tag).ItemPath; }
                }
                else if (node.Tag is FolderItem)
                {
                    if (((FolderItem)node.Tag).IsArchive)
                    { toolTip = Resources.ElementPyroArchive + ":\n\tName: " + ((BaseItem)node.Tag).Text + "\n\tPath: " + ((BaseItem)node.Tag).ItemPath; }
                    else
                    { toolTip = Resources.ElementFolder + ":\n\t" + ((BaseItem)node.Tag).ItemPath; }
                }
                // Tags of any other type get an empty tooltip.
                return toolTip;
            }
        }
    }
}
