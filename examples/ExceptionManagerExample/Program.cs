using System;
using System.Collections.Generic;
using System.IO;
using ExceptionManager;

namespace ExceptionManagerExample
{
    /// <summary>
    /// A host program: it configures ExceptionManager (the ticket server's settings come from the
    /// REDMINE_* variables of scripts/redmine.env), catches an exception and hands it to Manager.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Configuration c = new Configuration
            {
                ProgramPath = Path.Combine(Path.GetTempPath(), "ExceptionManagerExample"),
                ID = Env("REDMINE_PROJECT"),
                IntID = int.Parse(Env("REDMINE_PROJECT_ID")),
                Versione = new Version(1, 0),
                Ticket = Env("REDMINE_TICKET_ADDRESS"),
                AttachmentAddress = Env("REDMINE_ATTACHMENT_ADDRESS"),
                User = Env("REDMINE_USER"),
                Password = Env("REDMINE_PASSWORD"),
                DebuggerID = Env("REDMINE_USER_ID"),
                Azienda = "",
                Mail = ""
            };
            c.CreateConfigurationFile(c.ProgramPath);
            Manager manager = new Manager();

            // At start-up: the reports saved earlier, if the user asked to be reminded of them.
            manager.InviaSegnalazioniSalvate(true, c);

            int[] valori = { 10, 0 };
            try
            {
                Console.WriteLine(valori[0] / valori[1]);
            }
            catch (Exception exc)
            {
                string log = Path.Combine(c.ProgramPath, "example.log");
                File.WriteAllText(log, "valori: 10, 0");
                manager.CatturaEccezione(exc, c,
                    new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("valori[1]", valori[1]) },
                    new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("Esempio", "ExceptionManagerExample") },
                    new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(log, "log dell'esempio") });
            }
        }

        private static string Env(string name) => Environment.GetEnvironmentVariable(name);
    }
}
