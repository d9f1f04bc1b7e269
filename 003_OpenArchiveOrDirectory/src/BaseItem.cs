/*
 * Defines the tree's node objects: an abstract BaseItem that holds a path, display text, icon,
 * parent link and selection flags, and RootItem for drive entries. RootItem constructors choose an
 * icon from the drive type. For removable drives they look for a Pyroshow folder containing
 * Archive.dat, which flags the drive IsPyroSD, unselectable and IsObjPyroShow with the PyroShowRev
 * icon. Setting Text either stores the display text or renames the last segment of ItemPath,
 * depending on the item.
 */
using System.Drawing;
using System.IO;
using OpenArchiveOrDirectory.Properties;

namespace OpenArchiveOrDirectory
{
    public abstract class BaseItem
    {
        /// <summary>
        /// Starts true; in this file only the Pyroshow check on removable drives clears it.
        /// </summary>
        private bool _selectionable = true;
        private string _path = "";
        private bool _isArchiveParent = false;
        private bool _isObjPyroShow = false;
        private string _text;
        private Image _icon;
        private BaseItem _parent;


        public abstract string Name
        {
            get;
            set;
        }

        public bool IsArchiveParent
        {
            get { return _isArchiveParent; }
            set { _isArchiveParent = value; }
        }

        public bool IsObjPyroShow
        {
            get { return _isObjPyroShow; }
            set { _isObjPyroShow = value; }
        }

        /// <summary>
        /// The getter returns _text, which only LoadText and the archive branch of the setter
        /// assign.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                // Archive folders and the default archive special folder keep the new text as
                // their label.
                bool isArchiveDef = false;
                if (this is FolderItem)
                {
                    if ((this as FolderItem).IsArchive)
                        isArchiveDef = true;
                }
                else if (this is SpecialFolderItem)
                {
                    if ((this as SpecialFolderItem).IsDefautArchive)
                        isArchiveDef = true;
                }

                if (isArchiveDef)
                {
                    _text = value;
                    return;
                }


                // Any other item swaps the last segment of its path and leaves _text unchanged.
                // For example, ItemPath C:\Data\Old set to "New" becomes C:\Data\New.
                string parentPath = Path.GetDirectoryName(this.ItemPath);
                this.ItemPath = Path.Combine(parentPath, value);
            }
        }

        /// <summary>
        /// Sets the display text directly, without the renaming that the Text setter does.
        /// </summary>
        public void LoadText(string text)
        {
            _text = text;
        }

        public bool Selectionable
        {
            get { return _selectionable; }
            set { _selectionable = value; }
        }

        public string ItemPath
        {
            get { return _path; }
            set { _path = value; }
        }

        public Image Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        public BaseItem Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
    }

    public class RootItem : BaseItem
    {
        private bool _isPyroSD=false;
        public bool IsPyroSD
        {
            get { return _isPyroSD; }
            set { _isPyroSD = value; }
        }

        /// <summary>
        /// Sets only the path; the icon and Parent stay unset.
        /// </summary>
        public RootItem(string name)
        {
            this.ItemPath = name;
        }

        /// <summary>
        /// Fixed drives get HDD, Network gets Rete, and any other type gets NoDrive. Removable
        /// drives get Removable unless the Pyroshow check below succeeds.
        /// </summary>
        public RootItem(string name, DriveType type)
        {           
            this.ItemPath = name;
            switch (type)
            {
                case DriveType.Fixed:
                    this.Icon = Resources.HDD;
                    break;
                case DriveType.Removable:
                    this.Icon = Resources.Removable;
                    // Checks only the first directory returned for "Pyroshow"; the drive counts as
                    // IsPyroSD only if that directory holds Archive.dat.
                    DirectoryInfo dirInfo = new DirectoryInfo(name);
                    if (dirInfo.GetDirectories("Pyroshow").Length != 0)                        
                    {                        
                        if (dirInfo.GetDirectories("Pyroshow")[0].GetFiles("Archive.dat").Length != 0)
                        {                            
                            _isPyroSD = true;
                            this.Selectionable = false;
                            this.Icon = Resources.PyroShowRev;
                            this.IsObjPyroShow = true;
                        }
                        else
                        {
                            _isPyroSD = false;
                            this.Icon = Resources.Removable;
                        }
                    }
                    break;
                case DriveType.Network:
                    this.Icon = Resources.Rete;
                    break;
                default:
                    this.Icon = Resources.NoDrive;
                    break;
            }
        }

        /// <summary>
        /// Same icon and Pyroshow logic as the two-argument constructor, but also records the
        /// parent entry. GetChildren uses this overload so that GetFullPath from a drive reaches My
        /// Computer.
        /// </summary>
        public RootItem(string name, SpecialFolderItem Parent, DriveType type)
        {
            this.ItemPath = name;
            this.Parent = Parent;
            switch (type)
            {
                case DriveType.Fixed:
                    this.Icon = Resources.HDD;
                    break;
                case DriveType.Removable:
                    this.Icon = Resources.Removable;
                    DirectoryInfo dirInfo = new DirectoryInfo(name);
                    if (dirInfo.GetDirectories("Pyroshow").Length != 0)
                    {
                        if (dirInfo.GetDirectories("Pyroshow")[0].GetFiles("Archive.dat").Length != 0)
                        {
                            _isPyroSD = true;
                            this.Selectionable = false;
                            this.Icon = Resources.PyroShowRev;
                            this.IsObjPyroShow = true;
                        }
                        else
                        {
                            _isPyroSD = false;
                            this.Icon = Resources.Removable;
                        }
                    }
                    break;
                case DriveType.Network:
                    this.Icon = Resources.Rete;
                    break;
                default:
                    this.Icon = Resources.NoDrive;
                    break;
            }
        }
        /// <summary>
        /// Name reads ItemPath, and the setter discards any value given.
        /// </summary>
        public override string Name
        {
            get
            {
                return this.ItemPath;
            }
            set
            {              
            }
        }
    }
}
