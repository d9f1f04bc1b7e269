/*
 * Shows an ArchiveDirectoryTree control inside a modal dialog, taking its Cancel and OK buttons as
 * the dialog's own. Callers set Text and OnlyArchive, call ShowDialog(Version), and then read
 * SelectedFolder, which is passed through from the tree.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalneRen;

namespace OpenArchiveOrDirectory
{
	public class OpenArchiveOrDirectoryDialogForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		public ArchiveDirectoryTree archiveDirectoryTree;
		#region construtors
		public OpenArchiveOrDirectoryDialogForm()
		{
			InitializeComponent();
			// Setting CancelButton lets the Escape key press the tree's Cancel button.
			CancelButton = archiveDirectoryTree.btn_Cancel;
			// This must run after InitializeComponent, which creates the tree.
			archiveDirectoryTree.btn_OK.Click += new EventHandler(btn_OK_Click);
			
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		/// <summary>
		/// The property has only a setter, so Text cannot be read through this type.
		/// </summary>
		public new string Text
		{
			set
			{
				base.Text = value;
			}
		}
		public bool OnlyArchive
		{
			get{return this.archiveDirectoryTree.OnlyArchive;}
			set{this.archiveDirectoryTree.OnlyArchive = value;}
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenArchiveOrDirectoryDialogForm));
			this.archiveDirectoryTree = new ArchiveDirectoryTree();
			this.SuspendLayout();
			// 
			// archiveDirectoryTree
			// 
			this.archiveDirectoryTree.AccessibleDescription = null;
			this.archiveDirectoryTree.AccessibleName = null;
			resources.ApplyResources(this.archiveDirectoryTree, "archiveDirectoryTree");
			this.archiveDirectoryTree.BackColor = System.Drawing.SystemColors.Control;
			this.archiveDirectoryTree.BackgroundImage = null;
			this.archiveDirectoryTree.DefaultArchive = "";
			this.archiveDirectoryTree.Description = "Seleziona un PyroShow Archive o una directory per l\'Output";
			this.archiveDirectoryTree.Font = null;
			this.archiveDirectoryTree.HiddenFolder = "C:\\Documents and Settings\\All Users\\Dati applicazioni";
			this.archiveDirectoryTree.Name = "archiveDirectoryTree";
			this.archiveDirectoryTree.OnlyArchive = false;
			this.archiveDirectoryTree.PreDefinedArchive = "C:\\Documents and Settings\\All Users\\Dati applicazioni\\Pyro2009Compiler\\Pyroshow Sh" +
				"ow Archive";
			this.archiveDirectoryTree.ShohFile = false;
			this.archiveDirectoryTree.Load += new System.EventHandler(this.archiveDirectoryTree_Load);
			// 
			// OpenArchiveOrDirectoryDialogForm
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.archiveDirectoryTree);
			this.Font = null;
			this.Name = "OpenArchiveOrDirectoryDialogForm";
			this.ResumeLayout(false);

		}
	

		

		private void btn_OK_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	
	#region Properties
	public string SelectedFolder
	{
		get{return this.archiveDirectoryTree.SelectedFolder;}
	}
	#endregion
	#region methods
	/// <summary>
	/// When the tree uses the predefined archive, FilesystemTool checks it against v before the
	/// form is shown.
	/// </summary>
	public DialogResult ShowDialog(Version v)
	{
		if(this.archiveDirectoryTree.IsPreDefinedArchive)
		{
			if(FilesystemTool.CheckPreDefaultArchive(archiveDirectoryTree.PreDefinedArchive,v)!=DirectoryConflictResult.Nothing )
			this.archiveDirectoryTree.DefaultArchive = this.archiveDirectoryTree.DefaultArchive;
		}
		return base.ShowDialog();
	}
	#endregion
	private void archiveDirectoryTree_Load(object sender, EventArgs e)
	{
	}
	}
}
