/*
 * Keeps an XML index file inside an archive directory and reads it back: it extracts the archive
 * name, rebuilds the whole index, renames the archive, and adds, replaces or removes one show
 * entry. Each rewrite builds a new document in a temporary file with XmlWriter, copies SHOW
 * elements across from an XmlReader on the old index, and then moves the new file onto the index
 * path. The rewriting methods first run GetArchiveName with its out flag as a health check. When
 * that check fails, or copying throws, they fall back to GenerateArchiveXml, which rebuilds the
 * index by calling a delegate once for each subdirectory. Overloads without a delegate parameter
 * use the static Fixed_adsn_delgate and return ErrorArgumentFunction while it is null.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Xml;
using CalneRen;

namespace OpenArchiveOrDirectory
{
    /// <summary>
    /// Stateless static helpers; the only shared state is the public static Fixed_adsn_delgate
    /// field, which callers can replace or set to null.
    /// </summary>
    public class XMLtool
    {
        public static string GetArchiveName(string fileName)
        {
            string retVal = "";
            string versionModel = "";
            XmlReader reader = null;
            string cultureName = "en-US";
            bool archiveFind = false;
            try
            {
                CultureInfo readerCulture = new CultureInfo(cultureName);
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                reader = XmlReader.Create(fileName, settings);
                // reader.Name is compared on every node type, so the first node named ARCHIVEMODEL
                // ends the search, and only the first such element is ever examined.
                while (reader.Read())
                {
                    // controllo validità file
                    if (reader.Name == "ARCHIVEMODEL")
                    {
                        // An ARCHIVEMODEL with no attributes stops the scan with archiveFind still
                        // false, so the method returns the damaged message.
                        if (reader.AttributeCount <= 0)
                            break;
                        // The reader is now on an attribute, so reader.Name holds the attribute's
                        // name. ReadAttributeValue steps into that attribute's text so that
                        // reader.Value holds its content.
                        reader.MoveToFirstAttribute();
                        do
                        {
                            if (reader.Name == "modelversion")
                            {
                                if (reader.ReadAttributeValue())
                                {
                                    versionModel = reader.Value;
                                    break;
                                }
                            }
                        }
                        while (reader.MoveToNextAttribute());
                        switch (versionModel)
                        {
                            case "1.1.1.1":
                                // Reading continues forward from the current attribute of
                                // ARCHIVEMODEL, so ARCHIVE is found as the next element named
                                // ARCHIVE in document order, normally its first child.
                                while (reader.Read())
                                {
                                    if (reader.Name == "ARCHIVE")
                                    {
                                        if (reader.AttributeCount <= 0)
                                            break;
                                        reader.MoveToFirstAttribute();
                                        do
                                        {
                                            if (reader.Name == "name")
                                            {
                                                if (reader.ReadAttributeValue())
                                                {
                                                    retVal = reader.Value;
                                                    archiveFind = true;
                                                    break;
                                                }
                                            }
                                        }
                                        while (reader.MoveToNextAttribute());
                                        // Leaves the search after the first ARCHIVE element,
                                        // whether or not it had a name attribute; without one,
                                        // archiveFind stays false.
                                        break;
                                    }
                                }
                                break;
                        }
                        // Ends the outer scan after the first ARCHIVEMODEL, so the rest of the
                        // document is never read.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from opening or parsing the file are written to the console and turned
                // into the damaged result rather than passed on to the caller.
                Console.WriteLine(ex.Message);
                archiveFind = false;
            }
            finally
            {
                // Closing happens on every path so the file is released for the callers that move
                // or delete it next; a failure to close is ignored.
                if (reader != null)
                {
                    try
                    {
                        reader.Close();
                    }
                    catch { }
                }
            }

            if (!archiveFind)
                retVal = "PyroShow Archive damaged";
            return retVal;
        }
        /// <summary>
        /// Performs the same scan as the overload above but writes nothing to the console.
        /// errorFound starts as true and becomes false only when a name was actually read. Callers
        /// decide between copying and rebuilding from this flag, not from the returned text.
        /// </summary>
        public static string GetArchiveName(string fileName, out bool errorFound)
        {
            string retVal = "";
            string versionModel = "";
            XmlReader reader = null;
            string cultureName = "en-US";
            bool archiveFind = false;
            errorFound = true;
            try
            {
                CultureInfo readerCulture = new CultureInfo(cultureName);
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                reader = XmlReader.Create(fileName, settings);
                while (reader.Read())
                {
                    // controllo validità file
                    if (reader.Name == "ARCHIVEMODEL")
                    {
                        if (reader.AttributeCount <= 0)
                            break;
                        reader.MoveToFirstAttribute();
                        do
                        {
                            if (reader.Name == "modelversion")
                            {
                                if (reader.ReadAttributeValue())
                                {
                                    versionModel = reader.Value;
                                    break;
                                }
                            }
                        }
                        while (reader.MoveToNextAttribute());
                        switch (versionModel)
                        {
                            case "1.1.1.1":
                                while (reader.Read())
                                {
                                    if (reader.Name == "ARCHIVE")
                                    {
                                        if (reader.AttributeCount <= 0)
                                            break;
                                        reader.MoveToFirstAttribute();
                                        do
                                        {
                                            if (reader.Name == "name")
                                            {
                                                if (reader.ReadAttributeValue())
                                                {
                                                    retVal = reader.Value;
                                                    archiveFind = true;
                                                    break;
                                                }
                                            }
                                        }
                                        while (reader.MoveToNextAttribute());
                                        break;
                                    }
                                }
                                break;
                        }
                        break;
                    }
                }
            }
            catch 
            {
                archiveFind = false;
            }
            finally
            {
                if (reader != null)
                {
                    try
                    {
                        reader.Close();
                    }
                    catch { }
                }
            }

            // On failure the returned string is the same damaged-archive message as in the
            // overload above; errorFound is cleared only on success.
            if (!archiveFind)
                retVal = "PyroShow Archive damaged";
            else
                errorFound = false;

            return retVal;
        }
        /// <summary>
        /// Generate Archive.xml 
        /// </summary>
        /// <param name="path">Path of directory archive</param>
        /// <param name="v">Version XmlArchive</param>
        /// <returns>OK se procedura portata a termine, path se path non valido, Unknow se errore che non rietre nei valori su descritti </returns>
        public static GenerateArchiveXmlResult GenerateArchiveXml(string path, Version v)
        {
            // This overload has no delegate parameter, so it depends on the static field; a null
            // field stops here before the file system is touched.
            if (Fixed_adsn_delgate == null)
                return GenerateArchiveXmlResult.ErrorArgumentFunction;
            // Uses the default archive name from resources, which only matters when no index
            // exists yet: an existing readable index supplies its own stored name.
            return GenerateArchiveXml(path, OpenArchiveOrDirectory.Properties.Resources.DefaultArchiveName, v, Fixed_adsn_delgate);
        }
        public static GenerateArchiveXmlResult GenerateArchiveXml(string path, Version v, DelegateAddResumeShowNode darsn_delgate)
        {
            // Passes the caller's delegate straight through, together with the default archive
            // name from resources.
            return GenerateArchiveXml(path, OpenArchiveOrDirectory.Properties.Resources.DefaultArchiveName, v, darsn_delgate);
        }
        /// <summary>
        /// Generate Archive.xml 
        /// </summary>
        /// <param name="path">Path of directory archive</param>
        /// <param name="name">Name of archive</param>
        /// <param name="v">Version XmlArchive</param>
        /// <returns>OK se procedura portata a termine, path se path non valido, Unknow se errore che non rietre nei valori su descritti </returns>
        public static GenerateArchiveXmlResult GenerateArchiveXml(string path, string name, Version v)
        {
            // Same null check as the other delegate-less overload; with a delegate present, the
            // caller's name is passed on to the full overload.
            if (Fixed_adsn_delgate == null)
                return GenerateArchiveXmlResult.ErrorArgumentFunction;
            return GenerateArchiveXml(path, name, v, Fixed_adsn_delgate);
        }
        /// <summary>
        /// Rebuilds the index from scratch. First it checks that path ends in the archive folder
        /// name and creates the folder when it is missing. Then it settles the archive name: a
        /// readable existing index keeps its stored name, so the name argument applies only when
        /// there is no index or the index is damaged. The old index is moved to a backup temp file.
        /// A new document gets one delegate call per subdirectory and is moved onto the index path.
        /// Each failure after the backup moves the old index back.
        /// </summary>
        public static GenerateArchiveXmlResult GenerateArchiveXml(string path, string name, Version v, DelegateAddResumeShowNode darsn_delgate)
        {
            // Path.GetTempFileName creates an empty file for each name. That is why the backup
            // name is deleted before the old index is moved onto it, and why both names are
            // deleted in the finally block.
            string bkUp = Path.GetTempFileName();
            string newO = Path.GetTempFileName();

            try
            {
                DirectoryInfo dir;
                FileInfo file = null;
                FileInfo fileO = null;
                XmlWriter writer = null;
                string cultureName = "en-US";
                CultureInfo readerCulture = new CultureInfo(cultureName);
                XmlWriterSettings mySetting = new XmlWriterSettings();
                mySetting.Encoding = Encoding.Unicode;
                mySetting.Indent = true;

                try
                {
                    dir = new DirectoryInfo(path);
                    // Compares only the last path segment, case-insensitively and
                    // culture-invariantly, with the archive folder name from resources; any other
                    // folder name returns ErrorPath without touching the disk.
                    if (!dir.Name.Equals(OpenArchiveOrDirectory.Properties.Resources.ArchiveFolderName, StringComparison.InvariantCultureIgnoreCase))
                        return GenerateArchiveXmlResult.ErrorPath;
                    if (!dir.Exists)
                    {
                        // A missing archive folder is created only when
                        // FilesystemTool.DirectoryCanCreate agrees; otherwise the result is
                        // ErrorPath.
                        if (!FilesystemTool.DirectoryCanCreate(path))
                            return GenerateArchiveXmlResult.ErrorPath;
                        else
                            dir.Create();
                    }
                    fileO = new FileInfo(dir.FullName + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ArchiveFileName);
                    bool error;
                    // With no existing index, the only extra check is
                    // FilesystemTool.FilesCanCreate on the folder. An empty name is replaced by
                    // the resource default, and a null name throws here and ends as ErrorPath.
                    if (!fileO.Exists)
                    {
                        if (!FilesystemTool.FilesCanCreate(dir.FullName))
                            return GenerateArchiveXmlResult.ErrorPath;
                        if (name.Equals(""))
                            name = OpenArchiveOrDirectory.Properties.Resources.DefaultArchiveName;
                    }
                    else
                    {
                        file = new FileInfo(dir.FullName + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ArchiveFileName);
                        try
                        {
                            // Overwrites the caller's name with the stored one. A damaged index,
                            // reported through the flag or by an exception, falls back to the
                            // default name instead.
                            name = XMLtool.GetArchiveName(file.FullName, out error);
                        }
                        catch
                        {
                            error = true;
                        }
                        if (error)
                            name = OpenArchiveOrDirectory.Properties.Resources.DefaultArchiveName;
                        // fare backup
                        try
                        {
                            File.Delete(bkUp);
                        }
                        catch { }
                        // Frees the index path for the final File.Move and keeps the old content.
                        // After the move, file refers to the backup location, which is what lets
                        // the failure handlers move it back onto fileO.
                        file.MoveTo(bkUp);

                    }

                }
                catch (Exception) // Eccezione accesso al path
                {
                    // file is non-null only when an old index existed and may already have been
                    // moved to the backup, so this tries to put it back before reporting
                    // ErrorPath.
                    if (file != null)
                    {
                        try
                        {
                            file.MoveTo(fileO.FullName);
                        }
                        catch { }
                    }
                    return GenerateArchiveXmlResult.ErrorPath;
                }



                try
                {
                    // XmlWriter.Create overwrites the empty temp file. The document is written in
                    // Unicode encoding with indentation, and the old index is not read again.
                    writer = XmlWriter.Create(newO, mySetting);
                    writer.WriteStartDocument();
                    writer.WriteStartElement("ARCHIVEMODEL");
                    writer.WriteAttributeString("modelversion", v.ToString(4));
                    writer.WriteAttributeString("programversion", "1.1.1.0");
                    writer.WriteAttributeString("mlns", "http://www.archive-vendor.example/show_revolution/");
                    writer.WriteStartElement("ARCHIVE");
                    writer.WriteAttributeString("name", name);
                    // The timestamp is the current local time formatted with the en-US culture,
                    // whatever the machine's own culture is.
                    writer.WriteAttributeString("resincronized", DateTime.Now.ToString(readerCulture));
                    // Every direct subdirectory gets one call, whether or not the resume file
                    // exists in it. The delegate writes its output into the open ARCHIVE element,
                    // and its bool result is not checked.
                    foreach (DirectoryInfo dirm in dir.GetDirectories())
                    {
                        darsn_delgate(writer, dirm.FullName + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ResumeShowFileName);
                    }

                    // The first call closes ARCHIVE and the second closes ARCHIVEMODEL; the order
                    // matches the two WriteStartElement calls above.
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    writer.Close();
                }
                catch (Exception) // Eccezione di scrittura
                {
                    // writer is still null when XmlWriter.Create itself failed; the resulting
                    // exception is swallowed so the restore below still runs.
                    try
                    {
                        writer.Close();
                    }
                    catch { }
                    // Puts the moved-aside old index back so a failed write leaves the archive as
                    // it was.
                    if (file != null)
                    {
                        try
                        {
                            file.MoveTo(fileO.FullName);
                        }
                        catch { }
                    }
                    return GenerateArchiveXmlResult.ErrorUnknow;
                }

                try
                {
                    // File.Move does not overwrite, and it succeeds here because the old index was
                    // moved to the backup earlier or never existed.
                    File.Move(newO, fileO.FullName);
                    return GenerateArchiveXmlResult.OK;
                }
                catch (Exception) // Eccezione salvataggio file temporaneo su file principale 
                {
                    // The new file could not take the index path, so the old index is moved back
                    // from the backup.
                    if (file != null)
                    {
                        try
                        {
                            file.MoveTo(fileO.FullName);
                        }
                        catch { }
                    }
                    return GenerateArchiveXmlResult.ErrorUnknow;
                }
            }
            finally
            {
                // Runs on every return path, including the early ErrorPath returns. After success
                // this discards the backup of the old index; after a restore the backup name no
                // longer exists, and File.Delete on a missing file does not throw.
                try
                {
                    File.Delete(bkUp);
                }
                catch
                {
                }

                try
                {
                    File.Delete(newO);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Rename name archive.
        /// </summary>
        /// <param name="path">Path of xmlResume</param>
        /// <param name="newName">New name of archive</param>
        /// <param name="v">Version of xmlArchive</param>
        /// <returns></returns>
        public static GenerateArchiveXmlResult RenameArchiveXmlResult(string path, string newName, Version v)
        {
            // The same null guard on the static delegate as in GenerateArchiveXml. The delegate is
            // needed only if renaming falls back to a full rebuild.
            if (Fixed_adsn_delgate == null)
                return GenerateArchiveXmlResult.ErrorArgumentFunction;
            return RenameArchiveXmlResult(path, newName, v, Fixed_adsn_delgate);
        }
        /// <summary>
        /// Renames the archive while keeping its shows. A healthy index with a different name is
        /// rewritten with newName, its old resincronized value and a copy of each SHOW element. An
        /// unchanged name returns OK without writing anything. A present but damaged index is
        /// salvaged by copying its SHOW elements when there are any; otherwise the index is deleted
        /// and rebuilt with newName. Unlike GenerateArchiveXml, a missing archive folder returns
        /// ErrorPath here and is not created.
        /// </summary>
        public static GenerateArchiveXmlResult RenameArchiveXmlResult(string path, string newName, Version v, DelegateAddResumeShowNode darsn_delgate)
        {
            GenerateArchiveXmlResult retVal = GenerateArchiveXmlResult.ErrorUnknow;

            string newO = Path.GetTempFileName();

            XmlWriter writer = null;
            XmlReader reader = null;
            string cultureName = "en-US";
            CultureInfo readerCulture = new CultureInfo(cultureName);
            XmlWriterSettings mySettingWriter = new XmlWriterSettings();
            XmlReaderSettings mySettingReader = new XmlReaderSettings();
            mySettingWriter.Encoding = Encoding.Unicode;
            mySettingWriter.Indent = true;
            DirectoryInfo dir;
            FileInfo file = null;
            FileInfo fileO = null;
            // Besides marking a damaged index, this flag records that a rebuild has already been
            // chosen; the catch block reads it to avoid a second rebuild.
            bool erroreArchive = false;

            try
            {
                //Normalizzazione file archivio
                dir = new DirectoryInfo(path);
                if (!dir.Name.Equals(OpenArchiveOrDirectory.Properties.Resources.ArchiveFolderName, StringComparison.InvariantCultureIgnoreCase))
                    return GenerateArchiveXmlResult.ErrorPath;
                if (!dir.Exists)
                    return GenerateArchiveXmlResult.ErrorPath;
                fileO = new FileInfo(dir.FullName + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ArchiveFileName);
                bool fileFind = fileO.Exists;
                String name = "";
                if (!fileFind)
                {
                    erroreArchive = true;
                }
                else
                {
                    file = new FileInfo(dir.FullName + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ArchiveFileName);
                    try
                    {
                        // The out flag overwrites erroreArchive. The returned name is compared
                        // with newName only when the flag is false.
                        name = GetArchiveName(fileO.FullName, out erroreArchive);
                    }
                    catch
                    {
                        erroreArchive = true;
                        name = OpenArchiveOrDirectory.Properties.Resources.DefaultArchiveName;
                    }
                }

                if (fileFind && (!erroreArchive))
                {
                    // String.Equals here is ordinal and case-sensitive: "Show" to "show" counts as
                    // a change and rewrites the file.
                    if (!name.Equals(newName))
                    {
                        // These reader settings keep comments and whitespace, unlike
                        // GetArchiveName, so they are copied along with each SHOW element.
                        reader = XmlReader.Create(file.FullName, mySettingReader);
                        writer = XmlWriter.Create(newO, mySettingWriter);
                        writer.WriteStartDocument();
                        writer.WriteStartElement("ARCHIVEMODEL");
                        writer.WriteAttributeString("modelversion", v.ToString(4));
                        writer.WriteAttributeString("programversion", "1.1.1.0");
                        writer.WriteAttributeString("mlns", "http://www.archive-vendor.example/show_revolution/");
                        writer.WriteStartElement("ARCHIVE");
                        writer.WriteAttributeString("name", newName);
                        // Positions the reader on the first ARCHIVE start element. MoveToAttribute
                        // moves onto the attribute so reader.Value can be copied, and
                        // MoveToElement goes back so the next search starts from the element.
                        reader.ReadToFollowing("ARCHIVE");
                        if (reader.MoveToAttribute("resincronized"))
                        {
                            writer.WriteAttributeString("resincronized", reader.Value);
                            reader.MoveToElement();
                        }
                        else
                        {
                            writer.WriteAttributeString("resincronized", DateTime.Now.ToString(readerCulture));
                        }
                        // ReadToFollowing finds the first SHOW at any depth. After that,
                        // ReadToNextSibling visits only SHOW elements at the same level. WriteNode
                        // copies each one with all its children and leaves the reader just past
                        // it.
                        if (reader.ReadToFollowing("SHOW"))
                        {
                            do
                            {
                                writer.WriteNode(reader, false);
                            } while (reader.ReadToNextSibling("SHOW"));
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                        writer.Flush();
                        // The reader is closed before file.Delete so the index file is no longer
                        // held open when it is removed; File.Move cannot replace an existing file.
                        reader.Close();
                        writer.Close();
                        file.Delete();
                        try
                        {
                            File.Move(newO, fileO.FullName);
                        }
                        catch
                        {
                            // If the move fails, the old index is already gone: the failure is
                            // returned, as the other rewrites do.
                            try
                            {
                                File.Delete(newO);
                            }
                            catch { }
                            return GenerateArchiveXmlResult.ErrorUnknow;
                        }
                    }
                    // Also reached when the name was already newName and nothing was written.
                    retVal = GenerateArchiveXmlResult.OK;
                }
                else if (fileFind)
                {
                    // The header could not be read, so it is rebuilt from newName and the current
                    // time. Only the SHOW elements found after the start of the file are carried
                    // over.
                    reader = XmlReader.Create(file.FullName, mySettingReader);
                    if (reader.ReadToFollowing("SHOW"))
                    {
                        writer = XmlWriter.Create(newO, mySettingWriter);
                        writer.WriteStartDocument();
                        writer.WriteStartElement("ARCHIVEMODEL");
                        writer.WriteAttributeString("modelversion", v.ToString(4));
                        writer.WriteAttributeString("programversion", "1.1.1.0");
                        writer.WriteAttributeString("mlns", "http://www.archive-vendor.example/show_revolution/");
                        writer.WriteStartElement("ARCHIVE");
                        writer.WriteAttributeString("name", newName);
                        // The old resincronized value is not read on this path, so the timestamp
                        // is reset to now in en-US format.
                        writer.WriteAttributeString("resincronized", DateTime.Now.ToString(readerCulture));
                        do
                        {
                            writer.WriteNode(reader, false);
                        } while (reader.ReadToNextSibling("SHOW"));
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndDocument();
                        writer.Flush();
                        writer.Close();
                        reader.Close();
                        file.Delete();
                        File.Move(newO, fileO.FullName);
                        retVal = GenerateArchiveXmlResult.OK;
                    }
                    else
                    {
                        // A damaged index with no SHOW element is removed, and a full rebuild from
                        // the subdirectories takes its place. The rebuild finds no index, so it
                        // uses newName.
                        reader.Close();
                        file.Delete();
                        // Marks that a rebuild is under way, so an exception during it makes the
                        // catch return ErrorUnknow instead of starting another rebuild.
                        erroreArchive = true;
                        retVal = GenerateArchiveXml(path, newName, v, darsn_delgate);
                    }
                }
                else
                {
                    // No index file exists, so the rebuild creates one named newName from the
                    // subdirectories.
                    erroreArchive = true;
                    retVal = GenerateArchiveXml(path, newName, v, darsn_delgate);
                }
                return retVal;
            }
            catch
            {
                // An exception while the archive still looked healthy leads to one full rebuild,
                // once the reader has let the index go. If a rebuild was already attempted,
                // ErrorUnknow is returned instead.
                if ((reader != null) && (reader.ReadState != ReadState.Closed))
                    reader.Close();
                // If the exception came before the old index was deleted, GenerateArchiveXml finds
                // it still readable and keeps the stored name rather than newName.
                if (!erroreArchive)
                    return GenerateArchiveXml(path, newName, v, darsn_delgate);
                else
                    return GenerateArchiveXmlResult.ErrorUnknow;
            }
            finally
            {
                // Runs after any nested rebuild has returned. It closes whatever is still open and
                // deletes this method's own temp file, which the rebuild does not use.
                if ((reader != null) && (reader.ReadState != ReadState.Closed))
                    reader.Close();
                if ((writer != null) && (writer.WriteState != WriteState.Closed))
                    writer.Close();
                try
                {
                    if (File.Exists(newO))
                    {
                        try
                        {
                            File.Delete(newO);
                        }
                        catch { }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        ///Update Archive xml
        /// </summary>
        /// <param name="path">Path of directory archive</param>
        /// <param name="entryForRepository">Parametro di ricerca da inserire in "EntryForRepository" in AddResumeShow</param>
        /// <param name="v">Version XmlArchive</param>
        /// <returns>OK se procedura portata a termine, ProjectToUpDate se non è possibile o non serve fare l'aggiornamento del progetto, path se path non valido, Unknow se errore che non rietre nei valori su descritti </returns>
        public static GenerateArchiveXmlResult UpdateAddShowToArchiveXml(string path, string entryForRepository, Version v)
        {
            // The delegate-less overload again fails with ErrorArgumentFunction while the static
            // field is null.
            if (Fixed_adsn_delgate == null)
                return GenerateArchiveXmlResult.ErrorArgumentFunction;
            return UpdateAddShowToArchiveXml(path, entryForRepository, v, Fixed_adsn_delgate);
        }


        /// <summary>
        /// Adds or refreshes a single show. The show's resume file must exist under path,
        /// entryForRepository and the resume file name, otherwise nothing changes and
        /// ProjectToUpDate is returned. With a healthy index, it copies the header and the old
        /// resincronized value. Each SHOW whose EntryForRepository matches is replaced in place by
        /// the delegate's output, and the other SHOW elements are copied. If none matched, the
        /// delegate's output is appended at the end. A damaged or missing index leads to a full
        /// rebuild instead.
        /// </summary>
        public static GenerateArchiveXmlResult UpdateAddShowToArchiveXml(string path, string entryForRepository, Version v, DelegateAddResumeShowNode darsn_delgate)
        {
            string tempName = "";
            // The show path is built by plain concatenation with the platform separator, so
            // entryForRepository is taken as a single folder name relative to path.
            if (!System.IO.File.Exists(path + System.IO.Path.DirectorySeparatorChar + entryForRepository + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ResumeShowFileName))
                return GenerateArchiveXmlResult.ProjectToUpDate;
            string newO = Path.GetTempFileName();
            XmlWriter writer = null;
            XmlReader reader = null;
            string cultureName = "en-US";
            CultureInfo readerCulture = new CultureInfo(cultureName);
            XmlWriterSettings mySettingWriter = new XmlWriterSettings();
            XmlReaderSettings mySettingReader = new XmlReaderSettings();
            mySettingWriter.Encoding = Encoding.Unicode;
            mySettingWriter.Indent = true;
            DirectoryInfo dir;
            FileInfo file = null;
            FileInfo fileO = null;
            bool erroreArchive;
            try
            {
                //Normalizzazione file archivio
                dir = new DirectoryInfo(path);
                if (!dir.Name.Equals(OpenArchiveOrDirectory.Properties.Resources.ArchiveFolderName, StringComparison.InvariantCultureIgnoreCase))
                    return GenerateArchiveXmlResult.ErrorPath;
                if (!dir.Exists)
                    return GenerateArchiveXmlResult.ErrorPath;
                fileO = new FileInfo(dir.FullName + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ArchiveFileName);
                bool fileFind = fileO.Exists;
                if(fileFind)
                    file = new FileInfo(dir.FullName + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ArchiveFileName);
                // Before GetArchiveName overwrites it, the flag already marks an absent index as
                // needing a rebuild.
                erroreArchive = !fileFind;
                if (fileFind)
                {
                    try
                    {
                        // The stored name is kept, and the header is rewritten under it unchanged.
                        tempName = GetArchiveName(fileO.FullName, out erroreArchive);
                    }
                    catch
                    {
                        tempName = OpenArchiveOrDirectory.Properties.Resources.DefaultArchiveName;
                        erroreArchive = true;
                    }
                }              
                
            }
            catch (Exception) // Eccezione accesso al path
            {
                if (file != null)
                {
                    try
                    {
                        file.MoveTo(fileO.FullName);
                    }
                    catch { }
                }
                return GenerateArchiveXmlResult.ErrorPath;
            }

            if (!erroreArchive)
            {
                try
                {
                    // Both are created inside the try, so an unreadable index or an unwritable
                    // temp file leads to the rebuild in the catch.
                    reader = XmlReader.Create(file.FullName, mySettingReader);
                    writer = XmlWriter.Create(newO, mySettingWriter);
                    writer.WriteStartDocument();
                    writer.WriteStartElement("ARCHIVEMODEL");
                    writer.WriteAttributeString("modelversion", v.ToString(4));
                    writer.WriteAttributeString("programversion", "1.1.1.0");
                    writer.WriteAttributeString("mlns", "http://www.archive-vendor.example/show_revolution/");
                    writer.WriteStartElement("ARCHIVE");

                    writer.WriteAttributeString("name", tempName);
                    reader.ReadToFollowing("ARCHIVE");

                    // Keeps the existing resincronized value when there is one, so adding a show
                    // does not change it; otherwise the current en-US time is written.
                    if (reader.MoveToAttribute("resincronized"))
                    {
                        writer.WriteAttributeString("resincronized", reader.Value);
                        reader.MoveToElement();
                    }
                    else
                    {
                        writer.WriteAttributeString("resincronized", DateTime.Now.ToString(readerCulture));
                    }

                    bool entryFound = false;
                    if (reader.ReadToFollowing("SHOW"))
                    {
                        string value = "";
                        do
                        {
                            {
                                // SHOW elements without an EntryForRepository attribute match
                                // neither branch, so they are neither copied nor replaced.
                                if (reader.MoveToAttribute("EntryForRepository"))
                                {
                                    value = reader.Value;
                                    reader.MoveToElement();
                                    // Ordinal, case-sensitive comparison: an entry "Show1" does
                                    // not match a request for "show1", so the old node stays and a
                                    // new one is appended.
                                    if (value.Equals(entryForRepository))
                                    {
                                        // The delegate writes the replacement at the position of
                                        // the old node, so the order of entries is kept. If
                                        // several SHOW elements carry the same value, each one is
                                        // replaced.
                                        darsn_delgate(writer, path + System.IO.Path.DirectorySeparatorChar + entryForRepository + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ResumeShowFileName);
                                        entryFound = true;
                                    }
                                    else
                                    {
                                        writer.WriteNode(reader, false);
                                    }
                                }
                            }
                        } while (reader.ReadToNextSibling("SHOW"));
                    }
                    if (!entryFound)
                    {
                        // A show that is not in the index yet is added after all existing SHOW
                        // elements.
                        darsn_delgate(writer, path + System.IO.Path.DirectorySeparatorChar + entryForRepository + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ResumeShowFileName);
                    }
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    // The reader is closed first because it holds the index file open. The index
                    // is then deleted so that File.Move below has a free destination.
                    reader.Close();
                    writer.Close();
                    file.Delete();
                    writer.Flush();
                    writer.Close();
                    
                }
                catch (Exception) // Eccezione durante la lettura e fine della scrittura
                {
                    // reader or writer can be null, depending on where the exception occurred;
                    // each close and the temp deletion are guarded separately so one failure does
                    // not skip the others.
                    try
                    {
                        writer.Close();
                    }
                    catch
                    {
                    }
                    try
                    {
                        reader.Close();
                    }
                    catch
                    {
                    }
                    try
                    {
                        File.Delete(newO);
                    }
                    catch { }
                    // Falls back to a full rebuild. If the index was not yet deleted it is still
                    // readable and keeps its stored name; otherwise the default name is used. The
                    // rebuild scans every subdirectory, so the requested show is included anyway.
                    return GenerateArchiveXml(path, OpenArchiveOrDirectory.Properties.Resources.DefaultArchiveName, v, darsn_delgate);
                }

                try
                {
                    // At this point the old index is already deleted. If this move fails,
                    // ErrorUnknow is returned and no index file remains.
                    File.Move(newO, fileO.FullName);
                    return GenerateArchiveXmlResult.OK;
                }
                catch (Exception) // Eccezione salvataggio file temporaneo su file principale 
                {
                    try
                    {
                        File.Delete(newO);
                    }
                    catch { }
                    return GenerateArchiveXmlResult.ErrorUnknow;
                }
            }
            else
            {
                try
                {
                    // Nothing was written to this temp file; it is removed before the rebuild
                    // creates its own temp files.
                    File.Delete(newO);
                }
                catch { }
                // An absent or damaged index is rebuilt, using the default archive name from
                // resources.
                return GenerateArchiveXml(path, OpenArchiveOrDirectory.Properties.Resources.DefaultArchiveName, v, darsn_delgate);
            }
        }
        /// <summary>
        /// Delete selected resume show
        /// </summary>
        /// <param name="path">Path where found archive</param>
        /// <param name="entryForRepository">Resume show to remove</param>
        /// <param name="v">Version xml</param>
        /// <param name="darsn_delgate">Delegate used when the archive has to be regenerated</param>
        /// <returns>Enter value</returns>
        public static GenerateArchiveXmlResult DeleteShowFromArchiveXml(string path, string entryForRepository, Version v,DelegateAddResumeShowNode darsn_delgate)
        {
            if (!System.IO.File.Exists(path + System.IO.Path.DirectorySeparatorChar + entryForRepository + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ResumeShowFileName))
                return GenerateArchiveXmlResult.ProjectToUpDate;
            string tempName = "";
            string newO = Path.GetTempFileName();
            XmlWriter writer = null;
            XmlReader reader = null;
            string cultureName = "en-US";
            CultureInfo readerCulture = new CultureInfo(cultureName);
            XmlWriterSettings mySettingWriter = new XmlWriterSettings();
            XmlReaderSettings mySettingReader = new XmlReaderSettings();
            mySettingWriter.Encoding = Encoding.Unicode;
            mySettingWriter.Indent = true;
            DirectoryInfo dir;
            FileInfo file = null;
            FileInfo fileO = null;
            bool erroreArchive;
            try
            {
                //Normalizzazione file archivio
                dir = new DirectoryInfo(path);
                // The same folder-name and existence checks as the other rewriting methods, both
                // ending in ErrorPath.
                if (!dir.Name.Equals(OpenArchiveOrDirectory.Properties.Resources.ArchiveFolderName, StringComparison.InvariantCultureIgnoreCase))
                    return GenerateArchiveXmlResult.ErrorPath;
                if (!dir.Exists)
                    return GenerateArchiveXmlResult.ErrorPath;
                fileO = new FileInfo(dir.FullName + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ArchiveFileName);
                bool fileFind = fileO.Exists;
                if (fileFind)
                    file = new FileInfo(dir.FullName + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ArchiveFileName);
                erroreArchive = !fileFind;
                if (fileFind)
                {
                    try
                    {
                        // A damaged index flag sends the method to the rebuild branch at the end
                        // instead of copying.
                        tempName = GetArchiveName(fileO.FullName, out erroreArchive);
                    }
                    catch
                    {
                        tempName = OpenArchiveOrDirectory.Properties.Resources.DefaultArchiveName;
                        erroreArchive = true;
                    }
                }
            }
            catch (Exception) // Eccezione accesso al path
            {
                if (file != null)
                {
                    try
                    {
                        file.MoveTo(fileO.FullName);
                    }
                    catch { }
                }
                return GenerateArchiveXmlResult.ErrorPath;
            }

            if (!erroreArchive)
            {
                try
                {
                    // Same copy setup as the update path: the header is written with the stored
                    // name, and the reader is advanced to ARCHIVE to take its timestamp.
                    reader = XmlReader.Create(file.FullName, mySettingReader);
                    writer = XmlWriter.Create(newO, mySettingWriter);
                    writer.WriteStartDocument();
                    writer.WriteStartElement("ARCHIVEMODEL");
                    writer.WriteAttributeString("modelversion", v.ToString(4));
                    writer.WriteAttributeString("programversion", "1.1.1.0");
                    writer.WriteAttributeString("mlns", "http://www.archive-vendor.example/show_revolution/");
                    writer.WriteStartElement("ARCHIVE");
                    writer.WriteAttributeString("name", tempName);
                    reader.ReadToFollowing("ARCHIVE");
                    if (reader.MoveToAttribute("resincronized"))
                    {
                        writer.WriteAttributeString("resincronized", reader.Value);
                        reader.MoveToElement();
                    }
                    else
                    {
                        writer.WriteAttributeString("resincronized", DateTime.Now.ToString(readerCulture));
                    }

                    bool entryFound = false;
                    if (reader.ReadToFollowing("SHOW"))
                    {
                        string value = "";
                        do
                        {
                            {
                                // As in the update path, a SHOW without this attribute is not
                                // copied to the new file.
                                if (reader.MoveToAttribute("EntryForRepository"))
                                {
                                    value = reader.Value;
                                    reader.MoveToElement();
                                    if (value.Equals(entryForRepository))
                                    {
                                        // The matching element is skipped without being written,
                                        // which removes it. entryFound is set but not read
                                        // afterwards in this method.
                                        entryFound = true;
                                    }
                                    else
                                    {
                                        writer.WriteNode(reader, false);
                                    }
                                }
                            }
                        } while (reader.ReadToNextSibling("SHOW"));
                    }

                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    // The reader must be closed before the index file can be deleted to make room
                    // for the move below.
                    reader.Close();
                    writer.Close();
                    file.Delete();
                    writer.Flush();
                    writer.Close();

                }
                catch (Exception) // Eccezione durante la lettura e fine della scrittura
                {
                    try
                    {
                        writer.Close();
                    }
                    catch
                    {
                    }
                    try
                    {
                        reader.Close();
                    }
                    catch
                    {
                    }

                    try
                    {
                        File.Delete(newO);
                    }
                    catch { }
                    // A failure while copying triggers a full rebuild from the subdirectories. The
                    // deleted show reappears if its folder still exists.
                    return GenerateArchiveXml(path, OpenArchiveOrDirectory.Properties.Resources.DefaultArchiveName, v, darsn_delgate);
                }

                try
                {
                    // The old index was deleted before this move. A failed move returns
                    // ErrorUnknow and leaves no index file.
                    File.Move(newO, fileO.FullName);
                    return GenerateArchiveXmlResult.OK;
                }
                catch (Exception) // Eccezione salvataggio file temporaneo su file principale 
                {
                    try
                    {
                        File.Delete(newO);
                    }
                    catch { }
                    return GenerateArchiveXmlResult.ErrorUnknow;
                }
            }
            else
            {
                try
                {
                    File.Delete(newO);
                }
                catch { }
                // An absent or damaged index is rebuilt from the subdirectories with the default
                // archive name from resources.
                return GenerateArchiveXml(path, OpenArchiveOrDirectory.Properties.Resources.DefaultArchiveName, v, darsn_delgate);
            }
        }

        /// <summary>
        /// The same removal as the overload above, with one addition: ddrsn_delgate, when not null,
        /// is called with the show's directory path path + separator + entryForRepository. It runs
        /// once for each matching SHOW element, or once after the scan if nothing matched. Its bool
        /// result is ignored. It is called while the new index is still being written, before the
        /// old one is replaced, so a later failure still reaches the rebuild or the ErrorUnknow
        /// path after it has run.
        /// </summary>
        public static GenerateArchiveXmlResult DeleteShowFromArchiveXml(string path, string entryForRepository, Version v, DelegateDeleteResumeShowNode ddrsn_delgate, DelegateAddResumeShowNode darsn_delgate)
        {
            if (!System.IO.File.Exists(path + System.IO.Path.DirectorySeparatorChar + entryForRepository + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ResumeShowFileName))
                return GenerateArchiveXmlResult.ProjectToUpDate;
            string tempName = "";
            string newO = Path.GetTempFileName();
            XmlWriter writer = null;
            XmlReader reader = null;
            string cultureName = "en-US";
            CultureInfo readerCulture = new CultureInfo(cultureName);
            XmlWriterSettings mySettingWriter = new XmlWriterSettings();
            XmlReaderSettings mySettingReader = new XmlReaderSettings();
            mySettingWriter.Encoding = Encoding.Unicode;
            mySettingWriter.Indent = true;
            DirectoryInfo dir;
            FileInfo file = null;
            FileInfo fileO = null;
            bool erroreArchive;
            try
            {
                //Normalizzazione file archivio
                dir = new DirectoryInfo(path);
                if (!dir.Name.Equals(OpenArchiveOrDirectory.Properties.Resources.ArchiveFolderName, StringComparison.InvariantCultureIgnoreCase))
                    return GenerateArchiveXmlResult.ErrorPath;
                if (!dir.Exists)
                    return GenerateArchiveXmlResult.ErrorPath;
                fileO = new FileInfo(dir.FullName + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ArchiveFileName);
                bool fileFind = fileO.Exists;
                if (fileFind)
                    file = new FileInfo(dir.FullName + System.IO.Path.DirectorySeparatorChar + OpenArchiveOrDirectory.Properties.Resources.ArchiveFileName);
                erroreArchive = !fileFind;
                if (fileFind)
                {
                    try
                    {
                        // As in the other overloads, a damaged index skips the copy; in that case
                        // ddrsn_delgate is never called and the index is only rebuilt.
                        tempName = GetArchiveName(fileO.FullName, out erroreArchive);
                    }
                    catch
                    {
                        tempName = OpenArchiveOrDirectory.Properties.Resources.DefaultArchiveName;
                        erroreArchive = true;
                    }
                }
            }
            catch (Exception) // Eccezione accesso al path
            {
                if (file != null)
                {
                    try
                    {
                        file.MoveTo(fileO.FullName);
                    }
                    catch { }
                }
                return GenerateArchiveXmlResult.ErrorPath;
            }

            if (!erroreArchive)
            {
                try
                {
                    reader = XmlReader.Create(file.FullName, mySettingReader);
                    writer = XmlWriter.Create(newO, mySettingWriter);
                    writer.WriteStartDocument();
                    writer.WriteStartElement("ARCHIVEMODEL");
                    writer.WriteAttributeString("modelversion", v.ToString(4));
                    writer.WriteAttributeString("programversion", "1.1.1.0");
                    writer.WriteAttributeString("mlns", "http://www.archive-vendor.example/show_revolution/");
                    writer.WriteStartElement("ARCHIVE");
                    writer.WriteAttributeString("name", tempName);
                    // Moves to ARCHIVE so its resincronized attribute can be carried over
                    // unchanged.
                    reader.ReadToFollowing("ARCHIVE");
                    if (reader.MoveToAttribute("resincronized"))
                    {
                        writer.WriteAttributeString("resincronized", reader.Value);
                        reader.MoveToElement();
                    }
                    else
                    {
                        writer.WriteAttributeString("resincronized", DateTime.Now.ToString(readerCulture));
                    }

                    bool entryFound = false;
                    if (reader.ReadToFollowing("SHOW"))
                    {
                        string value = "";
                        do
                        {
                            {
                                if (reader.MoveToAttribute("EntryForRepository"))
                                {
                                    value = reader.Value;
                                    reader.MoveToElement();
                                    // A matching entry is dropped from the copy and its directory
                                    // is passed to the deletion delegate instead.
                                    if (value.Equals(entryForRepository))
                                    {
                                        //delgate per cancellazione file.
                                        if(ddrsn_delgate != null)
                                            ddrsn_delgate(path + System.IO.Path.DirectorySeparatorChar + entryForRepository);
                                        entryFound = true;
                                    }
                                    else
                                    {
                                        writer.WriteNode(reader, false);
                                    }
                                }
                            }
                        } while (reader.ReadToNextSibling("SHOW"));
                    }

                    // The delegate still runs for a show that was not listed in the index, so its
                    // directory is passed on either way.
                    if (!entryFound)
                    {
                        //delgate per cancellazione file.
                        if(ddrsn_delgate != null)
                            ddrsn_delgate(path + System.IO.Path.DirectorySeparatorChar + entryForRepository);
                    }

                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    // Closing the reader releases the index so it can be deleted before the temp
                    // file is moved onto its path.
                    reader.Close();
                    writer.Close();
                    file.Delete();
                    writer.Flush();
                    writer.Close();

                }
                catch (Exception) // Eccezione durante la lettura e fine della scrittura
                {
                    // Cleanup mirrors the other rewrite methods: each close and the temp delete
                    // are guarded separately, and a rebuild follows.
                    try
                    {
                        writer.Close();
                    }
                    catch
                    {
                    }
                    try
                    {
                        reader.Close();
                    }
                    catch
                    {
                    }

                    try
                    {
                        File.Delete(newO);
                    }
                    catch { }
                    // The rebuild uses darsn_delgate, not the deletion delegate, and includes
                    // every subdirectory that still exists.
                    return GenerateArchiveXml(path, OpenArchiveOrDirectory.Properties.Resources.DefaultArchiveName, v, darsn_delgate);
                }

                try
                {
                    // A failure here returns ErrorUnknow, and the old index has already been
                    // deleted.
                    File.Move(newO, fileO.FullName);
                    return GenerateArchiveXmlResult.OK;
                }
                catch (Exception) // Eccezione salvataggio file temporaneo su file principale 
                {
                    try
                    {
                        File.Delete(newO);
                    }
                    catch { }
                    return GenerateArchiveXmlResult.ErrorUnknow;
                }
            }
            else
            {
                try
                {
                    File.Delete(newO);
                }
                catch { }
                // The rebuild path never calls ddrsn_delgate.
                return GenerateArchiveXml(path, OpenArchiveOrDirectory.Properties.Resources.DefaultArchiveName, v, darsn_delgate);
            }
        }
        /// <summary>
        /// Result codes returned by the shown methods: ErrorPath for a wrong folder name, a missing
        /// folder or a failure to access the path; ErrorUnknow for write or final-move failures;
        /// ProjectToUpDate when the show's resume file is missing; ErrorArgumentFunction when the
        /// static delegate is null; OK on success.
        /// </summary>
        public enum GenerateArchiveXmlResult { None, ErrorPath, ErrorName, ErrorUnknow, ProjectToUpDate, OK ,ErrorArgumentFunction};
        /// <summary>
        /// Called with the open writer, positioned inside the ARCHIVE element, and the full path of
        /// one show's resume file; whatever it writes becomes that show's entry. No caller shown
        /// checks the bool result.
        /// </summary>
        public delegate bool DelegateAddResumeShowNode(System.Xml.XmlWriter xw,string path);
        /// <summary>
        /// Receives the directory path of the show being removed, path plus separator plus
        /// entryForRepository; the bool result is not checked.
        /// </summary>
        public delegate bool DelegateDeleteResumeShowNode(string path);
        /// <summary>
        /// Fixse additional informations
        /// </summary>
        public static DelegateAddResumeShowNode Fixed_adsn_delgate = new DelegateAddResumeShowNode(CalneRen.XmlTools.AddResumeShowNode);
    }
}
