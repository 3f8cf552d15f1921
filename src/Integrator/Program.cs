/*
 * Starts the Windows Forms application. It parses the command line, refuses to start a second
 * normal instance, and then runs MainWithOpts. MainWithOpts fixes the settings path, copies the
 * options into static UcEnvironment values, and then initialises preferences, analytics, branding,
 * logging, lookup databases, network factories and OAuth in that order. The app runs inside a
 * lifetime scope of a root container, and the scope is rebuilt each time Run returns true. An
 * exception that escapes is logged and turns into exit code -1.
 */
using CommandLine;
using System;
using System.Threading;
using UC.Common;
using UC.Common.Application;
using UC.Common.IO;
using UC.Common.OAuth;
using UC.Common.Platform;
using UC.Common.Extensions;
using UC.Common.Logging;
using System.Linq;
using UC.Common.Localization;
using UC.Localization;
using UC.Common.Networking;
using System.IO;
using UC.Common.Preferences;
using UC.Common.Windows;
using UC.Common.Windows.Application;
using UC.Common.Windows.OAuth;
using UC.Presentation.Windows;
using UC.Common.Analytics;
using System.Threading.Tasks;
using System.Windows.Forms;
using UC.Analytics.AppCenter;
using UC.Common.Branding;
using System.Collections.Generic;
using System.Diagnostics;
using Autofac;
using UC.Cloud.Azure;

namespace Integrator
{
    static class Program
    {
        /// <summary>
        /// Each property binds one command-line switch. Flags default to false and string options
        /// stay null when absent.
        /// </summary>
        public class Options
        {
            [Option("nocloudconfig", Required = false, Default = false)]
            public bool NoCloudConfig { get; set; }

            [Option("user", Required = false)]
            public string PartnerUser { get; set; }

            [Option("previoususer", Required = false)]
            public string PartnerPreviousUser { get; set; }

            [Option("apiaddress", Required = false)]
            public string PartnerApiAddress { get; set; }

            [Option("tel", Required = false)]
            public string PartnerTel { get; set; }
            [Option("accesscode", Required = false)]
            public string AccessCode { get; set; }

            [Option("verbose", Required = false, Default = false)]
            public bool Verbose { get; set; }

            [Option("newaccesscode", Required = false, Default = false)]
            public bool NewAccessCode { get; set; }

            [Option("disablebusylight", Required = false, Default = false)]
            public bool DisableBusyLight { get; set; }

            [Option("tapiconfiguration", Required = false, Default = false)]
            public bool TapiConfiguration { get; set; }

            [Option("noui", Required = false, Default = false)]
            public bool NoUi { get; set; }

            [Option("settingsfile", Required = false)]
            public string SettingsFile { get; set; }

            [Option("pipename", Required = false)]
            public string PipeName { get; set; }

            [Option("memorycache", Required = false, Default = false)]
            public bool MemoryCache { get; set; }

        }

        /// <summary>
        /// Name of the system-wide mutex used for the single-instance check.
        /// </summary>
        const string AppUid = "{66B45486-7AB0-46A2-B08A-47DE9A40272D}";

        /// <summary>
        /// Passed to AppCenterAnalyticsEngine when analytics are initialised.
        /// </summary>
        const string AppCenterId = "YOUR_APPCENTER_APP_SECRET";


        /// <summary>
        /// Windows Forms dialogs and message loops need a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            try
            {
                return Parser.Default.ParseArguments<Options>(args).MapResult(opts =>
                    {
                        // TAPI configuration mode skips the mutex, so it can start while a normal
                        // instance is running.
                        if (opts.TapiConfiguration)
                        {
                            return MainWithOpts(opts);
                        } else
                        {
                            using (Mutex m = new Mutex(false, AppUid))
                            {
                                // WaitOne with a zero timeout tries to take the mutex without
                                // blocking. It returns false when another process holds it. The
                                // mutex stays held until MainWithOpts returns and the using block
                                // disposes it.
                                if (!m.WaitOne(0, false))
                                {
                                    MessageBox.Show("An instance of Integrator is already running", "Already running", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    return -1;
                                }
                                return MainWithOpts(opts);
                            }
                        }
                       
                    },
                    errors =>
                    {
                        // Invalid arguments are logged and the process exits with -1 before any
                        // initialisation runs.
                        Logger.Error("Bad command line");
                        return -1;
                    });

            }
            catch (Exception e)
            {

                // Catches failures from startup and from the run loop alike.
                Logger.Exception(e);
                return -1;
            }
        }

