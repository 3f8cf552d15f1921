/*
 * Sends application log entries to one Serilog file logger. It maps each LogLevel to a Serilog
 * level and writes each entry as source file name, member and message.
 */
using UC.Common;
using UC.Common.Logging;
using Serilog;
using Serilog.Events;
using System;
using System.Collections.Generic;
using System.IO;

namespace Integrator
{

    public class SerilogTarget : ILoggerTarget, IDisposable
    {
        private readonly Serilog.Core.Logger _logger;
        public SerilogTarget(string fileName)
        {
            // Every line gets a timestamp with offset, a three-letter level and any exception.
            // Files are capped at 1 GiB.
            _logger = new LoggerConfiguration().WriteTo.File(fileName, LogEventLevel.Verbose,
                    "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {Message:lj}{NewLine}{Exception}", fileSizeLimitBytes: 1073741824)
                .MinimumLevel.Verbose()
                .CreateLogger();
        }

        /// <summary>
        /// Does nothing; buffering and writing are left to the Serilog file sink.
        /// </summary>
        public void Flush()
        {
        }

        /// <summary>
        /// A level missing from this map makes ProcessLogEntry throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<LogLevel, LogEventLevel> LevelMap = new Dictionary<LogLevel, LogEventLevel>
        {
            {LogLevel.Debug, LogEventLevel.Debug},
            {LogLevel.Info, LogEventLevel.Information},
            {LogLevel.Warn, LogEventLevel.Warning},
            {LogLevel.Error, LogEventLevel.Error},
            {LogLevel.Trace, LogEventLevel.Verbose}
        };

        public void ProcessLogEntry(LogEntry e)
        {
            const string template = "{0}::{1}\t{2}";
            // The placeholders are positional. For example, FilePath C:\src\Modem.cs with member
            // Open gives "Modem::Open", a tab, and then the message.
            _logger.Write(LevelMap[e.Level], template, Path.GetFileNameWithoutExtension(e.FilePath), e.MemberName, e.Message);
        }

        public void Dispose()
        {
            // Disposing the logger flushes and closes the log file.
            _logger?.Dispose();
        }
    }
}
