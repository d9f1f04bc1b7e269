using System;
using evneNia;

// Converts a WAV to an MP3 through ffmpeg, printing the manager's events.
// Usage: ConversionExample.exe <ffmpeg path> <source.wav> <destination.mp3>
class Program
{
    static void Main(string[] args)
    {
        ConversionManager manager = new ConversionManager(args[0]);
        manager.OnConversionStarted += c => Console.WriteLine("started: " + c);
        manager.OnConverterOutput += (c, line) => Console.WriteLine("output: " + line);
        manager.OnConversionCompleted += c => Console.WriteLine("completed in " + (c.Finished - c.Started).TotalSeconds + " s");
        manager.Convert(args[1], args[2], "-acodec libmp3lame -ab 128k");
    }
}
