namespace Compilatore_Universale
{
    /// <summary>
    /// An audio section of the show, as read from the CSV.
    /// </summary>
    public class SectionPath
    {
        /// <summary>
        /// 0 for a section opened by a marker row, 1 for the single default section.
        /// </summary>
        public int Type { get; set; }

        public int ID_Section { get; set; }

        public string Name { get; set; }

        public string Music_Path { get; set; }

        /// <summary>
        /// The length of the section in seconds.
        /// </summary>
        public double Duration { get; set; }
    }
}
