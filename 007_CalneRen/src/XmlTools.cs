using System.IO;
using System.Xml;

namespace CalneRen
{
    public static class XmlTools
    {
        /// <summary>
        /// Scrive nell'indice dell'archivio un elemento SHOW per lo show la cui cartella contiene resumeFilePath:
        /// EntryForRepository è il nome della cartella, dentro c'è il contenuto XML del file di riepilogo.
        /// Se il file di riepilogo non esiste non scrive nulla e ritorna false.
        /// </summary>
        public static bool AddResumeShowNode(XmlWriter xw, string resumeFilePath)
        {
            if (!File.Exists(resumeFilePath))
                return false;
            XmlDocument resume = new XmlDocument();
            resume.Load(resumeFilePath);
            xw.WriteStartElement("SHOW");
            xw.WriteAttributeString("EntryForRepository", Path.GetFileName(Path.GetDirectoryName(resumeFilePath)));
            resume.DocumentElement.WriteTo(xw);
            xw.WriteEndElement();
            return true;
        }
    }
}
