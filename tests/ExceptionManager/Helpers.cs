using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ExceptionManager;
using Xunit;

namespace Tests.ExceptionManager
{
    // The forms of part 002 are modal: they run one after the other, never beside other tests.
    [CollectionDefinition("ExceptionManager forms", DisableParallelization = true)]
    public class FormsCollection { }

    internal static class Helpers
    {
        public static string Env(string name) => Environment.GetEnvironmentVariable(name);

        /// <summary>A program folder holding a configuration file with the settings of the test server.</summary>
        public static Configuration NewConfiguration()
        {
            string path = Path.Combine(Path.GetTempPath(), "em_" + Guid.NewGuid().ToString("N"));
            Configuration c = new Configuration
            {
                ProgramPath = path,
                ID = Env("REDMINE_PROJECT"),
                IntID = int.Parse(Env("REDMINE_PROJECT_ID")),
                Versione = new Version(1, 2, 3),
                Ticket = Env("REDMINE_TICKET_ADDRESS"),
                AttachmentAddress = Env("REDMINE_ATTACHMENT_ADDRESS"),
                User = Env("REDMINE_USER"),
                Password = Env("REDMINE_PASSWORD"),
                DebuggerID = Env("REDMINE_USER_ID"),
                Azienda = "",
                Mail = ""
            };
            c.CreateConfigurationFile(path);
            return c;
        }

        public static T Get<T>(object form, string field) =>
            (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        public static void Click(Form form, string button) => Get<Button>(form, button).PerformClick();

        /// <summary>
        /// Runs call (which opens modal forms) while a timer plays the steps, one a tick, on the form on top;
        /// a step returns false to be tried again at the next tick. Returns the types of the forms seen.
        /// Whatever is left open after the steps, or after 90 s, is closed.
        /// </summary>
        public static List<string> Drive(Action call, params Func<Form, bool>[] steps)
        {
            List<string> seen = new List<string>();
            int step = 0;
            bool posted = false;
            Exception error = null;
            DateTime end = DateTime.Now.AddSeconds(90);
            using (Timer timer = new Timer { Interval = 250 })
            {
                timer.Tick += (s, e) =>
                {
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                    if (top == null || posted)
                        return;
                    if (!seen.Contains(top.GetType().Name))
                        seen.Add(top.GetType().Name);
                    if (step < steps.Length && DateTime.Now < end)
                    {
                        // Posted, so that the timer ticks again while the step waits in a modal box.
                        int current = step++;
                        posted = true;
                        top.BeginInvoke((Action)(() =>
                        {
                            posted = false;
                            try
                            {
                                if (!steps[current](top))
                                    step = current;
                            }
                            catch (Exception ex)
                            {
                                error = ex;
                                step = steps.Length;
                            }
                        }));
                    }
                    else
                        top.Close();
                };
                timer.Start();
                call();
                timer.Stop();
            }
            if (error != null)
                throw error;
            Assert.Equal(steps.Length, step);
            return seen;
        }

        /// <summary>The ticket as the server gives it back (XML, with its attachments).</summary>
        public static XmlDocument Ticket(int id)
        {
            using (WebClient wc = new WebClient { Proxy = null })
            {
                wc.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(Env("REDMINE_USER") + ":" + Env("REDMINE_PASSWORD")));
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(wc.DownloadString(Env("REDMINE_TICKET_ADDRESS").TrimEnd('/') + "/issues/" + id + ".xml?include=attachments"));
                return doc;
            }
        }

        /// <summary>The ticket numbers written at the end of a status text.</summary>
        public static int[] Numbers(string text) =>
            System.Text.RegularExpressions.Regex.Matches(text, @"\d+").Cast<System.Text.RegularExpressions.Match>().Select(m => int.Parse(m.Value)).ToArray();

        public static string[] SavedReports(Configuration c) =>
            Directory.Exists(Path.Combine(c.ProgramPath, "Exception")) ? Directory.GetDirectories(Path.Combine(c.ProgramPath, "Exception")) : new string[0];
    }
}
