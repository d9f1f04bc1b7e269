using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Xml;
using CalneRen;
using CalneRen_RedMine_Interface;

namespace ExceptionManager
{
    /// <summary>
    /// Form di segnalazione di un'eccezione catturata: la invia come ticket o la salva per InviaErroriSalvati.
    /// </summary>
    public partial class GestisciEccezione : Form
    {
        private Exception exc;
        private List<KeyValuePair<string, object>> var = new List<KeyValuePair<string, object>>();
        private string programID = "";
        private int projectIntID;
        private System.Version v;
        private string programPath = "";
        private string ticketAddress = "";
        private string attachmentsAddress = "";
        private string debuggerID = "";
        private string user = "";
        private string password = "";
        private List<KeyValuePair<string, string>> custom = new List<KeyValuePair<string, string>>();
        private List<KeyValuePair<string, string>> allegati = new List<KeyValuePair<string, string>>();
        private RedMine_Interface gestore = new RedMine_Interface();
        private string aziendaS = "";
        private string mailS = "";
        private string commento = "";
        private int ticketID;
        /// <summary>
        /// 0 finché non si è inviato o salvato; dopo, il pulsante Invia chiude la form.
        /// </summary>
        private int giroButton = 0;
        private int commentClick = 0;

        /// <summary>
        /// Costruttore senza eccezione (Program.Main): la form non ha nulla da inviare né da salvare.
        /// </summary>
        public GestisciEccezione()
        {
            InitializeComponent();
            boxCommento.GotFocus += boxCommento_GotFocus;
            buttonSalva.Enabled = false;
            buttonInvia.Text = global::ExceptionManager.Properties.Resources.Close;
            giroButton++;
        }

        /// <summary>
        /// Costruttore.
        /// </summary>
        /// <param name="_exc">L'eccezione catturata.</param>
        /// <param name="_var">Variabili locali (nome, valore).</param>
        /// <param name="_programID">ID dell'applicazione come mostrato dal server.</param>
        /// <param name="_projectIntID">ID intera del progetto.</param>
        /// <param name="_v">Versione attuale del programma.</param>
        /// <param name="_programPath">Percorso del programma e del file di configurazione.</param>
        /// <param name="_ticketAddress">Indirizzo per la creazione del ticket.</param>
        /// <param name="_attachmentsAddress">Indirizzo per l'upload degli allegati.</param>
        /// <param name="_debuggerID">ID dello sviluppatore a cui assegnare il ticket.</param>
        /// <param name="_user">Username.</param>
        /// <param name="_password">Password.</param>
        /// <param name="_custom">Campi personalizzati.</param>
        /// <param name="_allegati">File allegati (percorso, descrizione).</param>
        public GestisciEccezione(Exception _exc, List<KeyValuePair<string, object>> _var, string _programID, int _projectIntID, System.Version _v, string _programPath, string _ticketAddress, string _attachmentsAddress, string _debuggerID, string _user, string _password, List<KeyValuePair<string, string>> _custom, List<KeyValuePair<string, string>> _allegati)
        {
            exc = _exc;
            var = _var;
            programID = _programID;
            projectIntID = _projectIntID;
            v = _v;
            programPath = _programPath;
            ticketAddress = _ticketAddress;
            attachmentsAddress = _attachmentsAddress;
            debuggerID = _debuggerID;
            user = _user;
            password = _password;
            custom = _custom;
            allegati = _allegati;

            InitializeComponent();
            boxCommento.GotFocus += boxCommento_GotFocus;
            boxMessaggio.Text = exc.Message;
            // Senza rete Invia salva il report, come Salva.
            label5.Text = VerifyInternetConnection() ? global::ExceptionManager.Properties.Resources.Connection_Ok : global::ExceptionManager.Properties.Resources.Connection_No;
        }

        /// <summary>
        /// Carica azienda e mail salvate nel file di configurazione.
        /// </summary>
        private void GestisciEccezione_Load(object sender, EventArgs e)
        {
            this.Text = global::ExceptionManager.Properties.Resources.FormTitle;
            progressBar1.Visible = false;
            if (programPath != "")
            {
                Configuration c = new Configuration();
                c.ReadConfigurationFile(programPath);
                boxSocietà.Text = c.Azienda;
                boxMail.Text = c.Mail;
            }
        }

