// Stand-in for WMI (System.Management): answers Win32_OperatingSystem with this machine's operating system.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        /// <summary>
        /// One object for "SELECT ... FROM Win32_OperatingSystem", none for any other class.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            List<ManagementObject> objects = new List<ManagementObject>();
            string[] words = query.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int from = Array.FindIndex(words, w => w.Equals("FROM", StringComparison.OrdinalIgnoreCase));
            // A WHERE clause and the selected property names are ignored, and any class other than
            // Win32_OperatingSystem gives an empty collection; WMI itself filters by the clause
            // and answers other classes.
            if (from >= 0 && from + 1 < words.Length && words[from + 1].Equals("Win32_OperatingSystem", StringComparison.OrdinalIgnoreCase))
            {
                ManagementObject os = new ManagementObject();
                // Only Caption is filled, from PRETTY_NAME or Environment.OSVersion; WMI gives all
                // of the class's properties.
                os.Properties.Add(new PropertyData("Caption", "CIM_ManagedSystemElement", OperatingSystemName()));
                objects.Add(os);
            }
            return new ManagementObjectCollection(objects);
        }

        private static string OperatingSystemName()
        {
            const string release = "/etc/os-release";
            if (File.Exists(release))
            {
                foreach (string line in File.ReadAllLines(release))
                {
                    if (line.StartsWith("PRETTY_NAME="))
                    {
                        return line.Substring("PRETTY_NAME=".Length).Trim('"');
                    }
                }
            }
            return Environment.OSVersion.ToString();
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> list)
        {
            objects = list;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        public PropertyDataCollection Properties { get; } = new PropertyDataCollection();
    }

    public class PropertyDataCollection : IEnumerable
    {
        private readonly List<PropertyData> properties = new List<PropertyData>();

        internal void Add(PropertyData property)
        {
            properties.Add(property);
        }

        public IEnumerator GetEnumerator()
        {
            return properties.GetEnumerator();
        }
    }

    public class PropertyData
    {
        internal PropertyData(string name, string origin, object value)
        {
            Name = name;
            Origin = origin;
            Value = value;
        }

        public string Name { get; }
        public string Origin { get; }
        public object Value { get; }
    }
}
