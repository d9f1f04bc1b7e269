namespace OpenArchiveOrDirectory.Properties {
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("OpenArchiveOrDirectory.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pyroshow Show Archive.
        /// </summary>
        internal static string ArchiveFolderName {
            get {
                return ResourceManager.GetString("ArchiveFolderName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to archive.xml.
        /// </summary>
        internal static string ArchiveFileName {
            get {
                return ResourceManager.GetString("ArchiveFileName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to resume.xml.
        /// </summary>
        internal static string ResumeShowFileName {
            get {
                return ResourceManager.GetString("ResumeShowFileName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PyroShow Archive.
        /// </summary>
        internal static string DefaultArchiveName {
            get {
                return ResourceManager.GetString("DefaultArchiveName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pyro2009Compiler.
        /// </summary>
        internal static string PredefParentArchive {
            get {
                return ResourceManager.GetString("PredefParentArchive", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Regeneration failed!.
        /// </summary>
        internal static string Err_Regeneration_filed {
            get {
                return ResourceManager.GetString("Err_Regeneration_filed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The folder could not be renamed..
        /// </summary>
        internal static string FaliedChange {
            get {
                return ResourceManager.GetString("FaliedChange", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A folder with this name already exists..
        /// </summary>
        internal static string FolderAlreadyExisting {
            get {
                return ResourceManager.GetString("FolderAlreadyExisting", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Default archive.
        /// </summary>
        internal static string ElementDefaultArchive {
            get {
                return ResourceManager.GetString("ElementDefaultArchive", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Special folder.
        /// </summary>
        internal static string ElementSpecialFolder {
            get {
                return ResourceManager.GetString("ElementSpecialFolder", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Master archive.
        /// </summary>
        internal static string ElementMasterArchive {
            get {
                return ResourceManager.GetString("ElementMasterArchive", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Drive.
        /// </summary>
        internal static string ElemntDrive {
            get {
                return ResourceManager.GetString("ElemntDrive", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PyroShow archive.
        /// </summary>
        internal static string ElementPyroArchive {
            get {
                return ResourceManager.GetString("ElementPyroArchive", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Folder.
        /// </summary>
        internal static string ElementFolder {
            get {
                return ResourceManager.GetString("ElementFolder", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to (hidden).
        /// </summary>
        internal static string PathHidden {
            get {
                return ResourceManager.GetString("PathHidden", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Aggiorna {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Aggiorna", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap ArchiveFolder {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ArchiveFolder", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap archivefolderDEf {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("archivefolderDEf", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Delete {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Delete", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Folder {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Folder", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap HDD {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("HDD", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap New_Archive {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("New_Archive", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap New_Folder {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("New_Folder", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap NoDrive {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("NoDrive", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap problemi {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("problemi", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap PyroShowRev {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("PyroShowRev", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Removable {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Removable", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Rete {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Rete", resourceCulture)));
            }
        }
    }
}
