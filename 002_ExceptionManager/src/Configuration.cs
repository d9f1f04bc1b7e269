/*
 * Holds the settings an application hands to the exception manager and stores them as an XML
 * configuration file in the program folder. CreateConfigurationFile either builds that file from
 * scratch or patches an existing one. It always works on a plain XML copy in a temporary file:
 * FilesystemTool.CriptaFile turns that copy into the stored file, and FilesystemTool.DecriptaFile
 * reads the stored file back out. ReadConfigurationFile loads every element into the properties.
 * VerifyConfigFile, ConfrontaVersione and ConfrontaParametri compare the stored file with the
 * current property values. The checking methods find the file through the programPath field, so
 * ProgramPath must be set, either directly or by an earlier ReadConfigurationFile, before they are
 * called.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using CalneRen;

namespace ExceptionManager
{
    /// <summary>
    /// Each property is a plain get/set over its backing field; no setter validates or converts its
    /// value. An unset string (null or empty), an IntID of 0 and a null Versione all count as "no
    /// value" in the update and comparison logic below.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Backing field of ProgramPath. ConfrontaVersione, ConfrontaParametri and VerifyConfigFile
        /// use it to build the file location, whereas CreateConfigurationFile and
        /// ReadConfigurationFile use their own programPath parameter, which hides this field inside
        /// those methods.
        /// </summary>
        private string programPath;
        private string programID;
        /// <summary>
        /// Zero means "not set": CreateConfigurationFile leaves the stored value alone and
        /// ConfrontaParametri skips the comparison.
        /// </summary>
        private int programIntID;
        /// <summary>
        /// Null means "not set" when an existing file is updated or compared, but a new file cannot
        /// be written while it is null, because Versione.ToString() is called unconditionally
        /// there.
        /// </summary>
        private Version v;
        private string ticketAddress;
        private string attachmentsAddress;
        private string user;
        private string password;
        private string azienda;
        private string mail;
        private string debuggerID;

        /// <summary>
        /// Percorso di installazione del programma
        /// </summary>
        public string ProgramPath
        {
            get
            {
                return programPath;
            }
            set
            {
                programPath = value;
            }
        }

        /// <summary>
        /// ID progetto.
        /// In caso di un'applicazione in Net,lasciare vuoto.
        /// In caso di un'applicazione nativa, ricavare il parametro da Loader
        /// </summary>
        public string ID
        {
            get
            {
                return programID;
            }
            set
            {
                programID = value;
            }
        }

        /// <summary>
        /// Intero identificativo di progetto.
        /// In caso di un'applicazione in Net,lasciare vuoto.
        /// In caso di un'applicazione nativa, ricavare il parametro da Loader
        /// </summary>
        public int IntID
        {
            get
            {
                return programIntID;
            }
            set
            {
                programIntID = value;
            }
        }

        /// <summary>
        /// Versione del programma
        /// </summary>
        public Version Versione
        {
            get
            {
                return v;
            }
            set
            {
                v = value;
            }
        }

        /// <summary>
        /// Percorso della cartella Ticket all'interno dell'archivio ArchivioSegnalazioni
        /// </summary>
        public string Ticket
        {
            get
            {
                return ticketAddress;
            }
            set
            {
                ticketAddress = value;
            }
        }

        /// <summary>
        /// Percorso della cartella Nuovo Ticket{Id} all'interno dell'archivio ArchivioSegnalazioni
        /// </summary>
        public string AttachmentAddress
        {
            get
            {
                return attachmentsAddress;
            }
            set
            {
                attachmentsAddress = value;
            }
        }

        /// <summary>
        /// Utente
        /// </summary>
        public string User
        {
            get
            {
                return user;
            }
            set
            {
                user = value;
            }
        }

        /// <summary>
        /// Password
        /// </summary>
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        /// <summary>
        /// Azienda
        /// </summary>
        public string Azienda
        {
            get
            {
                return azienda;
            }
            set
            {
                azienda = value;
            }
        }

        /// <summary>
        /// Mail di riferimento
        /// </summary>
        public string Mail
        {
            get
            {
                return mail;
            }
            set
            {
                mail = value;
            }
        }

        /// <summary>
        /// Configuration.xml
        /// </summary>

        public string ConfigFile
        {
            get
            {
                // The file name comes from the resources and is joined to a folder with a literal
                // backslash everywhere in this class, for example folder C:\App plus the resource
                // name gives C:\App\<name>.
                return Properties.Resources.configurationFile;
            }
        }

        /// <summary>
        /// Id del progetto di deubgging
        /// </summary>
        public string DebuggerID
        {
            get
            {
                return debuggerID;
            }
            set
            {
                debuggerID = value;
            }
        }

        /// <summary>
        /// Versione del file di configurazione di ExceptionManager
        /// </summary>
        public Version ConfigFileVersion
        {
            get
            {
                return configFileVersion;
            }
        }

        /// <summary>
        /// Fixed and never null, so the "ConfigFileVersion != null" tests below always pass.
        /// Writing through CreateConfigurationFile therefore always stamps "0.4" into
        /// CONFIGFILEVERSION.
        /// </summary>
        private Version configFileVersion = new Version("0.4");

        /// <summary>
        /// Crea un file di config
        /// </summary>
        /// <param name="programPath">Path completo dove crearlo</param>
        public void CreateConfigurationFile(string programPath)
        {
            // Writes the properties to programPath\ConfigFile, creating the folder first if
            // needed. With no file yet, a complete document is built from every property.
            // Otherwise the stored file is decrypted and only the elements whose property holds a
            // value and differs from the stored text are replaced.
            if (!Directory.Exists(programPath))
            {
                Directory.CreateDirectory(programPath);
            }
            if (!File.Exists(programPath + @"\" + ConfigFile))
            {
                //Crea il file
                XmlDocument doc = new XmlDocument();
                // The declaration names utf-16, and XmlDocument.Save to a file path uses this
                // declared encoding, so the temporary copy is written as UTF-16.
                XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-16", null);
                XmlElement root = doc.CreateElement("CONFIGURATION");

                // DocumentElement is still null at this point, so InsertBefore adds the
                // declaration at the end of the empty document. That puts it ahead of the root
                // appended on the next line.
                doc.InsertBefore(xmldecl, doc.DocumentElement);
                doc.AppendChild(root);

                // This element order is the file layout. The update branch recreates it when it
                // adds a missing PROJECTINTID after PROJECTID or a missing ATTACHMENTSADDRESS
                // after TICKET.
                XmlElement element1 = doc.CreateElement("CONFIGFILEVERSION");
                root.AppendChild(element1);
                XmlNode text1 = doc.CreateTextNode(ConfigFileVersion.ToString());
                element1.AppendChild(text1);

                XmlElement element2 = doc.CreateElement("PROJECTID");
                root.AppendChild(element2);
                XmlNode text2 = doc.CreateTextNode(this.ID);
                element2.AppendChild(text2);

                XmlElement element3 = doc.CreateElement("PROJECTINTID");
                root.AppendChild(element3);
                // An unset IntID is written as the text "0"; ReadConfigurationFile later parses it
                // back to 0.
                XmlNode text3 = doc.CreateTextNode(this.IntID.ToString());
                element3.AppendChild(text3);

                XmlElement element4 = doc.CreateElement("VERSIONE");
                root.AppendChild(element4);
                // Throws NullReferenceException if Versione is null. Versione must therefore be
                // set before the first call for a given folder.
                XmlNode text4 = doc.CreateTextNode(this.Versione.ToString());
                element4.AppendChild(text4);

                XmlElement element5 = doc.CreateElement("DEBUGGERID");
                root.AppendChild(element5);
                XmlNode text5 = doc.CreateTextNode(this.DebuggerID);
                element5.AppendChild(text5);

                XmlElement element6 = doc.CreateElement("TICKET");
                root.AppendChild(element6);
                XmlNode text6 = doc.CreateTextNode(this.Ticket);
                element6.AppendChild(text6);

                XmlElement element7 = doc.CreateElement("ATTACHMENTSADDRESS");
                root.AppendChild(element7);
                XmlNode text7 = doc.CreateTextNode(this.AttachmentAddress);
                element7.AppendChild(text7);

                XmlElement element8 = doc.CreateElement("USER");
                root.AppendChild(element8);
                XmlNode text8 = doc.CreateTextNode(this.User);
                element8.AppendChild(text8);

                XmlElement element9 = doc.CreateElement("PASSWORD");
                root.AppendChild(element9);
                XmlNode text9 = doc.CreateTextNode(this.Password);
                element9.AppendChild(text9);

                XmlElement element10 = doc.CreateElement("PATH");
                root.AppendChild(element10);
                XmlNode text10 = doc.CreateTextNode(this.ProgramPath);
                element10.AppendChild(text10);

                XmlElement element12 = doc.CreateElement("AZIENDA");
                root.AppendChild(element12);
                XmlNode text12 = doc.CreateTextNode(this.Azienda);
                element12.AppendChild(text12);

                XmlElement element13 = doc.CreateElement("MAIL");
                root.AppendChild(element13);
                XmlNode text13 = doc.CreateTextNode(this.Mail);
                element13.AppendChild(text13);

                // The plain XML goes to the system temp folder under the configuration file name,
                // then CriptaFile writes the stored version into programPath and the plain copy is
                // deleted. The return skips the update branch, which would otherwise reopen the
                // file just written.
                doc.Save(Path.GetTempPath() + ConfigFile);
                FilesystemTool.CriptaFile(Path.GetTempPath() + ConfigFile, programPath + @"\" + ConfigFile);
                File.Delete(Path.GetTempPath() + ConfigFile);
                return;
            }

            // Update branch: the stored file is decrypted into a temporary file from
            // ToolsEM.TempFile, edited in memory, and written back in the same way as a new file.
            ToolsEM tool = new ToolsEM();
            string TempFile = tool.TempFile();
            XmlDocument tempDoc = new XmlDocument();

            FilesystemTool.DecriptaFile(programPath + @"\" + ConfigFile, TempFile);
            tempDoc.Load(TempFile);
            

            // An empty or unset property (null, or 0 for IntID) means "keep what the file already
            // has". Only set values overwrite the stored text, so a caller can update a single
            // field without knowing the others.
            if (!string.IsNullOrEmpty(ID))
            {
                // PROJECTID must exist in the stored file. If it is missing, indexing gives null
                // and the InnerText access throws.
                XmlNode oldNode = tempDoc.GetElementsByTagName("PROJECTID")[0];
                if (oldNode.InnerText != ID)
                {
                    // RemoveAll clears the element's children and attributes before the new text
                    // node is added, so the element ends up holding only the new value.
                    oldNode.RemoveAll();
                    XmlNode newNode = tempDoc.CreateTextNode(ID);
                    oldNode.AppendChild(newNode);
                }
            }

            if (IntID != 0)
            {
                XmlNode oldNode1 = tempDoc.GetElementsByTagName("PROJECTINTID")[0];
                // Unlike most elements, PROJECTINTID may be absent from an older file, so a
                // missing node is created rather than dereferenced.
                if (oldNode1 != null)
                {
                    if (oldNode1.InnerText != IntID.ToString())
                    {
                        oldNode1.RemoveAll();
                        XmlNode newNode1 = tempDoc.CreateTextNode(IntID.ToString());
                        oldNode1.AppendChild(newNode1);
                    }
                }
                else
                {
                    // For a file that lacks PROJECTINTID and has IntID = 12, a new
                    // <PROJECTINTID>12</PROJECTINTID> is inserted directly after PROJECTID. This
                    // keeps the order used for new files.
                    XmlNode theRoot = tempDoc.GetElementsByTagName("CONFIGURATION")[0];
                    XmlElement newNode1 = tempDoc.CreateElement("PROJECTINTID");
                    XmlNode refObj = tempDoc.GetElementsByTagName("PROJECTID")[0];
                    theRoot.InsertAfter(newNode1, refObj);
                    XmlNode newnodeText1 = tempDoc.CreateTextNode(IntID.ToString());
                    newNode1.AppendChild(newnodeText1);
                }
            }
            // Always true. A file stamped "0.3" is rewritten to "0.4" here, which makes
            // ConfrontaVersione succeed on the next check.
            if (ConfigFileVersion != null)
            {
                XmlNode oldNode1 = tempDoc.GetElementsByTagName("CONFIGFILEVERSION")[0];
                if (oldNode1.InnerText != ConfigFileVersion.ToString())
                {
                    oldNode1.RemoveAll();
                    XmlNode newNode1 = tempDoc.CreateTextNode(ConfigFileVersion.ToString());
                    oldNode1.AppendChild(newNode1);
                }
            }
            if (!string.IsNullOrEmpty(DebuggerID))
            {
                XmlNode oldNode1 = tempDoc.GetElementsByTagName("DEBUGGERID")[0];
                if (oldNode1.InnerText != DebuggerID)
                {
                    oldNode1.RemoveAll();
                    XmlNode newNode1 = tempDoc.CreateTextNode(DebuggerID);
                    oldNode1.AppendChild(newNode1);
                }
            }
            // VERSIONE is compared as text, so "1.2" and "1.2.0" count as different and the stored
            // value is replaced.
            if (Versione != null)
            {
                XmlNode oldNode1 = tempDoc.GetElementsByTagName("VERSIONE")[0];
                if (oldNode1.InnerText != Versione.ToString())
                {
                    oldNode1.RemoveAll();
                    XmlNode newNode1 = tempDoc.CreateTextNode(Versione.ToString());
                    oldNode1.AppendChild(newNode1);
                }
            }
            if (!string.IsNullOrEmpty(Ticket))
            {
                XmlNode oldNode1 = tempDoc.GetElementsByTagName("TICKET")[0];
                if (oldNode1.InnerText != Ticket)
                {
                    oldNode1.RemoveAll();
                    XmlNode newNode1 = tempDoc.CreateTextNode(Ticket);
                    oldNode1.AppendChild(newNode1);
                }
            }
            if (!string.IsNullOrEmpty(AttachmentAddress))
            {
                XmlNode oldNode1 = tempDoc.GetElementsByTagName("ATTACHMENTSADDRESS")[0];
                // ATTACHMENTSADDRESS may be missing from older files, in the same way as
                // PROJECTINTID.
                if (oldNode1 != null)
                {
                    if (oldNode1.InnerText != AttachmentAddress)
                    {
                        oldNode1.RemoveAll();
                        XmlNode newNode1 = tempDoc.CreateTextNode(AttachmentAddress);
                        oldNode1.AppendChild(newNode1);
                    }
                }
                else
                {
                    // A missing ATTACHMENTSADDRESS is inserted right after TICKET, matching the
                    // order used for new files. TICKET must therefore exist.
                    XmlNode theRoot = tempDoc.GetElementsByTagName("CONFIGURATION")[0];
                    XmlElement newNode1 = tempDoc.CreateElement("ATTACHMENTSADDRESS");
                    XmlNode refObj = tempDoc.GetElementsByTagName("TICKET")[0];
                    theRoot.InsertAfter(newNode1, refObj);
                    XmlNode newnodeText1 = tempDoc.CreateTextNode(AttachmentAddress);
                    newNode1.AppendChild(newnodeText1);
                }
            }
            if (!string.IsNullOrEmpty(User))
            {
                XmlNode oldNode1 = tempDoc.GetElementsByTagName("USER")[0];
                if (oldNode1.InnerText != User)
                {
                    oldNode1.RemoveAll();

                    XmlNode newNode1 = tempDoc.CreateTextNode(User);
                    oldNode1.AppendChild(newNode1);
                }
            }
            if (!string.IsNullOrEmpty(Password))
            {
                XmlNode oldNode1 = tempDoc.GetElementsByTagName("PASSWORD")[0];
                if (oldNode1.InnerText != Password)
                {
                    oldNode1.RemoveAll();

                    XmlNode newNode1 = tempDoc.CreateTextNode(Password);
                    oldNode1.AppendChild(newNode1);
                }
            }
            // The PATH element takes the ProgramPath property, which can differ from the folder
            // parameter that decides where the file is written.
            if (!string.IsNullOrEmpty(ProgramPath))
            {
                XmlNode oldNode1 = tempDoc.GetElementsByTagName("PATH")[0];
                if (oldNode1.InnerText != ProgramPath)
                {
                    oldNode1.RemoveAll();

                    XmlNode newNode1 = tempDoc.CreateTextNode(ProgramPath);
                    oldNode1.AppendChild(newNode1);
                }
            }
            if (!string.IsNullOrEmpty(Azienda))
            {
                XmlNode oldNode1 = tempDoc.GetElementsByTagName("AZIENDA")[0];
                if (oldNode1.InnerText != Azienda)
                {
                    oldNode1.RemoveAll();

                    XmlNode newNode1 = tempDoc.CreateTextNode(Azienda);
                    oldNode1.AppendChild(newNode1);
                }
            }
            if (!string.IsNullOrEmpty(Mail))
            {
                XmlNode oldNode1 = tempDoc.GetElementsByTagName("MAIL")[0];
                if (oldNode1.InnerText != Mail)
                {
                    oldNode1.RemoveAll();

                    XmlNode newNode1 = tempDoc.CreateTextNode(Mail);
                    oldNode1.AppendChild(newNode1);
                }
            }
            // The edited document replaces the stored file through CriptaFile. A failure to delete
            // the temporary copy is swallowed, so it cannot undo a write that has already
            // succeeded.
            tempDoc.Save(TempFile);
            FilesystemTool.CriptaFile(TempFile, programPath + @"\" + ConfigFile);
            try
            {
                File.Delete(TempFile);
            }
            catch { }
        }

        /// <summary>
        /// Confronta la versione del file di configurazione di ExceptionManager presente nell' xml installato, con quella scritta in questo programma
        /// </summary>
        /// <returns>Restituisce true se le due versioni coincidono, false altrimenti</returns>
        public bool ConfrontaVersione()
        {
            // Returns false when no file exists at programPath\ConfigFile, so a missing file
            // counts as a version mismatch.
            bool v = false;
            if (File.Exists(programPath + @"\" + ConfigFile))
            {
                ToolsEM tool = new ToolsEM();
                string TempFile = tool.TempFile();

                FilesystemTool.DecriptaFile(programPath + @"\" + ConfigFile, TempFile);
                XmlDocument tempDoc = new XmlDocument();
                tempDoc.Load(TempFile);

                XmlNode configVersion = tempDoc.GetElementsByTagName("CONFIGFILEVERSION")[0];
                // The Version constructor throws if the stored text is not a version string. That
                // exception propagates, and the temporary file is then not deleted.
                Version vers = new Version(configVersion.InnerText);
                // Only an older file fails. For example, stored "0.3" < 0.4 gives false, while
                // stored "0.4" or "0.5" gives true.
                if (vers < ConfigFileVersion)
                {
                    v = false;
                }
                else
                {
                    v = true;
                }
                try
                {
                    File.Delete(TempFile);
                }
                catch { }
            }
            return v;
        }

        /// <summary>
        /// Carica il file di configurazione 
        /// </summary>
        /// <param name="programPath">Percorso della cartella dove risiede il file di configurazione(.Xml)</param>
        public void ReadConfigurationFile(string programPath)
        {
            // Fills every property from the stored file in programPath\ConfigFile. Each element
            // read here must be present, or the access to its InnerText throws.
            string TempFile ="";
            try
            {
                ToolsEM tool = new ToolsEM();
                TempFile = tool.TempFile();
                // If the file does not exist, nothing is read and the properties keep whatever
                // values they had.
                if (File.Exists(programPath + @"\" + ConfigFile))
                {


                    FilesystemTool.DecriptaFile(programPath + @"\" + ConfigFile, TempFile);
                    XmlDocument tempDoc = new XmlDocument();
                    tempDoc.Load(TempFile);

                   
                    

                    XmlNode IDProject = tempDoc.GetElementsByTagName("PROJECTID")[0];
                    ID = IDProject.InnerText;

                    XmlNode IntIDProject = tempDoc.GetElementsByTagName("PROJECTINTID")[0];
                    // int.Parse throws FormatException on non-numeric text; a file created with
                    // IntID unset holds "0" and reads back as 0.
                    IntID = int.Parse(IntIDProject.InnerText);

                    XmlNode password = tempDoc.GetElementsByTagName("PASSWORD")[0];
                    Password = password.InnerText;

                    XmlNode ticket = tempDoc.GetElementsByTagName("TICKET")[0];
                    Ticket = ticket.InnerText;

                    XmlNode attachments = tempDoc.GetElementsByTagName("ATTACHMENTSADDRESS")[0];
                    AttachmentAddress = attachments.InnerText;

                    XmlNode user = tempDoc.GetElementsByTagName("USER")[0];
                    User = user.InnerText;

                    XmlNode version = tempDoc.GetElementsByTagName("VERSIONE")[0];
                    // The stored text must parse as a Version, otherwise the constructor throws.
                    Versione = new Version(version.InnerText);

                    XmlNode progPath = tempDoc.GetElementsByTagName("PATH")[0];
                    // Overwrites ProgramPath, and with it the programPath field, with the stored
                    // PATH. Later calls to VerifyConfigFile then use that stored folder.
                    ProgramPath = progPath.InnerText;

                    XmlNode azNode = tempDoc.GetElementsByTagName("AZIENDA")[0];
                    Azienda = azNode.InnerText;

                    XmlNode mailNode = tempDoc.GetElementsByTagName("MAIL")[0];
                    Mail = mailNode.InnerText;

                    XmlNode DEBIDNode = tempDoc.GetElementsByTagName("DEBUGGERID")[0];
                    DebuggerID = DEBIDNode.InnerText;

                    File.Delete(TempFile);
                }
            }
            catch (IOException)
            {
                // After an IOException the method waits 500 ms and repeats the whole read once. A
                // second IOException, like any non-IO exception from either attempt, reaches the
                // caller.
                System.Threading.Thread.Sleep(500);
                FilesystemTool.DecriptaFile(programPath + @"\" + ConfigFile, TempFile);
                XmlDocument tempDoc = new XmlDocument();
                tempDoc.Load(TempFile);

                XmlNode IDProject = tempDoc.GetElementsByTagName("PROJECTID")[0];
                ID = IDProject.InnerText;

                XmlNode IntIDProject = tempDoc.GetElementsByTagName("PROJECTINTID")[0];
                IntID = int.Parse(IntIDProject.InnerText);

                XmlNode password = tempDoc.GetElementsByTagName("PASSWORD")[0];
                Password = password.InnerText;

                XmlNode ticket = tempDoc.GetElementsByTagName("TICKET")[0];
                Ticket = ticket.InnerText;

                XmlNode attachments = tempDoc.GetElementsByTagName("ATTACHMENTSADDRESS")[0];
                AttachmentAddress = attachments.InnerText;

                XmlNode user = tempDoc.GetElementsByTagName("USER")[0];
                User = user.InnerText;

                XmlNode version = tempDoc.GetElementsByTagName("VERSIONE")[0];
                Versione = new Version(version.InnerText);

                XmlNode progPath = tempDoc.GetElementsByTagName("PATH")[0];
                ProgramPath = progPath.InnerText;

                XmlNode azNode = tempDoc.GetElementsByTagName("AZIENDA")[0];
                Azienda = azNode.InnerText;

                XmlNode mailNode = tempDoc.GetElementsByTagName("MAIL")[0];
                Mail = mailNode.InnerText;

                XmlNode DEBIDNode = tempDoc.GetElementsByTagName("DEBUGGERID")[0];
                DebuggerID = DEBIDNode.InnerText;

                File.Delete(TempFile);
            }

        }


        /// <summary>
        /// Verifica se il file di config è presente nella cartella selezionata
        /// </summary>
        /// <returns>True file presente nelal cartella corretta</returns>
        public bool VerifyConfigFile()
        {
            // True only when programPath is set, the file exists, its version is not older than
            // ConfigFileVersion and no compared property differs. Each check decrypts the file
            // again on its own.
            if (programPath != null)
            {
                // && short-circuits: ConfrontaParametri runs only if ConfrontaVersione passed, and
                // neither runs when the file is missing.
                if (File.Exists(programPath + @"\" + ConfigFile) && ConfrontaVersione() && ConfrontaParametri())
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Confronta i parametri impostati con quelli in configurazione
        /// </summary>
        /// <returns>True corretti</returns>
        private bool ConfrontaParametri()
        {
            // a counts mismatching fields; the result is true only when it stays 0.
            bool v = false;
            int a = 0;
            XmlDocument tempDoc = new XmlDocument();
            if (File.Exists(programPath + @"\" + ConfigFile))
            {
                ToolsEM tool = new ToolsEM();
                string TempFile = tool.TempFile();

                FilesystemTool.DecriptaFile(programPath + @"\" + ConfigFile, TempFile);
                tempDoc.Load(TempFile);
                // As in CreateConfigurationFile, empty or unset properties are skipped, so they
                // never count as a mismatch.
                if (!string.IsNullOrEmpty(ID))
                {
                    // PROJECTID must be present whenever ID is set, or this lookup throws.
                    XmlNode IDProject = tempDoc.GetElementsByTagName("PROJECTID")[0];
                    if (IDProject.InnerText != ID)
                    {
                        a = a + 1;
                    }
                }
                if (IntID != 0)
                {
                    // Unlike CreateConfigurationFile, this does not tolerate a missing
                    // PROJECTINTID; an absent node throws on InnerText.
                    XmlNode IntIDProject = tempDoc.GetElementsByTagName("PROJECTINTID")[0];
                    if (IntIDProject.InnerText != IntID.ToString())
                    {
                        a = a + 1;
                    }
                }
                if (ConfigFileVersion != null)
                {
                    XmlNode configFileVersion = tempDoc.GetElementsByTagName("CONFIGFILEVERSION")[0];
                    // As in ConfrontaVersione, only an older file version counts as a mismatch.
                    if (new Version(configFileVersion.InnerText) < ConfigFileVersion)
                    {
                        a = a + 1;
                    }
                }
                if (!string.IsNullOrEmpty(DebuggerID))
                {
                    XmlNode deb = tempDoc.GetElementsByTagName("DEBUGGERID")[0];
                    if (deb.InnerText != DebuggerID)
                    {
                        a = a + 1;
                    }
                }
                if (Versione != null)
                {

                    XmlNode version = tempDoc.GetElementsByTagName("VERSIONE")[0];
                    // Compared as text, as in CreateConfigurationFile, so a Version with a
                    // different number of components counts as a mismatch.
                    if (version.InnerText != Versione.ToString())
                    {
                        a = a + 1;
                    }
                }
                if (!string.IsNullOrEmpty(Ticket))
                {
                    XmlNode ticket = tempDoc.GetElementsByTagName("TICKET")[0];
                    if (ticket.InnerText != Ticket)
                    {
                        a = a + 1;
                    }
                }
                if (!string.IsNullOrEmpty(AttachmentAddress))
                {
                    XmlNode attachments = tempDoc.GetElementsByTagName("ATTACHMENTSADDRESS")[0];
                    if (attachments.InnerText != AttachmentAddress)
                    {
                        a = a + 1;
                    }
                }
                if (!string.IsNullOrEmpty(User))
                {
                    XmlNode user = tempDoc.GetElementsByTagName("USER")[0];
                    if (user.InnerText != User)
                    {
                        a = a + 1;
                    }
                }
                if (!string.IsNullOrEmpty(Password))
                {
                    XmlNode password = tempDoc.GetElementsByTagName("PASSWORD")[0];
                    if (password.InnerText != Password)
                    {
                        a = a + 1;
                    }
                }
                // Reached only from VerifyConfigFile, which has already ensured programPath is not
                // null, so this test only has to exclude the empty string.
                if (ProgramPath != "")
                {
                    XmlNode progpath = tempDoc.GetElementsByTagName("PATH")[0];
                    if (progpath.InnerText != ProgramPath)
                    {
                        a = a + 1;
                    }
                }
                // For example, if the stored ID and Ticket both differ from the properties, a = 2
                // and the result is false. Azienda and Mail are written to the file but not
                // compared here.
                if (a == 0)
                {
                    v = true;
                }
                else
                {
                    v = false;
                }
                try
                {
                    // Deletion errors are swallowed, so a leftover temporary file does not change
                    // the comparison result.
                    File.Delete(TempFile);
                }
                catch{}
            }
            // A missing file leaves v at false.
            return v;
        }
    }
}
