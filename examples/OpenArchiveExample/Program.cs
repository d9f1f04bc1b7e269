using System;
using System.IO;
using System.Windows.Forms;
using OpenArchiveOrDirectory;

namespace OpenArchiveExample
{
    /// <summary>
    /// Opens the archive-or-directory dialog on a predefined archive (first argument, or
    /// ~/Pyro2009Compiler/Pyroshow Show Archive, created if missing) and prints the selected folder.
    /// Second argument "archive": only an archive can be chosen.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string archive = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Pyro2009Compiler", "Pyroshow Show Archive");
            Application.EnableVisualStyles();
            OpenArchiveOrDirectoryDialogForm dialog = new OpenArchiveOrDirectoryDialogForm();
            dialog.archiveDirectoryTree.PreDefinedArchive = archive;
            dialog.archiveDirectoryTree.DefaultArchive = archive;
            dialog.OnlyArchive = args.Length > 1 && args[1] == "archive";
            if (dialog.ShowDialog(new Version(1, 1, 1, 1)) == DialogResult.OK)
                Console.WriteLine(dialog.SelectedFolder);
            else
                Console.WriteLine("(cancelled)");
        }
    }
}
