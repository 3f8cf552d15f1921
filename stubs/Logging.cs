// Stand-in for the maker's UC framework (not rebuilt): the logger, the data logger and the EnableLogging gate do real work.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

namespace UC.Common.Logging
{
    public enum LogLevel { Trace, Debug, Info, Warn, Error }

    public class LogEntry
    {
        public LogLevel Level { get; set; }
        public string FilePath { get; set; }
        public string MemberName { get; set; }
        public string Message { get; set; }
    }

    public interface ILoggerTarget
    {
        void ProcessLogEntry(LogEntry e);
    }

    public static class Logger
    {
        private static readonly List<ILoggerTarget> Targets = new List<ILoggerTarget>();

        public static void AddTarget(ILoggerTarget target)
        {
            Targets.Add(target);
        }

        public static void Trace(string message = "", [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "")
        {
            Log(LogLevel.Trace, message, memberName, filePath);
        }

        public static void Debug(string message, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "")
        {
            Log(LogLevel.Debug, message, memberName, filePath);
        }

        public static void Info(string message, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "")
        {
            Log(LogLevel.Info, message, memberName, filePath);
        }

        public static void Error(string message, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "")
        {
            Log(LogLevel.Error, message, memberName, filePath);
        }

        public static void Exception(Exception exception, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "")
        {
            Log(LogLevel.Error, exception.ToString(), memberName, filePath);
        }

        private static void Log(LogLevel level, string message, string memberName, string filePath)
        {
            var entry = new LogEntry { Level = level, FilePath = filePath, MemberName = memberName, Message = message };
            foreach (var target in Targets)
            {
                target.ProcessLogEntry(entry);
            }
        }
    }

    public enum DataDirection { In, Out }

    public class DataLogEntry
    {
        public string Tag { get; set; }
        public DataDirection Direction { get; set; }
        public Encoding Encoding { get; set; }
        public byte[] Buffer { get; set; }
    }

    public interface IDataLoggerTarget
    {
        void ProcessDataLogEntry(DataLogEntry e);
    }

    public static class DataLogger
    {
        public static List<IDataLoggerTarget> Targets { get; } = new List<IDataLoggerTarget>();

        public static void Log(DataLogEntry entry)
        {
            foreach (var target in Targets)
            {
                target.ProcessDataLogEntry(entry);
            }
        }
    }

    public class PreferencesLoggerTarget : ILoggerTarget, IDataLoggerTarget
    {
        private readonly ILoggerTarget _loggerTarget;
        private readonly IDataLoggerTarget _dataLoggerTarget;

        public PreferencesLoggerTarget(ILoggerTarget loggerTarget)
        {
            _loggerTarget = loggerTarget;
        }

        public PreferencesLoggerTarget(IDataLoggerTarget dataLoggerTarget)
        {
            _dataLoggerTarget = dataLoggerTarget;
        }

        private static bool IsEnabled => Preferences.Preferences.Get("EnableLogging", true);

        public void ProcessLogEntry(LogEntry e)
        {
            if (IsEnabled)
            {
                _loggerTarget.ProcessLogEntry(e);
            }
        }

        public void ProcessDataLogEntry(DataLogEntry e)
        {
            if (IsEnabled)
            {
                _dataLoggerTarget.ProcessDataLogEntry(e);
            }
        }
    }
}
