/*
 * Supplies folder data to an Aga.Controls tree view through ITreeModel. GetChildren builds the top
 * level (a default archive entry, then Desktop, My Document and My Computer), lists usable drives
 * under My Computer, and lists visible subfolders (plus files when ShowFile is set) under any
 * other node. IsLeaf decides whether a node can expand, using the same filters as GetChildren, and
 * resets a folder's icon when it has nothing to show. Folders registered with AddNewFolderAtList
 * are kept in a shared list, and GetChildren marks matching subfolders CreatedNow so that IsLeaf
 * can give empty ones the new-folder icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Aga.Controls.Tree;
using System.IO;
using OpenArchiveOrDirectory.Properties;
using System.Windows.Forms;

namespace OpenArchiveOrDirectory
{
    class ArchiveDirectoryTreeModel : ITreeModel
    {
        /// <summary>
        /// Folders registered as newly created, matched by full path ignoring case; an entry stays
        /// until DeleteFolderFromList removes it or one of its ancestors.
        /// </summary>
        private List<DirectoryInfo> _newFolders = new List<DirectoryInfo>();

        /// <summary>
        /// Collects the full paths of registered folders whose parent's full name equals dir,
        /// ignoring case. For example, with C:\Data\New and C:\Other\X registered and dir
        /// "C:\Data", it returns only C:\Data\New.
        /// </summary>
        private List<string> findSubDirCreated(string dir)
        {
            List<string> result = new List<string>();
            foreach (DirectoryInfo directory in _newFolders)
            {
                if (directory.Parent.FullName.Equals(dir, StringComparison.InvariantCultureIgnoreCase))
                {
                    result.Add(directory.FullName);
                }
            }
            return result;
        }

        /// <summary>
        /// Duplicates are not checked, so the same path can be registered more than once.
        /// </summary>
        public void AddNewFolderAtList(string value)
        {
            _newFolders.Add(new DirectoryInfo(value));
        }

        /// <summary>
        /// Removes the entry equal to value and every entry beneath it, ignoring case, and returns
        /// true only if an exact match was removed. With C:\A, C:\A\B and C:\AB listed and value
        /// C:\A, the first two go and the method returns true. C:\AB stays, because it starts with
        /// value but is neither equal to it nor followed by a backslash.
        /// </summary>
        public bool DeleteFolderFromList(string value)
        {
            bool find = false;
            for (int index = 0; index < _newFolders.Count; index++)
            {
                if (_newFolders[index].FullName.StartsWith(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (_newFolders[index].FullName.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        find = true;
                        _newFolders.RemoveAt(index);
                        // Steps back after RemoveAt so that the element shifted into this slot is
                        // still checked.
                        index--;
                    }
                    else if (_newFolders[index].FullName.StartsWith(value + "\\", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Descendants are removed without setting find, so removing only children
                        // still returns false.
                        _newFolders.RemoveAt(index);
                        index--;
                    }
                }
            }
            return find;
        }

        /// <summary>
        /// Path of the default archive folder. An empty string means none is set, and GetChildren
        /// then shows a "Default" entry in the Error state.
        /// </summary>
        private string _defaultArchive = "";
        public string DefaultArchive
        {
            get { return _defaultArchive; }
            set { _defaultArchive = value; }
        }

        private bool _showFile = false;
        public bool ShowFile
        {
            get { return _showFile; }
            set { _showFile = value; }
        }

        public ArchiveDirectoryTreeModel(string defaultArchive)
        {
            this._defaultArchive = defaultArchive;
        }

        /// <summary>
        /// Walks Parent links upward and stops before the first RootItem, so the drive itself is
        /// left out of the path. The item must be a RootItem or have one as an ancestor; passing a
        /// RootItem gives an empty path.
        /// </summary>
        public TreePath GetPath(BaseItem item)
        {
            Stack<object> stack = new Stack<object>();
            while (!(item is RootItem))
            {
                stack.Push(item);
                item = item.Parent;
            }
            // Stack.ToArray returns items in pop order, so the topmost ancestor comes first and
            // the path runs from the top down to item.
            return new TreePath(stack.ToArray());
        }

        /// <summary>
        /// Like GetPath, but it climbs until Parent is null. A drive created under My Computer
        /// keeps that entry as its Parent, so its path includes it.
        /// </summary>
        public TreePath GetFullPath(BaseItem item)
        {
            Stack<object> stack = new Stack<object>();
            while (item != null)
            {
                stack.Push(item);
                item = item.Parent;
            }
            return new TreePath(stack.ToArray());
        }

        /// <summary>
        /// Chooses among three cases: an empty path gives the top level, the My Computer entry
        /// gives the drives, and any other node gives its folder contents. Because the method is an
        /// iterator, filesystem errors surface while the caller enumerates, not when it calls.
        /// </summary>
        public IEnumerable GetChildren(TreePath treePath)
        {
            DirectoryInfo directory;
            ArchivaState archivaState;
            bool errore;
            string defaultArc;
            // Top level, always four entries in this order: default archive, Desktop, My Document,
            // My Computer.
            if (treePath.IsEmpty())
            {
                directory = null;
                archivaState = ArchivaState.Error;
                errore = true;
                defaultArc = "Default";
                // The default entry's state: Error unless the folder exists and its name equals
                // Resources.ArchiveFolderName. It is Unknow if the name matches but the archive
                // file is missing, ToRigenerate if XMLtool reports an error, and Archive if the
                // read succeeds.
                if (_defaultArchive != "")
                {
                    directory = new DirectoryInfo(_defaultArchive);
                    if (directory.Exists)
                        if (directory.Name.Equals(Resources.ArchiveFolderName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            archivaState = ArchivaState.Unknow;
                            if (File.Exists(directory.FullName + "\\" + Resources.ArchiveFileName))
                            {
                                archivaState = ArchivaState.ToRigenerate;
                                // The label takes XMLtool's return value even when errore is set,
                                // so "Default" is kept only when no archive file exists.
                                defaultArc = XMLtool.GetArchiveName(directory.FullName + "\\" + Resources.ArchiveFileName, out errore);
                                if (!errore)
                                    archivaState = ArchivaState.Archive;
                            }
                        }
                    yield return new SpecialFolderItem(defaultArc, _defaultArchive, archivaState);
                }
                else
                {
                    yield return new SpecialFolderItem("Default", ArchivaState.Error);
                }
                yield return new SpecialFolderItem("Desktop", Environment.SpecialFolder.Desktop);
                yield return new SpecialFolderItem("My Document", Environment.SpecialFolder.Personal);
                yield return new SpecialFolderItem("My Computer", Environment.SpecialFolder.MyComputer);
            }
            else if (treePath.LastNode is SpecialFolderItem && (treePath.LastNode as SpecialFolderItem).Text.Equals("My Computer", StringComparison.InvariantCultureIgnoreCase))
            {
                // The My Computer entry is recognised by its Text, ignoring case. Drives whose
                // name is A:\ or B:\ are skipped, as are drives that are not ready; only
                // Removable, Fixed and Network drives are kept. Each drive gets the My Computer
                // entry as its Parent.
                DriveInfo[] drives = DriveInfo.GetDrives();
                for (int index = 0; index < drives.Length; index++)
                {
                    DriveInfo drive = drives[index];
                    if (drive.ToString().CompareTo("A:\\") != 0 && drive.ToString().CompareTo("B:\\") != 0)
                    {
                        if (drive.IsReady)
                            if (drive.DriveType == DriveType.Removable || drive.DriveType == DriveType.Fixed || drive.DriveType == DriveType.Network)
                                yield return new RootItem(drive.Name, treePath.LastNode as SpecialFolderItem, drive.DriveType);
                    }
                }
            }
            else
            {
                // Any other node: list what lies under its ItemPath.
                List<BaseItem> sub = new List<BaseItem>();
                BaseItem parent = treePath.LastNode as BaseItem;

                // These nodes never get children, and IsLeaf reports each of them as a leaf: a
                // drive flagged IsPyroSD, the default archive special folder, and a folder flagged
                // IsArchive.
                if (parent is RootItem)
                {
                    if ((parent as RootItem).IsPyroSD)
                        yield break;

                    if (parent is SpecialFolderItem)
                        if ((parent as SpecialFolderItem).IsDefautArchive)
                            yield break;
                }
                else if (parent is FolderItem)
                    if ((parent as FolderItem).IsArchive)
                        yield break;

                // parent is null when the last node is not a BaseItem, and nothing is yielded.
                if (parent != null)
                {
                    // Computed once per call, then compared against every subfolder listed below.
                    List<string> folderCreatedFromThisDir = findSubDirCreated(parent.ItemPath);

                    foreach (string subDirPath in Directory.GetDirectories(parent.ItemPath))
                    {
                        DirectoryInfo subdir = new DirectoryInfo(subDirPath);
                        // Hidden, system and offline folders are skipped. IsLeaf uses the same
                        // mask, so a folder with only such subfolders counts as empty.
                        if ((subdir.Attributes & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Offline)) == 0)
                        {
                            FolderItem fi = new FolderItem(subDirPath, parent, subdir, _defaultArchive);
                            // A subfolder whose path matches a registered folder, ignoring case,
                            // is flagged CreatedNow.
                            for (int index = 0; index < folderCreatedFromThisDir.Count; index++)
                            {
                                if (folderCreatedFromThisDir[index].Equals(fi.ItemPath, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    fi.CreatedNow = true;
                                    break;
                                }
                            }
                            sub.Add(fi);
                        }
                    }

                    // Files follow all folders, in the order Directory.GetFiles returns them.
                    if (_showFile)
                    {
                        foreach (string filePath in Directory.GetFiles(parent.ItemPath))
                        {
                            sub.Add(new FileItem(filePath, parent));
                        }
                    }

                    // Nothing is yielded until both listings finish, so if either throws, this
                    // node shows no children at all.
                    foreach (BaseItem item in sub)
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Variant of GetChildren. The top level lists the default archive followed directly by the
        /// drives, with no Desktop, My Document or My Computer entries. Drives get no Parent,
        /// FolderItem is built without the default archive path, and no CreatedNow marking is done.
        /// </summary>
        public IEnumerable GetChildrenOld(TreePath treePath)
        {
            if (treePath.IsEmpty())
            {
                DirectoryInfo directory = null;
                ArchivaState archivaState = ArchivaState.Error;
                bool errore = true;
                string defaultArc = "Default";

                
                if (_defaultArchive != "")
                {
                    directory = new DirectoryInfo(_defaultArchive);
                    if (directory.Exists)
                        if (directory.Name.Equals(Resources.ArchiveFolderName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            archivaState = ArchivaState.Unknow;
                            if (File.Exists(directory.FullName + "\\" + Resources.ArchiveFileName))
                            {
                                archivaState = ArchivaState.ToRigenerate;
                                defaultArc = XMLtool.GetArchiveName(directory.FullName + "\\" + Resources.ArchiveFileName, out errore);
                                if (!errore)
                                    archivaState = ArchivaState.Archive;
                            }
                        }
                    yield return new SpecialFolderItem(defaultArc, _defaultArchive, archivaState);
                }
                else
                {
                    yield return new SpecialFolderItem("Default", ArchivaState.Error);
                }

                DriveInfo[] drives = DriveInfo.GetDrives();
                for (int index = 0; index < drives.Length; index++)
                {
                    DriveInfo drive = drives[index];
                    if (drive.ToString().CompareTo("A:\\") != 0 && drive.ToString().CompareTo("B:\\") != 0)
                    {
                        if (drive.IsReady)
                            if (drive.DriveType == DriveType.Removable || drive.DriveType == DriveType.Fixed || drive.DriveType == DriveType.Network)
                                yield return new RootItem(drive.Name, drive.DriveType);
                    }
                }
            }
            else
            {
                List<BaseItem> sub = new List<BaseItem>();
                BaseItem parent = treePath.LastNode as BaseItem;
                if (parent is RootItem)
                {
                    if ((parent as RootItem).IsPyroSD)
                        yield break;

                    if (parent is SpecialFolderItem)
                        if ((parent as SpecialFolderItem).IsDefautArchive)
                            yield break;
                }
                else if (parent is FolderItem)
                    if ((parent as FolderItem).IsArchive)
                        yield break;

                if (parent != null)
                {
                    foreach (string subDirPath in Directory.GetDirectories(parent.ItemPath))
                    {
                        DirectoryInfo subdir = new DirectoryInfo(subDirPath);
                        if ((subdir.Attributes & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Offline)) == 0)
                            sub.Add(new FolderItem(subDirPath, parent, subdir));
                    }

                    if (_showFile)
                    {
                        foreach (string filePath in Directory.GetFiles(parent.ItemPath))
                        {
                            sub.Add(new FileItem(filePath, parent));
                        }
                    }

                    foreach (BaseItem item in sub)
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Answers for the last node of treePath. It also sets the icon of an empty or unreadable
        /// folder, so calling it changes item state.
        /// </summary>
        public bool IsLeaf(TreePath treePath)
        {
            if (treePath.LastNode is FileItem) // se treeNode è un file
                return true;

            if (treePath.LastNode is RootItem) // se treeNode è una drive
            {
                // A drive or special entry is a leaf only if it is flagged IsPyroSD or is the
                // default archive. Other root entries report false without looking at their
                // contents.
                return ((treePath.LastNode as RootItem).IsPyroSD || (treePath.LastNode is SpecialFolderItem && (treePath.LastNode as SpecialFolderItem).IsDefautArchive));
            }
            // se invece treeNode è una normale directory allora devo controllare se è vuota o meno catturando un'eccezzione se non ho i permessi per leggerla
            FolderItem folder = treePath.LastNode as FolderItem;
            if (folder != null)
            {                
                // An archive folder returns true before any listing and keeps its icon.
                try
                {
                    if (folder.IsArchive)
                        return true;
                    int subfiles=0;
                    // Emptiness follows what GetChildren would show: its files, and its subfolders
                    // that are not hidden, system or offline.
                    if (_showFile)
                        subfiles = Directory.GetFiles(folder.ItemPath).Length;
                    foreach (DirectoryInfo subdir in new DirectoryInfo(folder.ItemPath).GetDirectories())
                        if ((subdir.Attributes & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Offline)) == 0)
                            subfiles++;
                    // Nothing visible, so the folder is a leaf and its icon is reset. For example,
                    // a folder that GetChildren marked CreatedNow and that has no subfolders gets
                    // New_Folder.
                    if (subfiles == 0)
                    {
                        if (folder.CreatedNow)
                            folder.Icon = Resources.New_Folder;
                        else
                            folder.Icon = Resources.Folder;
                        return true;
                    }
                }
                catch
                {
                    // Any exception while listing, such as denied access, makes the folder a leaf
                    // with the plain folder icon.
                    folder.Icon = Resources.Folder;
                    return true;
                }
            }
           
            // Non-empty folders, and last nodes that are neither files, drives nor folders, can
            // expand.
            return false;            
        }

        /// <summary>
        /// Si aspetta un node e ritorna true se il nodo è una foglia
        /// </summary>
        public bool IsLeaf(TreeNodeAdv node)
        {
            // Same rules as the TreePath overload, applied to node.Tag. A Tag that is not a
            // BaseItem becomes null and falls through to false.
            BaseItem nodeT = node.Tag as BaseItem;
            if (nodeT is FileItem) // se treeNode è un file
                return true;

            if (nodeT is RootItem) // se treeNode è una drive
            {
                return ((nodeT as RootItem).IsPyroSD || (nodeT is SpecialFolderItem && (nodeT as SpecialFolderItem).IsDefautArchive));
            }
            // se invece treeNode è una normale directory allora devo controllare se è vuota o meno catturando un'eccezzione se non ho i permessi per leggerla
            FolderItem folder = nodeT as FolderItem;
            if (folder != null)
            {
                try
                {
                    if (folder.IsArchive)
                        return true;
                    int subfiles=0;
                    // Files count only when ShowFile is on, matching what GetChildren would list.
                    if (_showFile)
                        subfiles = Directory.GetFiles(folder.ItemPath).Length;
                    foreach (DirectoryInfo subdir in new DirectoryInfo(folder.ItemPath).GetDirectories())
                        if ((subdir.Attributes & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Offline)) == 0)
                            subfiles++;
                    if (subfiles == 0)
                    {
                        if (folder.CreatedNow)
                            folder.Icon = Resources.New_Folder;
                        else
                            folder.Icon = Resources.Folder;
                        return true;
                    }
                }
                catch
                {
                    folder.Icon = Resources.Folder;
                    return true;
                }
            }

            return false;
        }

        public event EventHandler<TreeModelEventArgs> NodesChanged;
        public event EventHandler<TreeModelEventArgs> NodesInserted;
        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public event EventHandler<TreePathEventArgs> StructureChanged;
    }
}
