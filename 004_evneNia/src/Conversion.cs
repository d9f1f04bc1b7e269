/*
 * Holds the settings and timestamps for one conversion job: source and destination paths, extra
 * converter arguments and the two process start flags. The constructor requires an existing source
 * file, stamps Created and a new Guid, and defaults to no shell execute with redirected streams.
 * Started and Finished have internal setters, so ConversionManager fills them in around the
 * converter process run.
 */
using System;
using System.IO;

namespace evneNia
{
    public class Conversion
    {
        private Guid _id;
        private DateTime _created;
        private DateTime _started;
        /// <summary>
        /// Started and Finished stay at DateTime.MinValue until ConvertInternal sets them.
        /// </summary>
        private DateTime _finished;

        private String _source;
        private String _destination;
        private bool _useShellExecute;
        private bool _redirectStreams;
        private String _converterArguments;

        public Conversion(String source, String destination)
        {
            // Only the source is checked; the destination may not exist yet, and FFMpegWrapper
            // handles an existing one.
            if (!File.Exists(source))
                throw new ArgumentException("Source path " + source + " does not point to a file!");

            _source = source;
            _destination = destination;
            _created = DateTime.Now;
            // These defaults match the values that ConversionManager's shorter Convert and
            // ConvertAsync overloads pass: no shell execute and redirected streams.
            _useShellExecute = false;
            _redirectStreams = true;

            _id = Guid.NewGuid();
        }

        public Guid Id
        {
            get { return _id; }
        }

        public String Source
        {
            get { return _source; }
            set { _source = value; }
        }

        public String Destination
        {
            get { return _destination; }
            set { _destination = value; }
        }

        public DateTime Created
        {
            get { return _created; }
        }

        public DateTime Started
        {
            get { return _started; }
            internal set { _started = value; }
        }

        public DateTime Finished
        {
            get { return _finished; }
            internal set { _finished = value; }
        }

        public bool UseShellExecute
        {
            get { return _useShellExecute; }
            set { _useShellExecute = value; }
        }

        public bool RedirectStreams
        {
            get { return _redirectStreams; }
            set { _redirectStreams = value; }
        }

        public String ConverterArguments
        {
            get { return _converterArguments; }
            set { _converterArguments = value; }
        }

        public override string ToString()
        {
            return String.Format("Conversion [{0}] : {1} to {2}", this._id, this._source, this._destination);
        }
    }
}
