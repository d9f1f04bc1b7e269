/*
 * Tests the CSV readers of the show compiler on files built row by row in a per-test temporary
 * folder. Rows are assembled by column index with Row, and the XML loaders are run inside a
 * wrapping root element by Load. Their output is then queried by object class and attribute name
 * with Values. Section tests use a seven-line show header, and the old-format tests use a
 * 29-column comma header.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Compilatore_Universale;
using Pyro2009Compiler;
using Xunit;

namespace Tests.CompilatoreUniversale
{
    public class CsvTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder, which
        /// Dispose deletes with all the CSVs written into it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "cu_" + Guid.NewGuid().ToString("N"));

        public CsvTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        private string WriteCsv(params string[] lines)
        {
            string path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllLines(path, lines, Encoding.GetEncoding("ISO-8859-1"));
            return path;
        }

        // A row of the given width with the given columns filled: Row(18, '\t', 1, "00:01:00", 17, "2")
        private static string Row(int width, char delimiter, params object[] columnsAndValues)
        {
            // Columns not named stay empty; the rest come in index-value pairs, and values go
            // through ToString so ints can be passed. Row(4, ',', 1, "x", 3, 7) gives ",x,,7".
            string[] c = Enumerable.Repeat("", width).ToArray();
            for (int i = 0; i < columnsAndValues.Length; i += 2)
            {
                c[(int)columnsAndValues[i]] = columnsAndValues[i + 1].ToString();
            }
            return string.Join(delimiter.ToString(), c);
        }

        // A 29-column comma row of the old formats
        private static string Old(string predelay, string position, int exitId, string positionName, string device, int instance, int exit, string shell)
        {
            // The old layout: predelay in column 2, "x y z" position in 5, exit id in 6, position
            // name in 14, device in 16, device instance in 17, exit in 19 and shell in 21.
            return Row(29, ',', 2, predelay, 5, position, 6, exitId, 14, positionName, 16, device, 17, instance, 19, exit, 21, shell);
        }

        /// <summary>
        /// Only the width of this header matters: the loaders give up on a header of any other
        /// width (see the 28-column test).
        /// </summary>
        private static readonly string OldHeader = Row(29, ',', 0, "h");

        // Runs a loader on a writer wrapped in a root element; gives back its result and the objects written
        private static XElement[] Load(Func<XmlWriter, int> load, out int result)
        {
            // The loaders write sibling object elements, so a "show" root is opened around them to
            // keep the XML well formed for XElement.Parse; the loader's int is passed out through
            // result.
            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml))
            {
                writer.WriteStartElement("show");
                result = load(writer);
                writer.WriteEndElement();
            }
            return XElement.Parse(xml.ToString()).Elements("object").ToArray();
        }

        private static string[] Values(XElement[] objects, string cls, string attribute)
        {
            // The objects come back in written order. First throws if an object of that class
            // lacks the named attribute, which fails the test instead of skipping the object.
            return objects.Where(o => (string)o.Attribute("class") == cls)
                .Select(o => o.Elements("attribute").First(a => (string)a.Attribute("name") == attribute).Value).ToArray();
        }

        private string ShowCsv(params string[] rows)
        {
            // The second and third lines give the name and music of the default section, and the
            // last line is the 18-column tab header that the rows follow.
            string[] head = { "42", "Festa", "/music/show.wav", "Categoria", "2020-06-01", "Melara", Row(18, '\t', 0, "h", 17, "h") };
            return WriteCsv(head.Concat(rows).ToArray());
        }

        private static string Marker(string time, int track, string music)
        {
            // A track marker: time in column 1, music path in column 5, track in column 17.
            return Row(18, '\t', 1, time, 5, music, 17, track);
        }

        private static string Shot(string time, int track)
        {
            return Row(18, '\t', 0, 1, 1, time, 2, "1.5", 4, "0.1", 10, "P1", 11, "dev", 13, 5, 14, 1, 15, "shell", 17, track);
        }

        [Fact]
        public void GetSectionsFromCSV_OneSectionPerTrackMarker()
        {
            // Four markers over two tracks give two sections, each with the music of its track's
            // first marker; the closing markers add none, and the one with empty music doesn't
            // either.
            string path = ShowCsv(Marker("00:00:10", 1, "/music/a.wav"), Shot("00:00:12", 1), Marker("00:01:00", 1, ""),
                Marker("00:02:00", 2, "/music/b.mp3"), Shot("00:02:03.5", 2), Marker("00:03:00", 2, "/music/b.mp3"));

            var sections = CSV.GetSectionsFromCSV(path);

            Assert.Equal(new[] { "0 1 /music/a.wav", "0 2 /music/b.mp3" }, sections.Select(s => s.Type + " " + s.ID_Section + " " + s.Music_Path));
            // the file is closed again: nothing keeps it from being opened for writing alone
            using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        }

        [Fact]
        public void GetSectionsFromCSV_WithoutMarkers_GivesTheDefaultSection()
        {
            string path = ShowCsv(Shot("00:00:12", 1), Shot("00:00:20", 1));

            var section = Assert.Single(CSV.GetSectionsFromCSV(path));

            // With no marker, the single section has type 1 and id 1, and it takes its name and
            // music from the header's second and third lines ("Festa", "/music/show.wav").
            Assert.Equal("1 1 Festa /music/show.wav", section.Type + " " + section.ID_Section + " " + section.Name + " " + section.Music_Path);
        }

        [Fact]
        public void CSV_Load_old_old_SharesShellsDevicesAndPositions()
        {
            string path = WriteCsv(OldHeader,
                Old("1.5", "10 -5 2.5", 1, "P1", "dev", 5, 1, "shellA"),
                Old("2.25", "10 -5 2.5", 2, "P1", "dev", 5, 2, "shellA"),
                Old("3.1256", "1 2 3", 3, "P2", "dev2", 6, 1, "shellB"));

            int result;
            XElement[] objects = Load(w => CSV.CSV_Load_old_old(path, w, dir, ""), out result);

            // 3125 matches the section's 3.125 s duration in milliseconds; the fourth decimal of
            // the last predelay, 3.1256, is dropped rather than rounded.
            Assert.Equal(3125, result);
            Assert.Equal(new[] { "1", "2", "3" }, Values(objects, "Sequence", "id"));
            Assert.Equal(new[] { "1", "2", "1" }, Values(objects, "Channel", "number"));
            Assert.Equal(new[] { "shellA", "shellB" }, Values(objects, "Shell", "internalname"));
            Assert.Equal(new[] { "1", "1", "2" }, Values(objects, "ShellInstance", "shell_id"));
            // The control device and its position are always written first, which shifts the ids:
            // "dev" is device 2 and "dev2" device 3, and the two rows on dev instance 5 share one
            // DeviceInstance.
            Assert.Equal(new[] { "Master 999 Touch", "dev", "dev2" }, Values(objects, "Device", "name"));
            Assert.Equal(new[] { "1", "2", "3" }, Values(objects, "DeviceInstance", "device_id"));
            Assert.Equal(new[] { "1", "5", "6" }, Values(objects, "DeviceInstance", "id"));
            Assert.Equal(new[] { "____control_position____", "P1", "P2" }, Values(objects, "Position", "name"));
            // Positions split "x y z" on spaces: P1's "10 -5 2.5" gives x 10 and z 2.5, after the
            // control position at x -100, z 0.
            Assert.Equal(new[] { "-100", "10", "1" }, Values(objects, "Position", "x"));
            Assert.Equal(new[] { "0", "2.5", "3" }, Values(objects, "Position", "z"));
            Assert.Equal(new[] { "3.125" }, Values(objects, "Section", "duration"));
        }

        [Fact]
        public void CSV_Load_old_DedupesDevicesAndSkipsRepeatedExits()
        {
            string path = WriteCsv(OldHeader,
                Old("1", "1 2 3", 1, "P1", "dev", 5, 1, "s"),
                Old("2", "4 5 6", 2, "P2", "dev", 6, 2, "s"),
                Old("3", "0 0 0", 3, "P1", "dev", 7, 3, "s"),
                Old("4", "0 0 0", 3, "P1", "dev", 8, 4, "s"),
                Old("5", "0 0 0", 0, "P1", "dev", 5, 5, "t"));

            int result;
            XElement[] objects = Load(w => CSV.CSV_Load_old(path, w, dir, ""), out result);

            Assert.Equal(5500, result);
            Assert.Equal(new[] { "0", "1", "2", "4" }, Values(objects, "Channel", "number"));
            // Row 4 repeats exit id 3, so it writes no device instance (its instance 8 is absent).
            // The same device at new instances gets " (A)" and then " (1)" appended, while row 5's
            // instance 5 reuses the first.
            Assert.Equal(new[] { "Master 999 Touch", "dev", "dev (A)", "dev (A) (1)" }, Values(objects, "DeviceInstance", "name"));
            Assert.Equal(new[] { "1", "5", "6", "7" }, Values(objects, "DeviceInstance", "id"));
            Assert.Equal(new[] { "____control_position____", "P1", "P2" }, Values(objects, "Position", "name"));
            // P1 keeps the position of its first row (1 2 3), and later P1 rows with 0 0 0 don't
            // change it.
            Assert.Equal(new[] { "-100", "1", "4" }, Values(objects, "Position", "x"));
            Assert.Equal(new[] { "s", "t" }, Values(objects, "Shell", "internalname"));
            Assert.Equal(new[] { "1", "1", "1", "2" }, Values(objects, "ShellInstance", "shell_id"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void OldFormats_HeaderNotOf29Columns_WritesNothing(bool old)
        {
            // The data row is valid; only the header's 28 columns make both loaders return 0 and
            // write nothing.
            string path = WriteCsv(Row(28, ',', 0, "h"), Old("1", "0 0 0", 1, "P1", "dev", 5, 1, "s"));

            int result;
            XElement[] objects = Load(w => old ? CSV.CSV_Load_old(path, w, dir, "") : CSV.CSV_Load_old_old(path, w, dir, ""), out result);

            Assert.Equal(0, result);
            Assert.Empty(objects);
        }

        [Fact]
        public void CsvStream_KeepsEmptyAndQuotedFields()
        {
            CsvStream csv = new CsvStream(new StringReader("a,,\"b,c\",\"d\"\"e\",\nshort\n"));

            // A doubled quote inside quotes becomes one quote, and the trailing comma adds a final
            // empty field; the next row is not padded to this row's width, and the end of input
            // gives null.
            Assert.Equal(new[] { "a", "", "b,c", "d\"e", "" }, csv.GetNextRow(','));
            Assert.Equal(new[] { "short" }, csv.GetNextRow(','));
            Assert.Null(csv.GetNextRow(','));
        }
    }
}