        private static int MainWithOpts(Options opts)
        {
            Logger.Debug($"Application started: {Environment.CommandLine}");
            FileName appSettings;
            // A settings file option moves AppDataPath to that file's folder, so every later
            // AppData-relative path follows it. For example, C:\cfg\s.json sets AppDataPath to
            // C:\cfg and loads s.json from there. This must happen before anything reads
            // FileName.AppData.
            if (!opts.SettingsFile.IsNullOrEmpty())
            {
                Logger.Info($"Rebasing to {opts.SettingsFile}");
                FileName.AppDataPath = Path.GetDirectoryName(opts.SettingsFile);
                appSettings = FileName.FromPathString(opts.SettingsFile);
            }
            else
            {
                // Without the option, settings.json is read from the default AppData folder.
                appSettings = FileName.AppData.ChangeKey("settings.json");
            }


            Platform.Initialize(UC.Common.Windows.Platform.WindowsPlatform.Default);

            TypeEnumerator.Initialize();

            // These static values are set before any service below is created.
            UcEnvironment.IsMemoryCache = opts.MemoryCache;
            UcEnvironment.TapiConfiguration = opts.TapiConfiguration;
            UcEnvironment.NoUi = opts.NoUi;
            UcEnvironment.NoCloudConfig = opts.NoCloudConfig;
            UcEnvironment.PartnerUser = opts.PartnerUser;
            UcEnvironment.PartnerPreviousUser = opts.PartnerPreviousUser;
            UcEnvironment.PartnerApiAddress = opts.PartnerApiAddress;
            UcEnvironment.PartnerTel = opts.PartnerTel;
            UcEnvironment.ProductCodeOverride = opts.AccessCode;
            UcEnvironment.Verbose = opts.Verbose;
            UcEnvironment.NewAccessCode = opts.NewAccessCode;
            UcEnvironment.DisableBusyLight = opts.DisableBusyLight;
            UcEnvironment.PipeNameOverride = opts.PipeName;

            // Preferences are initialised before the analytics, logging and network wrappers
            // created below.
            Preferences.Initialize(new JsonFilePreferences(appSettings));

            // The decorators nest with AppCenterAnalyticsEngine innermost,
            // PreferencesAnalyticsEngine around it and PrefixedAnalyticsEngine outermost, so calls
            // pass through them from outer to inner.
            Analyst.Initialize(new PrefixedAnalyticsEngine(new PreferencesAnalyticsEngine(new AppCenterAnalyticsEngine(AppCenterId))));

            Logger.Trace();

            var brandings = new List<IBranding>();

            // The install folder is taken from the entry assembly's location, not from the working
            // directory.
            var appDirName = new FileName(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location));

            // Branding sources go to BrandingHub in list order: the Windows resource file, the
            // common resource file, and then application.info when it exists.
            var resourceDllList = new List<FileName>
            {
                appDirName.ChangeKey("UC.Static.Windows.Resources.resources"),
                appDirName.ChangeKey("UC.Static.Resources.resources")
            };

            brandings.AddRange(resourceDllList.Select(s => new OptimizedResourceBranding(s)));
            
            var appinfoFile = appDirName.ChangeKey("application.info");
            var content = appinfoFile.ReadAllTextIfExists();
            // A missing or empty application.info adds no branding source.
            if (!content.IsNullOrEmpty())
            {
                var branding = ApplicationInfoBranding.LoadFromString(content);
                brandings.Add(branding);
            }

            Branding.Load(new BrandingHub(brandings));

            Logger.Trace();

            DataLogger.Targets.Add(new PreferencesLoggerTarget(new SerilogDataLoggerTarget()));
      
            // Each run writes a new log file under Temp/logs, named by start time as day, month,
            // four-digit year, underscore, then hours, minutes and seconds.
            Logger.AddTarget(
                new PreferencesLoggerTarget(new SerilogTarget(FileName.Temp.ChangeKey(
                    $"logs/{DateTime.Now:ddMMyyyy_HHmmss}.log").ToPathString())));


            Logger.Trace();

            // With a debugger attached, Areas.db and Languages.db are read from the install
            // folder. Otherwise they come from ProgramData.
            AreaProvider.Initialize(new CachedAreaProvider(new SqliteAreaProvider(Debugger.IsAttached ? appDirName.ChangeKey("Areas.db").ToFileInfo().FullName : FileName.ProgramData.ChangeKey("Areas.db").ToFileInfo().FullName))); 
            Translator.Initialize(new SqliteTranslatorProvider(Debugger.IsAttached ? appDirName.ChangeKey("Languages.db").ToFileInfo().FullName : FileName.ProgramData.ChangeKey("Languages.db").ToFileInfo().FullName)); 

            HttpClientFactory.Default = new PreferencesHttpClientFactory();

            TcpClientFactory.Default = new PreferencesTcpClientFactory();

            VersionCheckerService.Initialize(new WindowsDefaultVersionCheckerService());

            OAuthProvider.Initialize(new WindowsOAuthProvider());

            // Windows Forms requires SetCompatibleTextRenderingDefault to be called before the
            // first window is created, so both calls come ahead of the container and app.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Faulted tasks that nothing awaited are marked observed, and every inner exception is
            // reported as handled, so Handle rethrows nothing and the exceptions are dropped
            // without logging.
            TaskScheduler.UnobservedTaskException += (sender, e) =>
            {
                e.SetObserved();
                e.Exception.Handle((ex) => true);
            };

            Logger.Trace();

            // The root container is built once and outlives every restart. Each loop pass opens a
            // fresh scope tagged "integrator" with the scoped registrations. Disposing that scope
            // releases its components before Run starts again.
            using (var root = Bootstrapper.BuildRootContainer())
            {
                bool restart;
                do
                {
                    Logger.Trace();
                    using (var scope = root.BeginLifetimeScope("integrator", Bootstrapper.RegisterScoped))
                    {
                        Logger.Trace();
                        restart = scope.Resolve<IWindowsApp>().Run();
                    }
                } while (restart);
            }


            // Reached only after Run returns false.
            return 0;
        }

       
    }
}
