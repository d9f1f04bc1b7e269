/*
 * Converts a show description held in a delimited text file into a flat run of XML "object"
 * elements written to a caller-supplied XmlWriter. The first three are Show, master
 * DeviceInstance, Position and PositionDeviceMap records; then come per-row Sequence, Channel,
 * Shell, ShellInstance and device and position records, and finally Audio and Section records.
 * CSV_Load_old_old and CSV_Load_old read a comma-separated layout with a 29-column header.
 * CSV_Load reads a tab-separated layout with six metadata rows and an 18-column header, and splits
 * its rows into track markers and firing rows. GetSectionsFromCSV reads that same tab layout to
 * build a section list shaped like the one CSV_Load fills with durations and turns into audio
 * files. Every field goes through WriteNode, numberToAlpha adds suffixes to repeated device names,
 * and generatedShowGlobalIdentifier makes the show identifier; all ids and lookups live in locals
 * of a single call.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Pyro2009Compiler;
using System.Xml;
using System.Windows;
using System.Collections.ObjectModel;
using PyroMediaUtility;
using System.Text;
using System.Globalization;
using NAudio.Wave;

namespace Compilatore_Universale
{
    /// <summary>
    /// Converts the show CSV files to their XML representation.
    /// </summary>
    public static class CSV
    {
        /// <summary>
        /// Parses the specified CSV file and converts it to its XML representation.
        /// </summary>
        /// <param name="path_file">the full path to the CSV file to parse.</param>
        /// <param name="writer">The XMLWriter used to dump the converted data.</param>
        /// <param name="xml_folder">The folder where we dump all converted files (XML, WAV, etc.)</param>
        /// <param name="DefaultNamespace">The default Namespace URI to add to all XML nodes.</param>
        /// <returns>Gets the length in milliseconds of the audio track if successful; otherwise -- if it fails -- 0 is returned.</returns>
        public static int CSV_Load_old_old(string path_file, XmlWriter writer, string xml_folder, string DefaultNamespace)
        {
            using FileStream stream = File.OpenRead(path_file);
            // CsvStream decodes the file as ISO-8859-1 and splits each row on the delimiter passed
            // to GetNextRow; a null row means the input is exhausted, which is what ends the data
            // loop below.
            var csv = new Pyro2009Compiler.CsvStream(new StreamReader(stream, Encoding.GetEncoding("ISO-8859-1")));
            const char delimiter_character = ',';
            const byte expected_columns = 29;
            // The first row is treated as the header: only its column count is checked and none of
            // it is written. If the file is empty or the header is not exactly 29 columns wide,
            // the method returns 0 before writing any XML.
            var line = csv.GetNextRow(delimiter_character);
            if (line == null)
            {
                stream.Close();
                return 0;
            }
            if (line.Count != expected_columns)
            {
                stream.Close();
                return 0;
            }
            // These collections deduplicate across rows. Shells are keyed by the emitted Shell id
            // and devices by the emitted Device id, both holding the name. Device instances are
            // tracked by their CSV id and positions by name. Every lookup is a linear scan.
            Dictionary<int, string> _processedShells = new Dictionary<int, string>();
            Dictionary<int, string> _dedupedDevices = new Dictionary<int, string>();
            List<int> _unique_devices_instance_ids = new List<int>();
            List<string> _unique_positions = new List<string>();
            // Sequence and Channel share this counter, so data row n produces Sequence n and
            // Channel n, and its ShellInstance points at both with the same value.
            int _id_sequence = 1;
            int _shell_internalname_index = 1;
            // Id 1 goes to the master device written below; the increment after the master block
            // makes the first device read from the file id 2.
            int _id_device = 1;
            // Each data row overwrites this with its own predelay in milliseconds, so after the
            // loop it holds the last row's value; with no data rows it stays 0 and the Audio and
            // Section durations are written as 0.
            int _max_section_duration = 0;
            // The same identifier is written both as the showgid attribute and as the show_gid
            // node, so the two always agree within one output.
            string show_global_identifier = generatedShowGlobalIdentifier();

            // The Show element is built from literals apart from the identifier: fixed event name,
            // location and SMPTE25 timecode.
            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "Show");
            writer.WriteAttributeString("showgid", DefaultNamespace, show_global_identifier);

            WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", "1");
            WriteNode(writer, DefaultNamespace, "attribute", "eventname", "string", "Spettacolo Test Finale");
            WriteNode(writer, DefaultNamespace, "attribute", "location", "string", "Melara");
            WriteNode(writer, DefaultNamespace, "attribute", "timecode", "string", "SMPTE25");
            WriteNode(writer, DefaultNamespace, "attribute", "show_gid", "string", show_global_identifier);

            writer.WriteEndElement();

            // Creazione del Device per il Master
            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "Device");

            // The master Device is described entirely by constants. The capability list is a
            // single space-separated stringarray value, and several limits are passed as strings,
            // which WriteValue emits unchanged.
            WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", _id_device);
            WriteNode(writer, DefaultNamespace, "attribute", "name", "string", "Master 999 Touch");
            WriteNode(writer, DefaultNamespace, "attribute", "capabilities", "stringarray", "has_audio primary_ring is_master support_master_999_touch_format");
            WriteNode(writer, DefaultNamespace, "attribute", "channels", "integer", 1);
            WriteNode(writer, DefaultNamespace, "attribute", "rows", "integer", 1);
            WriteNode(writer, DefaultNamespace, "attribute", "year", "integer", 2012);
            WriteNode(writer, DefaultNamespace, "attribute", "multichannels", "integer", 1);
            WriteNode(writer, DefaultNamespace, "attribute", "maxsteps", "integer", 1);
            WriteNode(writer, DefaultNamespace, "attribute", "max_controllable_devices", "integer", "999");
            WriteNode(writer, DefaultNamespace, "attribute", "max_sections", "integer", "255");
            WriteNode(writer, DefaultNamespace, "attribute", "max_section_duration", "decimal", "16200");
            WriteNode(writer, DefaultNamespace, "attribute", "max_show_duration", "decimal", "144000");
            WriteNode(writer, DefaultNamespace, "attribute", "resolution_rate", "integer", "10");
            WriteNode(writer, DefaultNamespace, "attribute", "startup_time", "decimal", "1.3");
            WriteNode(writer, DefaultNamespace, "attribute", "multishot_start", "integer", "1");
            WriteNode(writer, DefaultNamespace, "attribute", "multishot_end", "integer", "1000");
            WriteNode(writer, DefaultNamespace, "attribute", "simultaneous_channels_start", "integer", "1");
            WriteNode(writer, DefaultNamespace, "attribute", "max_events", "integer", "199880");
            WriteNode(writer, DefaultNamespace, "attribute", "max_fire_occurrences", "integer", "11650");
            WriteNode(writer, DefaultNamespace, "attribute", "radio_modem_resolution_rate", "integer", "10");
            WriteNode(writer, DefaultNamespace, "attribute", "homogeneity_group", "string", "master");
            WriteNode(writer, DefaultNamespace, "attribute", "manual_show", "boolean", "false");

            writer.WriteEndElement();

            // Creazione del DeviceInstance per il Master
            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "DeviceInstance");

            // The master instance refers to device id 1 and takes instance id 1 for itself.
            WriteNode(writer, DefaultNamespace, "attribute", "device_id", "integer", _id_device);
            WriteNode(writer, DefaultNamespace, "attribute", "name", "string", "Master 999 Touch");
            WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", 1);

            writer.WriteEndElement();

            // Creazione della Position per il Master
            writer.WriteStartElement("object", DefaultNamespace);
            // The master gets a reserved position name at x = -100, y = 0, z = 0. The
            // PositionDeviceMap that follows ties the master's name to that position name, so the
            // link is made by names rather than ids.
            writer.WriteAttributeString("class", DefaultNamespace, "Position");

            WriteNode(writer, DefaultNamespace, "attribute", "name", "string", "____control_position____");
            WriteNode(writer, DefaultNamespace, "attribute", "x", "decimal", -100);
            WriteNode(writer, DefaultNamespace, "attribute", "y", "decimal", 0);
            WriteNode(writer, DefaultNamespace, "attribute", "z", "decimal", 0);
            
            writer.WriteEndElement();

            // Creazione della PositionDeviceMap per il Master
            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "PositionDeviceMap");

            WriteNode(writer, DefaultNamespace, "attribute", "element", "string", "Master 999 Touch");
            WriteNode(writer, DefaultNamespace, "attribute", "group", "string", "____control_position____");
            
            writer.WriteEndElement();
            // Creazione Device e DeviceInstance - fine

            _id_device++;

            while ((line = csv.GetNextRow(delimiter_character)) != null)
            {
                // Field 2 is the predelay in seconds, parsed with the invariant culture so a dot
                // is the decimal separator. It is then scaled and truncated to milliseconds:
                // "12.3456" becomes 12345. TryParse results are ignored throughout, so an empty or
                // malformed field becomes 0 instead of stopping the conversion.
                decimal _predelay;
                decimal.TryParse(line[2], NumberStyles.Any, CultureInfo.InvariantCulture, out _predelay);
                // Conversione in millisecondi del predelay
                _max_section_duration = (int)(1000 * _predelay);
                decimal _angle;
                decimal.TryParse(line[13], NumberStyles.Any, CultureInfo.InvariantCulture, out _angle);
                // Unlike the decimal fields, the exit number goes through int.Parse, so an empty
                // or non-numeric field 19 throws and leaves the writer with a partial document.
                // The value is written unchanged here.
                int _exit_number = int.Parse(line[19]);
                decimal _duration;
                decimal.TryParse(line[4], NumberStyles.Any, CultureInfo.InvariantCulture, out _duration);
                decimal _prefire_delay;
                decimal.TryParse(line[9], NumberStyles.Any, CultureInfo.InvariantCulture, out _prefire_delay);
                string _originalname = line[10];
                decimal _caliber;
                decimal.TryParse(line[11], NumberStyles.Any, CultureInfo.InvariantCulture, out _caliber);
                string _category = line[12];
                string _description = line[15];
                string _shell_internalname = line[21];
                // An empty provider column becomes null, which makes WriteNode emit a null="null"
                // marker instead of an empty string.
                object _provider_internalname = string.IsNullOrEmpty(line[22]) ? null : line[22];
                string _position = line[5];
                string _position_name = line[14];
                string _device_name = line[16];
                // Field 17 is the device instance id; int.Parse throws on non-numeric text, as
                // with the exit number.
                int _device_instance_id = int.Parse(line[17]);
                string _exit_numberStr = line[28];

                // Every sequence in this layout belongs to section 1, the only Section written at
                // the end.
                writer.WriteStartElement("object", DefaultNamespace);
                writer.WriteAttributeString("class", DefaultNamespace, "Sequence");

                WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", _id_sequence);
                WriteNode(writer, DefaultNamespace, "attribute", "section_id", "integer", "1");

                writer.WriteEndElement();

                writer.WriteStartElement("object", DefaultNamespace);
                writer.WriteAttributeString("class", DefaultNamespace, "Channel");

                // The Channel ties the row to its device instance and exit, and reuses the
                // sequence id as its own id.
                WriteNode(writer, DefaultNamespace, "attribute", "device_instance_id", "integer", _device_instance_id);
                WriteNode(writer, DefaultNamespace, "attribute", "predelay", "decimal", _predelay);
                WriteNode(writer, DefaultNamespace, "attribute", "number", "integer", _exit_number);
                WriteNode(writer, DefaultNamespace, "attribute", "angle", "decimal", _angle);
                WriteNode(writer, DefaultNamespace, "attribute", "speed", "integer", "0");
                WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", _id_sequence);

                writer.WriteEndElement();

                // A Shell is written only the first time its internal name appears, and later rows
                // with that name contribute nothing to it. Example: names A, B, A get ids 1 and 2,
                // and the third row's ShellInstance uses 1. string.Compare is case-sensitive, so
                // "a" and "A" become separate shells.
                if (!_processedShells.Any(s => string.Compare(s.Value, _shell_internalname) == 0))
                {
                    _processedShells.Add(_shell_internalname_index, _shell_internalname);

                    writer.WriteStartElement("object", DefaultNamespace);
                    writer.WriteAttributeString("class", DefaultNamespace, "Shell");

                    WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", _shell_internalname_index);
                    WriteNode(writer, DefaultNamespace, "attribute", "internalname", "string", _shell_internalname);
                    WriteNode(writer, DefaultNamespace, "attribute", "provider_internalname", "string", _provider_internalname);
                    WriteNode(writer, DefaultNamespace, "attribute", "description", "string", _description);
                    WriteNode(writer, DefaultNamespace, "attribute", "caliber", "decimal", _caliber);
                    WriteNode(writer, DefaultNamespace, "attribute", "category", "string", _category);
                    WriteNode(writer, DefaultNamespace, "attribute", "originalname", "string", _originalname);
                    WriteNode(writer, DefaultNamespace, "attribute", "prefire_delay", "decimal", _prefire_delay);
                    WriteNode(writer, DefaultNamespace, "attribute", "duration", "decimal", _duration);

                    writer.WriteEndElement();
                    _shell_internalname_index++;
                }

                writer.WriteStartElement("object", DefaultNamespace);
                writer.WriteAttributeString("class", DefaultNamespace, "ShellInstance");

                WriteNode(writer, DefaultNamespace, "attribute", "device_instance_id", "integer", _device_instance_id);
                WriteNode(writer, DefaultNamespace, "attribute", "sequence_id", "integer", _id_sequence);
                WriteNode(writer, DefaultNamespace, "attribute", "channel_id", "integer", _id_sequence);
                // The lookup cannot fail, because the shell name was added either in this
                // iteration or an earlier one.
                WriteNode(writer, DefaultNamespace, "attribute", "shell_id", "integer", _processedShells.First(s => string.Compare(s.Value, _shell_internalname) == 0).Key);

                writer.WriteEndElement();

                // Devices are deduplicated by name. Each new name takes the current _id_device and
                // advances it, and every such device is written with the same fixed homogeneity
                // group.
                if (!_dedupedDevices.Any(s => string.Compare(s.Value, _device_name) == 0))
                {
                    _dedupedDevices.Add(_id_device, _device_name);

                    writer.WriteStartElement("object", DefaultNamespace);
                    writer.WriteAttributeString("class", DefaultNamespace, "Device");

                    WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", _id_device);
                    WriteNode(writer, DefaultNamespace, "attribute", "name", "string", _device_name);
                    WriteNode(writer, DefaultNamespace, "attribute", "homogeneity_group", "string", "microsm");

                    writer.WriteEndElement();

                    _id_device++;
                }

                // Positions are deduplicated by name, so the coordinates come from the first row
                // that uses that name; later rows with a different field 5 do not change it.
                if (!_unique_positions.Any(p => string.Compare(p, _position_name) == 0))
                {
                    _unique_positions.Add(_position_name);
                    writer.WriteStartElement("object", DefaultNamespace);
                    writer.WriteAttributeString("class", DefaultNamespace, "Position");

                    // Field 5 holds space-separated coordinates: "10 -5 2.5" gives x = 10, y = -5,
                    // z = 2.5. Any part that fails to parse becomes 0.
                    string[] dim = _position.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                    decimal x;
                    decimal.TryParse(dim[0], NumberStyles.Any, CultureInfo.InvariantCulture, out x);
                    decimal y;
                    decimal.TryParse(dim[1], NumberStyles.Any, CultureInfo.InvariantCulture, out y);
                    decimal z;
                    decimal.TryParse(dim[2], NumberStyles.Any, CultureInfo.InvariantCulture, out z);

                    WriteNode(writer, DefaultNamespace, "attribute", "name", "string", _position_name);
                    WriteNode(writer, DefaultNamespace, "attribute", "x", "decimal", x);
                    WriteNode(writer, DefaultNamespace, "attribute", "y", "decimal", y);
                    WriteNode(writer, DefaultNamespace, "attribute", "z", "decimal", z);

                    writer.WriteEndElement();
                }

                // The PositionDeviceMap and DeviceInstance are written once per CSV instance id,
                // using the device and position names from the first row with that id. device_id
                // is resolved through the device name registered just above.
                if (!_unique_devices_instance_ids.Contains(_device_instance_id))
                {
                    _unique_devices_instance_ids.Add(_device_instance_id);
                    writer.WriteStartElement("object", DefaultNamespace);
                    writer.WriteAttributeString("class", DefaultNamespace, "PositionDeviceMap");

                    WriteNode(writer, DefaultNamespace, "attribute", "element", "string", _device_name);
                    WriteNode(writer, DefaultNamespace, "attribute", "group", "string", _position_name);

                    writer.WriteEndElement();

                    writer.WriteStartElement("object", DefaultNamespace);
                    writer.WriteAttributeString("class", DefaultNamespace, "DeviceInstance");

                    WriteNode(writer, DefaultNamespace, "attribute", "device_id", "integer", _dedupedDevices.First(s => string.Compare(s.Value, _device_name) == 0).Key);
                    WriteNode(writer, DefaultNamespace, "attribute", "name", "string", _device_name);
                    WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", _device_instance_id);

                    writer.WriteEndElement();
                }

                // Only the end of the row advances the counter, so sequence ids are consecutive
                // from 1 in file order.
                _id_sequence++;
            }

            // After the rows, a single Audio and a single Section are written with the duration in
            // seconds, for example 12345 ms written as 12.345. The Audio URL is a fixed
            // track001.wav inside xml_folder.
            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "Audio");

            WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", "1");
            WriteNode(writer, DefaultNamespace, "attribute", "duration", "decimal", ((decimal)_max_section_duration) / 1000);
            WriteNode(writer, DefaultNamespace, "attribute", "url", "string", "file://" + Path.Combine(xml_folder, "track001.wav"));

            writer.WriteEndElement();

            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "Section");

            WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", "1");
            WriteNode(writer, DefaultNamespace, "attribute", "duration", "decimal", ((decimal)_max_section_duration) / 1000);
            WriteNode(writer, DefaultNamespace, "attribute", "audio_id", "integer", "1");

            writer.WriteEndElement();

            // The caller receives the same millisecond count that was divided by 1000 above.
            return _max_section_duration;
        }

        public static int CSV_Load_old(string path_file, XmlWriter writer, string xml_folder, string DefaultNamespace)
        {
            using FileStream stream = File.OpenRead(path_file);
            // Same layout and header check as CSV_Load_old_old, but here rows are filtered by exit
            // id, exit numbers become zero-based, device instances get disambiguated names, and
            // 500 ms are added to the final duration.
            var csv = new CsvStream(new StreamReader(stream, Encoding.GetEncoding("ISO-8859-1")));
            const char delimiter_character = ',';
            const byte expected_columns = 29;
            var line = csv.GetNextRow(delimiter_character);
            if (line == null)
            {
                stream.Close();
                return 0;
            }

            if (line.Count != expected_columns)
            {
                stream.Close();
                return 0;
            }

            // processedShells maps the emitted Shell id to its internal name; processedExitIDs
            // holds the non-zero exit ids already converted.
            Dictionary<int, string> processedShells = new Dictionary<int, string>();
            List<int> processedExitIDs = new List<int>();

            // Each tuple is one device instance: Item1 is the CSV instance id, Item2 the device
            // name from the file, Item3 the disambiguated name, and Item4 the position name.
            List<Tuple<int, string, string, string>> _dedupedDevicesInstances = new List<Tuple<int, string, string, string>>();

            int id_sequence = 1;
            int _shell_internalname_index = 1;
            int _max_section_duration = 0;
            string show_global_identifier = generatedShowGlobalIdentifier();

            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "Show");
            writer.WriteAttributeString("showgid", DefaultNamespace, show_global_identifier);

            WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", "1");
            WriteNode(writer, DefaultNamespace, "attribute", "eventname", "string", "Spettacolo Test Finale");
            WriteNode(writer, DefaultNamespace, "attribute", "location", "string", "Melara");
            WriteNode(writer, DefaultNamespace, "attribute", "timecode", "string", "SMPTE25");
            WriteNode(writer, DefaultNamespace, "attribute", "show_gid", "string", show_global_identifier);
            
            writer.WriteEndElement();

            // Creazione del DeviceInstance per il Master
            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "DeviceInstance");

            // The master instance refers to device id 1 and uses instance id 1; the map written
            // below links it to the reserved control position by name.
            WriteNode(writer, DefaultNamespace, "attribute", "device_id", "integer", "1");
            WriteNode(writer, DefaultNamespace, "attribute", "name", "string", "Master 999 Touch");
            WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", 1);

            writer.WriteEndElement();

            // Creazione della Position per il Master
            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "Position");

            WriteNode(writer, DefaultNamespace, "attribute", "name", "string", "____control_position____");
            WriteNode(writer, DefaultNamespace, "attribute", "x", "decimal", -100);
            WriteNode(writer, DefaultNamespace, "attribute", "y", "decimal", 0);
            WriteNode(writer, DefaultNamespace, "attribute", "z", "decimal", 0);
            
            writer.WriteEndElement();

            // Creazione della PositionDeviceMap per il Master
            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "PositionDeviceMap");

            WriteNode(writer, DefaultNamespace, "attribute", "element", "string", "Master 999 Touch");
            WriteNode(writer, DefaultNamespace, "attribute", "group", "string", "____control_position____");
            
            writer.WriteEndElement();
            // Creazione DeviceInstance del Master - fine

            while ((line = csv.GetNextRow(delimiter_character)) != null)
            {
                // Field 6 is an exit id. A zero or unparseable value never matches, so such rows
                // are always converted. A non-zero id is converted only the first time, and later
                // rows with it are skipped entirely without consuming a sequence id.
                int _exit_id;
                int.TryParse(line[6], out _exit_id);
                if (_exit_id == 0 || !processedExitIDs.Contains(_exit_id))
                {
                    if (_exit_id != 0)
                    {
                        processedExitIDs.Add(_exit_id);
                    }

                    decimal _predelay;
                    decimal.TryParse(line[2], NumberStyles.Any, CultureInfo.InvariantCulture, out _predelay);
                    // Conversione in millisecondi del predelay
                    _max_section_duration = (int)(1000 * _predelay);
                    decimal _angle;
                    decimal.TryParse(line[13], NumberStyles.Any, CultureInfo.InvariantCulture, out _angle);
                    // Field 19 is one-based in the file and written zero-based: "5" becomes exit
                    // 4. int.Parse throws on non-numeric text.
                    int _exit_number = int.Parse(line[19]) - 1;
                    decimal _duration;
                    decimal.TryParse(line[4], NumberStyles.Any, CultureInfo.InvariantCulture, out _duration);
                    decimal _prefire_delay;
                    decimal.TryParse(line[9], NumberStyles.Any, CultureInfo.InvariantCulture, out _prefire_delay);
                    string _originalname = line[10];
                    decimal _caliber;
                    decimal.TryParse(line[11], NumberStyles.Any, CultureInfo.InvariantCulture, out _caliber);
                    string _category = line[12];
                    string _description = line[15];
                    string _shell_internalname = line[21];
                    object _provider_internalname = string.IsNullOrEmpty(line[22]) ? null : line[22];
                    string _position = line[5];
                    string _position_name = line[14];
                    string _device_name = line[16];
                    int _device_instance_id = int.Parse(line[17]);
                    string _exit_numberStr = line[28];
                    string _dedupedDeviceName = null;

                    // The disambiguated name is computed only when this instance id is new; for an
                    // instance already seen it stays null, which later suppresses the position and
                    // device records.
                    if (!_dedupedDevicesInstances.Any(d => d.Item1 == _device_instance_id))
                    {
                        // The first count covers earlier instances of the same device at other
                        // positions; the second covers those at the same position. Both are taken
                        // before this instance is added.
                        int _duplicated_device_counter = _dedupedDevicesInstances.Count(d => string.Compare(d.Item2, _device_name) == 0 && string.Compare(d.Item4, _position_name) != 0);
                        int _same_position_counter = _dedupedDevicesInstances.Count(d => string.Compare(d.Item2, _device_name) == 0 && string.Compare(d.Item4, _position_name) == 0);

                        _dedupedDeviceName = _device_name;

                        // Example with device "X": the first instance, at P, stays "X". A second
                        // instance at Q sees one at another position and becomes "X (A)". A third
                        // instance back at P sees one elsewhere and one at P, giving "X (A) (1)".
                        if (_duplicated_device_counter > 0)
                        {
                            _duplicated_device_counter--;
                            _dedupedDeviceName += " (";
                            _dedupedDeviceName += numberToAlpha(_duplicated_device_counter);
                            _dedupedDeviceName += ")";
                        }

                        if (_same_position_counter > 0)
                        {
                            _dedupedDeviceName += " (";
                            _dedupedDeviceName += _same_position_counter.ToString();
                            _dedupedDeviceName += ")";
                        }

                        _dedupedDevicesInstances.Add(Tuple.Create(_device_instance_id, _device_name, _dedupedDeviceName, _position_name));
                    }

                    // Sequence and Channel take the shared id, and every sequence is placed in
                    // section 1.
                    writer.WriteStartElement("object", DefaultNamespace);
                    writer.WriteAttributeString("class", DefaultNamespace, "Sequence");

                    WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", id_sequence);
                    WriteNode(writer, DefaultNamespace, "attribute", "section_id", "integer", "1");

                    writer.WriteEndElement();

                    writer.WriteStartElement("object", DefaultNamespace);
                    writer.WriteAttributeString("class", DefaultNamespace, "Channel");

                    WriteNode(writer, DefaultNamespace, "attribute", "device_instance_id", "integer", _device_instance_id);
                    WriteNode(writer, DefaultNamespace, "attribute", "predelay", "decimal", _predelay);
                    WriteNode(writer, DefaultNamespace, "attribute", "number", "integer", _exit_number);
                    WriteNode(writer, DefaultNamespace, "attribute", "angle", "decimal", _angle);
                    WriteNode(writer, DefaultNamespace, "attribute", "speed", "integer", "0");
                    WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", id_sequence);

                    writer.WriteEndElement();

                    // Shell deduplication by internal name works as before; ids start at 1 in
                    // first-seen order.
                    if (!processedShells.Any(s => string.Compare(s.Value, _shell_internalname) == 0))
                    {
                        processedShells.Add(_shell_internalname_index, _shell_internalname);

                        writer.WriteStartElement("object", DefaultNamespace);
                        writer.WriteAttributeString("class", DefaultNamespace, "Shell");

                        WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", _shell_internalname_index);
                        WriteNode(writer, DefaultNamespace, "attribute", "internalname", "string", _shell_internalname);
                        WriteNode(writer, DefaultNamespace, "attribute", "provider_internalname", "string", _provider_internalname);
                        WriteNode(writer, DefaultNamespace, "attribute", "description", "string", _description);
                        WriteNode(writer, DefaultNamespace, "attribute", "caliber", "decimal", _caliber);
                        WriteNode(writer, DefaultNamespace, "attribute", "category", "string", _category);
                        WriteNode(writer, DefaultNamespace, "attribute", "originalname", "string", _originalname);
                        WriteNode(writer, DefaultNamespace, "attribute", "prefire_delay", "decimal", _prefire_delay);
                        WriteNode(writer, DefaultNamespace, "attribute", "duration", "decimal", _duration);

                        writer.WriteEndElement();
                        _shell_internalname_index++;
                    }

                    writer.WriteStartElement("object", DefaultNamespace);
                    writer.WriteAttributeString("class", DefaultNamespace, "ShellInstance");

                    WriteNode(writer, DefaultNamespace, "attribute", "device_instance_id", "integer", _device_instance_id);
                    WriteNode(writer, DefaultNamespace, "attribute", "sequence_id", "integer", id_sequence);
                    WriteNode(writer, DefaultNamespace, "attribute", "channel_id", "integer", id_sequence);
                    WriteNode(writer, DefaultNamespace, "attribute", "shell_id", "integer", processedShells.First(s => string.Compare(s.Value, _shell_internalname) == 0).Key);

                    writer.WriteEndElement();

                    // The name is non-null only in the iteration where the instance id first
                    // appears, so the elements below are written exactly once per device instance.
                    if (!string.IsNullOrEmpty(_dedupedDeviceName))
                    {
                        // The tuple for this instance was added just above, so a count of 1 means
                        // no earlier instance used this position name. The Position is therefore
                        // written once per name, taking its coordinates from field 5.
                        if (_dedupedDevicesInstances.Count(p => string.Compare(p.Item4, _position_name) == 0) == 1)
                        {
                            writer.WriteStartElement("object", DefaultNamespace);
                            writer.WriteAttributeString("class", DefaultNamespace, "Position");

                            string[] dim = _position.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                            decimal x;
                            decimal.TryParse(dim[0], NumberStyles.Any, CultureInfo.InvariantCulture, out x);
                            decimal y;
                            decimal.TryParse(dim[1], NumberStyles.Any, CultureInfo.InvariantCulture, out y);
                            decimal z;
                            decimal.TryParse(dim[2], NumberStyles.Any, CultureInfo.InvariantCulture, out z);

                            WriteNode(writer, DefaultNamespace, "attribute", "name", "string", _position_name);
                            WriteNode(writer, DefaultNamespace, "attribute", "x", "decimal", x);
                            WriteNode(writer, DefaultNamespace, "attribute", "y", "decimal", y);
                            WriteNode(writer, DefaultNamespace, "attribute", "z", "decimal", z);

                            writer.WriteEndElement();
                        }

                        writer.WriteStartElement("object", DefaultNamespace);
                        writer.WriteAttributeString("class", DefaultNamespace, "PositionDeviceMap");

                        // bus_number repeats the CSV instance id, and master_id 1 matches the id
                        // given to the master instance above.
                        WriteNode(writer, DefaultNamespace, "attribute", "bus_number", "integer", _device_instance_id);
                        WriteNode(writer, DefaultNamespace, "attribute", "element", "string", _dedupedDeviceName);
                        WriteNode(writer, DefaultNamespace, "attribute", "group", "string", _position_name);
                        WriteNode(writer, DefaultNamespace, "attribute", "master_id", "integer", 1);

                        writer.WriteEndElement();

                        writer.WriteStartElement("object", DefaultNamespace);
                        writer.WriteAttributeString("class", DefaultNamespace, "DeviceInstance");

                        // Every device instance from the file refers to device id 2, whatever its
                        // device name.
                        WriteNode(writer, DefaultNamespace, "attribute", "device_id", "integer", "2");
                        WriteNode(writer, DefaultNamespace, "attribute", "name", "string", _dedupedDeviceName);
                        WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", _device_instance_id);

                        writer.WriteEndElement();
                    }

                    // Skipped rows never reach this point, so sequence ids stay consecutive across
                    // the rows that are kept.
                    id_sequence++;
                }
            }

            // Inserisco mezzo secondo, tolto all'inizio con offset nella Section
            _max_section_duration += 500;

            // Example: a last predelay of 12.345 s gives 12345 ms, plus 500 gives 12845, written
            // as 12.845. The returned value includes the added 500.
            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "Audio");

            WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", "1");
            WriteNode(writer, DefaultNamespace, "attribute", "duration", "decimal", ((decimal)_max_section_duration) / 1000);
            WriteNode(writer, DefaultNamespace, "attribute", "url", "string", "file://" + Path.Combine(xml_folder, "track001.wav"));

            writer.WriteEndElement();

            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "Section");

            WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", "1");
            WriteNode(writer, DefaultNamespace, "attribute", "duration", "decimal", ((decimal)_max_section_duration) / 1000);
            WriteNode(writer, DefaultNamespace, "attribute", "audio_id", "integer", "1");

            writer.WriteEndElement();

            return _max_section_duration;
        } // end of CSV_Load_old

        /// <summary>
        /// Legge dal file CSV le sezioni audio dello spettacolo
        /// </summary>
        /// <returns>Le sezioni trovate; se non ce ne sono, la sezione predefinita.</returns>
        public static ObservableCollection<SectionPath> GetSectionsFromCSV(string path_file)
        {
            using FileStream stream = File.OpenRead(path_file);
            // This layout is tab-separated; the six metadata rows are read in a fixed order, and
            // the first, fourth, fifth and sixth are skipped here.
            CsvStream csv = new Pyro2009Compiler.CsvStream(new StreamReader(stream, Encoding.GetEncoding("ISO-8859-1")));

            const char delimiter_character = '\t';
            List<string> line;
            // The fallback section has Type 1 and id 1. It takes its name from the event name row
            // and its Music_Path from the music path row, and it is returned only when no track
            // marker rows are found.
            SectionPath defaultSection = new SectionPath() { Type = 1, ID_Section = 1 };

            // 1. prima riga è l'ID della compilazione
            line = csv.GetNextRow(delimiter_character);

            // 2. seconda riga è il nome dell'evento
            line = csv.GetNextRow(delimiter_character);
            // Only the first cell of the metadata row is used; any further cells are ignored.
            defaultSection.Name = line[0];

            // 3. terza riga è path della musica
            line = csv.GetNextRow(delimiter_character);
            defaultSection.Music_Path = line[0];

            // 4 riga - categoria evento
            line = csv.GetNextRow(delimiter_character);

            // 5 riga - data evento
            line = csv.GetNextRow(delimiter_character);

            // 6 riga - location evento
            line = csv.GetNextRow(delimiter_character);

            // Sections are collected in file order of first appearance of each track id.
            ObservableCollection<SectionPath> _resultSections = new ObservableCollection<SectionPath>();

            while ((line = csv.GetNextRow(delimiter_character)) != null)
            {
                // A row whose columns 0, 2, 3, 4, 14 and 15 are all empty is a track marker, not a
                // firing row. CSV_Load uses the same test, so both methods agree on which rows
                // define sections.
                if (string.IsNullOrEmpty(line[0])
                    && string.IsNullOrEmpty(line[2])
                    && string.IsNullOrEmpty(line[3])
                    && string.IsNullOrEmpty(line[4])
                    && string.IsNullOrEmpty(line[15])
                    && string.IsNullOrEmpty(line[14]))
                {
                    int id_track;
                    // Column 17 carries the track id. Non-numeric ids are ignored, and once an id
                    // is known, later marker rows with that id add nothing, including the second
                    // marker that CSV_Load reads as the track's end.
                    if (int.TryParse(line[17], out id_track) && !_resultSections.Any(s => s.ID_Section == id_track))
                    {
                        // Column 5 of the marker row is stored as the section's music path;
                        // sections built here have Type 0.
                        string brano = line[5];
                        _resultSections.Add(new SectionPath() { Type = 0, ID_Section = id_track, Music_Path = brano });
                    }
                }
            }

            // With no marker rows the list holds only the fallback, which is the single-Type-1
            // case CSV_Load treats specially.
            if (_resultSections.Count == 0)
            {
                _resultSections.Add(defaultSection);
            }

            return _resultSections;
        } // end of GetSectionsFromCSV

        /// <summary>
        /// Carica le informazioni presenti nel file CSV e le converte nel rispettivo XML
        /// </summary>
        /// <returns>Se il caricamento è riuscito, true; viceversa false.</returns>
        public static bool CSV_Load(string path_file, ObservableCollection<SectionPath> sections, XmlWriter writer, string xml_folder, string DefaultNamespace, out uint id_compilazione)
        {
            using FileStream csvFileStream = File.OpenRead(path_file);
            // Reads the six metadata rows, checks the header, writes the master records and one
            // set of records per firing row, then writes an Audio and a Section for each entry of
            // sections. Along the way it sets section durations and copies or generates the audio
            // files in xml_folder.
            CsvStream csv = new Pyro2009Compiler.CsvStream(new StreamReader(csvFileStream, Encoding.GetEncoding("ISO-8859-1")));

            const char delimiter_character = '\t';
            // The header row must have exactly 18 tab-separated columns; data rows are indexed up
            // to column 17 on that assumption.
            const byte expected_columns = 18;
            List<string> line;

            // 1. prima riga è l'ID della compilazione
            line = csv.GetNextRow(delimiter_character);
            // id_compilazione is assigned before any check, so it is set even when the method
            // later returns false. A missing row leaves 0, and uint.TryParse (current culture)
            // also yields 0 on unparseable text.
            id_compilazione = 0;

	    if (line != null && line.Count > 0)
	    {
		    uint.TryParse(line[0], out id_compilazione);
	    }

            // 2. seconda riga è il nome dell'evento
            line = csv.GetNextRow(delimiter_character);
            // A missing event name row leaves an empty name rather than failing.
            string event_name = "";

	    if (line != null && line.Count > 0)
	    {
		event_name = line[0];
	    }

            // 3. terza riga è path della musica
            line = csv.GetNextRow(delimiter_character);

            // 4 riga - categoria evento
            line = csv.GetNextRow(delimiter_character);

            // 5 riga - data evento
            line = csv.GetNextRow(delimiter_character);
            // A missing date row keeps the current time. A row that is present but unparseable
            // yields DateTime.MinValue, because TryParse overwrites its out value on failure.
            // Parsing uses the current culture.
            DateTime event_date = DateTime.Now;

            if (line != null && line.Count > 0)
            {
                DateTime.TryParse(line[0], out event_date);
            }

            // 6 riga - location evento
            line = csv.GetNextRow(delimiter_character);
            string event_location = "";

            if (line != null && line.Count > 0)
            {
                event_location = line[0];
            }

            // 7 riga - header
            line = csv.GetNextRow(delimiter_character);
            // The method returns false here, after the metadata is consumed but before any XML is
            // written.
            if (line == null)
            {
                csvFileStream.Close();
                return false;
            }

            if (line.Count != expected_columns)
            {
                csvFileStream.Close();
                return false;
            }

            // processedShells and the device-instance tuples play the same roles as in
            // CSV_Load_old.
            Dictionary<int, string> processedShells = new Dictionary<int, string>();

            List<Tuple<int, string, string, string>> _dedupedDevicesInstances = new List<Tuple<int, string, string, string>>();

            int id_sequence = 1; // sono ID dei colpi
            int _shell_internalname_index = 1;
            string show_global_identifier = generatedShowGlobalIdentifier();

            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "Show");
            writer.WriteAttributeString("showgid", DefaultNamespace, show_global_identifier);

            WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", "1");
            WriteNode(writer, DefaultNamespace, "attribute", "eventname", "string", event_name);
            WriteNode(writer, DefaultNamespace, "attribute", "location", "string", event_location);
            // The date is formatted with the en-US culture (month/day/year with 12-hour time), so
            // the output does not depend on the machine's culture.
            WriteNode(writer, DefaultNamespace, "attribute", "date", "string", event_date.ToString(new CultureInfo("en-US")));

            WriteNode(writer, DefaultNamespace, "attribute", "timecode", "string", "SMPTE25");
            WriteNode(writer, DefaultNamespace, "attribute", "show_gid", "string", show_global_identifier);
            
            writer.WriteEndElement();

            // Creazione del DeviceInstance per il Master
            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "DeviceInstance");

            // The master DeviceInstance, Position and PositionDeviceMap are identical to those of
            // CSV_Load_old.
            WriteNode(writer, DefaultNamespace, "attribute", "device_id", "integer", "1");
            WriteNode(writer, DefaultNamespace, "attribute", "name", "string", "Master 999 Touch");
            WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", 1);

            writer.WriteEndElement();

            // Creazione della Position per il Master
            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "Position");

            WriteNode(writer, DefaultNamespace, "attribute", "name", "string", "____control_position____");
            WriteNode(writer, DefaultNamespace, "attribute", "x", "decimal", -100);
            WriteNode(writer, DefaultNamespace, "attribute", "y", "decimal", 0);
            WriteNode(writer, DefaultNamespace, "attribute", "z", "decimal", 0);
            
            writer.WriteEndElement();

            // Creazione della PositionDeviceMap per il Master
            writer.WriteStartElement("object", DefaultNamespace);
            writer.WriteAttributeString("class", DefaultNamespace, "PositionDeviceMap");

            WriteNode(writer, DefaultNamespace, "attribute", "element", "string", "Master 999 Touch");
            WriteNode(writer, DefaultNamespace, "attribute", "group", "string", "____control_position____");
            
            writer.WriteEndElement();
            // Creazione DeviceInstance del Master - fine
            
            int _id_track_prev = 0;
            // dipende dalla parte della sequenza audio
            double _audio_offset = 0;

            // _id_track_prev and _audio_offset track the currently open track so firing times can
            // be made relative to its start. duration_audio ends up holding the predelay of the
            // last firing row.
            double duration_audio = 0;

            while ((line = csv.GetNextRow(delimiter_character)) != null)
            {
                if (string.IsNullOrEmpty(line[0])
                    && string.IsNullOrEmpty(line[2])
                    && string.IsNullOrEmpty(line[3])
                    && string.IsNullOrEmpty(line[4])
                    && string.IsNullOrEmpty(line[15])
                    && string.IsNullOrEmpty(line[14]))
                {
                    // Marker rows must have a numeric column 17; int.Parse throws otherwise.
                    int id_track = int.Parse(line[17]);

                    if (id_track != _id_track_prev) // quando metto new_track[,,,,]
                    {
                        _id_track_prev = id_track;

                        // The opening marker's time is parsed as an invariant TimeSpan, and its
                        // seconds become the offset: "00:02:30.5" gives 150.5.
                        var markerOpen = TimeSpan.Parse(line[1], CultureInfo.InvariantCulture);

                        _audio_offset = markerOpen.TotalSeconds;
                    }
                    else // quando chiudo la traccia con end_track[,,,,]
                    {
                        // Example: an end time of "00:05:00" with offset 150.5 gives a section
                        // duration of 149.5 s. Because _id_track_prev starts at 0, a first marker
                        // with track id 0 lands here with offset 0. Durations are set only for ids
                        // present in sections.
                        var end_track = TimeSpan.Parse(line[1], CultureInfo.InvariantCulture);
                        if (sections.Any(s => s.ID_Section == id_track))
                        {
                            sections.First(s => s.ID_Section == id_track).Duration = end_track.TotalSeconds - _audio_offset;
                        }
                    }
                }
                else // righe di informazioni dei razzi
                {
                    // Firing times are made relative to the open track: "00:02:35" with offset
                    // 150.5 gives 4.5 s. Before any marker the offset is 0, so times stay
                    // absolute.
                    var timeConverted = TimeSpan.Parse(line[1], CultureInfo.InvariantCulture);
                    double predelay = timeConverted.TotalSeconds - _audio_offset;
                    duration_audio = predelay;

                    // <Channel>
                    int _exit_number = int.Parse(line[14]) - 1;
                    int id_track;
                    // The section id is column 17 minus one, with 1 assumed when the column does
                    // not parse: "3" gives section 2, and an empty value gives 0. This matches the
                    // ids given to Section elements below (ID_Section - 1).
                    if (!int.TryParse(line[17], out id_track))
                    {
                        id_track = 1;
                    }
                    id_track--;

                    decimal _duration;
                    decimal.TryParse(line[2], NumberStyles.Any, CultureInfo.InvariantCulture, out _duration);
                    decimal _prefire_delay;
                    decimal.TryParse(line[4], NumberStyles.Any, CultureInfo.InvariantCulture, out _prefire_delay);
                    string _originalname = line[5];
                    decimal _caliber;
                    decimal.TryParse(line[6], NumberStyles.Any, CultureInfo.InvariantCulture, out _caliber);
                    string _category = line[7];
                    // The description reuses column 5, so it always equals originalname in this
                    // layout.
                    string _description = line[5]; // <Shell>
                    string _shell_internalname = line[15];
                    // An empty provider becomes null so WriteNode writes the null marker.
                    object _provider_internalname = string.IsNullOrEmpty(line[16]) ? null : line[16];
                    string _position_name = line[10]; // <Position>
                    string _device_name = line[11]; // <Device>
                    // Column 13 is the device instance id; int.Parse throws on non-numeric text.
                    int _device_instance_id = int.Parse(line[13]);
                    string _dedupedDeviceName = null;

                    // The names are disambiguated the same way as in CSV_Load_old: letters count
                    // other positions and a number counts the same position, as in "X (A) (1)".
                    if (!_dedupedDevicesInstances.Any(d => d.Item1 == _device_instance_id))
                    {
                        int _duplicated_device_counter = _dedupedDevicesInstances.Count(d => string.Compare(d.Item2, _device_name) == 0 && string.Compare(d.Item4, _position_name) != 0);
                        int _same_position_counter = _dedupedDevicesInstances.Count(d => string.Compare(d.Item2, _device_name) == 0 && string.Compare(d.Item4, _position_name) == 0);

                        _dedupedDeviceName = _device_name;

                        if (_duplicated_device_counter > 0)
                        {
                            _duplicated_device_counter--;
                            _dedupedDeviceName += " (";
                            _dedupedDeviceName += numberToAlpha(_duplicated_device_counter);
                            _dedupedDeviceName += ")";
                        }

                        if (_same_position_counter > 0)
                        {
                            _dedupedDeviceName += " (";
                            _dedupedDeviceName += _same_position_counter.ToString();
                            _dedupedDeviceName += ")";
                        }

                        _dedupedDevicesInstances.Add(Tuple.Create(_device_instance_id, _device_name, _dedupedDeviceName, _position_name));
                    }

                    writer.WriteStartElement("object", DefaultNamespace);
                    writer.WriteAttributeString("class", DefaultNamespace, "Sequence");

                    WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", id_sequence);
                    // section_id is zero-based here, unlike the fixed 1 used by the
                    // comma-separated loaders.
                    WriteNode(writer, DefaultNamespace, "attribute", "section_id", "integer", id_track);

                    writer.WriteEndElement();

                    writer.WriteStartElement("object", DefaultNamespace);
                    writer.WriteAttributeString("class", DefaultNamespace, "Channel");

                    WriteNode(writer, DefaultNamespace, "attribute", "device_instance_id", "integer", _device_instance_id);
                    // predelay is the relative time in seconds computed above; this layout writes
                    // no angle attribute.
                    WriteNode(writer, DefaultNamespace, "attribute", "predelay", "decimal", predelay);
                    WriteNode(writer, DefaultNamespace, "attribute", "number", "integer", _exit_number);
                    WriteNode(writer, DefaultNamespace, "attribute", "speed", "integer", "0");
                    WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", id_sequence);

                    writer.WriteEndElement();

                    // Shell deduplication by internal name works as before; the first row with a
                    // name supplies its caliber, category, delay and duration.
                    if (!processedShells.Any(s => string.Compare(s.Value, _shell_internalname) == 0))
                    {
                        processedShells.Add(_shell_internalname_index, _shell_internalname);

                        writer.WriteStartElement("object", DefaultNamespace);
                        writer.WriteAttributeString("class", DefaultNamespace, "Shell");

                        WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", _shell_internalname_index);
                        WriteNode(writer, DefaultNamespace, "attribute", "internalname", "string", _shell_internalname);
                        WriteNode(writer, DefaultNamespace, "attribute", "provider_internalname", "string", _provider_internalname);
                        WriteNode(writer, DefaultNamespace, "attribute", "description", "string", _description);
                        WriteNode(writer, DefaultNamespace, "attribute", "caliber", "decimal", _caliber);
                        WriteNode(writer, DefaultNamespace, "attribute", "category", "string", _category);
                        WriteNode(writer, DefaultNamespace, "attribute", "originalname", "string", _originalname);
                        WriteNode(writer, DefaultNamespace, "attribute", "prefire_delay", "decimal", _prefire_delay);
                        WriteNode(writer, DefaultNamespace, "attribute", "duration", "decimal", _duration);

                        writer.WriteEndElement();
                        _shell_internalname_index++;
                    }

                    writer.WriteStartElement("object", DefaultNamespace);
                    writer.WriteAttributeString("class", DefaultNamespace, "ShellInstance");

                    WriteNode(writer, DefaultNamespace, "attribute", "device_instance_id", "integer", _device_instance_id);
                    WriteNode(writer, DefaultNamespace, "attribute", "sequence_id", "integer", id_sequence);
                    WriteNode(writer, DefaultNamespace, "attribute", "channel_id", "integer", id_sequence);
                    WriteNode(writer, DefaultNamespace, "attribute", "shell_id", "integer", processedShells.First(s => string.Compare(s.Value, _shell_internalname) == 0).Key);

                    writer.WriteEndElement();

                    if (!string.IsNullOrEmpty(_dedupedDeviceName))
                    {
                        // As in CSV_Load_old, a Position is written only for the first instance at
                        // a position name, but its coordinates are always zero.
                        if (_dedupedDevicesInstances.Count(p => string.Compare(p.Item4, _position_name) == 0) == 1)
                        {
                            writer.WriteStartElement("object", DefaultNamespace);
                            writer.WriteAttributeString("class", DefaultNamespace, "Position");

                            decimal x = 0;
                            decimal y = 0;
                            decimal z = 0;

                            WriteNode(writer, DefaultNamespace, "attribute", "name", "string", _position_name);
                            WriteNode(writer, DefaultNamespace, "attribute", "x", "decimal", x);
                            WriteNode(writer, DefaultNamespace, "attribute", "y", "decimal", y);
                            WriteNode(writer, DefaultNamespace, "attribute", "z", "decimal", z);

                            writer.WriteEndElement();
                        }

                        writer.WriteStartElement("object", DefaultNamespace);
                        writer.WriteAttributeString("class", DefaultNamespace, "PositionDeviceMap");

                        // bus_number repeats the CSV instance id, and master_id 1 links the
                        // instance to the master written at the start.
                        WriteNode(writer, DefaultNamespace, "attribute", "bus_number", "integer", _device_instance_id);
                        WriteNode(writer, DefaultNamespace, "attribute", "element", "string", _dedupedDeviceName);
                        WriteNode(writer, DefaultNamespace, "attribute", "group", "string", _position_name);
                        WriteNode(writer, DefaultNamespace, "attribute", "master_id", "integer", 1);

                        writer.WriteEndElement();

                        // Il problema di questo metodo è che non stiamo tenendo conto del TYPE del device instance
                        // In quanto tutti i dispositivi PIROTECNICI hanno ID = 2 
                        // La soluzione è di risolvere l'ID dedotto del tipo dalla conversione dal nome del DEVICE
                        // La corrispondenza tra IDs e nomi è indicata mela funzione di estrazione di XML file (in generale)
                        
                        var _deviceID = 2; // calneren_py35

                        // Four exact device names, compared case-sensitively, select device ids
                        // 10, 12, 15 or 18; every other name keeps 2.
                        if (string.Compare(_device_name, "calneren_slave_15") == 0)
                        {
                            _deviceID = 10;
                        }
                        else if (string.Compare(_device_name, "calneren_slave_30") == 0)
                        {
                            _deviceID = 12;
                        }
                        else if (string.Compare(_device_name, "calneren_slave_60") == 0)
                        {
                            _deviceID = 15;
                        }
                        else if (string.Compare(_device_name, "calneren_afc32_sm30") == 0)
                        {
                            _deviceID = 18;
                        }
                        

                        writer.WriteStartElement("object", DefaultNamespace);
                        writer.WriteAttributeString("class", DefaultNamespace, "DeviceInstance");

                        WriteNode(writer, DefaultNamespace, "attribute", "device_id", "integer", _deviceID);
                        WriteNode(writer, DefaultNamespace, "attribute", "name", "string", _dedupedDeviceName);
                        WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", _device_instance_id);

                        writer.WriteEndElement();
                    }

                    id_sequence++;
                }
            }

            // Sono necessari in più 0.5 secondi per registrare l'audio tramite NAudio
            duration_audio += 0.5;

            // When the list holds only the fallback section, its duration becomes the last firing
            // predelay plus 0.5 s. It is then raised to the music file's length if that file
            // exists and is longer. Example: a last predelay of 95.2 gives 95.7, and a 120 s file
            // makes it 120.
            if (sections.Count == 1 && sections[0].Type == 1)
            {
                sections[0].Duration = duration_audio;

                if (!string.IsNullOrEmpty(sections[0].Music_Path) && File.Exists(sections[0].Music_Path))
                {
                    var duration_file = 0d;
                    // The extension is lower-cased, so ".WAV" also takes the WAV reader; every
                    // other extension is read with Mp3FileReader.
                    if (Path.GetExtension(sections[0].Music_Path).ToLower() == ".wav")
                    {
                        using (WaveFileReader reader = new WaveFileReader(sections[0].Music_Path))
                        {
                            duration_file = reader.TotalTime.TotalSeconds;
                        }
                    }
                    else
                    {
                        using (Mp3FileReader reader = new Mp3FileReader(sections[0].Music_Path))
                        {
                            duration_file = reader.TotalTime.TotalSeconds;
                        }
                    }

                    if (duration_file > sections[0].Duration)
                    {
                        sections[0].Duration = duration_file;
                    }
                }
            }

            // Each section becomes one audio file plus matching Audio and Section elements. Their
            // id and order are ID_Section - 1, so section 1 maps to track 0 and the file
            // "track000" plus the extension.
            foreach (var section in sections)
            {
                int track = section.ID_Section - 1;
                string wavFile = "";

                string errorMessage = string.Empty;
                // se bottone cerca file

                if (!string.IsNullOrEmpty(section.Music_Path) && File.Exists(section.Music_Path))
                {
                    // The copy keeps the source extension and overwrites any existing file of the
                    // same name; the Audio URL then points at the copy.
                    string extension = Path.GetExtension(section.Music_Path);
                    wavFile = Path.Combine(xml_folder, "track" + track.ToString("000") + extension);
                    File.Copy(section.Music_Path, wavFile, true /* overwriteFile? */);
                }
                // 2. altrimenti traccia silenziosa
                else
                {
                    using (PyroMediaUtility.Media media = new PyroMediaUtility.Media())
                    {
                        // The silence length is in milliseconds: 12.35 s gives 12350. The byte
                        // cast keeps the track number within 0-255. On failure errorMessage holds the
                        // text shown to the user, and the loop goes on with the URL still pointing
                        // at the expected file.
                        if (!media.WriteStereoSilenceTrack(xml_folder, (byte)track, (uint)TimeSpan.FromSeconds(section.Duration).TotalMilliseconds, ref errorMessage))
                        {
                            MessageBox.Show(errorMessage);
                        }

                        // This name follows the copy branch's pattern with a fixed .wav extension,
                        // so the Audio URL is the same whether or not the silent track was
                        // written.
                        wavFile = Path.Combine(xml_folder, "track" + track.ToString("000") + ".wav");
                    }
                }

                writer.WriteStartElement("object", DefaultNamespace);
                writer.WriteAttributeString("class", DefaultNamespace, "Audio");

                // Audio and Section share the same id, and Section's audio_id points back to it,
                // giving a one-to-one pairing per section.
                WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", track);
                WriteNode(writer, DefaultNamespace, "attribute", "duration", "decimal", section.Duration);
                WriteNode(writer, DefaultNamespace, "attribute", "url", "string", "file://" + wavFile);

                writer.WriteEndElement();

                writer.WriteStartElement("object", DefaultNamespace);
                writer.WriteAttributeString("class", DefaultNamespace, "Section");

                WriteNode(writer, DefaultNamespace, "attribute", "id", "integer", track);
                WriteNode(writer, DefaultNamespace, "attribute", "name", "string", section.Name);
                WriteNode(writer, DefaultNamespace, "attribute", "duration", "decimal", section.Duration);
                WriteNode(writer, DefaultNamespace, "attribute", "audio_id", "integer", track);
                WriteNode(writer, DefaultNamespace, "attribute", "order", "integer", track);

                writer.WriteEndElement();
            }

            // The method reports true once the header is accepted; a failed silent track is shown
            // to the user but does not change the result.
            return true;
        } // end of CSV_Load

        /// <summary>
        /// Create a new XML node "name" with an attribute and value
        /// </summary>
        /// <param name="writer">The XML writer object.</param>
        /// <param name="node_name">The name of the node to create.</param>
        /// <param name="attribute_name">The name of the attribute to set.</param>
        /// <param name="attribute_type">The type of the attribute to set.</param>
        /// <param name="node_value">The value of the attribute to set.</param>
        private static void WriteNode(XmlWriter writer, string DefaultNamespace, string node_name, string attribute_name, string attribute_type, object node_value)
        {
            // Each field becomes an element such as <attribute name="id"
            // type="integer">1</attribute> in DefaultNamespace. The type attribute is just the
            // label passed in and is not checked against the value.
            writer.WriteStartElement(node_name, DefaultNamespace);
            writer.WriteAttributeString("name", DefaultNamespace, attribute_name);
            writer.WriteAttributeString("type", DefaultNamespace, attribute_type);
            // A null value produces an empty element flagged with null="null". Any other value
            // goes to XmlWriter.WriteValue, which formats numbers in XML Schema form with a dot
            // decimal separator regardless of culture.
            if (node_value == null)
            {
                writer.WriteAttributeString("null", DefaultNamespace, "null");
            }
            else
            {
                writer.WriteValue(node_value);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Convert a number (index) to its alphabet representation
        /// </summary>
        /// <param name="number">The index of letters in the alphabet</param>
        /// <returns>the value converted in a letter</returns>
        private static string numberToAlpha(long number)
        {
            string letter = "";
            char index = 'A';
            // The conversion is bijective base 26 in spreadsheet column style. 0 gives "A" and 25
            // gives "Z". For 26, the first pass yields "A", then 26 / 26 - 1 = 0 yields another
            // "A", giving "AA"; 27 gives "AB". A negative input skips the loop and returns an
            // empty string.
            for (; number >= 0; number /= 26, --number)
            {
                letter = ((char)(index + (number % 26))).ToString() + letter;
            }
            return letter;
        }

        private static string generatedShowGlobalIdentifier()
        {
            // The identifier is the current tick count, an underscore, then 20 random characters,
            // so it changes with every call.
            StringBuilder gid = new StringBuilder();
            gid.Append(DateTime.Now.Ticks.ToString());
            gid.Append('_');
            Random random = new Random();
            string valid_characters = "1234567890qwertyuiopasdfghjklzxcvbnmQWERTYUIOPASDFGHJKLZXCVBNM";
            for (int i = 0; i < 20; i++)
            {
                // The modulo maps Random.Next's non-negative result onto the 62 allowed
                // characters; the result contains only digits and Latin letters.
                gid.Append(valid_characters[random.Next() % valid_characters.Length]);
            }
            return gid.ToString();
        } // end generatedShowGlobalIdentifier
    }
}
