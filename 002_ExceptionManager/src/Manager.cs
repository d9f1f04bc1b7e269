/*
 * Opens the Windows Forms dialogs of the exception manager from values held in a Configuration.
 * The CatturaEccezione overloads fill any list the caller omits with an empty one. Each then
 * checks the required settings and shows the exception dialog modally, disposing it once it is
 * closed. SegnalazioneCustom opens a user-initiated report when the network is up.
 * InviaSegnalazioniSalvate scans the Exception folder under the program path for saved reports and
 * opens the resend dialog, staying silent at startup when there is nothing to do.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Net.NetworkInformation;

namespace ExceptionManager
{
    /// <summary>
    /// Stateless: every method reads only its arguments, so one instance can serve any number of
    /// calls.
    /// </summary>
    public class Manager
    {       
        /// <summary>
        /// Apre il pannello di Segnalazione dell'errore
        /// </summary>
        /// <param name="exc">L'eccezione catturata</param>
        ///<param name="c">La configurazione del programma</param>
        ///<param name="var">Dizionario con valori delle varibili locali</param>
        ///<param name="custom">Lista dei parametri personalizzati</param>
        ///<param name= "allegati">Eventuali files allegati all'errore</param>
        public void CatturaEccezione(Exception exc, Configuration c, List<KeyValuePair<string, object>> var, List<KeyValuePair<string, string>> custom, List<KeyValuePair<string, string>> allegati)
        {
            // Each string setting is only compared with "" here, so a null value still passes. If
            // any test fails, the method returns without showing anything or reporting why.
            if (exc != null && c.ID != "" && c.IntID != 0 && c.ProgramPath != "" && c.AttachmentAddress != "" && c.Ticket != "" && c.User != "" && c.Password != "" && c.DebuggerID != "" && c.ConfigFileVersion != null)
            {
                // Azienda and Mail from the configuration are not passed to the dialog.
                GestisciEccezione eccezione = new GestisciEccezione(exc, var, c.ID, c.IntID, c.Versione, c.ProgramPath, c.Ticket, c.AttachmentAddress, c.DebuggerID, c.User, c.Password, custom,allegati);
                // ShowDialog blocks until the user closes the dialog, and Dispose then releases
                // the form's window resources.
                eccezione.ShowDialog();
                eccezione.Dispose();
            }
        }

        /// <summary>
        /// Apre il pannello di Segnalazione dell'errore
        /// </summary>
        /// <param name="exc">L'eccezione catturata</param>
        /// <param name="c">La configurazione del programma</param>
        /// <param name="var">Dictionary delle variabili locali</param>
        /// <param name="allegati">Eventuali files allegati all'errore</param>
        public void CatturaEccezione(Exception exc, Configuration c, List<KeyValuePair<string, object>> var, List<KeyValuePair<string, string>> allegati)
        {
            // The custom-parameter list is empty here; all other arguments are passed to the full
            // overload's dialog unchanged.
            List<KeyValuePair<string, string>> custom = new List<KeyValuePair<string, string>>();
            if (exc != null && c.ID != "" && c.IntID != 0 && c.ProgramPath != "" && c.Ticket != "" && c.AttachmentAddress != "" && c.User != "" && c.Password != "" && c.DebuggerID != "" && c.ConfigFileVersion != null)
            {
                GestisciEccezione eccezione = new GestisciEccezione(exc, var, c.ID, c.IntID, c.Versione, c.ProgramPath, c.Ticket, c.AttachmentAddress, c.DebuggerID, c.User, c.Password, custom, allegati);
                eccezione.ShowDialog();
                eccezione.Dispose();
            }
        }

        /// <summary>
        /// Apre il pannello di Segnalazione dell'errore
        /// </summary>
        /// <param name="exc">L'eccezione catturata</param>
        /// <param name="c">La configurazione del programma</param>
        /// <param name="var">Dictionary delle variabili locali</param>
        public void CatturaEccezione(Exception exc, Configuration c, List<KeyValuePair<string, object>> var)
        {
            // Both custom parameters and attachments default to empty lists, so the dialog always
            // receives non-null collections.
            List<KeyValuePair<string, string>> custom = new List<KeyValuePair<string, string>>();
            List<KeyValuePair<string, string>> allegati = new List<KeyValuePair<string, string>>();
            if (exc != null && c.ID != "" && c.IntID != 0 && c.ProgramPath != "" && c.Ticket != "" && c.AttachmentAddress != "" && c.User != "" && c.Password != "" && c.DebuggerID != "" && c.ConfigFileVersion != null)
            {
                GestisciEccezione eccezione = new GestisciEccezione(exc, var, c.ID, c.IntID, c.Versione, c.ProgramPath, c.Ticket, c.AttachmentAddress, c.DebuggerID, c.User, c.Password, custom, allegati);
                eccezione.ShowDialog();
                eccezione.Dispose();
            }
        }

        /// <summary>
        /// Apre il pannello di Segnalazione dell'errore
        /// </summary>
        /// <param name="exc">L'eccezione catturata</param>
        /// <param name="c">La configurazione del programma</param>
        ///<param name= "allegati">Eventuali files allegati all'errore</param>
        public void CatturaEccezione(Exception exc, Configuration c, List<KeyValuePair<string, string>> allegati)
        {
            // The local-variable list defaults to empty, so the dialog shows no variable values
            // for this call.
            List<KeyValuePair<string, string>> custom = new List<KeyValuePair<string, string>>();
            List<KeyValuePair<string, object>> var = new List<KeyValuePair<string, object>>();
            if (exc != null && c.ID != "" && c.IntID != 0 && c.ProgramPath != "" && c.Ticket != "" && c.AttachmentAddress != "" && c.User != "" && c.Password != "" && c.DebuggerID != "" && c.ConfigFileVersion != null)
            {
                GestisciEccezione eccezione = new GestisciEccezione(exc, var, c.ID, c.IntID, c.Versione, c.ProgramPath, c.Ticket, c.AttachmentAddress, c.DebuggerID, c.User, c.Password, custom, allegati);
                eccezione.ShowDialog();
                eccezione.Dispose();
            }
        }

        /// <summary>
        /// Apre il pannello di Segnalazione dell'errore
        /// </summary>
        /// <param name="exc">L'eccezione catturata</param>
        /// <param name="c">La configurazione del programma</param>
        public void CatturaEccezione(Exception exc, Configuration c)
        {
            // With only an exception and a configuration, all three lists start empty.
            List<KeyValuePair<string, string>> custom = new List<KeyValuePair<string, string>>();
            List<KeyValuePair<string, object>> var = new List<KeyValuePair<string, object>>();
            List<KeyValuePair<string, string>> allegati = new List<KeyValuePair<string, string>>();
            if (exc != null && c.ID != "" && c.IntID != 0 && c.ProgramPath != "" && c.Ticket != "" && c.AttachmentAddress != "" && c.User != "" && c.Password != "" && c.DebuggerID != "" && c.ConfigFileVersion != null)
            {
                GestisciEccezione eccezione = new GestisciEccezione(exc, var, c.ID, c.IntID, c.Versione, c.ProgramPath, c.Ticket, c.AttachmentAddress, c.DebuggerID, c.User, c.Password, custom, allegati);
                eccezione.ShowDialog();
                eccezione.Dispose();
            }
        }

        /// <summary>
        /// Segnalazione inviata dall'utente di sua volontà
        /// </summary>
        /// <param name="c">configurazione</param>
        /// <param name="custom">Lista dei parametri personalizzati</param>
        public void SegnalazioneCustom(Configuration c,List<KeyValuePair<string, string>> custom)
        {
            // The network check comes first. Without a network a message is shown even if the
            // configuration is incomplete; with a network, an incomplete configuration silently
            // shows nothing.
            if (VerifyInternetConnection())
            {
                // AttachmentAddress is forwarded to the dialog but is not among the settings
                // tested here.
                if (c.ProgramPath != "" && c.ID != "" && c.IntID != 0 && c.Ticket != "" && c.User != "" && c.Password != "" && c.DebuggerID != "" && c.ConfigFileVersion != null)
                {
                    SegnalazioneUtente segnalazione = new SegnalazioneUtente(c.ProgramPath, c.ID, c.IntID, c.Versione, c.Ticket, c.AttachmentAddress, c.DebuggerID, c.User, c.Password, custom);
                    segnalazione.ShowDialog();
                }
            }
            else
            {
                MessageBox.Show(Properties.Resources.Connection_No_2, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Segnalazione inviata dall'utente di sua volontà
        /// </summary>
        /// <param name="c">configurazione</param>
        public void SegnalazioneCustom(Configuration c)
        {
            // Same as the overload above, with an empty custom-parameter list.
            List<KeyValuePair<string, string>> custom = new List<KeyValuePair<string, string>>();
            if (VerifyInternetConnection())
            {
                if (c.ProgramPath != "" && c.ID != "" && c.IntID != 0 && c.Ticket != "" && c.User != "" && c.Password != "" && c.DebuggerID != "" && c.ConfigFileVersion != null)
                {
                    SegnalazioneUtente segnalazione = new SegnalazioneUtente(c.ProgramPath, c.ID, c.IntID, c.Versione, c.Ticket, c.AttachmentAddress, c.DebuggerID, c.User, c.Password, custom);
                    segnalazione.ShowDialog();
                }
            }
            else
            {
                MessageBox.Show(Properties.Resources.Connection_No_2, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Apre il pannello di invio segnalazioni non inviate
        /// </summary>
        public void InviaSegnalazioniSalvate(bool Start, Configuration c)
        {
            // Runs the folder scan first, when a program path is set. That scan also creates the
            // EXCEPTION folder when it is missing.
            if (!string.IsNullOrEmpty(c.ProgramPath) && RilevaErroriSalvati(c.ProgramPath))
            {
                // Reached only when at least one saved report folder was found.
                if (VerifyInternetConnection())
                {
                    // Ticket, User, Password and AttachmentAddress are passed on without being
                    // tested here.
                    if (c.ProgramPath != "" && c.DebuggerID != "" && c.ConfigFileVersion != null)
                    {
                        // When called at startup, the dialog opens only if avviso.txt is present
                        // in the Exception folder. A manual call opens it whenever saved reports
                        // exist.
                        if (Start)
                        {
                            if (File.Exists(c.ProgramPath + @"\Exception\" + "avviso.txt"))
                            {
                                // Each call creates a new dialog; it is shown modally and is not
                                // disposed here.
                                InviaErroriSalvati errori = new InviaErroriSalvati(c.ProgramPath, c.Ticket, c.AttachmentAddress, c.User, c.Password);
                                errori.ShowDialog();
                            }
                        }
                        else
                        {
                            InviaErroriSalvati errori = new InviaErroriSalvati(c.ProgramPath, c.Ticket, c.AttachmentAddress, c.User, c.Password);
                            errori.ShowDialog();
                        }
                    }
                }
                else
                {
                    // At startup a missing network is silent. A manual call explains why nothing
                    // opened.
                    if (!Start)
                    {
                        MessageBox.Show(Properties.Resources.Connection_No_2, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            }
            else
            {
                // Reached when ProgramPath is empty or no saved report folder exists. Only a
                // manual call reports that there are no errors.
                if (!Start)
                {
                    MessageBox.Show(Properties.Resources.NoErrors, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        /// <summary>
        /// Controlla se é disponibile la connessione ad internet
        /// </summary>
        private bool VerifyInternetConnection()
        {
            // GetIsNetworkAvailable only reports whether some network interface is up, so true
            // does not show that the ticket server can be reached.
            bool v = false;
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                v = true;
            }
            else
            {
                v = false;
            }
            return v;
        }

        private bool RilevaErroriSalvati(string programPath)
        {
            // Collects the numbers parsed from qualifying folder names; only their count is used
            // to decide the result.
            List<int> k = new List<int>();
            string path = programPath + @"\Exception";
            bool v = false;
            // A missing Exception folder is created, and the method then returns false because k
            // is still empty.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            else if (Directory.GetDirectories(path) != null)
            {
                foreach (string a in Directory.GetDirectories(path))
                {
                    int i = 0;
                    // Splitting on both separators keeps only the last path segment, whichever
                    // separator GetDirectories returned.
                    string[] cartella = a.Split('\\', '/');
                    string cartellaSenzaNome = cartella[cartella.Length-1];
                    // For "Exception_42" the first 9 characters match "Exception", index 9 ("_")
                    // is skipped and "42" parses, so 42 is added. "Exception" alone is too short,
                    // and in "Exception_x" the part after the skipped character does not parse, so
                    // neither folder counts.
                    if (cartellaSenzaNome.Length > 9 && cartellaSenzaNome.Substring(0, 9) == "Exception" && int.TryParse(cartellaSenzaNome.Substring(10, cartellaSenzaNome.Length - 10), out i))
                    {
                        k.Add(i);
                    }
                }
            }
            // True as soon as one folder qualified, regardless of the numbers found.
            if (k.Count != 0)
            {
                v = true;
                return v;
            }
            v = false;
            return v;
        }
    }
}
