/*
 * Drives each job of the report library from the outside, with one test per job. A test builds a
 * fresh configuration in its own temporary program folder, then hands the library call to Drive.
 * Drive plays the test's steps on whichever modal form is on top and returns the names of the
 * forms that became visible. Results are read back in three places: the status label (label5), the
 * ticket fetched again from the issue server as XML, and the report folders left under
 * ProgramPath/Exception. A report saved with buttonSalva stays on disk, and
 * InviaSegnalazioniSalvate picks it up later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using CalneRen;
using ExceptionManager;
using Xunit;
using static Tests.ExceptionManager.Helpers;

namespace Tests.ExceptionManager
{
    // The jobs of part 002 through Manager, against the Redmine server that scripts/redmine.sh starts
    // (settings from scripts/redmine.env), forms driven from a timer under Xvfb.
    [Collection("ExceptionManager forms")]
    public class ManagerTests
    {
        /// <summary>
        /// A successful send shows this text followed by the ticket numbers, so tests check only
        /// the prefix and pass the whole text to Numbers. This text has no digits, so every number
        /// found in the status is a ticket number.
        /// </summary>
        private const string Sent = "Il report è stato inviato correttamente.";
        /// <summary>
        /// A refused send shows exactly this text, with no number after it, so the tests compare
        /// the whole status to it.
        /// </summary>
        private const string Failed = "L'errore non è stato inviato indipendentemente dalla connessione dati";

        /// <summary>
        /// Without inlining, Dividi stays a frame of its own. The exception's TargetSite is then
        /// Dividi and not Caught, and the ticket subject and the saved METHOD element are compared
        /// against that TargetSite.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int Dividi(int a, int b) => a / b;

        /// <summary>
        /// Returns a really thrown DivideByZeroException, so StackTrace and TargetSite are filled
        /// in. An exception that was only constructed would have both empty, and the stack and
        /// subject checks would have nothing to compare.
        /// </summary>
        private static Exception Caught()
        {
            try { Dividi(1, 0); } catch (Exception e) { return e; }
            return null;
        }

        /// <summary>
        /// One variable, divisore = 0 boxed as Int32. The ticket shows it as "divisore = 0
        /// (System.Int32)", and a saved report holds it as VARIABLE attributes in the order type,
        /// name, value.
        /// </summary>
        private static List<KeyValuePair<string, object>> Vars() =>
            new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("divisore", 0) };

        /// <summary>
        /// One custom field, which the ticket description renders as "Cliente - ACME".
        /// </summary>
        private static List<KeyValuePair<string, string>> Custom() =>
            new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("Cliente", "ACME") };

        /// <summary>
        /// Writes a real file inside the program folder and passes it as a path-to-label pair. The
        /// sent ticket must carry it as the attachment log.txt, and a saved report must hold a copy
        /// under Attachments.
        /// </summary>
        private static List<KeyValuePair<string, string>> Log(Configuration c)
        {
            string log = Path.Combine(c.ProgramPath, "log.txt");
            File.WriteAllText(log, "riga di log");
            return new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(log, "log") };
        }

        /// <summary>Opens the dialog for a caught exception, fills it in and clicks button; returns the status text.</summary>
        private static string Report(Configuration c, string button, Exception exc = null)
        {
            // Stays null if the step never runs, which Drive would already have failed on through
            // its step count.
            string status = null;
            // Uses a single step. PerformClick runs the button handler to its end before label5 is
            // read. The step returns true, so Drive does not retry it and closes the dialog once
            // the step is done.
            Drive(() => new Manager().CatturaEccezione(exc ?? Caught(), c, Vars(), Custom(), Log(c)), f =>
            {
                Get<RichTextBox>(f, "boxCommento").Text = "divisione per zero";
                Get<TextBox>(f, "boxSocietà").Text = "Pyro";
                Get<TextBox>(f, "boxMail").Text = "test@example.com";
                Click(f, button);
                status = Get<Label>(f, "label5").Text;
                return true;
            });
            return status;
        }

        [Fact]
        public void ProgramMain_opens_the_empty_dialog_whose_buttons_only_close_it()
        {
            // Program and Main are not public, so they are found by reflection. Invoke with a null
            // argument list only works if Main takes no parameters.
            MethodInfo main = typeof(Manager).Assembly.GetType("ExceptionManager.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            List<string> seen = Drive(() => main.Invoke(null, null), f =>
            {
                Assert.Equal("", Get<TextBox>(f, "boxMessaggio").Text);
                Assert.False(Get<Button>(f, "buttonSalva").Enabled);
                Click(f, "buttonInvia");
                return true;
            });
            // With no settings the dialog's send button only closes it. Here it opened no second
            // form, so GestisciEccezione is the only name seen.
            Assert.Equal(new[] { "GestisciEccezione" }, seen);
        }

        [Fact]
        public void CatturaEccezione_Send_files_a_ticket_with_variables_custom_fields_and_attachment()
        {
            Configuration c = NewConfiguration();
            Exception exc = Caught();
            string status = Report(c, "buttonInvia", exc);

            Assert.StartsWith(Sent, status);
            // Single also checks that exactly one ticket was filed. That number is used to fetch
            // the ticket back with its attachments.
            XmlDocument t = Ticket(Numbers(status).Single());
            Assert.Equal(exc.TargetSite.ToString(), t.SelectSingleNode("/issue/subject").InnerText);
            // The ticket is assigned to the user whose id is the configuration's DebuggerID.
            Assert.Equal(Env("REDMINE_USER_ID"), t.SelectSingleNode("/issue/assigned_to/@id").Value);
            string description = t.SelectSingleNode("/issue/description").InnerText;
            foreach (string line in new[] { "*Applicazione:* " + Env("REDMINE_PROJECT_NAME"), "*Versione:* 1.2.3", "*Commento:* divisione per zero",
                "*Messaggio:* " + exc.Message, "*Target site:* " + exc.TargetSite, "divisore = 0 (System.Int32)", "Cliente - ACME", "*Azienda:* Pyro", "*E-mail:* test@example.com" })
                Assert.Contains(line, description);
            Assert.Equal("log.txt", t.SelectSingleNode("/issue/attachments/attachment/filename").InnerText);
            // A send that succeeds leaves no Exception_<n> folder behind.
            Assert.Empty(SavedReports(c));

            // Company and mail are kept in the configuration file for the next report.
            Configuration letta = new Configuration();
            // A new object is read from disk, so this proves the company and mail typed in the
            // dialog were written to the file and not just kept in memory.
            letta.ReadConfigurationFile(c.ProgramPath);
            Assert.Equal("Pyro", letta.Azienda);
            Assert.Equal("test@example.com", letta.Mail);
        }

        [Fact]
        public void CatturaEccezione_Save_writes_the_encrypted_report_that_InviaErroriSalvati_reads()
        {
            Configuration c = NewConfiguration();
            Exception exc = Caught();
            // "Completato" is the whole status after saving, and it holds no ticket number.
            Assert.Equal("Completato", Report(c, "buttonSalva", exc));

            string folder = SavedReports(c).Single();
            // The first saved report in an empty program folder gets the number 1.
            Assert.EndsWith("Exception_1", folder);
            Assert.Equal("riga di log", File.ReadAllText(Path.Combine(folder, "Attachments", "log.txt")));
            string report = Path.Combine(folder, "report.xml");
            // The file on disk does not hold the plain tag text, so it is stored encrypted.
            // DecriptaFile turns it back into XML in a temporary file.
            Assert.DoesNotContain("REPORT", File.ReadAllText(report));
            string plain = Path.GetTempFileName();
            FilesystemTool.DecriptaFile(report, plain);
            XmlDocument doc = new XmlDocument();
            doc.Load(plain);
            XmlNode var = doc.GetElementsByTagName("VARIABLE")[0];
            Assert.Equal(new[] { "System.Int32", "divisore", "0" }, var.Attributes.Cast<XmlAttribute>().Select(a => a.Value));
            Assert.Equal(exc.TargetSite.ToString(), doc.GetElementsByTagName("METHOD")[0].InnerText);
            Assert.Equal(exc.StackTrace, doc.GetElementsByTagName("STACK")[0].InnerText);
            Assert.Equal("Pyro", doc.GetElementsByTagName("AZIENDA")[0].InnerText);

            // The next report takes the next free number.
            Report(c, "buttonSalva");
            // A second save next to Exception_1 adds a folder rather than overwriting the first
            // one.
            Assert.Equal(2, SavedReports(c).Length);
        }

        [Fact]
        public void CatturaEccezione_Stack_shows_the_exception_stack()
        {
            Configuration c = NewConfiguration();
            Exception exc = Caught();
            string stack = null;
            // The first step clicks buttonStack, which opens StackForm modally while that step is
            // still running. The timer keeps ticking, so the second step runs on StackForm. Once
            // that form closes, Drive closes the dialog under it.
            List<string> seen = Drive(() => new Manager().CatturaEccezione(exc, c),
                f => { Click(f, "buttonStack"); return true; },
                f => { stack = ((StackForm)f).Stack; f.Close(); return true; });
            Assert.Equal(new[] { "GestisciEccezione", "StackForm" }, seen);
            Assert.Equal(exc.StackTrace, stack);
        }

        [Fact]
        public void CatturaEccezione_opens_nothing_without_a_required_setting_or_an_exception()
        {
            // Three ways to leave out a required setting: an empty ticket address, a project
            // number of 0, or an empty debugger id. Each case gets its own fresh configuration.
            foreach (Action<Configuration> missing in new Action<Configuration>[] { c => c.Ticket = "", c => c.IntID = 0, c => c.DebuggerID = "" })
            {
                Configuration c = NewConfiguration();
                missing(c);
                // Drive with no steps would record and close any form that became visible, so an
                // empty list means nothing was shown at all.
                Assert.Empty(Drive(() => new Manager().CatturaEccezione(Caught(), c)));
            }
            Assert.Empty(Drive(() => new Manager().CatturaEccezione(null, NewConfiguration())));
        }

        [Fact]
        public void CatturaEccezione_Send_refused_by_the_server_says_so_and_saves_nothing()
        {
            Configuration c = NewConfiguration();
            // The server rejects the login. The tests require the failure text and no saved copy,
            // so a failed send does not fall back to saving.
            c.Password = "password-sbagliata";
            Assert.Equal(Failed, Report(c, "buttonInvia"));
            Assert.Empty(SavedReports(c));
        }

        [Fact]
        public void SegnalazioneCustom_files_the_users_report()
        {
            Configuration c = NewConfiguration();
            string status = null;
            Drive(() => new Manager().SegnalazioneCustom(c, Custom()), f =>
            {
                Get<RichTextBox>(f, "boxCommento").Text = "vorrei un pulsante in più";
                Get<TextBox>(f, "boxSocietà").Text = "Pyro";
                Get<TextBox>(f, "boxMail").Text = "test@example.com";
                Click(f, "button1");
                status = Get<Label>(f, "label5").Text;
                return true;
            });
            Assert.StartsWith(Sent, status);
            // Last is used here rather than Single, so only the final number in the status is
            // taken as the ticket id.
            XmlDocument t = Ticket(Numbers(status).Last());
            Assert.StartsWith("Segnalazione utente ", t.SelectSingleNode("/issue/subject").InnerText);
            // The subject ends with " - " followed by the company typed in the form, here " -
            // Pyro".
            Assert.EndsWith(" - Pyro", t.SelectSingleNode("/issue/subject").InnerText);
            // The comment was typed as "più", but the ticket must hold "piu", so the accent is
            // dropped on the way to the server.
            Assert.Contains("*Commento:* vorrei un pulsante in piu", t.SelectSingleNode("/issue/description").InnerText);
        }

        [Fact]
        public void SegnalazioneCustom_with_a_field_left_empty_asks_for_it_and_sends_nothing()
        {
            Configuration c = NewConfiguration();
            string button = null;
            // The mail box is left empty. Clicking button1 then opens a second modal box while
            // step one waits. The second step closes that box, and step one goes on to read the
            // button text.
            List<string> seen = Drive(() => new Manager().SegnalazioneCustom(c), f =>
            {
                Get<RichTextBox>(f, "boxCommento").Text = "manca la mail";
                Get<TextBox>(f, "boxSocietà").Text = "Pyro";
                Click(f, "button1");
                button = Get<Button>(f, "button1").Text;
                return true;
            }, box => { Assert.False(box is SegnalazioneUtente); box.Close(); return true; });
            // Two forms were seen: the report form and the box that asked for the missing field.
            Assert.Equal(2, seen.Count);
            // The button still reads "Invia" after the refused click, and nothing was filed.
            Assert.Equal("Invia", button);
        }

        [Fact]
        public void InviaSegnalazioniSalvate_sends_two_saved_reports_as_two_tickets_and_removes_them()
        {
            Configuration c = NewConfiguration();
            // Two saves in one program folder give Exception_1 and Exception_2, which are then
            // sent in one go.
            Report(c, "buttonSalva");
            Report(c, "buttonSalva");
            string status = null;
            Drive(() => new Manager().InviaSegnalazioniSalvate(false, c), f =>
            {
                Click(f, "button1");
                status = Get<Label>(f, "label5").Text;
                return true;
            });

            // The status lists one ticket number per saved report, so two numbers are expected.
            int[] tickets = Numbers(status);
            Assert.Equal(2, tickets.Length);
            foreach (int id in tickets)
            {
                XmlDocument t = Ticket(id);
                Assert.Contains("*Applicazione:* " + Env("REDMINE_PROJECT_NAME"), t.SelectSingleNode("/issue/description").InnerText);
                Assert.Contains("divisore = 0 (System.Int32)", t.SelectSingleNode("/issue/description").InnerText);
                Assert.Equal("log.txt", t.SelectSingleNode("/issue/attachments/attachment/filename").InnerText);
            }
            // Each report that was filed has its folder removed.
            Assert.Empty(SavedReports(c));
        }

        [Fact]
        public void InviaSegnalazioniSalvate_keeps_the_reports_it_could_not_file()
        {
            // A report whose DEBUGGERID is not a number, and one the server refuses (wrong password).
            foreach (Action<Configuration> guasto in new Action<Configuration>[] { c => c.DebuggerID = "abc", c => c.Password = "password-sbagliata" })
            {
                // Each broken setting gets its own folder. The report is saved with that setting,
                // and the send then fails for it.
                Configuration c = NewConfiguration();
                guasto(c);
                Report(c, "buttonSalva");
                Drive(() => new Manager().InviaSegnalazioniSalvate(false, c), f => { Click(f, "button1"); return true; });
                // A report that could not be filed stays on disk for a later try.
                Assert.Single(SavedReports(c));
            }
        }

        [Fact]
        public void InviaSegnalazioniSalvate_at_start_up_opens_only_when_avviso_txt_is_there()
        {
            Configuration c = NewConfiguration();
            Report(c, "buttonSalva");
            // At start-up a saved report alone opens nothing.
            Assert.Empty(Drive(() => new Manager().InviaSegnalazioniSalvate(true, c)));

            File.WriteAllText(Path.Combine(c.ProgramPath, "Exception", "avviso.txt"), "");
            // Once avviso.txt is in the Exception folder, the start-up call opens the list form.
            // Drive closes it without sending, so the report stays.
            Assert.Equal(new[] { "InviaErroriSalvati" }, Drive(() => new Manager().InviaSegnalazioniSalvate(true, c)));
            Assert.Single(SavedReports(c));
        }

        [Fact]
        public void InviaSegnalazioniSalvate_with_nothing_saved_says_so()
        {
            Configuration c = NewConfiguration();
            // Only Exception_<n> folders are saved reports.
            foreach (string name in new[] { "Exception_", "Exception_x", "Altro_1" })
                Directory.CreateDirectory(Path.Combine(c.ProgramPath, "Exception", name));
            // None of the three folders has the form Exception_<n>: one has no number, one has a
            // non-numeric suffix, and one has another prefix. The one form seen is a message box,
            // which the step closes.
            List<string> seen = Drive(() => new Manager().InviaSegnalazioniSalvate(false, c), box => { box.Close(); return true; });
            Assert.Single(seen);
            Assert.DoesNotContain("InviaErroriSalvati", seen);
            // At start-up it stays silent.
            Assert.Empty(Drive(() => new Manager().InviaSegnalazioniSalvate(true, c)));
        }
    }
}
