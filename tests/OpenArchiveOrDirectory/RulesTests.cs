/*
 * Checks the tree's rules without a form: the path relations of FolderPath, and the tree model's
 * leaf test and its list of folders made in the session, reached by reflection through the model's
 * type name. It also runs FilesystemTool.CheckPreDefaultArchive on a missing and on an existing
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using Aga.Controls.Tree;
using CalneRen;
using OpenArchiveOrDirectory;
using Xunit;

namespace Tests.OpenArchiveOrDirectory
{
    public class RulesTests
    {
        [Theory]
        [InlineData("/a/b", "/A/B", true, false, false)]
        [InlineData("C:\\a", "c:\\A\\b", false, true, false)]
        [InlineData("", "/a/b", false, false, true)]
        [InlineData("/a/c", "/a/b", false, false, false)]
        public void FolderPathRelations(string a, string b, bool clone, bool parent, bool farParent)
        {
            // The rows expect case-insensitive matches: the same path in another case is a clone,
            // a one-level prefix is a parent, the empty path is a far parent of a two-level path,
            // and siblings are none of the three.
            FolderPath p = new FolderPath(a), other = new FolderPath(b);
            Assert.Equal(new[] { clone, parent, farParent }, new[] { p.IsClone(other), p.IsParent(other), p.IsFarParent(other) });
        }

        [Fact]
        public void ModelIsLeafAndNewFolderList()
        {
            string root = Arc.Temp();
            Directory.CreateDirectory(Path.Combine(root, "full", "sub"));
            Directory.CreateDirectory(Path.Combine(root, "empty"));
            Directory.CreateDirectory(Path.Combine(root, Arc.Folder, "show"));
            File.WriteAllText(Path.Combine(root, "f.txt"), "");
            Type type = typeof(FolderItem).Assembly.GetType("OpenArchiveOrDirectory.ArchiveDirectoryTreeModel");
            ITreeModel model = (ITreeModel)Activator.CreateInstance(type, "");
            type.GetProperty("ShowFile").SetValue(model, true);
            RootItem parent = new RootItem(root);
            Func<BaseItem[]> children = () => model.GetChildren(new TreePath(new object[] { parent })).Cast<BaseItem>().ToArray();
            Func<BaseItem, bool> leaf = item => model.IsLeaf(new TreePath(new object[] { parent, item }));
            // children() lists the folder again on each call, so CreatedNow must come from the
            // model's own list of new folders rather than from a kept item.
            Func<string, bool> createdNow = name => children().OfType<FolderItem>().Single(i => i.Name == name).CreatedNow;

            var leaves = children().ToDictionary(i => i.Name, leaf);
            // Expected leaves: a folder with content is not one; an empty folder, a file (listed
            // because ShowFile is on) and an archive folder are, the last even with a show folder
            // inside.
            Assert.Equal(new[] { false, true, true, true }, new[] { "full", "empty", "f.txt", Arc.Folder }.Select(n => leaves[n]));
            type.GetMethod("AddNewFolderAtList").Invoke(model, new object[] { Path.Combine(root, "empty") });
            type.GetMethod("AddNewFolderAtList").Invoke(model, new object[] { Path.Combine(root, "full") });
            Assert.Equal(new[] { true, true }, new[] { createdNow("empty"), createdNow("full") });
            Assert.Equal(true, type.GetMethod("DeleteFolderFromList").Invoke(model, new object[] { Path.Combine(root, "empty") }));
            Assert.Equal(new[] { false, true }, new[] { createdNow("empty"), createdNow("full") });
        }

        [Theory]
        [InlineData(false, DirectoryConflictResult.Created)]
        [InlineData(true, DirectoryConflictResult.Nothing)]
        public void CheckPreDefaultArchiveMakesTheFolderUsable(bool present, DirectoryConflictResult expected)
        {
            string path = Path.Combine(Arc.Temp(), "Pyro2009Compiler", Arc.Folder);
            if (present)
                Directory.CreateDirectory(path);
            // With present false the parent Pyro2009Compiler is missing too, so Exists afterwards
            // needs the whole chain made.
            Assert.Equal(expected, FilesystemTool.CheckPreDefaultArchive(path, Arc.V));
            Assert.True(Directory.Exists(path));
        }
    }
}
