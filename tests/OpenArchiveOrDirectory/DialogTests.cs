/*
 * Drives the modal picker form through Dialog.Run, which plays each lambda on the form's
 * ArchiveDirectoryTree one timer tick apart, so a later step sees the tree as the earlier one left
 * it. Each test builds a fresh temp archive with Arc.NewArchive, sometimes with an index from
 * XMLtool and sibling folders. It reaches nodes with Dialog.Open, from My Computer (root child 3)
 * unless told otherwise. Results leave the steps through captured locals that are asserted after
 * Run returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using OpenArchiveOrDirectory;
using Xunit;

namespace Tests.OpenArchiveOrDirectory
{
    /// <summary>
    /// FormsCollection turns off parallel runs: Run's timer closes every open form other than its
    /// own dialog as a failure box, so a dialog of another test would be closed and fail.
    /// </summary>
    [Collection("OpenArchive forms")]
    public class DialogTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OkGivesTheSelectedFolder_OnlyArchiveOnlyOnAnArchive(bool onlyArchive)
        {
            string archive = Arc.NewArchive("show1");
            XMLtool.GenerateArchiveXml(archive, "Mio", Arc.V);
            string plain = Path.Combine(Path.GetDirectoryName(archive), "plain");
            Directory.CreateDirectory(plain);
            // cleared stays null and okOnArchive false unless the steps run, so a skipped step
            // fails the asserts below.
            bool okOnPlain = true, okOnArchive = false;
            string cleared = null;
            OpenArchiveOrDirectoryDialogForm f = Dialog.Run(archive, onlyArchive,
                t =>
                {
                    // plain has no index, so with onlyArchive the OK button is expected to be
                    // disabled on it; clearing the selection is then expected to give an empty
                    // SelectedFolder, not null.
                    t._treeView.SelectedNode = Dialog.Open(t._treeView, plain);
                    okOnPlain = t.btn_OK.Enabled;
                    t._treeView.SelectedNode = null;
                    cleared = t.SelectedFolder;
                },
                t => { t._treeView.SelectedNode = Dialog.Open(t._treeView, archive); okOnArchive = t.btn_OK.Enabled; t.btn_OK.PerformClick(); });
            Assert.Equal(!onlyArchive, okOnPlain);
            Assert.Equal("", cleared);
            Assert.True(okOnArchive);
            // The second step's click on OK closes the dialog itself, so Run's next tick finds it
            // hidden and leaves it, keeping DialogResult OK.
            Assert.Equal(DialogResult.OK, f.DialogResult);
            Assert.Equal(archive, f.SelectedFolder);
        }

        [Fact]
        public void TooltipsNameEachKindOfItem()
        {
            // Run makes this archive the default, so root child 0 is expected to be its node;
            // child 1 is Desktop and child 3 is My Computer, whose first child is a drive.
            string archive = Arc.NewArchive();
            XMLtool.GenerateArchiveXml(archive, "Mio", Arc.V);
            string plain = Path.Combine(Path.GetDirectoryName(archive), "plain");
            Directory.CreateDirectory(plain);
            List<string> tips = new List<string>();
            Dialog.Run(archive, false, t =>
            {
                TreeViewAdv tv = t._treeView;
                TreeNodeAdv folder = Dialog.Open(tv, plain), arc = Dialog.Open(tv, archive);
                foreach (TreeNodeAdv n in new[] { tv.Root.Children[0], tv.Root.Children[1], tv.Root.Children[3].Children[0], folder, arc })
                    tips.Add(tv.NodeControls[1].ToolTipProvider.GetToolTip(n));
            });
            Assert.Equal("Default archive:\n\tName: Mio\n\tPath: " + archive, tips[0]);
            Assert.Equal("Special folder:\n\tName: Desktop", tips[1]);
            Assert.StartsWith("Drive:\n\t" + Path.DirectorySeparatorChar, tips[2]);
            Assert.Equal("Folder:\n\t" + plain, tips[3]);
            Assert.Equal("PyroShow archive:\n\tName: Mio\n\tPath: " + archive, tips[4]);
        }

        [Fact]
        public void NewFolderIsNumberedRenamedInPlaceAndDeleted()
        {
            string archive = Arc.NewArchive();
            string work = Path.Combine(Path.GetDirectoryName(archive), "work");
            Directory.CreateDirectory(work);
            TreeNodeAdv made = null;
            List<string> seen = new List<string>();
            Dialog.Run(archive, false,
                t => { t._treeView.SelectedNode = Dialog.Open(t._treeView, work); Dialog.Click(t, "btn_newFolder"); },
                t => { t._treeView.SelectedNode = Dialog.Open(t._treeView, work); Dialog.Click(t, "btn_newFolder"); },
                t =>
                {
                    // The new folder is selected and its name opened for editing.
                    seen.Add(string.Join(",", Directory.GetDirectories(work).Select(Path.GetFileName).OrderBy(d => d)));
                    // The node selected after the second click is the folder made last, New Folder
                    // (2); the second listing shows it is the one renamed to Fuochi.
                    made = t._treeView.SelectedNode;
                    Dialog.Type(t._treeView, "Fuochi");
                },
                t =>
                {
                    seen.Add(string.Join(",", Directory.GetDirectories(work).Select(Path.GetFileName).OrderBy(d => d)));
                    // Selecting made again pins the delete on the renamed folder, whatever node is
                    // selected after the edit.
                    t._treeView.SelectedNode = made;
                    Dialog.Click(t, "btn_DelteFolder");
                });
            Assert.Equal(new[] { "New Folder,New Folder (2)", "Fuochi,New Folder" }, seen);
            Assert.Equal(new[] { "New Folder" }, Directory.GetDirectories(work).Select(Path.GetFileName));
        }

        [Fact]
        public void NewArchiveAndRegenerationOfADamagedAndAMissingIndex()
        {
            string archive = Arc.NewArchive("show1");
            File.WriteAllText(Arc.Index(archive), "<ARCHIVEMODEL broken");
            string work = Path.Combine(Path.GetDirectoryName(archive), "work");
            Directory.CreateDirectory(work);
            string made = Path.Combine(work, Arc.Folder);
            List<string> texts = new List<string>();
            Dialog.Run(archive, false,
                t =>
                {
                    TreeNodeAdv top = t._treeView.Root.Children[0];
                    // The text is read from the same node before and after the click, so the
                    // change is expected without reopening the tree.
                    texts.Add(((BaseItem)top.Tag).Text);
                    t._treeView.SelectedNode = top;
                    Dialog.Click(t, "btn_Rigenerate");
                    texts.Add(((BaseItem)top.Tag).Text);
                },
                t => { t._treeView.SelectedNode = Dialog.Open(t._treeView, work); Dialog.Click(t, "btn_newArchive"); },
                t =>
                {
                    // The test expects the new archive to read Default before regeneration and,
                    // after it, an index on disk under the default name.
                    TreeNodeAdv n = Dialog.Open(t._treeView, made);
                    texts.Add(((BaseItem)n.Tag).Text);
                    t._treeView.SelectedNode = n;
                    Dialog.Click(t, "btn_Rigenerate");
                    texts.Add(((BaseItem)n.Tag).Text);
                });
            Assert.Equal(new[] { "PyroShow Archive damaged", "PyroShow Archive", "Default", "PyroShow Archive" }, texts);
            Assert.Equal("show1=show1", Arc.Shows(archive));
            Assert.Equal("PyroShow Archive", XMLtool.GetArchiveName(Arc.Index(made)));
        }

        [Fact]
        public void FailedRegenerationKeepsTheArchiveName()
        {
            string archive = Arc.NewArchive();
            // A folder where the index belongs: the new index cannot be moved into place.
            Directory.CreateDirectory(Arc.Index(archive));
            string text = null;
            // Run wraps the first step error in a plain Exception, the exact type
            // Assert.Throws<Exception> needs; the timer closes the box while the click is blocked
            // in it, so the step goes on and records the text.
            Exception box = Assert.Throws<Exception>(() => Dialog.Run(archive, false, t =>
            {
                t._treeView.SelectedNode = t._treeView.Root.Children[0];
                Dialog.Click(t, "btn_Rigenerate");
                text = ((BaseItem)t._treeView.Root.Children[0].Tag).Text;
            }));
            // The failure is told in a box, which ends the run.
            Assert.StartsWith("box shown", box.InnerException.Message);
            // The node is expected to still read Default after the failed regeneration.
            Assert.Equal("Default", text);
        }

        [Fact]
        public void NewFolderAlsoShowsUnderTheOtherTopBranch()
        {
            // The same folder is reached from My Document (the home folder) and from My Computer.
            string shared = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "oa_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(shared, "a"));
            List<string> names = new List<string>();
            try
            {
                Dialog.Run(Arc.NewArchive(), false,
                    t => Dialog.Open(t._treeView, shared, 2).IsExpanded = true,
                    t => { t._treeView.SelectedNode = Dialog.Open(t._treeView, shared); Dialog.Click(t, "btn_newFolder"); },
                    t =>
                    {
                        TreeNodeAdv n = Dialog.Open(t._treeView, shared, 2);
                        n.IsExpanded = true;
                        // The listing is read from the home branch although the folder was made
                        // under My Computer, so it must already show the new folder.
                        names.AddRange(n.Children.Select(c => ((BaseItem)c.Tag).Name).OrderBy(d => d));
                    });
            }
            finally
            {
                // The folder is in the real home folder, not in temp, so it is removed recursively
                // even when a step fails; the assert comes after.
                Directory.Delete(shared, true);
            }
            Assert.Equal(new[] { "a", "New Folder" }, names);
        }
    }
}
