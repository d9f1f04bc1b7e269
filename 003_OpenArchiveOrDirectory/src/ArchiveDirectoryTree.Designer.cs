namespace OpenArchiveOrDirectory
{
    partial class ArchiveDirectoryTree
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArchiveDirectoryTree));
            Aga.Controls.Tree.TreeColumn treeColumn1 = new Aga.Controls.Tree.TreeColumn();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._treeView = new Aga.Controls.Tree.TreeViewAdv();
            this.nodeStateIcon1 = new Aga.Controls.Tree.NodeControls.NodeStateIcon();
            this.nodeTextBox = new Aga.Controls.Tree.NodeControls.SpecialNodeTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txt_Selection = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.btn_newArchive = new System.Windows.Forms.Button();
            this.btn_Rigenerate = new System.Windows.Forms.Button();
            this.btn_newFolder = new System.Windows.Forms.Button();
            this.btn_refresh = new System.Windows.Forms.Button();
            this.btn_DelteFolder = new System.Windows.Forms.Button();
            this.lbl_Description = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.Wait = new System.Windows.Forms.FlowLayoutPanel();
            this.lbl_work = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btn_OK = new System.Windows.Forms.Button();
            this.btn_Cancel = new System.Windows.Forms.Button();
            this.fileSystemWatcher1 = new System.IO.FileSystemWatcher();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.Wait.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AccessibleDescription = null;
            this.tableLayoutPanel1.AccessibleName = null;
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.BackgroundImage = null;
            this.tableLayoutPanel1.Controls.Add(this._treeView, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lbl_Description, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 3);
            this.tableLayoutPanel1.Font = null;
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.toolTip.SetToolTip(this.tableLayoutPanel1, resources.GetString("tableLayoutPanel1.ToolTip"));
            // 
            // _treeView
            // 
            this._treeView.AccessibleDescription = null;
            this._treeView.AccessibleName = null;
            resources.ApplyResources(this._treeView, "_treeView");
            this._treeView.BackColor = System.Drawing.SystemColors.Window;
            this._treeView.BackgroundImage = null;
            resources.ApplyResources(treeColumn1, "treeColumn1");
            this._treeView.Columns.Add(treeColumn1);
            this._treeView.Cursor = System.Windows.Forms.Cursors.Default;
            this._treeView.DragDropMarkColor = System.Drawing.Color.Black;
            this._treeView.Font = null;
            this._treeView.FullRowSelect = true;
            this._treeView.LineColor = System.Drawing.SystemColors.ControlDark;
            this._treeView.LoadOnDemand = true;
            this._treeView.Model = null;
            this._treeView.Name = "_treeView";
            this._treeView.NodeControls.Add(this.nodeStateIcon1);
            this._treeView.NodeControls.Add(this.nodeTextBox);
            this._treeView.SelectedNode = null;
            this._treeView.ShowNodeToolTips = true;
            this.toolTip.SetToolTip(this._treeView, resources.GetString("_treeView.ToolTip"));
            this._treeView.UseColumns = true;
            this._treeView.SelectionChanged += new System.EventHandler(this._treeView_SelectionChanged);
            this._treeView.Expanded += new System.EventHandler<Aga.Controls.Tree.TreeViewAdvEventArgs>(this._treeView_Expanded);
            this._treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Tree_MouseDown);
            this._treeView.Click += new System.EventHandler(this._treeView_Click);
            this._treeView.Collapsed += new System.EventHandler<Aga.Controls.Tree.TreeViewAdvEventArgs>(this._treeView_Collapsed);
            this._treeView.Resize += new System.EventHandler(this._treeView_Resize);
            // 
            // nodeStateIcon1
            // 
            this.nodeStateIcon1.DataPropertyName = "Icon";
            // 
            // nodeTextBox
            // 
            this.nodeTextBox.DataPropertyName = "Text|Name";
            this.nodeTextBox.EditEnabled = true;
            this.nodeTextBox.EditValidation = null;
            this.nodeTextBox.EditorShowing += new System.ComponentModel.CancelEventHandler(this.nodeTextBox_EditorShowing);
            this.nodeTextBox.EditorHided += new System.EventHandler(this.nodeTextBox_EditorHided);
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackgroundImage = null;
            this.panel1.Controls.Add(this.txt_Selection);
            this.panel1.Controls.Add(this.flowLayoutPanel2);
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            this.toolTip.SetToolTip(this.panel1, resources.GetString("panel1.ToolTip"));
            // 
            // txt_Selection
            // 
            this.txt_Selection.AccessibleDescription = null;
            this.txt_Selection.AccessibleName = null;
            resources.ApplyResources(this.txt_Selection, "txt_Selection");
            this.txt_Selection.BackColor = System.Drawing.SystemColors.Window;
            this.txt_Selection.BackgroundImage = null;
            this.txt_Selection.Name = "txt_Selection";
            this.txt_Selection.ReadOnly = true;
            this.toolTip.SetToolTip(this.txt_Selection, resources.GetString("txt_Selection.ToolTip"));
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AccessibleDescription = null;
            this.flowLayoutPanel2.AccessibleName = null;
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.BackgroundImage = null;
            this.flowLayoutPanel2.Controls.Add(this.btn_newArchive);
            this.flowLayoutPanel2.Controls.Add(this.btn_Rigenerate);
            this.flowLayoutPanel2.Controls.Add(this.btn_newFolder);
            this.flowLayoutPanel2.Controls.Add(this.btn_refresh);
            this.flowLayoutPanel2.Controls.Add(this.btn_DelteFolder);
            this.flowLayoutPanel2.Font = null;
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.toolTip.SetToolTip(this.flowLayoutPanel2, resources.GetString("flowLayoutPanel2.ToolTip"));
            // 
            // btn_newArchive
            // 
            this.btn_newArchive.AccessibleDescription = null;
            this.btn_newArchive.AccessibleName = null;
            resources.ApplyResources(this.btn_newArchive, "btn_newArchive");
            this.btn_newArchive.BackgroundImage = null;
            this.btn_newArchive.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.btn_newArchive.Font = null;
            this.btn_newArchive.Image = global::OpenArchiveOrDirectory.Properties.Resources.New_Archive;
            this.btn_newArchive.Name = "btn_newArchive";
            this.toolTip.SetToolTip(this.btn_newArchive, resources.GetString("btn_newArchive.ToolTip"));
            this.btn_newArchive.UseVisualStyleBackColor = true;
            this.btn_newArchive.Click += new System.EventHandler(this.btn_newArchive_Click);
            // 
            // btn_Rigenerate
            // 
            this.btn_Rigenerate.AccessibleDescription = null;
            this.btn_Rigenerate.AccessibleName = null;
            resources.ApplyResources(this.btn_Rigenerate, "btn_Rigenerate");
            this.btn_Rigenerate.BackgroundImage = null;
            this.btn_Rigenerate.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.btn_Rigenerate.Font = null;
            this.btn_Rigenerate.Name = "btn_Rigenerate";
            this.toolTip.SetToolTip(this.btn_Rigenerate, resources.GetString("btn_Rigenerate.ToolTip"));
            this.btn_Rigenerate.UseVisualStyleBackColor = true;
            this.btn_Rigenerate.Click += new System.EventHandler(this.btn_Rigenerate_Click);
            // 
            // btn_newFolder
            // 
            this.btn_newFolder.AccessibleDescription = null;
            this.btn_newFolder.AccessibleName = null;
            resources.ApplyResources(this.btn_newFolder, "btn_newFolder");
            this.btn_newFolder.BackgroundImage = null;
            this.btn_newFolder.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.btn_newFolder.Font = null;
            this.btn_newFolder.Image = global::OpenArchiveOrDirectory.Properties.Resources.New_Folder;
            this.btn_newFolder.Name = "btn_newFolder";
            this.toolTip.SetToolTip(this.btn_newFolder, resources.GetString("btn_newFolder.ToolTip"));
            this.btn_newFolder.UseVisualStyleBackColor = true;
            this.btn_newFolder.Click += new System.EventHandler(this.btn_newFolder_Click);
            // 
            // btn_refresh
            // 
            this.btn_refresh.AccessibleDescription = null;
            this.btn_refresh.AccessibleName = null;
            resources.ApplyResources(this.btn_refresh, "btn_refresh");
            this.btn_refresh.BackgroundImage = null;
            this.btn_refresh.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.btn_refresh.Font = null;
            this.btn_refresh.Image = global::OpenArchiveOrDirectory.Properties.Resources.Aggiorna;
            this.btn_refresh.Name = "btn_refresh";
            this.toolTip.SetToolTip(this.btn_refresh, resources.GetString("btn_refresh.ToolTip"));
            this.btn_refresh.UseVisualStyleBackColor = true;
            this.btn_refresh.Click += new System.EventHandler(this.btn_refresh_Click);
            // 
            // btn_DelteFolder
            // 
            this.btn_DelteFolder.AccessibleDescription = null;
            this.btn_DelteFolder.AccessibleName = null;
            resources.ApplyResources(this.btn_DelteFolder, "btn_DelteFolder");
            this.btn_DelteFolder.BackgroundImage = null;
            this.btn_DelteFolder.FlatAppearance.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.btn_DelteFolder.Font = null;
            this.btn_DelteFolder.Image = global::OpenArchiveOrDirectory.Properties.Resources.Delete;
            this.btn_DelteFolder.Name = "btn_DelteFolder";
            this.toolTip.SetToolTip(this.btn_DelteFolder, resources.GetString("btn_DelteFolder.ToolTip"));
            this.btn_DelteFolder.UseVisualStyleBackColor = true;
            this.btn_DelteFolder.Click += new System.EventHandler(this.btn_DelteFolder_Click);
            // 
            // lbl_Description
            // 
            this.lbl_Description.AccessibleDescription = null;
            this.lbl_Description.AccessibleName = null;
            resources.ApplyResources(this.lbl_Description, "lbl_Description");
            this.lbl_Description.Font = null;
            this.lbl_Description.Name = "lbl_Description";
            this.toolTip.SetToolTip(this.lbl_Description, resources.GetString("lbl_Description.ToolTip"));
            // 
            // panel2
            // 
            this.panel2.AccessibleDescription = null;
            this.panel2.AccessibleName = null;
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackgroundImage = null;
            this.panel2.Controls.Add(this.Wait);
            this.panel2.Controls.Add(this.flowLayoutPanel1);
            this.panel2.Font = null;
            this.panel2.Name = "panel2";
            this.toolTip.SetToolTip(this.panel2, resources.GetString("panel2.ToolTip"));
            // 
            // Wait
            // 
            this.Wait.AccessibleDescription = null;
            this.Wait.AccessibleName = null;
            resources.ApplyResources(this.Wait, "Wait");
            this.Wait.BackgroundImage = null;
            this.Wait.Controls.Add(this.lbl_work);
            this.Wait.Controls.Add(this.progressBar1);
            this.Wait.Font = null;
            this.Wait.Name = "Wait";
            this.toolTip.SetToolTip(this.Wait, resources.GetString("Wait.ToolTip"));
            // 
            // lbl_work
            // 
            this.lbl_work.AccessibleDescription = null;
            this.lbl_work.AccessibleName = null;
            resources.ApplyResources(this.lbl_work, "lbl_work");
            this.lbl_work.Font = null;
            this.lbl_work.Name = "lbl_work";
            this.toolTip.SetToolTip(this.lbl_work, resources.GetString("lbl_work.ToolTip"));
            // 
            // progressBar1
            // 
            this.progressBar1.AccessibleDescription = null;
            this.progressBar1.AccessibleName = null;
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.BackgroundImage = null;
            this.progressBar1.Font = null;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.toolTip.SetToolTip(this.progressBar1, resources.GetString("progressBar1.ToolTip"));
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AccessibleDescription = null;
            this.flowLayoutPanel1.AccessibleName = null;
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.BackgroundImage = null;
            this.flowLayoutPanel1.Controls.Add(this.btn_OK);
            this.flowLayoutPanel1.Controls.Add(this.btn_Cancel);
            this.flowLayoutPanel1.Font = null;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.toolTip.SetToolTip(this.flowLayoutPanel1, resources.GetString("flowLayoutPanel1.ToolTip"));
            // 
            // btn_OK
            // 
            this.btn_OK.AccessibleDescription = null;
            this.btn_OK.AccessibleName = null;
            resources.ApplyResources(this.btn_OK, "btn_OK");
            this.btn_OK.BackgroundImage = null;
            this.btn_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_OK.Font = null;
            this.btn_OK.Name = "btn_OK";
            this.toolTip.SetToolTip(this.btn_OK, resources.GetString("btn_OK.ToolTip"));
            this.btn_OK.UseVisualStyleBackColor = true;
            this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.AccessibleDescription = null;
            this.btn_Cancel.AccessibleName = null;
            resources.ApplyResources(this.btn_Cancel, "btn_Cancel");
            this.btn_Cancel.BackgroundImage = null;
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Font = null;
            this.btn_Cancel.Name = "btn_Cancel";
            this.toolTip.SetToolTip(this.btn_Cancel, resources.GetString("btn_Cancel.ToolTip"));
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // fileSystemWatcher1
            // 
            this.fileSystemWatcher1.EnableRaisingEvents = true;
            this.fileSystemWatcher1.IncludeSubdirectories = true;
            this.fileSystemWatcher1.NotifyFilter = ((System.IO.NotifyFilters)((System.IO.NotifyFilters.FileName | System.IO.NotifyFilters.DirectoryName)));
            this.fileSystemWatcher1.SynchronizingObject = this;
            // 
            // ArchiveDirectoryTree
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = null;
            this.Name = "ArchiveDirectoryTree";
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.ArchiveDirectoryTree_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.Wait.ResumeLayout(false);
            this.Wait.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Aga.Controls.Tree.NodeControls.NodeStateIcon nodeStateIcon1;
        private Aga.Controls.Tree.NodeControls.SpecialNodeTextBox nodeTextBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button btn_newArchive;
        private System.Windows.Forms.Button btn_newFolder;
        private System.Windows.Forms.Button btn_DelteFolder;
        private System.Windows.Forms.Label lbl_Description;
        private System.Windows.Forms.TextBox txt_Selection;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.IO.FileSystemWatcher fileSystemWatcher1;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button btn_Rigenerate;
        public Aga.Controls.Tree.TreeViewAdv _treeView;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.FlowLayoutPanel Wait;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        public System.Windows.Forms.Button btn_OK;
        public System.Windows.Forms.Button btn_Cancel;
        private System.Windows.Forms.Label lbl_work;
        protected internal System.Windows.Forms.Button btn_refresh;
    }
}
