/*
 * Runs XMLtool's index operations on temp archives built by Arc: generating archive.xml, reading
 * and renaming its name, and adding, replacing and dropping show entries. It also checks the
 * results for a wrongly named folder, a damaged index and a show folder without resume.xml.
 * Arc.Shows reads the entries back as EntryForRepository=title for comparison.
 */
using System.Collections.Generic;
using System.IO;
using OpenArchiveOrDirectory;
using Xunit;
using R = OpenArchiveOrDirectory.XMLtool.GenerateArchiveXmlResult;

namespace Tests.OpenArchiveOrDirectory
{
    public class XmlToolTests
    {
        [Fact]
        public void GenerateThenGetArchiveName()
        {
            string a = Arc.NewArchive("show1");
            // A folder without resume.xml is expected to be left out of the index, so only show1
            // is listed.
            Directory.CreateDirectory(Path.Combine(a, "noResume"));
            Assert.Equal(R.OK, XMLtool.GenerateArchiveXml(a, "Mio", Arc.V));
            Assert.Equal("Mio", XMLtool.GetArchiveName(Arc.Index(a), out bool error));
            Assert.False(error);
            Assert.Equal("show1=show1", Arc.Shows(a));
        }

        [Fact]
        public void RenameKeepsTheShows()
        {
            string a = Arc.NewArchive("show1");
            XMLtool.GenerateArchiveXml(a, "Mio", Arc.V);
            Assert.Equal(R.OK, XMLtool.RenameArchiveXmlResult(a, "Nuovo", Arc.V));
            Assert.Equal("Nuovo", XMLtool.GetArchiveName(Arc.Index(a)));
            Assert.Equal("show1=show1", Arc.Shows(a));
        }

        [Fact]
        public void UpdateAddsAShowThenReplacesOneInPlace()
        {
            string a = Arc.NewArchive("show1");
            XMLtool.GenerateArchiveXml(a, "Mio", Arc.V);
            Arc.Show(a, "show2", "two");
            Assert.Equal(R.OK, XMLtool.UpdateAddShowToArchiveXml(a, "show2", Arc.V));
            // Rewriting show1's resume with a new title and updating again is expected to replace
            // its entry in place, so the order stays show1, show2.
            Arc.Show(a, "show1", "one bis");
            Assert.Equal(R.OK, XMLtool.UpdateAddShowToArchiveXml(a, "show1", Arc.V));
            Assert.Equal("show1=one bis,show2=two", Arc.Shows(a));
            Assert.Equal("Mio", XMLtool.GetArchiveName(Arc.Index(a)));
        }

        [Fact]
        public void DeleteDropsTheShow_BothOverloads()
        {
            string a = Arc.NewArchive("show1", "show2", "show3");
            XMLtool.GenerateArchiveXml(a, "Mio", Arc.V);
            Assert.Equal(R.OK, XMLtool.DeleteShowFromArchiveXml(a, "show1", Arc.V, XMLtool.Fixed_adsn_delgate));
            List<string> told = new List<string>();
            // This overload also takes a callback, expected to be called once with the archive
            // path, a separator and the show name; the test's callback returns true.
            Assert.Equal(R.OK, XMLtool.DeleteShowFromArchiveXml(a, "show3", Arc.V, p => { told.Add(p); return true; }, XMLtool.Fixed_adsn_delgate));
            // A show that the index does not list, with no delete callback: the index stays as it is.
            Arc.Show(a, "show4", "four");
            Assert.Equal(R.OK, XMLtool.DeleteShowFromArchiveXml(a, "show4", Arc.V, null, XMLtool.Fixed_adsn_delgate));
            Assert.Equal("show2=show2", Arc.Shows(a));
            Assert.Equal(new[] { a + Path.DirectorySeparatorChar + "show3" }, told);
        }

        [Fact]
        public void WronglyNamedArchiveFolderIsErrorPath()
        {
            string wrong = Path.Combine(Arc.Temp(), "Archivio");
            // A folder name other than Arc.Folder is expected to be refused, and the folder is not
            // created.
            Assert.Equal(R.ErrorPath, XMLtool.GenerateArchiveXml(wrong, "Mio", Arc.V));
            Assert.False(Directory.Exists(wrong));
        }

        [Fact]
        public void DamagedIndexIsRebuiltUnderTheDefaultName()
        {
            string a = Arc.NewArchive("show1");
            File.WriteAllText(Arc.Index(a), "<ARCHIVEMODEL broken");
            Assert.Equal(R.OK, XMLtool.GenerateArchiveXml(a, "Mio", Arc.V));
            // The name given is not used: an index rebuilt over a damaged one is expected to carry
            // the default name.
            Assert.Equal("PyroShow Archive", XMLtool.GetArchiveName(Arc.Index(a), out bool error));
            Assert.False(error);
            Assert.Equal("show1=show1", Arc.Shows(a));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void MissingResumeFileIsProjectToUpDate(bool delete)
        {
            string a = Arc.NewArchive("show1");
            XMLtool.GenerateArchiveXml(a, "Mio", Arc.V);
            Directory.CreateDirectory(Path.Combine(a, "ghost"));
            // Both update and delete on a show folder without resume.xml are expected to give
            // ProjectToUpDate and leave the index as it was.
            Assert.Equal(R.ProjectToUpDate, delete
                ? XMLtool.DeleteShowFromArchiveXml(a, "ghost", Arc.V, XMLtool.Fixed_adsn_delgate)
                : XMLtool.UpdateAddShowToArchiveXml(a, "ghost", Arc.V));
            Assert.Equal("show1=show1", Arc.Shows(a));
        }
    }
}
