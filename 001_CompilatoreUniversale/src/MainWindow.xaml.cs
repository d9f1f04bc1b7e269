using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Xml;
using Microsoft.Win32;

namespace Compilatore_Universale
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private string csvPath;
        private ObservableCollection<SectionPath> sections;

        public MainWindow()
        {
            InitializeComponent();
        }

        // Sceglie il CSV dello spettacolo e ne mostra le sezioni audio
        private void ApriCSV_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = "CSV (*.csv)|*.csv|Tutti i file (*.*)|*.*" };
            if (dialog.ShowDialog(this) == true)
            {
                csvPath = dialog.FileName;
                sections = CSV.GetSectionsFromCSV(csvPath);
                gridSezioni.ItemsSource = sections;
                btnCompila.IsEnabled = true;
            }
        }

        // Scrive l'XML dello spettacolo e, nella sua cartella, le tracce audio delle sezioni
        private void Compila_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog() { Filter = "XML (*.xml)|*.xml", FileName = Path.GetFileNameWithoutExtension(csvPath) + ".xml" };
            if (dialog.ShowDialog(this) != true)
            {
                return;
            }

            // Media scrive la traccia silenziosa in cartella + "track000.wav": la cartella finisce con il separatore
            string xml_folder = Path.GetDirectoryName(dialog.FileName) + Path.DirectorySeparatorChar;
            uint id_compilazione;
            bool ok;
            using (XmlWriter writer = XmlWriter.Create(dialog.FileName, new XmlWriterSettings() { Indent = true }))
            {
                writer.WriteStartElement("show");
                ok = CSV.CSV_Load(csvPath, sections, writer, xml_folder, string.Empty, out id_compilazione);
                writer.WriteEndElement();
            }

            MessageBox.Show(this, ok ? "Compilazione " + id_compilazione + " completata." : "Compilazione non riuscita: l'intestazione del CSV non ha 18 colonne.");
        }
    }
}
