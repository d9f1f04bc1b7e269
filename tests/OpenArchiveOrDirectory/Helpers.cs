using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Aga.Controls.Tree;
using OpenArchiveOrDirectory;
using Xunit;

namespace Tests.OpenArchiveOrDirectory
{
    // The dialog is modal: its tests run one after the other, never beside other tests.
    [CollectionDefinition("OpenArchive forms", DisableParallelization = true)]
    public class FormsCollection { }

    internal static class Arc
    {
        public static readonly Version V = new Version(1, 1, 1, 1);
        public const string Folder = "Pyroshow Show Archive";

        /// <summary>A new temp folder (its name has no leading dot: Mono hides those).</summary>
        public static string Temp()
        {
            string path = Path.Combine(Path.GetTempPath(), "oa_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>An archive folder (no index yet) in a new temp folder, with a show folder for each name.</summary>
        public static string NewArchive(params string[] shows)
        {
            string archive = Path.Combine(Temp(), Folder);
            Directory.CreateDirectory(archive);
            foreach (string show in shows)
                Show(archive, show, show);
            return archive;
        }

        public static void Show(string archive, string show, string title)
        {
            Directory.CreateDirectory(Path.Combine(archive, show));
            File.WriteAllText(Path.Combine(archive, show, "resume.xml"), "<RESUME title=\"" + title + "\"/>");
        }

        public static string Index(string archive) => Path.Combine(archive, "archive.xml");

        /// <summary>"EntryForRepository=resume title" of each SHOW of the index, in order.</summary>
        public static string Shows(string archive) =>
            string.Join(",", XDocument.Load(Index(archive)).Descendants("SHOW")
                .Select(s => s.Attribute("EntryForRepository").Value + "=" + s.Element("RESUME").Attribute("title").Value));
    }

    internal static class Dialog
    {
        public static void Click(ArchiveDirectoryTree tree, string button) =>
            ((Button)typeof(ArchiveDirectoryTree).GetField(button, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tree)).PerformClick();

        /// <summary>Expands the tree from My Computer (or the top node top) down to path and returns the node of path.</summary>
        public static TreeNodeAdv Open(TreeViewAdv tv, string path, int top = 3)
        {
            TreeNodeAdv node = tv.Root.Children[top];
            while (true)
            {
                node.IsExpanded = true;
                node = node.Children.First(c =>
                {
                    string p = ((BaseItem)c.Tag).ItemPath.TrimEnd('/', '\\');
                    return path == p || path.StartsWith(p + Path.DirectorySeparatorChar);
                });
                if (((BaseItem)node.Tag).ItemPath == path)
                    return node;
            }
        }

        /// <summary>Commits the in-place edit open on the selected node with text.</summary>
        public static void Type(TreeViewAdv tv, string text)
        {
            TreeView inner = (TreeView)tv.Controls[0];
            inner.Controls.OfType<TextBox>().First(b => b.Visible).Text = text;
            inner.SelectedNode.EndEdit(false);
        }

        /// <summary>
        /// Opens the dialog on the predefined archive and plays the steps on its tree, one a timer tick;
        /// the dialog is closed after the last step (if a step has not closed it), or when a box pops up.
        /// </summary>
        public static OpenArchiveOrDirectoryDialogForm Run(string archive, bool onlyArchive, params Action<ArchiveDirectoryTree>[] steps)
        {
            OpenArchiveOrDirectoryDialogForm f = new OpenArchiveOrDirectoryDialogForm();
            f.archiveDirectoryTree.PreDefinedArchive = archive;
            f.archiveDirectoryTree.DefaultArchive = archive;
            f.OnlyArchive = onlyArchive;
            Exception error = null;
            int step = 0;
            bool busy = false;
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    if (!f.Visible)
                        return;
                    if (busy)
                    {
                        // A step waits in a message box: close it, the test fails.
                        foreach (Form box in Application.OpenForms.Cast<Form>().Where(o => o != f).ToArray())
                        {
                            error = error ?? new Exception("box shown: " + box.Text);
                            box.Close();
                        }
                    }
                    else if (step < steps.Length && error == null)
                    {
                        busy = true;
                        Action<ArchiveDirectoryTree> current = steps[step++];
                        f.BeginInvoke((Action)(() =>
                        {
                            try { current(f.archiveDirectoryTree); }
                            catch (Exception ex) { error = error ?? ex; }
                            busy = false;
                        }));
                    }
                    else
                        f.Close();
                };
                timer.Start();
                f.ShowDialog(Arc.V);
            }
            if (error != null)
                throw new Exception("step failed", error);
            return f;
        }
    }
}
