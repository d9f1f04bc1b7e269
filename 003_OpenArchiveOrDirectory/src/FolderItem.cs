using System;
using System.IO;
using OpenArchiveOrDirectory.Properties;

namespace OpenArchiveOrDirectory
{
    /// <summary>
    /// State of an archive: read from its index (archive.xml), or NoArchive for an ordinary folder.
    /// </summary>
    public enum ArchivaState { NoArchive, Unknow, ToRigenerate, Archive, PreferedArchive, Error }

    /// <summary>
    /// Top-level item: the default archive (built with an ArchivaState) or a special folder such as
    /// Desktop, My Document or My Computer.
    /// </summary>
    public class SpecialFolderItem : RootItem
    {
        private bool _isDefautArchive;
        private ArchivaState _archivaState = ArchivaState.NoArchive;

        /// <summary>
        /// Default archive without a path (no default archive is set).
        /// </summary>
        public SpecialFolderItem(string text, ArchivaState state)
            : this(text, "", state)
        {
        }

        public SpecialFolderItem(string text, Environment.SpecialFolder folder)
            : base(Environment.GetFolderPath(folder))
        {
            this.LoadText(text);
            this.Icon = folder == Environment.SpecialFolder.MyComputer ? Resources.HDD : Resources.Folder;
        }

        /// <summary>
        /// Default archive at path.
        /// </summary>
        public SpecialFolderItem(string text, string path, ArchivaState state)
            : base(path)
        {
            _isDefautArchive = true;
            this.IsObjPyroShow = true;
            this.LoadText(text);
            this.ArchivaState = state;
            this.Icon = (state == ArchivaState.Archive || state == ArchivaState.PreferedArchive) ? Resources.archivefolderDEf : Resources.problemi;
        }

        public bool IsDefautArchive
        {
            get { return _isDefautArchive; }
        }

        public ArchivaState ArchivaState
        {
            get { return _archivaState; }
            set { _archivaState = value; }
        }

        public override string Name
        {
            get { return this.Text; }
            set { }
        }
    }

    /// <summary>
    /// A folder on disk. A folder named as the archive folder (Resources.ArchiveFolderName) is an
    /// archive: its text is the name read from its index, and it is never expanded.
    /// </summary>
    public class FolderItem : BaseItem
    {
        private bool _isArchive;
        private bool _createdNow;
        private ArchivaState _archivaState = ArchivaState.NoArchive;

        public FolderItem(string path, BaseItem parent, DirectoryInfo dir)
        {
            this.ItemPath = path;
            this.Parent = parent;
            this.Icon = Resources.Folder;
            _isArchive = dir.Name.Equals(Resources.ArchiveFolderName, StringComparison.InvariantCultureIgnoreCase);
            if (!_isArchive)
                return;
            this.IsObjPyroShow = true;
            if (parent != null)
                parent.IsArchiveParent = true;
            // Lo stato si legge dall'indice come fa il modello per l'archivio di default.
            string text = "Default";
            _archivaState = ArchivaState.Unknow;
            string index = dir.FullName + Path.DirectorySeparatorChar + Resources.ArchiveFileName;
            if (File.Exists(index))
            {
                bool errore;
                _archivaState = ArchivaState.ToRigenerate;
                text = XMLtool.GetArchiveName(index, out errore);
                if (!errore)
                    _archivaState = ArchivaState.Archive;
            }
            this.LoadText(text);
            this.Icon = _archivaState == ArchivaState.Archive ? Resources.ArchiveFolder : Resources.problemi;
        }

        /// <summary>
        /// As above; a readable archive at defaultArchive is the PreferedArchive.
        /// </summary>
        public FolderItem(string path, BaseItem parent, DirectoryInfo dir, string defaultArchive)
            : this(path, parent, dir)
        {
            if (_archivaState == ArchivaState.Archive && path.Equals(defaultArchive, StringComparison.InvariantCultureIgnoreCase))
            {
                _archivaState = ArchivaState.PreferedArchive;
                this.Icon = Resources.archivefolderDEf;
            }
        }

        public bool IsArchive
        {
            get { return _isArchive; }
        }

        public ArchivaState ArchivaState
        {
            get { return _archivaState; }
            set { _archivaState = value; }
        }

        /// <summary>
        /// True for a folder created in this session (it can be renamed and deleted).
        /// </summary>
        public bool CreatedNow
        {
            get { return _createdNow; }
            set { _createdNow = value; }
        }

        /// <summary>
        /// The folder's name, the last segment of its path.
        /// </summary>
        public override string Name
        {
            get { return new DirectoryInfo(this.ItemPath).Name; }
            set { }
        }
    }

    /// <summary>
    /// A file, listed when the tree shows files.
    /// </summary>
    public class FileItem : BaseItem
    {
        public FileItem(string path, BaseItem parent)
        {
            this.ItemPath = path;
            this.Parent = parent;
        }

        public override string Name
        {
            get { return Path.GetFileName(this.ItemPath); }
            set { }
        }
    }
}
