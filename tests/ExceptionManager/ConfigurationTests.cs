/*
 * Checks how ExceptionManager's Configuration stores, rereads, rewrites and checks its encrypted
 * settings file. FilesystemTool's encryption is also checked directly. The collection attribute
 * keeps these tests from running in parallel with other classes of the same xUnit collection. Each
 * test reads the file right after NewConfiguration, so that helper has already written it under
 * ProgramPath.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using CalneRen;
using ExceptionManager;
using Xunit;
using static Tests.ExceptionManager.Helpers;

namespace Tests.ExceptionManager
{
    // The encrypted configuration file of part 002.
    [Collection("ExceptionManager forms")]
    public class ConfigurationTests
    {
        /// <summary>
        /// Where CreateConfigurationFile writes: the configuration file name joined to the program
        /// folder.
        /// </summary>
        private static string File_(Configuration c) => Path.Combine(c.ProgramPath, c.ConfigFile);

        [Fact]
        public void Configuration_is_written_encrypted_read_back_updated_and_verified()
        {
            Configuration c = NewConfiguration();
            // The root tag's name is absent from the stored text, which shows the file is not kept
            // as plain XML.
            Assert.DoesNotContain("CONFIGURATION", File.ReadAllText(File_(c)));

            Configuration letta = new Configuration();
            letta.ReadConfigurationFile(c.ProgramPath);
            Assert.Equal(new object[] { c.ProgramPath, c.ID, c.IntID, c.Versione, c.Ticket, c.AttachmentAddress, c.User, c.Password, c.DebuggerID },
                new object[] { letta.ProgramPath, letta.ID, letta.IntID, letta.Versione, letta.Ticket, letta.AttachmentAddress, letta.User, letta.Password, letta.DebuggerID });

            // Update of one field: the others stay.
            letta.Mail = "nuova@example.com";
            // Rewriting over an existing file changes the mail and leaves the stored ticket
            // address as it was.
            letta.CreateConfigurationFile(c.ProgramPath);
            Configuration aggiornata = new Configuration();
            aggiornata.ReadConfigurationFile(c.ProgramPath);
            Assert.Equal("nuova@example.com", aggiornata.Mail);
            Assert.Equal(c.Ticket, aggiornata.Ticket);

            Assert.True(c.ConfrontaVersione());
            Assert.True(c.VerifyConfigFile());
            // VerifyConfigFile compares the object's values with the file, so changing the ticket
            // only in memory makes the check fail.
            c.Ticket = "http://altro.example/";
            Assert.False(c.VerifyConfigFile());
        }

        [Fact]
        public void Properties_left_unset_keep_the_stored_values_and_pass_VerifyConfigFile()
        {
            Configuration c = NewConfiguration();
            // The mail alone, updated by a configuration whose other fields are left unset.
            new Configuration { Mail = "nuova@example.com" }.CreateConfigurationFile(c.ProgramPath);
            Configuration letta = new Configuration();
            letta.ReadConfigurationFile(c.ProgramPath);
            Assert.Equal(new object[] { c.ProgramPath, c.ID, c.IntID, c.Ticket, c.AttachmentAddress, c.User, c.Password, c.DebuggerID, "nuova@example.com" },
                new object[] { letta.ProgramPath, letta.ID, letta.IntID, letta.Ticket, letta.AttachmentAddress, letta.User, letta.Password, letta.DebuggerID, letta.Mail });
            // Nor do they count as a mismatch in the check of the file.
            Assert.True(new Configuration { ProgramPath = c.ProgramPath }.VerifyConfigFile());
        }

        [Fact]
        public void A_file_of_an_older_version_fails_ConfrontaVersione_and_VerifyConfigFile()
        {
            Configuration c = NewConfiguration();
            // The file is decrypted to a temporary copy, its CONFIGFILEVERSION is set to 0.3, and
            // it is encrypted back in place, so only the version differs.
            string plain = Path.GetTempFileName();
            FilesystemTool.DecriptaFile(File_(c), plain);
            XmlDocument doc = new XmlDocument();
            doc.Load(plain);
            doc.GetElementsByTagName("CONFIGFILEVERSION")[0].InnerText = "0.3";
            doc.Save(plain);
            FilesystemTool.CriptaFile(plain, File_(c));

            Assert.False(c.ConfrontaVersione());
            Assert.False(c.VerifyConfigFile());
            // No file at all fails the same way.
            Assert.False(new Configuration { ProgramPath = c.ProgramPath + "_assente" }.VerifyConfigFile());
        }

        [Fact]
        public void CriptaFile_hides_the_content_and_DecriptaFile_gives_it_back_byte_for_byte()
        {
            // An empty file, 16 bytes and 1000 bytes; byte values are i * 7 wrapped to 0-255, so i
            // = 37 gives 259, stored as 3.
            foreach (int size in new[] { 0, 16, 1000 })
            {
                byte[] data = Enumerable.Range(0, size).Select(i => (byte)(i * 7)).ToArray();
                string source = Path.GetTempFileName(), encrypted = Path.GetTempFileName(), back = Path.GetTempFileName();
                File.WriteAllBytes(source, data);
                FilesystemTool.CriptaFile(source, encrypted);
                FilesystemTool.DecriptaFile(encrypted, back);
                // Even for the empty source, the encrypted file differs from it, so encryption
                // gives a non-empty output.
                Assert.NotEqual(data, File.ReadAllBytes(encrypted));
                Assert.Equal(data, File.ReadAllBytes(back));
            }
        }
    }
}
