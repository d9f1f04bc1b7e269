/*
 * Talks to an issue tracker's XML REST interface over HTTP with basic authentication. LogIn stores
 * the user, password and server address and checks them against users/current. GetProjects reuses
 * those stored values, so it depends on an earlier LogIn; CreateIssue instead takes its own
 * address and credentials. CreateIssue first uploads each attachment and collects the returned
 * tokens, then posts an issue body that refers to them. Every request goes through Send, which
 * parses the reply as XML; each public method catches only WebException and turns it into a false,
 * empty or blank result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace CalneRen_RedMine_Interface
{
    /// <summary>
    /// Client dell'API REST (XML) di Redmine: login, elenco progetti, creazione ticket con allegati.
    /// </summary>
    public class RedMine_Interface
    {
        private string user = "";
        private string password = "";
        private string address = "";
        /// <summary>
        /// Only LogIn sets this, and it stays false after a WebException or a reply without
        /// /user/id.
        /// </summary>
        private bool authenticated = false;
        /// <summary>
        /// Cleared at the start of each CreateIssue, so a failed call leaves an empty string rather
        /// than the previous number.
        /// </summary>
        private string ticketCreato = "";

        /// <summary>
        /// Vero quando l'ultimo LogIn è stato accettato dal server.
        /// </summary>
        public bool Authenticated
        {
            get
            {
                return authenticated;
            }
        }

        /// <summary>
        /// Numero del ticket creato dall'ultima CreateIssue, stringa vuota se nessuno.
        /// </summary>
        public string TicketCreato
        {
            get
            {
                return ticketCreato;
            }
        }

        /// <summary>
        /// Chiede al server chi è l'utente (users/current).
        /// </summary>
        /// <param name="_user">utente</param>
        /// <param name="_password">password</param>
        /// <param name="_address">indirizzo del server</param>
        public void LogIn(string _user, string _password, string _address)
        {
            user = _user;
            password = _password;
            address = _address;
            try
            {
                // GetResponse raises an HTTP error status as a WebException, so rejected
                // credentials land in the catch below.
                XmlDocument risposta = Send("GET", Url(address, "users/current.xml"), user, password, null, null);
                authenticated = risposta.SelectSingleNode("/user/id") != null;
            }
            catch (WebException)
            {
                authenticated = false;
            }
        }

        /// <summary>
        /// Progetti visibili all'utente dell'ultimo LogIn; lista vuota se il server non risponde.
        /// </summary>
        public List<Project> GetProjects()
        {
            List<Project> progetti = new List<Project>();
            try
            {
                // Starting at 1 makes the loop run once; afterwards totale holds total_count from
                // the reply. Pages of 100 are asked for at an offset equal to the projects
                // gathered so far: with total_count 230, offsets 0, 100 and 200 bring 100, 100 and
                // 30, and the loop stops at 230.
                int totale = 1;
                while (progetti.Count < totale)
                {
                    XmlDocument risposta = Send("GET", Url(address, "projects.xml?limit=100&offset=" + progetti.Count), user, password, null, null);
                    XmlNodeList nodi = risposta.SelectNodes("/projects/project");
                    foreach (XmlNode nodo in nodi)
                    {
                        Project p = new Project();
                        p.Id = nodo.SelectSingleNode("identifier").InnerText;
                        p.Name = nodo.SelectSingleNode("name").InnerText;
                        progetti.Add(p);
                    }
                    // An empty page sets totale to 0, so the loop ends even when total_count
                    // claims more projects than the server returns.
                    totale = nodi.Count == 0 ? 0 : int.Parse(risposta.DocumentElement.GetAttribute("total_count"));
                }
            }
            catch (WebException)
            {
            }
            // After a WebException part way through, the projects from pages already read are
            // still returned.
            return progetti;
        }

        /// <summary>
        /// Carica gli allegati e crea il ticket; TicketCreato riceve il suo numero.
        /// </summary>
        /// <param name="issue">ticket da creare</param>
        /// <param name="_address">indirizzo del server</param>
        /// <param name="_user">utente</param>
        /// <param name="_password">password</param>
        /// <param name="attachmentsAddress">indirizzo per l'upload degli allegati</param>
        public void CreateIssue(Issue issue, string _address, string _user, string _password, string attachmentsAddress)
        {
            ticketCreato = "";
            try
            {
                StringBuilder uploads = new StringBuilder();
                if (issue.Attachments != null)
                {
                    foreach (KeyValuePair<string, string> allegato in issue.Attachments)
                    {
                        string nome = allegato.Key.Substring(allegato.Key.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
                        // The raw file bytes are posted to attachmentsAddress exactly as given,
                        // without going through Url; the token in the reply is what links the
                        // upload to the issue.
                        XmlDocument upload = Send("POST", attachmentsAddress, _user, _password, "application/octet-stream", File.ReadAllBytes(allegato.Key));
                        // Text values go through Xml so that characters such as & and < are
                        // escaped.
                        uploads.Append("<upload><token>" + Xml(upload.SelectSingleNode("/upload/token").InnerText) + "</token><filename>" + Xml(nome)
                            + "</filename><description>" + Xml(allegato.Value) + "</description><content_type>application/octet-stream</content_type></upload>");
                    }
                }
                // The numeric fields are written as plain numbers. AssignedTo is always included,
                // even when it is 0.
                string corpo = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><issue><project_id>" + issue.ProjectIntId + "</project_id><tracker_id>" + issue.TrackerId
                    + "</tracker_id><status_id>" + issue.StatusId + "</status_id><priority_id>" + issue.PriorityId + "</priority_id><subject>" + Xml(issue.Subject)
                    + "</subject><description>" + Xml(issue.Description) + "</description><assigned_to_id>" + issue.AssignedTo
                    + "</assigned_to_id><uploads type=\"array\">" + uploads + "</uploads></issue>";
                XmlDocument risposta = Send("POST", Url(_address, "issues.xml"), _user, _password, "application/xml", Encoding.UTF8.GetBytes(corpo));
                ticketCreato = risposta.SelectSingleNode("/issue/id").InnerText;
            }
            catch (WebException)
            {
                // A WebException from any upload or from the issue post ends up here; an error
                // reading an attachment file is not a WebException and reaches the caller.
                ticketCreato = "";
            }
        }

        private static string Url(string server, string risorsa)
        {
            // Trailing slashes are trimmed first, so an address with or without a final / gives
            // exactly one slash before the resource.
            return server.TrimEnd('/') + "/" + risorsa;
        }

        private static string Xml(string testo)
        {
            // A null value becomes an empty string. Escape replaces < > & " and ' with XML
            // entities.
            return SecurityElement.Escape(testo ?? "");
        }

        /// <summary>
        /// Esegue una richiesta con autenticazione basic e restituisce la risposta XML.
        /// </summary>
        private static XmlDocument Send(string metodo, string url, string utente, string pwd, string contentType, byte[] corpo)
        {
            HttpWebRequest richiesta = (HttpWebRequest)WebRequest.Create(url);
            // Loopback requests skip the proxy, so a configured system proxy is not used to reach
            // a local server.
            if (richiesta.RequestUri.IsLoopback)
            {
                richiesta.Proxy = null;
            }
            richiesta.Method = metodo;
            // The header is built by hand from UTF-8 "user:password" in Base64, so the credentials
            // go with the first request instead of waiting for a challenge.
            richiesta.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(utente + ":" + pwd));
            if (corpo != null)
            {
                richiesta.ContentType = contentType;
                // The length is set before the request stream is opened, and the body is written
                // in a single call.
                richiesta.ContentLength = corpo.Length;
                using (Stream s = richiesta.GetRequestStream())
                {
                    s.Write(corpo, 0, corpo.Length);
                }
            }
            XmlDocument doc = new XmlDocument();
            using (WebResponse risposta = richiesta.GetResponse())
            using (Stream s = risposta.GetResponseStream())
            {
                // A reply body that is not XML throws from Load, and the callers' WebException
                // handlers do not catch that.
                doc.Load(s);
            }
            return doc;
        }
    }

    /// <summary>
    /// Ticket da creare sul server.
    /// </summary>
    public class Issue
    {
        public int ProjectIntId { get; set; }
        public string ProjectId { get; set; }
        public int TrackerId { get; set; }
        public int StatusId { get; set; }
        public int PriorityId { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
        public int AssignedTo { get; set; }
        /// <summary>
        /// Allegati: percorso del file e descrizione.
        /// </summary>
        public List<KeyValuePair<string, string>> Attachments { get; set; }
    }

    /// <summary>
    /// Progetto del server: identificativo e nome.
    /// </summary>
    public class Project
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
