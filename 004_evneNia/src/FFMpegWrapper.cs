/*
 * Launches the ffmpeg executable for a Conversion and returns the running Process without waiting
 * for it. The command line is -i, the quoted source, any extra arguments, then the quoted
 * destination. The window is hidden, and the conversion's two flags decide shell execute and
 * stream redirection.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace evneNia
{
    public class FFMpegWrapper : IConverter
    {
        private String _execPath;

        public FFMpegWrapper(String ffMpegExecutablePath)
        {
            if (!File.Exists(ffMpegExecutablePath))
                throw new ArgumentException("Path " + ffMpegExecutablePath + " does not point to ffmpeg.exe!");

            _execPath = ffMpegExecutablePath;
        }

        public Process StartConversion(Conversion conversion)
        {
            // When the destination exists, ffmpeg's overwrite option -y is appended to the
            // Conversion's own ConverterArguments. A null value becomes " -y", so the branch with
            // arguments is taken below.
            if (File.Exists(conversion.Destination))
                conversion.ConverterArguments += (" -y");

            String arguments;

            if (!String.IsNullOrEmpty(conversion.ConverterArguments))
                arguments = String.Format("-i \"{0}\" {1} \"{2}\" ", conversion.Source, conversion.ConverterArguments, conversion.Destination);
            else
                arguments = String.Format("-i \"{0}\" \"{1}\" ", conversion.Source, conversion.Destination);

            ProcessStartInfo startInfo = new ProcessStartInfo(_execPath, arguments);
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.CreateNoWindow = true;

            if (!conversion.UseShellExecute)
            {
                startInfo.UseShellExecute = false;
                startInfo.ErrorDialog = false;
            }

            // Redirection needs UseShellExecute to be false; if both flags are set, Process.Start
            // throws.
            if (conversion.RedirectStreams)
            {
                startInfo.RedirectStandardError = true;
                startInfo.RedirectStandardInput = true;
                startInfo.RedirectStandardOutput = true;
            }

            Process process = new Process();
            process.StartInfo = startInfo;

            Console.WriteLine("Conversion started : " + process.Start());

            return process;
        }
    }
}