        /// <summary>
        /// Cancella il testo introduttivo la prima volta che si entra nella boxCommento.
        /// </summary>
        void boxCommento_GotFocus(object sender, EventArgs e)
        {
            if (commentClick == 0)
            {
                commentClick++;
                boxCommento.Text = "";
            }
        }

        /// <summary>
        /// Mostra lo stack dell'eccezione.
        /// </summary>
        private void buttonStack_Click(object sender, EventArgs e)
        {
            StackForm stack = new StackForm();
            stack.Stack = exc == null ? "" : exc.StackTrace;
            stack.Show(this);
        }

        /// <summary>
        /// Invia il ticket; senza connessione salva il report.
        /// </summary>
        private void buttonInvia_Click(object sender, EventArgs e)
        {
            if (giroButton != 0)
            {
                Close();
                return;
            }
            LeggiCampi();
            buttonInvia.Enabled = false;
            buttonSalva.Enabled = false;
            if (VerifyInternetConnection())
            {
                label5.Text = global::ExceptionManager.Properties.Resources.Sending;
                label5.Refresh();
                progressBar1.Visible = true;
                progressBar1.Refresh();
                if (CreaTicket())
                {
                    label5.Text = global::ExceptionManager.Properties.Resources.Report_Sended + ticketID;
                }
                else
                {
                    label5.Text = global::ExceptionManager.Properties.Resources.Report_Send_Failed;
                }
                progressBar1.Style = ProgressBarStyle.Blocks;
                progressBar1.Value = 100;
            }
            else
            {
                SalvaReport();
                label5.Text = global::ExceptionManager.Properties.Resources.Report_Saved;
            }
            giroButton++;
            buttonInvia.Text = global::ExceptionManager.Properties.Resources.Close;
            buttonInvia.Enabled = true;
        }

        /// <summary>
        /// Salva il report criptato per inviarlo più tardi.
        /// </summary>
        private void buttonSalva_Click(object sender, EventArgs e)
        {
            LeggiCampi();
            SalvaReport();
            label5.Text = global::ExceptionManager.Properties.Resources.Completed;
            buttonSalva.Enabled = false;
            giroButton++;
            buttonInvia.Text = global::ExceptionManager.Properties.Resources.Close;
        }

