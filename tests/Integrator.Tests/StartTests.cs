/*
 * Starts the built Integrator.exe under mono as a separate process and checks how it behaves from
 * outside. Start sets TMPDIR for the child process, so its temporary files go to a folder the test
 * picks. The assembly attribute turns off parallel runs for every test in the assembly, which also
 * covers the shared static logging state in LoggingTests. ReadShared is used by both test classes
 * to read log files that may still be open.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Integrator.Tests
{
    public class StartTests
    {
        private static Process Start(string arguments, string tempFolder)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Integrator.exe");
            // UseShellExecute must be false for the EnvironmentVariables set below to reach the
            // child process.
            var startInfo = new ProcessStartInfo("mono", $"\"{exe}\" {arguments}") { UseShellExecute = false };
            startInfo.EnvironmentVariables["TMPDIR"] = tempFolder;
            return Process.Start(startInfo);
        }

        [Fact]
        public void Start_ShowsTheProductCodeWindow()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var logs = Path.Combine(folder, "Integrator", "logs");
            using (var process = Start($"--settingsfile \"{Path.Combine(folder, "settings.json")}\"", folder))
            {
                var shown = false;
                // Polls at most 120 times, 500 ms apart, so about 60 seconds, and stops early once
                // the line is found or the process exits.
                for (var i = 0; i < 120 && !shown && !process.HasExited; i++)
                {
                    Thread.Sleep(500);
                    // The logs are looked for under Integrator/logs inside the TMPDIR folder given
                    // to the process.
                    shown = Directory.Exists(logs) && Directory.GetFiles(logs, "*.log").Any(f => ReadShared(f).Contains("Activating UC.Presentation.Windows.Views.ProductCodeFormView"));
                }
                // The process is killed if still running, so a window that stays open does not
                // keep the run waiting.
                if (!process.HasExited)
                {
                    process.Kill();
                }
                Assert.True(shown);
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public void UnknownOption_ExitsWithMinusOne()
        {
            using (var process = Start("--nosuchoption", Path.GetTempPath()))
            {
                Assert.True(process.WaitForExit(60000));
                // An exit code of -1 is read as 255, because only the low 8 bits of the exit
                // status are kept.
                Assert.Equal(255, process.ExitCode);
            }
        }

        internal static string ReadShared(string path)
        {
            // FileShare.ReadWrite lets the file be read while a logger still has it open for
            // writing.
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
