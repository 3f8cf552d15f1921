/*
 * Writes raw data-log entries to separate files under Temp/logs, one per entry tag. Each file gets
 * its own Serilog file logger, created on first use and kept for the life of the target. All files
 * from one process share a start-time prefix. Dispose disposes every logger that was created.
 */
using Serilog;
using Serilog.Core;
using Serilog.Events;
using System;
using System.Collections.Concurrent;
using System.Text;
using UC.Common.IO;
using UC.Common.Logging;

namespace Integrator
{
    public class SerilogDataLoggerTarget : IDataLoggerTarget, IDisposable
    {

        private readonly ConcurrentDictionary<string, Serilog.Core.Logger> _loggers = new ConcurrentDictionary<string, Serilog.Core.Logger>();

        /// <summary>
        /// Static, so the value is computed once per process and every instance and tag uses the
        /// same prefix.
        /// </summary>
        static readonly String Name = DateTime.Now.ToString("ddMMyyyy_HHmmss");

        private static Serilog.Core.Logger CreateLogger(string key)
        {
            var fileName = FileName.Temp.ChangeKey(key).ToPathString();
            // The template writes only the message, because the timestamp and direction are built
            // into the message. 1073741824 bytes is 1 GiB per file, and the data is flushed to
            // disk every three seconds.
            return new LoggerConfiguration().WriteTo.File(fileName, LogEventLevel.Verbose,
                "{Message}{NewLine}", fileSizeLimitBytes: 1073741824,
                flushToDiskInterval: TimeSpan.FromSeconds(3)).MinimumLevel.Verbose().CreateLogger();
        }

        public void ProcessDataLogEntry(DataLogEntry e)
        {
            // For example, the tag modem maps to logs/<start time>@modem.data.
            var key = $"logs/{Name}@{e.Tag}.data";
            var logger = _loggers.GetOrAdd(key, CreateLogger);

            // When the entry carries no Encoding, the buffer is decoded with Encoding.Default.
            var buffer = (e.Encoding ?? Encoding.Default).GetString(e.Buffer);
            // The :l format writes strings without quotes. The embedded newline puts the payload
            // on its own line under the timestamp and direction header.
            logger.Write(LogEventLevel.Verbose,"{Timestamp:l}\t{Dir}\t{NewLine:l}{Message:l}{NewLine:l}", DateTime.Now.ToString("yy/MM/dd HH:mm:ss.fff"), e.Direction,
                Environment.NewLine, buffer);
        }

        public void Dispose()
        {
            foreach (var logger in _loggers.Values)
            {
                logger.Dispose();
            }
        }
    }
}
