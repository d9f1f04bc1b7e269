using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Tests.MediaParts
{
    /// <summary>Test data and checks: a temp folder, 16-bit PCM WAV files written and read byte by byte, an LTC decoder.</summary>
    static class WavFiles
    {
        /// <summary>
        /// Mono gives xunit's test domain a base directory without the final separator that the .NET Framework
        /// adds, and Media looks for BaseDirectory+"ffmpeg.exe": add the separator.
        /// </summary>
        public static void EndBaseDirectoryWithSeparator()
        {
            AppDomain domain = AppDomain.CurrentDomain;
            if (domain.BaseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString())) return;
            PropertyInfo setup = typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.Instance | BindingFlags.NonPublic);
            ((AppDomainSetup)setup.GetValue(domain)).ApplicationBase = domain.BaseDirectory + Path.DirectorySeparatorChar;
        }

        public static string TempFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "media_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>1 s of 44.1 kHz stereo: left 8000*sin(441 Hz), right half of it.</summary>
        public static short[] Tone()
        {
            short[] s = new short[88200];
            for (int i = 0; i < 44100; i++)
            {
                s[2 * i] = (short)(8000 * Math.Sin(2 * Math.PI * 441 * i / 44100));
                s[2 * i + 1] = (short)(s[2 * i] / 2);
            }
            return s;
        }

        /// <summary>Writes a 44.1 kHz 16-bit WAV; foreignChunk puts an odd sized LIST chunk between fmt and data.</summary>
        public static void Write(string path, short channels, short[] samples, bool foreignChunk = false)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                int list = foreignChunk ? 8 + 5 + 1 : 0;
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + list + samples.Length * 2);
                w.Write(Encoding.ASCII.GetBytes("WAVEfmt ")); w.Write(16); w.Write((short)1); w.Write(channels);
                w.Write(44100); w.Write(44100 * channels * 2); w.Write((short)(channels * 2)); w.Write((short)16);
                if (foreignChunk) { w.Write(Encoding.ASCII.GetBytes("LIST")); w.Write(5); w.Write(Encoding.ASCII.GetBytes("INFO!")); w.Write((byte)0); }
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples.Length * 2);
                foreach (short v in samples) w.Write(v);
            }
        }

        /// <summary>Reads a 16-bit 44.1 kHz WAV written by the code under test: its channel count and samples.</summary>
        public static short[] Read(string path, out int channels)
        {
            byte[] b = File.ReadAllBytes(path);
            channels = 0;
            for (int p = 12; ; p += 8 + BitConverter.ToInt32(b, p + 4))
            {
                string id = Encoding.ASCII.GetString(b, p, 4);
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(b, p + 10);
                    if (BitConverter.ToInt32(b, p + 12) != 44100 || BitConverter.ToInt16(b, p + 22) != 16) throw new InvalidDataException("not 16-bit 44.1 kHz");
                }
                if (id == "data")
                {
                    short[] s = new short[BitConverter.ToInt32(b, p + 4) / 2];
                    Buffer.BlockCopy(b, p + 8, s, 0, s.Length * 2);
                    return s;
                }
            }
        }

        public static short[] Channel(short[] stereo, int channel)
        {
            short[] s = new short[stereo.Length / 2];
            for (int i = 0; i < s.Length; i++) s[i] = stereo[2 * i + channel];
            return s;
        }

        /// <summary>
        /// Decodes the biphase mark code of an LTC channel: a level change starts every bit, a 1 has one more
        /// in its middle. Each frame found before a sync word is returned as (sample where it starts, timecode
        /// read from its BCD digits as hh:mm:ss:ff.
        /// </summary>
        public static List<KeyValuePair<int, string>> DecodeLtc(short[] s, int fps)
        {
            List<int> edges = new List<int> { 0 };
            for (int i = 1; i < s.Length; i++)
                if ((s[i] > 0) != (s[i - 1] > 0)) edges.Add(i);
            List<int> bits = new List<int>(), starts = new List<int>();
            for (int i = 0; i + 1 < edges.Count; )
            {
                bool one = edges[i + 1] - edges[i] < 0.75 * 44100 / (fps * 80);
                bits.Add(one ? 1 : 0);
                starts.Add(edges[i]);
                i += one ? 2 : 1;
            }
            List<KeyValuePair<int, string>> frames = new List<KeyValuePair<int, string>>();
            for (int k = 64; k + 16 <= bits.Count; k++)
            {
                if (string.Concat(bits.GetRange(k, 16)) != "0011111111111101") continue;
                Func<int, int, int> field = (at, width) => { int v = 0; for (int j = 0; j < width; j++) v |= bits[k - 64 + at + j] << j; return v; };
                frames.Add(new KeyValuePair<int, string>(starts[k - 64], string.Format("{0}{1}:{2}{3}:{4}{5}:{6}{7}",
                    field(56, 2), field(48, 4), field(40, 3), field(32, 4), field(24, 3), field(16, 4), field(8, 2), field(0, 4))));
            }
            return frames;
        }
    }
}
