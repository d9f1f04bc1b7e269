/*
 * Runs the ffmpeg executable from the test folder through ConversionManager and checks the events
 * it raises. A synchronous Convert raises started, then each output line of the converter, then
 * completed, all before it returns. ConvertAsync returns the Conversion at once and raises
 * completed on another thread. A missing source file or a missing converter throws
 * ArgumentException before any process starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using evneNia;
using Xunit;

namespace Tests.MediaParts
{
    public class ConversionManagerTests
    {
        /// <summary>
        /// The path is built by plain concatenation, so it is only right when BaseDirectory ends
        /// with a separator, which the call before it is there to ensure.
        /// </summary>
        public static string Ffmpeg
        {
            get { WavFiles.EndBaseDirectoryWithSeparator(); return AppDomain.CurrentDomain.BaseDirectory + "ffmpeg.exe"; }
        }

        static string ToneWav()
        {
            // The name holds a space, so the conversion has to hand the path to the converter
            // intact.
            string wav = WavFiles.TempFolder() + "tone a.wav";
            WavFiles.Write(wav, 2, WavFiles.Tone());
            return wav;
        }

        [Fact]
        public void Convert_WavToMp3_RaisesStartedOutputCompleted_AndOverwritesAnExistingMp3()
        {
            string wav = ToneWav(), mp3 = Path.ChangeExtension(wav, ".mp3");
            List<string> events = new List<string>();
            ConversionManager manager = new ConversionManager(Ffmpeg);
            manager.OnConversionStarted += c => events.Add("started");
            manager.OnConverterOutput += (c, line) => events.Add(line);
            // Records whether Finished is not earlier than Started, so a well-timed run ends with
            // the event "completed True".
            manager.OnConversionCompleted += c => events.Add("completed " + (c.Finished >= c.Started));

            manager.Convert(wav, mp3, "-acodec libmp3lame");
            Assert.Equal("started", events[0]);
            // The converter's own output lines reach the handler. Its Duration line shows the tone
            // lasts one second, and a time=00:00:01 progress line shows the whole tone was
            // converted.
            Assert.Contains(events, l => l.Contains("Duration: 00:00:01.00"));
            Assert.Contains(events, l => l.Contains("time=00:00:01"));
            Assert.Equal("completed True", events[events.Count - 1]);
            long firstLength = new FileInfo(mp3).Length;
            Assert.True(firstLength > 1000);

            // Again onto the existing file: ffmpeg gets -y, else it would ask before overwriting.
            events.Clear();
            // The same output file at 32 kbit/s must come out smaller than the first run. That
            // proves the existing mp3 was replaced and not left in place.
            manager.Convert(wav, mp3, "-acodec libmp3lame -ab 32k");
            Assert.Equal("completed True", events[events.Count - 1]);
            Assert.True(new FileInfo(mp3).Length < firstLength);
        }

        [Fact]
        public void ConvertAsync_WavToMp3_RaisesCompletedOnItsOwnThread()
        {
            string wav = ToneWav(), mp3 = Path.ChangeExtension(wav, ".mp3");
            ManualResetEvent done = new ManualResetEvent(false);
            int lines = 0, thread = 0;
            ConversionManager manager = new ConversionManager(Ffmpeg);
            manager.OnConverterOutput += (c, line) => lines++;
            manager.OnConversionCompleted += c => { thread = Thread.CurrentThread.ManagedThreadId; done.Set(); };

            // Source is already set on the object returned before the conversion finishes.
            Conversion conversion = manager.ConvertAsync(wav, mp3);
            Assert.Equal(wav, conversion.Source);
            // Waits up to 30 seconds for the completed event. Asserting on the result makes a hang
            // fail the test instead of blocking it.
            Assert.True(done.WaitOne(30000));
            // The completed handler saved its own thread id, so it must differ from the test
            // thread's id.
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, thread);
            Assert.True(lines > 0);
            Assert.True(new FileInfo(mp3).Length > 1000);
        }

        [Fact]
        public void MissingSourceOrConverter_ThrowsBeforeAnyProcessStarts()
        {
            bool started = false;
            ConversionManager manager = new ConversionManager(Ffmpeg);
            manager.OnConversionStarted += c => started = true;
            // A fresh Guid name gives a path that surely does not exist.
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
            Assert.Throws<ArgumentException>(() => manager.Convert(missing, missing + ".mp3"));
            Assert.Throws<ArgumentException>(() => manager.ConvertAsync(missing, missing + ".mp3"));
            Assert.False(started);
            Assert.Throws<ArgumentException>(() => new ConversionManager(missing));
        }
    }
}
