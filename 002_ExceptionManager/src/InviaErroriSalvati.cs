/*
 * Sends error reports saved on disk to a Redmine server, one ticket per report. It scans the
 * program's Exception folder for subfolders named Exception plus a numeric suffix. For each one it
 * decrypts report.xml to a temp copy and writes in the project name looked up on the server. It
 * then builds an issue from the XML tags, adds files from the Attachments subfolder, and files the
 * issue through RedMine_Interface. A report that fails is mailed over SMTP instead. The send loop
 * runs on a delegate's BeginInvoke while the click handler polls it, so lista, countSended,
 * ticketID and okS are shared between the worker and the UI thread, and giro decides whether the
 * button sends or closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalneRen_RedMine_Interface;
using System.Xml;
using System.Threading;
using CalneRen;
using System.Security.Cryptography;
using System.Net.Mail;
using System.Net;
using System.Windows.Forms;

namespace ExceptionManager
{

/// <summary>
/// Form utilizzata per l'invio degli errori salvati, messe a disposizione dall'utilizzo
/// </summary>
    public partial class InviaErroriSalvati : Form
    {

        /// <summary>
        /// meto per verificare la connessione ad internet
        /// </summary>
        /// <returns>se è avvenuta la connessione o no</returns>
        private bool VerifyInternetConnection()
        {
            // The result only reflects GetIsNetworkAvailable, meaning some network interface is
            // up; it does not show that the ticket server or the SMTP host can be reached.
            bool result = false;
            if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        private string user, password;
        private string programPath = "";
        private string ticketAddress = "";
        private string attachmentAddress = "";
        /// <summary>
        /// Report ids found on disk. RilevaErroriSalvati appends to this list and returns it, and
        /// CreaTicket iterates it.
        /// </summary>
        private List<int> lista = new List<int>();
        /// <summary>
        /// Starts at 1 so the counter reads as the report in progress, for example "1/3" before
        /// anything finishes, and is incremented once per report whose ticket was created.
        /// </summary>
        private int countSended = 1;
        /// <summary>
        /// Ticket numbers returned by the server, in send order; the button handler shows the first
        /// and the last.
        /// </summary>
        private List<int> ticketID = new List<int>();
        private RedMine_Interface gestore = new RedMine_Interface();
        private string IndirizzoMittente = "alert@mailer.example";
        private string IndirizzoDestinatario = "support@reports.example";
        private string IndirizzoServer = "smtp25.elasticemail.com";
        /// <summary>
        /// 0 means the next click on button1 sends; any other value means the click closes the
        /// form.
        /// </summary>
        private int giro = 0;
        /// <summary>
        /// Written by SendError for the current report and read by CreaTicket right after the call
        /// returns, so it only holds the result of the latest report.
        /// </summary>
        private bool okS;

        /// <summary>
        /// Costruttore della form di invio log situati in locale
        /// </summary>
        /// <param name="_programPath">percorso del programma</param>
        /// <param name="_ticketAddress">indirizzo ticket</param>
        /// <param name="_attachmentAddress">indirizzo upload</param>
        /// <param name="_user">user</param>
        /// <param name="_password">password</param>
        public InviaErroriSalvati(string _programPath, string _ticketAddress, string _attachmentAddress, string _user, string _password)
        {
            programPath = _programPath;
            ticketAddress = _ticketAddress;
            attachmentAddress = _attachmentAddress;
            user = _user;
            password = _password;
            InitializeComponent();
            label4.Visible = false;
            progressBar1.Visible = false;
            // Without a network the button becomes Close and giro is raised to 1, so the first
            // click closes the form and nothing is sent.
            if (VerifyInternetConnection())
            {
                button1.Text = Properties.Resources.Send;
                label5.Text = Properties.Resources.Ready;
            }
            else
            {
                button1.Text = Properties.Resources.Close;
                label5.Text = Properties.Resources.Connection_No;
                this.giro++;
            }
        }
        /// <summary>
        /// Meto per prelevare dalla cartella degli errori da inviare 
        /// </summary>
        /// <param name="programPath">percorso del programma</param>
        /// <returns>lista con errori da inviare</returns>
        private List<int> RilevaErroriSalvati(string programPath)
        {
            // If the Exception folder does not exist, GetDirectories throws
            // DirectoryNotFoundException, and nothing in this method or in button1_Click catches
            // it.
            string path = programPath + "\\Exception";
            int id = 0;
            foreach (string directory in Directory.GetDirectories(path))
            {
                // Splits on both separators and keeps the last segment, the bare folder name,
                // whatever style of path is returned.
                string[] ar = directory.Split('\\', '/');
                string s = ar[ar.Length - 1];                
                // The name must start with "Exception" and what follows the tenth character must
                // parse as an int, for example "Exception_42" gives 42. The tenth character itself
                // is not checked, and a name of exactly 10 characters leaves an empty suffix that
                // TryParse rejects.
                if (s.Length >= 10 && s.Substring(0, 9) == "Exception" && int.TryParse(s.Substring(10, s.Length - 10), out id)) 
                {
                    // Appends to the field, so a second scan on the same form adds the ids again;
                    // the return value is the same list instance.
                    lista.Add(id);
                }
            }
            return lista;
        }

        /// <summary>
        /// Meto per inviare l'errore al server redmine
        /// </summary>
        /// <param name="i">id del ticket da mandare (quindi anche la directory nella quale cercare il file)    </param>
        private void SendError(int i)
        {
            // Id 7 gives programPath\Exception\Exception_7. att keeps this folder path, while doc
            // is later extended to the report file.
            string doc = programPath + "\\Exception\\Exception_" + i;
            string att = doc;
            string path = "";
            // Reset per report so a success from the previous id cannot carry over.
            okS = false;
            
            try
            {
                if (File.Exists(doc + "\\report.xml"))
                {
                    doc = doc + "\\report.xml";
                    // From here path is the decrypted temp copy; it is what gets loaded, what gets
                    // deleted afterwards and what the mail catch may attach.
                    path = NormalizeReport(doc);
                    try
                    {
                        // Logs in again for every report, using the credentials passed to the
                        // constructor.
                        gestore.LogIn(user, password,ticketAddress);
                        // If authentication fails, no issue is created and okS stays false.
                        // Because report.xml still exists, the folder is kept for a later send.
                        if (gestore.Authenticated)
                        {
                            XmlDocument document = new XmlDocument();
                            document.Load(path);
                            Issue iss = new Issue();
                            // int.Parse throws on non-numeric text, and a missing tag throws on
                            // the null node. Both land in the catch below: no ticket is filed, the
                            // temp copy is deleted and the error goes on to the mail below.
                            iss.AssignedTo = int.Parse(document.GetElementsByTagName("DEBUGGERID")[0].InnerText);
                            // Each file under Attachments is paired with the fixed label
                            // "Allegato"; an empty or missing folder leaves Attachments unset.
                            if (Directory.Exists(att + "\\Attachments"))
                            {
                                if (Directory.GetFiles(att + "\\Attachments").Length != 0)
                                {
                                    iss.Attachments = new List<KeyValuePair<string, string>>();
                                    foreach (string file in Directory.GetFiles(att + "\\Attachments"))
                                    {
                                        KeyValuePair<string, string> allegato = new KeyValuePair<string, string>(file, "Allegato");
                                        iss.Attachments.Add(allegato);
                                    }
                                }
                            }
                            iss.Description = CreateDescription(document);
                            // Priority, status and tracker are fixed numeric ids; only the
                            // project, assignee, subject and description come from the report.
                            iss.PriorityId = 4;
                            iss.ProjectId = document.GetElementsByTagName("PROJECTID")[0].InnerText;
                            iss.ProjectIntId = int.Parse(document.GetElementsByTagName("PROJECTINTID")[0].InnerText);
                            iss.StatusId = 1;
                            iss.Subject = document.GetElementsByTagName("METHOD")[0].InnerText;
                            iss.TrackerId = 1;
                            gestore.CreateIssue(iss, ticketAddress, user, password,attachmentAddress);
                            // TicketCreato carries the new ticket number as text. Only a
                            // non-empty, numeric value counts as success, for example "123" stores
                            // 123 and sets okS.
                            if (gestore.TicketCreato != "")
                            {
                                int ret = 0;
                                if (int.TryParse(gestore.TicketCreato, out ret))
                                {
                                    ticketID.Add(ret);
                                    okS = true;
                                }
                            }
                        }
                        // The temp copy is removed on the normal path too, whether or not the
                        // ticket was created.
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                    }
                    catch (Exception)
                    {
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                        okS = false;
                        // Rethrows so the outer catch mails the exception; the temp report is
                        // already gone at this point.
                        throw;
                    }
                }
                // The report folder is deleted once its ticket was created, or when report.xml was
                // missing; a report that was not filed stays for the next send.
                if (okS || !File.Exists(att + "\\report.xml"))
                {
                    Directory.Delete(att, true);
                }
            }
            catch (Exception ex)
            {
                // Builds a mail from the exception's message, target site and stack trace. It
                // attaches whichever of these exist in the temp folder: report.xml,
                // screenshotEM.png and the files of an Attachments subfolder. If Send throws, the
                // exception leaves SendError and CreaTicket's empty catch absorbs it.
                string subject = "Errore dell'ExceptionManager";
                string body = "\nMessaggio: " + ex.Message + "\nTarget site: " + ex.TargetSite + "\nStack trace: " + ex.StackTrace;
                MailMessage mail = new MailMessage(IndirizzoMittente, IndirizzoDestinatario, subject, body);
                if (File.Exists(Path.GetTempPath() + "report.xml"))
                {
                    mail.Attachments.Add(new Attachment(Path.GetTempPath() + "report.xml"));
                }
                if (File.Exists(Path.GetTempPath() + "screenshotEM.png"))
                {
                    mail.Attachments.Add(new Attachment(Path.GetTempPath() + "screenshotEM.png"));
                }
                if (Directory.Exists(Path.GetTempPath() + "Attachments"))
                {
                    foreach (string file in Directory.GetFiles(Path.GetTempPath() + "Attachments"))
                    {
                        mail.Attachments.Add(new Attachment(file));
                    }
                }
                if (File.Exists(path))
                {    
                    mail.Attachments.Add(new Attachment(path));
                }
                SmtpClient client = new SmtpClient(IndirizzoServer);
                client.Credentials = new System.Net.NetworkCredential("<SMTP_USERNAME>", "<SMTP_PASSWORD>");
                client.Send(mail);
                // Only reached when Send succeeds; disposing the message also releases the
                // attachment files it opened.
                mail.Dispose();
            }
        }

        /// <summary>
        /// meto per creare la descripzione del messaggio, con dentro i campi
        /// </summary>
        /// <param name="doc">documento caricato</param>
        /// <returns>ritorna una stringa che viene inserita nel campo commento</returns>
        internal static string CreateDescription(XmlDocument doc)
        {
            // Lines are labelled with names wrapped in asterisks. Every tag read with [0] must be
            // present: a missing one makes the indexer return null and the InnerText access
            // throws, which SendError's inner catch handles like any other failure.
            string description = "";
            description += "*Applicazione:* " + doc.GetElementsByTagName("PROJECTNAME")[0].InnerText;     
            description += "\n*Versione:* " + doc.GetElementsByTagName("VERSIONE")[0].InnerText;
            string comment = doc.GetElementsByTagName("COMMENTO")[0].InnerText;
            // A comment equal to the placeholder resource text becomes a single space. That value
            // is not empty, so the Commento line is still written, with blank content.
            if (comment == Properties.Resources.textComment)
                comment = " ";
            if (comment != "")
            {
                description += "\n*Commento:* " + Replace(comment);
            }
            string message = doc.GetElementsByTagName("MESSAGE")[0].InnerText;
            if (message != "")
            {
                description += "\n*Messaggio:* " + Replace(message);
            }
            string method = doc.GetElementsByTagName("METHOD")[0].InnerText;
            if (method != "")
            {
                description += "\n*Target site:* " + Replace(method);
            }
            string stack = doc.GetElementsByTagName("STACK")[0].InnerText;
            if (stack != "")
            {
                description += "\n*Stack trace:* " + Replace(stack);
            }
            // GetElementsByTagName returns an empty list rather than null, so in practice the
            // count decides. Each VARIABLE is read by attribute position and needs at least three
            // attributes: attributes (a, b, c) produce the line "    b = c (a)".
            XmlNodeList variabili = doc.GetElementsByTagName("VARIABLE");
            if(variabili!=null && variabili.Count !=0)
            {
                description+= "\n\n*Variabili:*\n";
                foreach(XmlNode var in variabili)
                {
                    description += "    " + var.Attributes[1].Value + " = " + Replace(var.Attributes[2].Value) + " (" + Replace(var.Attributes[0].Value) + ")\n";
                }
            }
            // The DICTIONARY tag only gates this section; the ITEM elements are collected from the
            // whole document, and each needs at least two attributes, written as "first - second".
            if (doc.GetElementsByTagName("DICTIONARY").Count != 0)
            {
                XmlNodeList dicti = doc.GetElementsByTagName("ITEM");
                if (dicti != null && dicti.Count != 0)
                {
                    description += "\n\n*Campi custom:*\n";
                    foreach (XmlNode var in dicti)
                    {
                        description += "    " + var.Attributes[0].Value + " - " + var.Attributes[1].Value + "\n";
                    }
                }
            }
            // These closing fields are always appended, so each of the tags must exist even when
            // its text is empty.
            description += "\n*Data:* " + doc.GetElementsByTagName("DATA")[0].InnerText;
            description += "\n*Ora:* " + doc.GetElementsByTagName("ORA")[0].InnerText;
            description += "\n*Azienda:* " + doc.GetElementsByTagName("AZIENDA")[0].InnerText;
            description += "\n*E-mail:* " + doc.GetElementsByTagName("EMAIL")[0].InnerText;
            description += "\n*Sistema operativo:* " + Replace(doc.GetElementsByTagName("OPERATINGSYSTEM")[0].InnerText);
            description += "\n*Service pack:* " + doc.GetElementsByTagName("SERVICEPACK")[0].InnerText;
            description += "\n*Processori:* " + doc.GetElementsByTagName("PROCESSOR")[0].InnerText;
            description += "\n*Tipo processore:* " + doc.GetElementsByTagName("PROCESSORTYPE")[0].InnerText;
            return description;
        }

        /// <summary>
        /// Meto per sotistituire le lettere accentate
        /// </summary>
        /// <param name="s">stringa da sostituire</param>
        /// <returns></returns>
        private static string Replace(string s)
        {
            // Only the lowercase grave-accented vowels and the three symbols are mapped. Other
            // characters pass through unchanged, so "perché" keeps its é and "È" stays as it is.
            string S = s;
            S = S.Replace('à', 'a');
            S = S.Replace('è', 'e');
            S = S.Replace('ì', 'i');
            S = S.Replace('ò', 'o');
            S = S.Replace('ù', 'u');
            S = S.Replace("™", "(TM)");
            S = S.Replace("©", "(C)");
            S = S.Replace("®", "(R)");
            return S;
        }

        /// <summary>
        /// Meto per normalizzare il nome del programma dentro il report
        /// </summary>
        /// <param name="path">percoso del report</param>
        /// <returns></returns>
        private string NormalizeReport(string path)
        {
            // Always the same temp file name, overwritten for each report; SendError's mail catch
            // looks for the file under this name.
            string p = Path.GetTempPath() + "report.xml";
            // Decrypts the saved report into the temp file before it is parsed; the original in
            // the report folder is left as it is.
            FilesystemTool.DecriptaFile(path, p);
            XmlDocument doc = new XmlDocument();
            doc.Load(p);
            string id = doc.GetElementsByTagName("PROJECTID")[0].InnerText;
            XmlNode name = doc.GetElementsByTagName("PROJECTNAME")[0];
            // If no server project matches the id, the name becomes an empty string.
            name.InnerText = ProjectName(id);
            doc.Save(p);
            return p;
        }

        /// <summary>
        /// Meto che restituisce sempre una stringa vuota come id del progetto
        /// </summary>
        /// <param name="ticketAddress"></param>
        /// <param name="user"></param>
        /// <param name="password"></param>
        /// <param name="programName"></param>
        /// <returns></returns>
        public string ProjectId(string ticketAddress, string user, string password, string programName)
        {
            // Ignores all its parameters and returns an empty string.
            string ret = "";
            return ret;
        }
        /// <summary>
        /// Validazione del certificato del server
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="cert"></param>
        /// <param name="chain"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        static bool customXertificateValidation(object sender, System.Security.Cryptography.X509Certificates.X509Certificate cert, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors error) 
        {
            // Accepts a server certificate only when SslPolicyErrors reports no error.
            return error == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Meto per creare il ticket per ogni errore trovato nella cartella
        /// </summary>
        /// <param name="lis"></param>
        private void CreaTicket(List<int> lis)
        {
            // Loops over the field lista, which is the list button1_Click passes in. An exception
            // from any report is swallowed, so the remaining reports are still attempted.
            foreach (int i in lista)
            {
                try
                {
                    SendError(i);
                    if (okS)
                    {
                        // Counts only reports whose ticket number came back; failed or mailed
                        // reports leave the counter unchanged.
                        this.countSended++;
                    }                   
                }
                catch (Exception)
                {
                }
            }
        }


        /// <summary>
        /// Pulsante inivo, quando cliccato se ci sono errori li invia e li pulisce
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            if (giro == 0)
            {
                // The checkbox controls an empty marker file avviso.txt in the Exception folder:
                // checked creates it, unchecked deletes it, and file errors are ignored.
                if (checkBox1.Checked)
                {
                    try
                    {
                        File.Create(programPath + "\\Exception\\avviso.txt").Close();
                    }
                    catch
                    {
                    }
                }
                else
                {
                    try
                    {
                        if (File.Exists(programPath + "\\Exception\\avviso.txt"))
                        {
                            File.Delete(programPath + "\\Exception\\avviso.txt");
                        }
                    }
                    catch
                    {
                    }
                }
                // Raised before sending so the next click takes the close branch.
                giro++;
                label5.Text = Properties.Resources.Sending;
                button1.Enabled = false;
                button1.Refresh();
                lista = RilevaErroriSalvati(programPath);
                label4.Visible = true;
                // With three reports this shows "1", then the Of resource, then "3".
                label4.Text = "1" + Properties.Resources.Of + lista.Count.ToString();
                label4.Refresh();
                checkBox1.Enabled = false;
                checkBox1.Refresh();
                progressBar1.Visible = true;
                this.Refresh();
                
                // The bar stays in the marquee style from the designer until the end, when it
                // switches to Blocks and is filled to this maximum.
                this.progressBar1.Maximum = lista.Count;
                AsyncCreaTicket c = new AsyncCreaTicket(CreaTicket);
                // CreaTicket runs on a thread-pool thread. The UI thread spins here, repainting
                // the counter by hand every 100 ms, and does not process other messages until the
                // worker finishes.
                IAsyncResult R = c.BeginInvoke(lista, null, null);
                while (!R.IsCompleted)
                {
                    label4.Text = this.countSended.ToString() + Properties.Resources.Of + lista.Count.ToString();
                    label4.Refresh();
                    progressBar1.Refresh();
                    Thread.Sleep(100);
                }
                if (R.IsCompleted)
                {
                    // Shows the first and the last ticket number, for example [101, 102, 105]
                    // gives "101 - 105". With no tickets, label5 keeps the Sending text.
                    if (ticketID.Count > 1)
                    {
                        label5.Text = Properties.Resources.Reports + ticketID[0] + " - " + ticketID[ticketID.Count - 1];
                    }
                    else if (ticketID.Count == 1)
                    {
                        label5.Text = Properties.Resources.Reports + ticketID[0];
                    }
                    button1.Text = Properties.Resources.Close;
                    progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Blocks;
                    progressBar1.Value = progressBar1.Maximum;
                    progressBar1.Refresh();
                }
                // Only subfolders are counted: once every report folder has been deleted, the
                // marker file is removed whatever the checkbox said.
                DirectoryInfo d = new DirectoryInfo(programPath + "\\Exception");
                if (d.GetDirectories().Length == 0)
                {
                    if (File.Exists(programPath + "\\Exception\\avviso.txt"))
                    {
                        try
                        {
                            File.Delete(programPath + "\\Exception\\avviso.txt");
                        }
                        catch
                        {
                        }
                    }
                }
                button1.Enabled = true;
            }
            else
            {
                // Second click: giro is reset and the form closes.
                giro = 0;
                Close();
            }
        }
        /// <summary>
        /// Caricamento del form, setto i particolari
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InviaErroriSalvati_Load(object sender, EventArgs e)
        {
            this.Text = Properties.Resources.SendErrors;
            // The closing handler is attached on Load rather than in the designer.
            FormClosing += new FormClosingEventHandler(InviaErroriSalvati_FormClosing);
        }
        void InviaErroriSalvati_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (checkBox1.Checked)
            {
            }
        }

        /// <summary>
        ///  Meto per convertire l'id del progetto in nome
        /// </summary>
        /// <param name="programID">id progetto</param>
        /// <returns>stringa con il nome del programma</returns>
        public string ProjectName(string programID)
        {
            // Called from NormalizeReport, so each report costs one more login and a fetch of the
            // full project list. The match compares ids as strings, and if several projects match,
            // the last one in the list wins.
            gestore.LogIn(user, password, ticketAddress);
            string ret = "";
            List<Project> ppro = new List<Project>();
            ppro = gestore.GetProjects();
            foreach (Project p in ppro)
            {
                if (programID == p.Id)
                {
                    ret = p.Name;
                }
            }
            return ret;
        }
        /// <summary>
        /// Signature matches CreaTicket so BeginInvoke can run it asynchronously.
        /// </summary>
        private delegate void AsyncCreaTicket(List<int> lis);
        private class CertificatePolicy
        {
            internal static bool ValidateSSLCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
            {
                // Same rule as customXertificateValidation: a certificate is valid only when no
                // policy error is reported.
                return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
            }
        }
    }
}
