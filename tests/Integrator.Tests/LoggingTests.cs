/*
 * Tests that the logging facades write their entries to files, using the same preferences and
 * targets the program uses. Each test first points the static Preferences at a settings file in a
 * fresh temporary folder, then adds a target wrapped in PreferencesLoggerTarget, logs, and reads
 * the files back. Logger, DataLogger and Preferences are shared static state, so targets added
 * here stay in place for later tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UC.Common.IO;
using UC.Common.Logging;
using UC.Common.Preferences;
using Xunit;

namespace Integrator.Tests
{
    public class LoggingTests
    {
        /// <summary>
        /// Only builds a unique path and does not create the folder; settings.json inside it is
        /// passed to JsonFilePreferences before any target is added.
        /// </summary>
        private static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Preferences.Initialize(new JsonFilePreferences(FileName.FromPathString(Path.Combine(folder, "settings.json"))));
            return folder;
        }

        [Fact]
        public void LogFile_WritesEachLevelAsSourceMemberAndMessage()
        {
            var log = Path.Combine(NewFolder(), "logs", "test.log");
            // The log path sits in a logs subfolder of the fresh folder, so lines from other tests
            // cannot match.
            Logger.AddTarget(new PreferencesLoggerTarget(new SerilogTarget(log)));

            // Trace with no message is expected as a VRB line ending in the source and the tab,
            // with nothing after it.
            Logger.Trace();
            Logger.Debug("debug text");
            Logger.Info("info text");
            Logger.Error("error text");
            // An exception is expected at the ERR level, written as its type name, a colon and its
            // message.
            Logger.Exception(new InvalidOperationException("broken"));

            var lines = StartTests.ReadShared(log).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // Each line is expected to end with the level, the class and member joined by "::", a
            // tab, then the message.
            const string source = "LoggingTests::LogFile_WritesEachLevelAsSourceMemberAndMessage\t";
            Assert.Contains(lines, l => l.EndsWith("[VRB] " + source));
            Assert.Contains(lines, l => l.EndsWith("[DBG] " + source + "debug text"));
            Assert.Contains(lines, l => l.EndsWith("[INF] " + source + "info text"));
            Assert.Contains(lines, l => l.EndsWith("[ERR] " + source + "error text"));
            Assert.Contains(lines, l => l.EndsWith("[ERR] " + source + "System.InvalidOperationException: broken"));
        }

        [Fact]
        public void DataLogs_WriteEachTagToItsOwnFileInItsEncoding()
        {
            NewFolder();
            // No path is given here; the files are found through the logs key of FileName.Temp.
            DataLogger.Targets.Add(new PreferencesLoggerTarget(new SerilogDataLoggerTarget()));
            var unicodeTag = Guid.NewGuid().ToString();
            var defaultTag = Guid.NewGuid().ToString();

            DataLogger.Log(new DataLogEntry { Tag = unicodeTag, Direction = DataDirection.Out, Encoding = Encoding.Unicode, Buffer = Encoding.Unicode.GetBytes("INVITE sip:100") });
            // No Encoding is set on this entry, so it checks the default decoding of a Buffer.
            DataLogger.Log(new DataLogEntry { Tag = defaultTag, Direction = DataDirection.In, Buffer = Encoding.Default.GetBytes("SIP/2.0 200 OK") });

            var logs = FileName.Temp.ChangeKey("logs").ToPathString();
            // Single fails unless exactly one file name ends with "@" plus the tag, so each tag
            // must get a file of its own.
            var unicodeLog = StartTests.ReadShared(Directory.GetFiles(logs, $"*@{unicodeTag}.data").Single());
            var defaultLog = StartTests.ReadShared(Directory.GetFiles(logs, $"*@{defaultTag}.data").Single());
            // The file must start with a two-digit date and time stamp with milliseconds, a tab,
            // the direction, a tab, a line break, and then the decoded payload.
            Assert.Matches(@"^\d\d/\d\d/\d\d \d\d:\d\d:\d\d\.\d{3}\tOut\t\r?\nINVITE sip:100\r?\n", unicodeLog);
            Assert.Matches(@"\tIn\t\r?\nSIP/2\.0 200 OK\r?\n", defaultLog);
            // The default-tag payload must not appear in the Unicode tag's file.
            Assert.DoesNotContain("SIP/2.0", unicodeLog);
        }
    }
}
