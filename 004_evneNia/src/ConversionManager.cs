/*
 * Runs conversions through an IConverter, either on the calling thread with Convert or on a new
 * thread with ConvertAsync, and reports progress through three events. Each public overload builds
 * a Conversion and passes it to ConvertInternal. ConvertInternal starts the process, fires
 * OnConversionStarted, feeds standard-error lines to OnConverterOutput, waits for exit and fires
 * OnConversionCompleted. With ConvertAsync all events fire on the worker thread, and the returned
 * Conversion gets Finished only when that thread ends. Subclasses can swap the converter by
 * overriding CreateConverter.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace evneNia
{
    public class ConversionManager
    {
        public delegate void ConversionEventHandler(Conversion conversion);
        public delegate void ConversionOutputDetectedHandler(Conversion conversion, String output);

        public event ConversionEventHandler OnConversionStarted;
        public event ConversionOutputDetectedHandler OnConverterOutput;
        public event ConversionEventHandler OnConversionCompleted;

        protected IConverter _converter;

        public ConversionManager(String converterPath)
        {
            // CreateConverter is virtual and called from this constructor, so an override runs
            // before any subclass constructor body; a null result throws.
            _converter = CreateConverter(converterPath);

            if (_converter == null)
                throw new InvalidOperationException("Media converter can not be null.");
        }

        protected virtual IConverter CreateConverter(String converterPath)
        {
            return new FFMpegWrapper(converterPath);
        }

        public void Convert(String source, String destination)
        {
            Convert(source, destination, null, false, true);
        }

        public void Convert(String source, String destination, String optionalArguments)
        {
            Convert(source, destination, optionalArguments, false, true);
        }

        public void Convert(String source, String destination, String optionalArguments, bool useShellExecute, bool redirectStreams)
        {
            Conversion conversion = new Conversion(source, destination);
            conversion.UseShellExecute = useShellExecute;
            conversion.RedirectStreams = redirectStreams;
            conversion.ConverterArguments = optionalArguments;

            ConvertInternal(conversion);
        }

        public Conversion ConvertAsync(String source, String destination)
        {
            return ConvertAsync(source, destination, null, false, true);
        }

        public Conversion ConvertAsync(String source, String destination, String optionalArguments)
        {
            return ConvertAsync(source, destination, optionalArguments, false, true);
        }

        public Conversion ConvertAsync(String source, String destination, String optionalArguments, bool useShellExecute, bool redirectStreams)
        {
            Conversion conversion = new Conversion(source, destination);
            conversion.UseShellExecute = useShellExecute;
            conversion.RedirectStreams = redirectStreams;
            conversion.ConverterArguments = optionalArguments;

            // ConvertInternal takes Object so it fits ParameterizedThreadStart. A new Thread is a
            // foreground thread by default, so it keeps the application alive until the conversion
            // ends.
            ParameterizedThreadStart pts = new ParameterizedThreadStart(ConvertInternal);
            Thread thread = new Thread(pts);
            thread.Start(conversion);

            return conversion;
        }

        protected virtual void ConvertInternal(Object obj)
        {
            Conversion conversion = (Conversion)obj;

            Process process = _converter.StartConversion(conversion);
            // Started is stamped after the process is launched, not when the Conversion was
            // created.
            conversion.Started = DateTime.Now;

            if (OnConversionStarted != null)
                OnConversionStarted(conversion);

            // Standard error can be read only when shell execute is off and streams are
            // redirected. Reading it to the end before WaitForExit stops the redirected pipe from
            // filling, which would block the converter and make WaitForExit hang. Each line goes
            // to listeners when any are subscribed; otherwise the stream is drained and discarded.
            if (!conversion.UseShellExecute && conversion.RedirectStreams && OnConverterOutput != null)
            {
                while (!process.StandardError.EndOfStream)
                    OnConverterOutput(conversion, process.StandardError.ReadLine());
            }
            else if (!conversion.UseShellExecute && conversion.RedirectStreams)
            {
                process.StandardError.ReadToEnd();
            }

            process.WaitForExit();
            process.Dispose();

            conversion.Finished = DateTime.Now;

            if (OnConversionCompleted != null)
                OnConversionCompleted(conversion);
        }
    }
}
