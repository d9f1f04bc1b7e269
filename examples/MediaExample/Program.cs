using System;
using System.IO;
using PyroMediaUtility;

// Writes into a folder a silence track (track001.wav), a timecode track starting at 10:00:00:00
// (track002.wav) and a music track with timecode (track003.mp3) from a WAV or MP3.
// Usage: MediaExample.exe <folder> <music.wav|music.mp3>
class Program
{
    static void Main(string[] args)
    {
        string folder = Path.GetFullPath(args[0]) + Path.DirectorySeparatorChar;
        string err = "";
        using (Media media = new Media())
        {
            Console.WriteLine("silence: " + media.WriteStereoSilenceTrack(folder, 1, 3000, ref err) + " " + err);
            Console.WriteLine("timecode: " + media.WriteEmptyCalnerenUncompressedTrack(folder, 2, 25, true, 36000000, 3000, ref err) + " " + err);
            Console.WriteLine("music: " + media.WriteCalnerenCompressedTrack(args[1], folder, 3, 25, true, true, false, 36000000, 500, 500,
                "Title", "Artist", "Album", "2024", "Genre", "Performer", ref err) + " " + err);
        }
    }
}
