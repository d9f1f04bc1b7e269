using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Pyro2009Compiler
{
    /// <summary>
    /// Reads a CSV text one row at a time.
    /// </summary>
    public class CsvStream
    {
        private readonly TextReader reader;

        public CsvStream(TextReader reader)
        {
            this.reader = reader;
        }

        /// <summary>
        /// Reads the next row and splits it into its fields.
        /// </summary>
        /// <param name="delimiter">The character between the fields.</param>
        /// <returns>The fields of the row, empty ones included, so a row has one field more than its delimiters;
        /// a field in double quotes may hold the delimiter, and "" inside it stands for one quote.
        /// At the end of the text null is returned.</returns>
        public List<string> GetNextRow(char delimiter)
        {
            string text = reader.ReadLine();
            if (text == null)
            {
                return null;
            }

            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"')
                    {
                        field.Append(c);
                    }
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (c == '"' && field.Length == 0)
                {
                    quoted = true;
                }
                else if (c == delimiter)
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }
            row.Add(field.ToString());
            return row;
        }
    }
}