        /// <summary>
        /// Legge le caselle e salva azienda e mail nel file di configurazione, che UserIssue_Load e GestisciEccezione_Load rileggono.
        /// </summary>
        private void LeggiCampi()
        {
            aziendaS = boxSocietà.Text;
            mailS = boxMail.Text;
            commento = boxCommento.Text == global::ExceptionManager.Properties.Resources.userComment ? "" : boxCommento.Text;
            Configuration c = new Configuration();
            if ((aziendaS != "" || mailS != "") && File.Exists(programPath + @"\" + c.ConfigFile))
            {
                c.ReadConfigurationFile(programPath);
                c.Azienda = aziendaS;
                c.Mail = mailS;
                c.CreateConfigurationFile(programPath);
            }
        }

        /// <summary>
        /// Crea il ticket con la descrizione del report e gli allegati.
        /// </summary>
        /// <returns>true se il server ha restituito il numero del ticket.</returns>
        private bool CreaTicket()
        {
            try
            {
                gestore.LogIn(user, password, ticketAddress);
                if (!gestore.Authenticated)
                {
                    return false;
                }
                XmlDocument report = CreateReport(ProjectName());
                Issue gissue = new Issue();
                gissue.AssignedTo = int.Parse(debuggerID);
                gissue.Description = InviaErroriSalvati.CreateDescription(report);
                gissue.PriorityId = 4;
                gissue.ProjectId = programID;
                gissue.ProjectIntId = projectIntID;
                gissue.StatusId = 1;
                gissue.Subject = report.GetElementsByTagName("METHOD")[0].InnerText;
                gissue.TrackerId = 1;
                if (allegati.Count != 0)
                {
                    gissue.Attachments = allegati;
                }
                gestore.CreateIssue(gissue, ticketAddress, user, password, attachmentsAddress);
                return int.TryParse(gestore.TicketCreato, out ticketID);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Scrive il report in ProgramPath\Exception\Exception_n (n il primo numero libero), criptato, con gli allegati in Attachments.
        /// </summary>
        private void SalvaReport()
        {
            int n = 1;
            while (Directory.Exists(programPath + @"\Exception\Exception_" + n))
            {
                n++;
            }
            string cartella = programPath + @"\Exception\Exception_" + n;
            Directory.CreateDirectory(cartella);
            if (allegati.Count != 0)
            {
                Directory.CreateDirectory(cartella + @"\Attachments");
                foreach (KeyValuePair<string, string> allegato in allegati)
                {
                    File.Copy(allegato.Key, cartella + @"\Attachments\" + Path.GetFileName(allegato.Key), true);
                }
            }
            // Il nome del progetto lo scrive NormalizeReport al momento dell'invio.
            string temp = new ToolsEM().TempFile();
            CreateReport("").Save(temp);
            FilesystemTool.CriptaFile(temp, cartella + @"\report.xml");
            File.Delete(temp);
        }

        /// <summary>
        /// Compone il report xml con gli elementi che InviaErroriSalvati legge.
        /// </summary>
        /// <param name="projectName">Nome del progetto.</param>
        private XmlDocument CreateReport(string projectName)
        {
            XmlDocument document = new XmlDocument();
            document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-16", null));
            XmlElement root = document.CreateElement("REPORT");
            document.AppendChild(root);
            Elemento(root, "VERSIONE", v.ToString());
            Elemento(root, "PROJECTNAME", projectName);
            Elemento(root, "PROJECTID", programID);
            Elemento(root, "PROJECTINTID", projectIntID.ToString());
            Elemento(root, "DEBUGGERID", debuggerID);
            Elemento(root, "COMMENTO", commento);
            Elemento(root, "MESSAGE", exc.Message);
            Elemento(root, "METHOD", Convert.ToString(exc.TargetSite));
            Elemento(root, "STACK", exc.StackTrace ?? "");

            // Attributi nell'ordine letto da CreateDescription: tipo, nome, valore.
            XmlElement variabili = Elemento(root, "VARIABLES", null);
            foreach (KeyValuePair<string, object> element in var)
            {
                XmlElement variabile = Elemento(variabili, "VARIABLE", null);
                variabile.SetAttribute("tipo", element.Value == null ? "null" : element.Value.GetType().ToString());
                variabile.SetAttribute("nome", element.Key);
                variabile.SetAttribute("valore", Convert.ToString(element.Value));
            }
            if (custom.Count != 0)
            {
                XmlElement dictionary = Elemento(root, "DICTIONARY", null);
                foreach (KeyValuePair<string, string> element in custom)
                {
                    XmlElement item = Elemento(dictionary, "ITEM", null);
                    item.SetAttribute("chiave", element.Key);
                    item.SetAttribute("valore", element.Value);
                }
            }

            Elemento(root, "DATA", DateTime.Now.Day + "-" + DateTime.Now.Month + "-" + DateTime.Now.Year);
            Elemento(root, "ORA", DateTime.Now.Hour + ":" + DateTime.Now.Minute.ToString("00"));
            XmlElement userDetails = Elemento(root, "USERDETAILS", null);
            Elemento(userDetails, "AZIENDA", aziendaS);
            Elemento(userDetails, "EMAIL", mailS);
            Elemento(userDetails, "OPERATINGSYSTEM", SegnalazioneUtente.GetMachineOS());
            Elemento(userDetails, "SERVICEPACK", Environment.OSVersion.ServicePack);
            Elemento(userDetails, "PROCESSOR", Environment.ProcessorCount.ToString());
            Elemento(userDetails, "PROCESSORTYPE", Environment.Is64BitOperatingSystem ? "64bit" : "32bit");
            return document;
        }

        /// <summary>
        /// Aggiunge a parent l'elemento nome, con il testo se non è vuoto.
        /// </summary>
        private static XmlElement Elemento(XmlElement parent, string nome, string testo)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(nome);
            if (!string.IsNullOrEmpty(testo))
            {
                element.InnerText = testo;
            }
            parent.AppendChild(element);
            return element;
        }

        /// <summary>
        /// Ricava il nome del progetto dal server, dopo il LogIn di CreaTicket.
        /// </summary>
        private string ProjectName()
        {
            Project p = gestore.GetProjects().LastOrDefault(x => x.Id == programID);
            return p == null ? "" : p.Name;
        }

        /// <summary>
        /// Controlla se la connessione è attiva.
        /// </summary>
        private bool VerifyInternetConnection()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
