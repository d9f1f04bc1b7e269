/*
 * Checks the tracks that Media writes into an output folder, reading them back as 44.1 kHz 16-bit
 * WAV through WavFiles. It covers silent stereo tracks, tracks whose one side carries LTC
 * timecode, mp3 versions with ID3 tags, and music mixed to mono and padded with silence. Timecode
 * is decoded back to frames and placed against the start time asked for. The failing cases check
 * the exact error text and that no track file was left behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using evneNia;
using PyroMediaUtility;
using Xunit;

namespace Tests.MediaParts
{
    public class MediaTests
    {
        /// <summary>
        /// 10 h in milliseconds: 10 × 3600 × 1000 = 36,000,000.
        /// </summary>
        const uint TenHours = 36000000;

        public MediaTests()
        {
            // xUnit builds a new instance for each test, so this runs before every test.
            WavFiles.EndBaseDirectoryWithSeparator();
        }

        /// <summary>
        /// Sorted names let a test assert that the output folder holds only the track it asked for,
        /// with no temporary files left.
        /// </summary>
        static string[] Files(string dir)
        {
            return Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        /// <summary>Every frame decoded lies where its timecode falls, counting the track's first sample as startMs.</summary>
        static void AssertTimecodeStartsAt(short[] ltc, int fps, uint startMs)
        {
            var frames = WavFiles.DecodeLtc(ltc, fps);
            // At most one whole frame may be missing. For example, 88,200 samples at 25 fps give
            // 88200 × 25 / 44100 = 50 frames, so at least 49 must decode.
            Assert.True(frames.Count >= ltc.Length * fps / 44100 - 1, frames.Count + " frames");
            foreach (var frame in frames)
            {
                int[] t = frame.Value.Split(':').Select(int.Parse).ToArray();
                // Turns hh:mm:ss:ff into milliseconds. For example, 10:00:00:13 at 25 fps is
                // ((10×60+0)×60+0)×25+13 = 900,013 frames, and 900,013 × 1000 / 25 = 36,000,520
                // ms.
                double frameMs = (((t[0] * 60 + t[1]) * 60 + t[2]) * fps + t[3]) * 1000.0 / fps;
                // Converts milliseconds after the track start into a sample index at 44.1 samples
                // per ms. With a start of TenHours+13, that frame falls at (36,000,520 −
                // 36,000,013) × 44.1 ≈ 22,358.7. The frame must be found within 2 samples of that.
                double expected = (frameMs - startMs) * 44.1;
                Assert.InRange(frame.Key, expected - 2, expected + 2);
            }
        }

        static string Mp3Text(string mp3)
        {
            byte[] b = File.ReadAllBytes(mp3);
            Assert.Equal("ID3", Encoding.ASCII.GetString(b, 0, 3));
            // The tag text is searched for in the first 1,000 bytes only, so each mp3 here must be
            // at least that long.
            return Encoding.UTF8.GetString(b, 0, 1000);
        }

        [Fact]
        public void WriteStereoSilenceTrack_WritesSilentStereoOfTheAskedLength()
        {
            string dir = WavFiles.TempFolder(), err = "";
            using (Media media = new Media())
            {
                // The track number is zero-padded to three digits in the file name, so track 7
                // becomes track007.wav. Length 0 fails, and the folder check below shows that
                // track008 was never written.
                Assert.True(media.WriteStereoSilenceTrack(dir, 7, 1001, ref err), err);
                Assert.False(media.WriteStereoSilenceTrack(dir, 8, 0, ref err));
            }
            int channels;
            short[] s = WavFiles.Read(dir + "track007.wav", out channels);
            Assert.Equal(2, channels);
            // 1001 ms × 44.1 = 44,144.1 samples, which the writer rounds up to 44,145 per channel.
            // The samples are interleaved, so the total is twice that.
            Assert.Equal(44145 * 2, s.Length);
            Assert.True(s.All(v => v == 0));
            Assert.Equal(new[] { "track007.wav" }, Files(dir));
        }

        [Theory]
        [InlineData(25, true, TenHours + 13)]
        [InlineData(30, false, 3600001u)]
        public void WriteEmptyCalnerenUncompressedTrack_TimecodeOnThePickedSideStartsAtTheAskedTime(int fps, bool right, uint start)
        {
            string dir = WavFiles.TempFolder(), err = "";
            using (Media media = new Media())
                Assert.True(media.WriteEmptyCalnerenUncompressedTrack(dir, 1, (byte)fps, right, start, 2000, ref err), err);
            int channels;
            short[] s = WavFiles.Read(dir + "track001.wav", out channels);
            Assert.Equal(2, channels);
            // 2000 ms at 44.1 samples per ms gives 88,200 samples on each of the two channels.
            Assert.Equal(88200 * 2, s.Length);
            // Right puts the timecode in channel 1, so channel 0 must be silent. Left does the
            // opposite.
            Assert.True(WavFiles.Channel(s, right ? 0 : 1).All(v => v == 0));
            AssertTimecodeStartsAt(WavFiles.Channel(s, right ? 1 : 0), fps, start);
            Assert.Equal(new[] { "track001.wav" }, Files(dir));
        }

        [Fact]
        public void Timecode_CarriesFramesIntoSecondsMinutesAndHours()
        {
            string dir = WavFiles.TempFolder(), err = "";
            using (Media media = new Media())
                Assert.True(media.WriteEmptyCalnerenUncompressedTrack(dir, 1, 25, true, TenHours - 40, 120, ref err), err);
            int channels;
            var frames = WavFiles.DecodeLtc(WavFiles.Channel(WavFiles.Read(dir + "track001.wav", out channels), 1), 25);
            Assert.Equal(new[] { "09:59:59:24", "10:00:00:00", "10:00:00:01" }, frames.Select(f => f.Value));
        }

        [Fact]
        public void WriteEmptyCalnerenCompressedTrack_WritesAnMp3WithTheGivenTags()
        {
            string dir = WavFiles.TempFolder(), err = "";
            using (Media media = new Media())
                Assert.True(media.WriteEmptyCalnerenCompressedTrack(dir, 2, 25, true, true, TenHours, 1000,
                    "My \"Title\"", "Artist A", "Album B", "2024", "Genre C", null, ref err), err);
            string text = Mp3Text(dir + "track002.mp3");
            // The quotes in the title must survive into the tag unchanged.
            Assert.Contains("My \"Title\"", text);
            Assert.Contains("Album B", text);
            Assert.Equal(new[] { "track002.mp3" }, Files(dir));
        }

        [Theory]
        [InlineData(".wav", false)]
        [InlineData(".wav", true)]
        [InlineData(".mp3", false)]
        public void WriteCalnerenUncompressedTrack_PadsWithSilenceMixesToMonoAndAddsTimecode(string ext, bool advanced)
        {
            string dir = WavFiles.TempFolder(), source = WavFiles.TempFolder() + "song", err = "";
            short[] tone = WavFiles.Tone();
            // The source is a stereo tone of 44,100 frames: the check below compares one second of
            // music sample by sample against it.
            WavFiles.Write(source + ".wav", 2, tone);
            if (ext == ".mp3")
                new ConversionManager(ConversionManagerTests.Ffmpeg).Convert(source + ".wav", source + ".mp3", "-ab 320k");
            using (Media media = new Media())
                Assert.True(media.WriteCalnerenUncompressedTrack(source + ext, dir, 3, 25, true, advanced, TenHours + 25, 500, 250, ref err), err);

            int channels;
            short[] s = WavFiles.Read(dir + "track003.wav", out channels), music = WavFiles.Channel(s, 0);
            // 500 ms of silence before the music is 22,050 samples, the music is 44,100, and 250
            // ms after is 11,025.
            Assert.Equal(22050 + 44100 + 11025, music.Length);
            Assert.True(music.Take(22050).Concat(music.Skip(22050 + 44100)).All(v => v == 0));
            for (int i = 0; i < 44100; i++)
            {
                int sum = tone[2 * i] + tone[2 * i + 1];
                // The plain mix halves the sum with integer division. The advanced mix divides by
                // √2 and rounds. For example, L = 1000 and R = 2000 give 1500 plain and round(3000
                // / 1.4142) = 2121 advanced.
                int expected = advanced ? (int)Math.Round(sum / Math.Sqrt(2)) : sum / 2;
                // An exact match is required from a WAV source. An mp3 source is lossy, so it gets
                // ±300.
                Assert.InRange(music[22050 + i], expected - (ext == ".mp3" ? 300 : 0), expected + (ext == ".mp3" ? 300 : 0));
            }
            // The timecode start refers to the first sample of the track, padding included, and
            // not to where the music begins.
            AssertTimecodeStartsAt(WavFiles.Channel(s, 1), 25, TenHours + 25);
            Assert.Equal(new[] { "track003.wav" }, Files(dir));
        }

        [Fact]
        public void WriteCalnerenCompressedTrack_WritesATaggedMp3WhoseTimecodeStartsAtTheAskedTime()
        {
            string dir = WavFiles.TempFolder(), source = WavFiles.TempFolder() + "song.wav", err = "";
            WavFiles.Write(source, 2, WavFiles.Tone());
            using (Media media = new Media())
                Assert.True(media.WriteCalnerenCompressedTrack(source, dir, 4, 30, false, false, false, TenHours, 0, 0,
                    "Song", "", "", "", "", "", ref err), err);
            Assert.Contains("Song", Mp3Text(dir + "track004.mp3"));
            Assert.Equal(new[] { "track004.mp3" }, Files(dir));

            // The mp3 is decoded back to WAV. The timecode in channel 0 must still start at 10 h
            // within two samples after encoding and decoding.
            new ConversionManager(ConversionManagerTests.Ffmpeg).Convert(dir + "track004.mp3", dir + "decoded.wav");
            int channels;
            AssertTimecodeStartsAt(WavFiles.Channel(WavFiles.Read(dir + "decoded.wav", out channels), 0), 30, TenHours);
        }

        [Theory]
        [InlineData(0, 25, TenHours, 1000u, "invalid track number!")]
        [InlineData(1, 24, TenHours, 1000u, "invalid fps!")]
        [InlineData(1, 25, TenHours, 0u, "track time is zero!")]
        [InlineData(1, 25, 86399001u, 1u, "start section time overflow!")]
        [InlineData(1, 25, 86398500u, 501u, "i can't create all time-codes, time overflow!")]
        [InlineData(1, 25, TenHours, 1000u, "out directory non found!")]
        public void WriteEmptyCalnerenUncompressedTrack_RejectsBadArguments(int track, int fps, uint start, uint length, string message)
        {
            string dir = WavFiles.TempFolder(), err = "";
            if (message.StartsWith("out directory")) dir += "missing" + Path.DirectorySeparatorChar;
            using (Media media = new Media())
                Assert.False(media.WriteEmptyCalnerenUncompressedTrack(dir, (byte)track, (byte)fps, true, start, length, ref err));
            // The messages are compared exactly as the writer spells them.
            Assert.Equal(message, err);
            Assert.False(File.Exists(dir + "track001.wav"));
        }

        [Theory]
        [InlineData("song.ogg", "bad media file format!")]
        [InlineData("song.wav", "source file name and destination file name is the same !")]
        [InlineData("missing.wav", "missing media file!")]
        public void WriteCalnerenUncompressedTrack_RejectsABadOrClashingSource(string name, string message)
        {
            string dir = WavFiles.TempFolder(), err = "";
            // The missing case writes no file. The other two put the source inside the output
            // folder itself.
            if (!name.StartsWith("missing")) WavFiles.Write(dir + name, 2, WavFiles.Tone());
            using (Media media = new Media())
                Assert.False(media.WriteCalnerenUncompressedTrack(dir + name, dir, 1, 25, true, false, TenHours, 0, 0, ref err));
            Assert.Equal(message, err);
            Assert.False(File.Exists(dir + "track001.wav"));
        }

        [Fact]
        public void WriteCalnerenUncompressedTrack_RejectsAMonoSourceThatIsPadded()
        {
            string dir = WavFiles.TempFolder(), source = WavFiles.TempFolder() + "mono.wav", err = "";
            WavFiles.Write(source, 1, WavFiles.Tone());
            using (Media media = new Media())
                Assert.False(media.WriteCalnerenUncompressedTrack(source, dir, 1, 25, true, false, TenHours, 100, 0, ref err));
            Assert.Equal("mp3 decompression faliure!", err);
            Assert.False(File.Exists(dir + "track001.wav"));
        }

        [Fact]
        public void WaveStreamReader_FindsFmtAndDataPastForeignChunks()
        {
            string wav = WavFiles.TempFolder() + "list.wav";
            // The extra argument writes chunks that are neither fmt nor data. The reader has to
            // step over them to find the format and the samples.
            WavFiles.Write(wav, 1, new short[] { 1, -2, 3 }, true);
            short[] read = new short[3];
            using (PyroMediaWaveStream.WaveStreamReader reader = new PyroMediaWaveStream.WaveStreamReader(wav))
            {
                // Length is in bytes: 3 samples × 2 bytes = 6.
                Assert.Equal(new[] { 1, 16, 44100, 6 }, new[] { reader.Channels, reader.BitsPerSample, reader.SamplingFrequency, (int)reader.Length });
                Assert.Equal(3, reader.Read(read, 0, 3));
            }
            Assert.Equal(new short[] { 1, -2, 3 }, read);
        }
    }
}
