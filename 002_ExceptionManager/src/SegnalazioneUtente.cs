/*
 * Collects a company name, an e-mail address and a comment from the user and files them as an
 * issue through RedMine_Interface, together with the application version, the project, and
 * operating system and processor details. The constructor stores the connection data and sets the
 * button to send or, when no network is available, to close. The Load handler fills in company and
 * mail from the Configuration file under programPath. Clicking the button checks the fields, saves
 * them back to that configuration, and runs CreaTicket on a delegate thread while the UI thread
 * polls until it finishes. CreaTicket builds the issue text with CreateDescription and sets the ok
 * and ticketID fields, which the click handler then reads. CreateReport writes similar data as an
 * XML file in the temp directory, and any exception in the click handler is sent by SMTP mail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using Ionic.Zip;
using System.Diagnostics;
using System.Management;
using System.Xml;
using System.Threading;
using CalneRen_RedMine_Interface;
using System.Net.NetworkInformation;

namespace ExceptionManager
{
    public partial class SegnalazioneUtente : Form
    {
        private List<int> lista = new List<int>();
        private string programPath = "";
        private string programID = "";
        private int projectIntID;
        private string ticketAddress = "";
        private string attachmentsAddress = "";
        private System.Version v;
        private string user = "";
        private string password = "";
        private string debuggerID = "";
        private string aziendaS = "";
        private string mailS = "";
        private string commento = "";
        private string reportAddress = "";
        /// <summary>
        /// A single RedMine_Interface instance is shared: ProjectName and CreaTicket both log in on
        /// it, and CreaTicket does so from the background thread.
        /// </summary>
        private RedMine_Interface gestore = new RedMine_Interface();
        private int giroButton = 0;
        /// <summary>
        /// Set by CreaTicket on the worker thread and read by the click handler once the
        /// asynchronous call has completed.
        /// </summary>
        private bool ok = false;
        private int commentClick = 0;
        /// <summary>
        /// Ticket number parsed from the server reply; the status label shows it after a successful
        /// send.
        /// </summary>
        int ticketID;
        List<KeyValuePair<string, string>> custom = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Sender, recipient and server for the error mail sent from the click handler's catch
        /// block.
        /// </summary>
        string IndirizzoMittente = "alert@reports.example";
        string IndirizzoDestinatario = "assistenza@reports.example";
        string IndirizzoServer = "smtp25.elasticemail.com";

        /// <summary>
        /// Matches the signature of CreaTicket, so that method can be started asynchronously with
        /// BeginInvoke.
        /// </summary>
        private delegate void AsyncCreaTicket();

        /// <summary>
        /// Costruttore.
        /// </summary>
        /// <param name="_programPath">Percorso nel quale si trovano l'application e i file di configurazione.</param>
        /// <param name="_programID">ID dell'applicazione come mostrato dal server.</param>
        /// <param name="_projectIntID">ID intera del progetto.</param>
        /// <param name="_v">Versione attuale del programma.</param>
        /// <param name="_ticketAddress">Indirizzo per la creazione del ticket.</param>
        /// <param name="_attachmentsAddress">Indirizzo per l'upload dell'allegato.</param>
        /// <param name="_debuggerID">ID dello sviluppatore scelta nei parametri della classe.</param>
        /// <param name="_user">Username.</param>
        /// <param name="_password">Password.</param>
        /// <param name="_custom">Dictionary con informazioni aggiuntive scelta nei parametri della classe.</param>
        public SegnalazioneUtente(string _programPath, string _programID, int _projectIntID, System.Version _v, string _ticketAddress, string _attachmentsAddress, string _debuggerID, string _user, string _password, List<KeyValuePair<string, string>> _custom)
        {

            // Connection and project data are kept in fields because the click handler,
            // CreaTicket, ProjectName and CreateReport all read them later, CreaTicket from a
            // background thread.
            programPath = _programPath;
            programID = _programID;
            projectIntID = _projectIntID;
            ticketAddress = _ticketAddress;
            attachmentsAddress = _attachmentsAddress;
            v = _v;
            user = _user;
            password = _password;
            custom = _custom;
            debuggerID = _debuggerID;

            InitializeComponent();

            // giroButton holds the button's mode: 0 means a click sends the report, and any other
            // value means it closes the form. Without a network the mode starts at 1, so the first
            // click only closes.
            if (VerifyInternetConnection())
            {
                button1.Text = global::ExceptionManager.Properties.Resources.Send;
                label5.Text = global::ExceptionManager.Properties.Resources.Connection_Ok;
            }
            else
            {
                button1.Text = global::ExceptionManager.Properties.Resources.Close;
                label5.Text = global::ExceptionManager.Properties.Resources.Connection_No;
                giroButton++;
            }

            // Together with the designer's Click wiring, this clears the prompt text whether the
            // box is entered by mouse or by keyboard focus.
            boxCommento.GotFocus += boxCommento_GotFocus; //Gestisce l'evento GotFocus per la boxCommento

        }

        /// <summary>
        /// Gestisce l'evento GotFocus per la boxCommento cancellando il testo introduttivo solo qualndo si clicca questa casella.
        /// </summary>
        void boxCommento_GotFocus(object sender, EventArgs e)
        {
            // commentClick is shared with boxCommento_Click, so whichever handler fires first
            // clears the box, and later events leave the user's text alone.
            if (commentClick == 0) //Controlla che sia la prima volta che si clicca sulla boxCommento
            {
                commentClick++;
                boxCommento.Text = ""; //Cancella il testo introduttivo
            }
        }

        /// <summary>
        /// Crea un file xml di report.
        /// </summary>
        private void CreateReport()
        {
            // Builds a REPORT document from fields that the click handler sets, so aziendaS, mailS
            // and commento must be assigned before this runs.
            XmlDocument document = new XmlDocument();
            XmlDeclaration prova = document.CreateXmlDeclaration("1.0", "utf-16", null);
            XmlElement root = document.CreateElement("REPORT");
            // The document has no element yet, so DocumentElement is null and the declaration is
            // inserted as the first node, ahead of the root added next.
            document.InsertBefore(prova, document.DocumentElement);
            document.AppendChild(root);

            //Versione attuale
            XmlElement versione = document.CreateElement("VERSIONE");
            root.AppendChild(versione);
            XmlNode nversione = document.CreateTextNode(v.ToString());
            versione.AppendChild(nversione);

            //Nome del progetto
            XmlElement nomePr = document.CreateElement("PROJECTNAME");
            root.AppendChild(nomePr);
            // ProjectName logs in and lists projects on the server, so building the report
            // contacts the server.
            XmlNode nNome = document.CreateTextNode(ProjectName());
            nomePr.AppendChild(nNome);

            //ID del Progetto
            XmlElement idPr = document.CreateElement("PROJECTID");
            root.AppendChild(idPr);
            XmlNode nIdType = document.CreateTextNode(programID);
            idPr.AppendChild(nIdType);

            XmlElement intIdPr = document.CreateElement("PROJECTINTID");
            root.AppendChild(intIdPr);
            XmlNode nIntIdType = document.CreateTextNode(projectIntID.ToString());
            intIdPr.AppendChild(nIntIdType);

            //ID del debugger
            XmlElement idDeb = document.CreateElement("DEBUGGERID");
            root.AppendChild(idDeb);
            XmlNode nidDeb = document.CreateTextNode(debuggerID);
            idDeb.AppendChild(nidDeb);

            // Commento utente
            XmlElement commentoUtente = document.CreateElement("COMMENTO");
            root.AppendChild(commentoUtente);
            // The default prompt text counts as no comment and becomes a single space, just as
            // empty company and mail values do below.
            if (commento == global::ExceptionManager.Properties.Resources.textComment)
            {
                commento = " ";
            }
            string commentoWr = Replace(commento);
            XmlNode commenti = document.CreateTextNode(commentoWr);
            commentoUtente.AppendChild(commenti);

            //DETTAGLI UTENTE
            XmlElement date = document.CreateElement("DATA");
            root.AppendChild(date);
            // Day and month are not padded: day 3 of month 7 gives 3-7- followed by the year.
            XmlNode data = document.CreateTextNode(DateTime.Now.Day + "-" + DateTime.Now.Month + "-" + DateTime.Now.Year);
            date.AppendChild(data);

            string minuti = "";
            // Minutes are padded to two digits but hours are not: 9 hours and 5 minutes gives
            // 9:05.
            if (DateTime.Now.Minute.ToString().Length == 1)
            {
                minuti = "0" + DateTime.Now.Minute.ToString();
            }
            else
            {
                minuti = DateTime.Now.Minute.ToString();
            }

            XmlElement hour = document.CreateElement("ORA");
            root.AppendChild(hour);
            XmlNode ora = document.CreateTextNode(DateTime.Now.Hour + ":" + minuti);
            hour.AppendChild(ora);

            System.OperatingSystem os = System.Environment.OSVersion;

            XmlElement userDetails = document.CreateElement("USERDETAILS");
            root.AppendChild(userDetails);

            XmlElement company = document.CreateElement("AZIENDA");
            userDetails.AppendChild(company);
            // A non-empty company is also saved by reading the configuration, changing only
            // Azienda and writing it back, so the stored Mail value is kept.
            if (aziendaS == "")
            {
                aziendaS = " ";
            }
            else
            {
                Configuration c = new Configuration();
                c.ReadConfigurationFile(programPath);
                c.Azienda = aziendaS;
                c.CreateConfigurationFile(programPath);
            }
            string aziendaWr = Replace(aziendaS);
            XmlNode azienda = document.CreateTextNode(aziendaWr);
            company.AppendChild(azienda);

            XmlElement email = document.CreateElement("EMAIL");
            userDetails.AppendChild(email);
            // Unlike company and comment, the e-mail text is written without passing through
            // Replace.
            if (mailS == "")
            {
                mailS = " ";
            }
            else
            {
                Configuration c = new Configuration();
                c.ReadConfigurationFile(programPath);
                c.Mail = mailS;
                c.CreateConfigurationFile(programPath);
            }
            XmlNode posta = document.CreateTextNode(mailS);
            email.AppendChild(posta);

            XmlElement operatingSystem = document.CreateElement("OPERATINGSYSTEM");
            userDetails.AppendChild(operatingSystem);
            string sistOperativoWr = Replace(GetMachineOS());
            XmlNode sistOperativo = document.CreateTextNode(sistOperativoWr);
            operatingSystem.AppendChild(sistOperativo);

            XmlElement servicePack = document.CreateElement("SERVICEPACK");
            userDetails.AppendChild(servicePack);
            XmlNode servPack = document.CreateTextNode(os.ServicePack.ToString());
            servicePack.AppendChild(servPack);

            XmlElement processor = document.CreateElement("PROCESSOR");
            userDetails.AppendChild(processor);
            int processori = Environment.ProcessorCount;
            XmlNode proc = document.CreateTextNode(processori.ToString());
            processor.AppendChild(proc);

            XmlElement processorType = document.CreateElement("PROCESSORTYPE");
            userDetails.AppendChild(processorType);
            string proce = "";

            // The text starts with a newline and an asterisk, followed by 64bit or 32bit. It
            // reflects the operating system's bitness, not the processor's.
            if (System.Environment.Is64BitOperatingSystem)
            {
                proce += "\n*64bit";
            }
            else
            {
                proce += "\n*32bit";
            }

            XmlNode typeProc = document.CreateTextNode(proce);
            processorType.AppendChild(typeProc);

            XmlElement address = document.CreateElement("ADDRESS");
            root.AppendChild(address);
            XmlNode add = document.CreateTextNode(ticketAddress);
            address.AppendChild(add);

            XmlElement attachmentsAdd = document.CreateElement("ATTACHMENTSADDRESS");
            root.AppendChild(attachmentsAdd);
            XmlNode addAtt = document.CreateTextNode(attachmentsAddress);
            attachmentsAdd.AppendChild(addAtt);

            XmlElement username = document.CreateElement("USER");
            root.AppendChild(username);
            XmlNode nutente = document.CreateTextNode(user);
            username.AppendChild(nutente);

            // The login user and password are copied into the report as plain element text.
            XmlElement pass = document.CreateElement("PASSWORD");
            root.AppendChild(pass);
            XmlNode npass = document.CreateTextNode(password);
            pass.AppendChild(npass);

            // Each custom pair becomes an ITEM element with chiave and valore attributes, both
            // passed through Replace. An empty list writes no DICTIONARY element.
            if (custom.Count != 0)
            {
                XmlElement Dictionary = document.CreateElement("DICTIONARY");
                root.AppendChild(Dictionary);
                foreach (KeyValuePair<string, string> element in custom)
                {
                    XmlElement Item = document.CreateElement("ITEM");
                    Dictionary.AppendChild(Item);
                    XmlAttribute chiave = document.CreateAttribute("chiave");
                    string chiaveWr = Replace(element.Key);
                    chiave.Value = chiaveWr;
                    XmlAttribute valore = document.CreateAttribute("valore");
                    string valoreWr = Replace(element.Value);
                    valore.Value = valoreWr;
                    Item.Attributes.Append(chiave);
                    Item.Attributes.Append(valore);

                }
            }

            //Salvataggio del file
            reportAddress = Path.GetTempPath() + "\\report.xml";
            document.Save(reportAddress);
        }

        /// <summary>
        /// Gestisce l'azione del button1 per chiudere o eseguire l'azione di upload.
        /// </summary>
        private void button1_Click_1(object sender, EventArgs e)
        {
            // Field values are copied first so that the catch block, CreaTicket and
            // CreateDescription see the text as entered, even if the send fails.
            aziendaS = boxSocietà.Text;
            mailS = boxMail.Text;
            commento = boxCommento.Text;

            try
            {
                if (giroButton == 0)
                {
                    // Sending needs all three fields filled and a comment that differs from the
                    // userComment resource text. The configuration is then updated with both
                    // company and mail before anything is sent.
                    if (boxSocietà.Text != "" && boxMail.Text != "" && boxCommento.Text != "" && boxCommento.Text != global::ExceptionManager.Properties.Resources.userComment)
                    {
                        Configuration c = new Configuration();
                        c.ReadConfigurationFile(programPath);
                        c.Azienda = aziendaS;
                        c.Mail = mailS;
                        c.CreateConfigurationFile(programPath);
                        // The button is disabled while sending so that a second click cannot start
                        // another ticket.
                        button1.Enabled = false;

                        if (VerifyInternetConnection())
                        {
                            label5.Text = global::ExceptionManager.Properties.Resources.Sending;
                            label5.Refresh();
                            progressBar1.Visible = true; //Mostro la progress bar
                            progressBar1.Refresh();
                            // CreaTicket runs on a thread-pool thread through the delegate's
                            // BeginInvoke. The loop below keeps the UI thread here, repainting the
                            // marquee bar every 100 ms until the call finishes.
                            AsyncCreaTicket asc = new AsyncCreaTicket(CreaTicket);
                            IAsyncResult res = asc.BeginInvoke(null, null);

                            while (!res.IsCompleted)
                            {
                                progressBar1.Refresh();
                                System.Threading.Thread.Sleep(100);
                            }

                            // Reads ok and ticketID, which CreaTicket set on the other thread
                            // before it completed.
                            if (res.IsCompleted)
                            {
                                if (ok)
                                {
                                    // On success the label shows the sent message followed by the
                                    // ticket number, and the temp report file is removed if it
                                    // exists.
                                    label5.Text = global::ExceptionManager.Properties.Resources.Report_Sended + ticketID;
                                    if (File.Exists(Path.GetTempPath() + "\\report.xml"))
                                    {
                                        File.Delete(Path.GetTempPath() + "\\report.xml");
                                    }
                                }
                                else
                                {
                                    label5.Text = global::ExceptionManager.Properties.Resources.Report_Send_Failed;
                                }
                                // Switching from Marquee to Blocks at value 100 shows a full bar
                                // whether the send succeeded or failed.
                                progressBar1.Style = ProgressBarStyle.Blocks;
                                progressBar1.Value = 100;
                                progressBar1.Refresh();
                            }
                        }



                        // The mode changes to closing on every path through this branch, including
                        // a failed send and a lost connection, so the next click closes the form.
                        giroButton++;
                        button1.Text = global::ExceptionManager.Properties.Resources.Close;
                        button1.Enabled = true;
                    }
                    else if (boxMail.Text != "" || boxSocietà.Text != "") //Se si è inserito almeno l'indirizzo e-mail
                    {
                        // Reached when company or mail has text but a required field is missing or
                        // the comment still matches the prompt. A form left entirely blank gets
                        // the userText message instead.
                        MessageBox.Show(global::ExceptionManager.Properties.Resources.RequiredField, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else //se si sono lasciati in bianco tutti i campi
                    {
                        MessageBox.Show(global::ExceptionManager.Properties.Resources.userText, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                else //Primo caso in cui l'operazione è andata a buon fine ed è necessario solo chiudere
                {
                    // Reached once giroButton is non-zero, that is after a send attempt or when
                    // the form opened without a network.
                    Close();
                }
            }
            catch (Exception exc)
            {
                // Any exception in the handler is reported by e-mail with its message, target site
                // and stack trace, plus the user's comment when one was entered.
                string Soggetto = "Errore dell'ExceptionManager";
                string Messaggio = "\nMessaggio: " + exc.Message +
                           "\nTarget site: " + exc.TargetSite +
                           "\nStack trace: " + exc.StackTrace;
                if (commento != "")
                {
                    Messaggio += "\n\nEccezione catturata:\n" + commento;
                }
                // The mail uses the fixed sender, recipient and server fields with explicit SMTP
                // credentials, and the message is disposed after a synchronous Send.
                MailMessage e_mail = new MailMessage(IndirizzoMittente, IndirizzoDestinatario, Soggetto, Messaggio);
                SmtpClient smtp = new SmtpClient(IndirizzoServer);
                // Username/Password per l'accesso al server smtp
                smtp.Credentials = new NetworkCredential("SMTP_USERNAME", "SMTP_PASSWORD");
                smtp.Send(e_mail);
                e_mail.Dispose();
            }

        }

        /// <summary>
        /// Metodo con le azioni per l'upload del ticket.
        /// </summary>
        private void CreaTicket()
        {
            // Runs off the UI thread, so it touches only fields and gestore, never controls. ok
            // becomes true only when login succeeds and the server returns a ticket number that
            // parses as an int. Any exception sets ok to false.
            try
            {
                gestore.LogIn(user, password, ticketAddress);
                if (gestore.Authenticated)
                {

                    Issue gissue = new Issue();
                    // debuggerID must be numeric; otherwise int.Parse throws and the catch reports
                    // failure.
                    gissue.AssignedTo = int.Parse(debuggerID);
                    gissue.Description = CreateDescription();
                    // Priority, status and tracker are fixed numeric IDs passed to the server as
                    // they are.
                    gissue.PriorityId = 4;
                    gissue.ProjectId = programID;
                    gissue.ProjectIntId = projectIntID;
                    gissue.StatusId = 1;
                    string minuti = "";

                    if (DateTime.Now.Minute.ToString().Length == 1)
                    {
                        minuti = "0" + DateTime.Now.Minute.ToString();
                    }
                    else
                    {
                        minuti = DateTime.Now.Minute.ToString();
                    }

                    // For example, at 14:05 with company X the subject reads Segnalazione utente
                    // 14:05 - X. Unlike in the description, the company is not passed through
                    // Replace.
                    gissue.Subject = "Segnalazione utente " + DateTime.Now.Hour + ":" + minuti + " - " + aziendaS;
                    gissue.TrackerId = 1;

                    gestore.CreateIssue(gissue, ticketAddress, user, password, attachmentsAddress);

                    // An empty or non-numeric TicketCreato leaves ok false; TryParse sets ticketID
                    // to 0 when it fails.
                    if ((gestore.TicketCreato != "") && (int.TryParse(gestore.TicketCreato, out ticketID)))
                    {
                        ok = true;
                    }

                }

            }
            catch (Exception)
            {
                ok = false;
            }

        }

        /// <summary>
        /// Compone la description del ticket.
        /// </summary>
        /// <returns></returns>
        private string CreateDescription()
        {
            // Each line starts with a label wrapped in asterisks, such as *Versione:* followed by
            // the version. The first line calls ProjectName, which contacts the server again.
            string description = "";
            description = description + "*Applicazione:* " + ProjectName();
            description = description + "\n*Versione:* " + v.ToString();

            // The comment line is left out when commento is empty.
            if (commento != "")
            {
                description = description + "\n*Commento:* " + Replace(commento);
            }

            description = description + "\n*Data:* " + DateTime.Now.Day + "-" + DateTime.Now.Month + "-" + DateTime.Now.Year;
            string minuti = "";

            if (DateTime.Now.Minute.ToString().Length == 1)
            {
                minuti = "0" + DateTime.Now.Minute.ToString();
            }
            else
            {
                minuti = DateTime.Now.Minute.ToString();
            }
            description = description + "\n*Ora:* " + DateTime.Now.Hour + ":" + minuti;
            description = description + "\n*Azienda:* " + Replace(aziendaS);
            description = description + "\n*E-mail:* " + mailS;
            description = description + "\n*Sistema operativo:* " + Replace(GetMachineOS());

            System.OperatingSystem os = System.Environment.OSVersion;

            string servPack = os.ServicePack.ToString();

            // An empty service pack string becomes a space, so the line still has a value after
            // its label.
            if (servPack == "")
            {
                servPack = " ";
            }

            description = description + "\n*Service pack:* " + servPack;
            int processori = Environment.ProcessorCount;
            description = description + "\n*Processori:* " + processori.ToString();

            if (System.Environment.Is64BitOperatingSystem)
            {
                description += "\n*Tipo processore:* 64bit";
            }
            else
            {
                description += "\n*Tipo processore:* 32bit";
            }

            return description;
        }

        /// <summary>
        /// Convalida il certificato SSL del server.
        /// </summary>
        private static bool customXertificateValidation(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            // Accepts a server certificate only when the SSL stack reported no policy errors; the
            // signature matches RemoteCertificateValidationCallback.
            return error == SslPolicyErrors.None;
        }

        /// <summary>
        /// Ricava il nome del progetto per la creazione del report e del ticket.
        /// </summary>
        /// <returns>Restituisce il nome del progetto.</returns>
        public string ProjectName()
        {
            // Logs in again on every call, then scans all projects. The last project whose Id
            // equals programID wins, and an empty string is returned when none match.
            gestore.LogIn(user, password, ticketAddress);
            string projName = "";
            List<Project> projects = new List<Project>();
            projects = gestore.GetProjects();

            foreach (Project p in projects)
            {
                if (programID == p.Id)
                {
                    projName = p.Name;
                }
            }

            return projName;
        }

        /// <summary>
        /// Per ricavare il sistema operativo.
        /// </summary>
        public static string GetMachineOS()
        {
            string ret = "";
            // Queries WMI for Win32_OperatingSystem and takes the Caption property whose Origin is
            // CIM_ManagedSystemElement, which is the installed Windows product name.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");

            int i = 0;
            foreach (ManagementObject share in searcher.Get())
            {
                i++;

                foreach (PropertyData PC in share.Properties)
                {
                    if (PC.Name == "Caption")
                    {
                        if (PC.Origin == "CIM_ManagedSystemElement")
                        {
                            ret = PC.Value.ToString();
                            break;
                        }
                    }
                }
                // Stops at the first instance that yields a caption; if none does, the empty
                // string is returned.
                if (ret != "") break;

            }
            return ret;
        }

        /// <summary>
        /// Controlla se la connessione è attiva.
        /// </summary>
        private bool VerifyInternetConnection()
        {
            bool ok = false;

            // GetIsNetworkAvailable reports only whether some network interface is up. No server
            // is contacted, so true does not mean the ticket server is reachable.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                ok = true;
            }
            else
            {
                ok = false;
            }

            return ok;
        }

        private void boxCommento_Click(object sender, EventArgs e)
        {
            if (commentClick == 0)
            {
                commentClick++;
                boxCommento.Text = "";
            }
        }

        /// <summary>
        /// Per caricare loe informazioni precedentemente salvate dall'utente.
        /// </summary>
        private void UserIssue_Load(object sender, EventArgs e)
        {
            // The progress bar stays hidden until a send starts. Saved company and mail values
            // fill their boxes only when they are non-empty; otherwise the designer text is kept.
            this.Text = global::ExceptionManager.Properties.Resources.UserIssue;
            progressBar1.Visible = false;
            Configuration c = new Configuration();
            c.ReadConfigurationFile(programPath);
            if (c.Azienda != "")
            {
                boxSocietà.Text = c.Azienda;
            }
            if (c.Mail != "")
            {
                boxMail.Text = c.Mail;
            }
        }

        /// <summary>
        /// Gestisce i carattri problematici.
        /// </summary>
        /// <returns>Stringa corretta.</returns>
        private string Replace(string s)
        {
            // Only lowercase grave-accented vowels and three symbols are mapped, so Società™
            // becomes Societa(TM). Uppercase accented letters pass through unchanged.
            string ret = s;
            ret = ret.Replace('à', 'a');
            ret = ret.Replace('è', 'e');
            ret = ret.Replace('ì', 'i');
            ret = ret.Replace('ò', 'o');
            ret = ret.Replace('ù', 'u');
            ret = ret.Replace("™", "(TM)");
            ret = ret.Replace("©", "(C)");
            ret = ret.Replace("®", "(R)");
            return ret;
        }

        /// <summary>
        /// Its static validator applies the same rule as customXertificateValidation: it returns
        /// true only when there are no SSL policy errors.
        /// </summary>
        private class CertificatePolicy
        {
            internal static bool ValidateSSLCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
            {
                return sslPolicyErrors == SslPolicyErrors.None;
            }
        }

    }
}
