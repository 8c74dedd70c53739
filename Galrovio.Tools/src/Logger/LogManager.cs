using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using Braletor.Galrovio.Tools.Logger.Interfaces;

namespace Braletor.Galrovio.Tools.Logger
{
    /// <summary>
    /// One logger per type, all writing lines to one log file per day.
    /// </summary>
    public class LogManager
    {
        private readonly ConcurrentDictionary<Type, ILog> _loggers = new ConcurrentDictionary<Type, ILog>();
        private readonly object _locker = new object();

        private LogManager()
        {
        }

        public static LogManager Manager { get; } = new LogManager();

        /// <summary>
        /// Today's log file under the user's temporary folder.
        /// </summary>
        internal string LogFile => Path.Combine(Path.GetTempPath(), "Galrovio", "Logs", $"{DateTime.Now:yyyyMMdd}.log");

        public ILog GetLogger(Type type)
        {
            return _loggers.GetOrAdd(type, t => new Log(this, t));
        }

        /// <summary>
        /// Writing a log line never throws: a log file that cannot be written leaves the line in the trace only.
        /// </summary>
        internal void Write(string level, Type type, string message)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {type?.FullName}: {message}";
            Trace.WriteLine(line);
            lock (_locker)
            {
                try
                {
                    var file = LogFile;
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.AppendAllText(file, line + Environment.NewLine);
                }
                catch (Exception)
                {
                    // the trace line above is all that is left
                }
            }
        }

        private class Log : ILog
        {
            private readonly LogManager _manager;
            private readonly Type _type;

            public Log(LogManager manager, Type type)
            {
                _manager = manager;
                _type = type;
            }

            public void Error(string message)
            {
                _manager.Write("ERROR", _type, message);
            }

            public void Info(string message)
            {
                _manager.Write("INFO", _type, message);
            }

            public void Debug(string message)
            {
                _manager.Write("DEBUG", _type, message);
            }
        }
    }
}
