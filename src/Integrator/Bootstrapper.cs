/*
 * Sets up Autofac dependency injection in two layers. BuildRootContainer builds and returns a
 * finished root container holding storage, the callback factory, device and CRM add-in types,
 * legacy add-ins and the pipe and web servers. RegisterScoped builds nothing itself: it adds the
 * application, views, config fragments, presenters, add-ins, managers, providers, session and
 * cache persistence to whatever builder it is handed. The static restart counter is the only state
 * shared between calls, and it gives each RegisterScoped run a new number. LogRequestModule traces
 * every resolution, with indentation that shows how deeply dependencies are nested.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Linq;
using Autofac;
using Autofac.Core;
using UC.Cloud.Azure;
using UC.Common;
using UC.Common.Addin;
using UC.Common.Cloud;
using UC.Common.Core;
using UC.Common.Core.Providers;
using UC.Common.CrmAddin;
using UC.Common.CrmAddin.Persistence;
using UC.Common.Device;
using UC.Common.Extensions;
using UC.Common.IO;
using UC.Common.Logging;
using UC.Common.Presentation;
using UC.Common.Storage;
using UC.Common.Windows.CrmAddins;
using Device.Xsi;
using Device.Telepo;
using Device.Dialpad;
using Device.T2600Hz;
using Device.Nec;
using Device.Goto;
using Device.UcOne;
using Device.FourPsa;
using Device.RingCentral;
using Device.Sip;
using Device.PortaOne;
using Device.X2Com;
using Device.UcServer;
using Device.Webex;
using Device.NetSapiens;
using Device.Graph;
using Device.Zoom;
using UC.Domain;
using UC.Domain.Managers;
using UC.Domain.Sample;
using UC.AddinHost;
using UC.Presentation;
using UC.Presentation.Services;
using UC.Presentation.Windows.Services;
using UC.Presentation.Windows.Views;
using UC.Extensibility.Pipes.NetFramework;
using UC.Extensibility.WebServer.Default;

namespace Integrator
{
    public static class Bootstrapper
    {
        public const string LifetimeScope = "integrator";
        /// <summary>
        /// Counts RegisterScoped calls for the whole process. It starts at 0 and is
        /// post-incremented, so the first call passes 0 to IntegratorApp, the second passes 1, and
        /// so on.
        /// </summary>
        private static int _restartNumber;
        /// <summary>
        /// Autofac module that hooks each registration's Preparing and Activating events, so that
        /// resolve order and nesting show up in the trace log.
        /// </summary>
        private class LogRequestModule : Module
        {
            /// <summary>
            /// Current nesting level, a single counter shared by every registration this module
            /// attaches to. Preparing raises it and Activating lowers it.
            /// </summary>
            private int _depth;

            /// <summary>
            /// Autofac calls this for each component registration, so every component resolved from
            /// the container is traced.
            /// </summary>
            protected override void AttachToComponentRegistration(IComponentRegistry componentRegistry, IComponentRegistration registration)
            {
                registration.Preparing += RegistrationOnPreparing;
                registration.Activating += RegistrationOnActivating;
                base.AttachToComponentRegistration(componentRegistry, registration);
            }

            private string GetPrefix()
            {
                // Two dashes per level, counting from one: depth 0 gives "--" and depth 2 gives
                // "------".
                return new string('-', (_depth + 1) * 2);
            }

            private void RegistrationOnPreparing(object sender, PreparingEventArgs preparingEventArgs)
            {
                // The component is logged before its dependencies are prepared, and only then is
                // depth raised, so dependencies print deeper. For example, resolving A which needs
                // B prints "-- Resolving A", "---- Resolving B", "---- Activating B", "--
                // Activating A".
                Logger.Trace($"{GetPrefix()} Resolving {preparingEventArgs.Component.Activator.LimitType}");
                _depth++;
            }

            private void RegistrationOnActivating(object sender, ActivatingEventArgs<object> activatingEventArgs)
            {
                // Depth is lowered before printing, so each Activating line has the same prefix as
                // its matching Resolving line.
                _depth--;
                Logger.Trace($"{GetPrefix()} Activating {activatingEventArgs.Component.Activator.LimitType}");
            }
        }
        
        /// <summary>
        /// Builds the root container. Its registrations are fixed once Build returns; per-run
        /// services are added through RegisterScoped instead.
        /// </summary>
        [SuppressMessage("Style", "IDE0001:Simplify Names", Justification = "False Info")]
        public static IContainer BuildRootContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<LogRequestModule>();

            // One storage factory, rooted at the AppData location, is shared by everything
            // resolved from this container.
            builder.Register(s => new FileKeyValueStorageFactory(FileName.AppData))
                .As<IKeyValueStorageFactory>()                
                .SingleInstance();

            builder.RegisterType<WindowsCallbackFactory>().As<ICallbackFactory>().SingleInstance();

            // Each device type is keyed by its DeviceType value, so a consumer can pick the
            // implementation by key rather than by class.
            foreach (var deviceType in TypeEnumerator.Devices)
            {
                if (deviceType.DeviceType == DeviceType.Graph)
                {
                    // Under the Graph key, the type name decides which implementation is kept.
                    bool isGraph = deviceType.Type.FullName.Contains("graph", StringComparison.OrdinalIgnoreCase);
                    // Because && binds tighter than ||, this skips a type whenever isGraph differs
                    // from UseGraph. For example, with UseGraph true, a type whose full name
                    // contains "Graph" is registered and one without it is skipped. With UseGraph
                    // false the reverse happens.
                    if (isGraph && !UcEnvironment.UseGraph || !isGraph && UcEnvironment.UseGraph)
                        continue;
                }
                builder.RegisterType(deviceType.Type).Keyed<IDevice>(deviceType.DeviceType);
            }                

            // Each CRM add-in is exposed as itself and as ICrmAddin. Its Info object is registered
            // as a shared instance, so resolving a collection of the Info type yields one entry
            // per add-in.
            foreach (var crm in TypeEnumerator.CrmAddins)
            {
                builder.RegisterType(crm.Type).AsSelf().As<ICrmAddin>();
                // The foreach variable is a fresh variable on each iteration, so each lambda
                // returns its own add-in's Info rather than the last one.
                builder.Register(context => crm.Info).SingleInstance();
            }
            // A failure while enumerating legacy add-ins is logged as an error, and the container
            // is still built without them. A null result registers nothing.
            try
            {
                var legacyAddins = CrmAddin.Legacy.WindowsLegacyClient.EnumerateAddinsSync();
                if (legacyAddins != null)
                {
                    for (var i = 0; i < legacyAddins.Length; i++)
                    {
                        // Copying to a local declared inside the loop gives each lambda below its
                        // own add-in instead of a shared index.
                        var addin = legacyAddins[i];
                        try
                        {
                            // The inner try keeps one failing registration from stopping the rest.
                            // The log index is zero-based, so the first of three prints "[0/3]".
                            builder.Register(context => addin).SingleInstance();
                            Logger.Debug($"[{i}/{legacyAddins.Length}] Registered legacy addin: {addin.Type.TypeFullName}");
                        }
                        catch (Exception e)
                        {
                            Logger.Debug($"[{i}/{legacyAddins.Length}] Failed to register legacy addin: {addin.Type.TypeFullName} - {e}");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error($"Couldn't enumerate legacy addins: {e.Message}");
            }
            // There is no lifetime modifier here, so Autofac's default applies and each resolve
            // creates a new LegacyAddin.
            builder.RegisterType<CrmAddin.Legacy.LegacyAddin>().AsSelf();
            // Inject interfaces
            builder.Register(c => new NetFrameworkNamedPipesServer()).AsImplementedInterfaces().SingleInstance();
            // Both servers are shared single instances under all their interfaces. Without
            // AutoActivate, each is created on first resolve.
            builder.Register(context => DefaultWebServer.FromBranding()).AsImplementedInterfaces().SingleInstance();
            return builder.Build();
        }

        /// <summary>
        /// Adds the per-run registrations to the supplied builder. Calling it again yields a fresh
        /// set of singletons in whatever scope or container that builder produces, plus a new
        /// restart number.
        /// </summary>
        public static void RegisterScoped(ContainerBuilder builder)
        {
            // A single Factory instance backs all four factory interfaces, so they resolve to the
            // same object within its scope.
            builder.RegisterType<Factory>()
                .As<IDeviceFactory>()
                .As<IViewFactory>()
                .As<IPresenterFactory>()
                .As<ICrmAddinFactory>()
                .SingleInstance();

            builder.RegisterType<IntegratorApp>()
                .AsSelf()
                .AsImplementedInterfaces()             
                .WithParameter(new TypedParameter(typeof(int), _restartNumber++))
                .SingleInstance();

            // Views are ExternallyOwned, so the container never disposes them; whoever resolves a
            // form must dispose it. Each resolve creates a new form.
            builder.RegisterType<ProductCodeFormView>().AsSelf().ExternallyOwned();
            builder.RegisterType<ChangePasswordFormView>().AsSelf().ExternallyOwned();
            builder.RegisterType<AppBarHostFormView>().AsSelf().ExternallyOwned();
            builder.RegisterType<AddContactFormView>().AsSelf().ExternallyOwned();
            builder.RegisterType<PreviewFormView>().AsSelf().ExternallyOwned();
            builder.RegisterType<ToolbarFormView>().AsSelf().ExternallyOwned();

            // ConfigurationFormView can also be resolved as IView under this exact name string.
            builder.RegisterType<ConfigurationFormView>().AsSelf().Named<IView>("ViewRole.Configuration").ExternallyOwned();
            builder.RegisterType<CallHistoryFormView>().AsSelf().ExternallyOwned();
            builder.RegisterType<PresenceFormView>().AsSelf().ExternallyOwned();
            builder.RegisterType<TrayFormView>().AsSelf().ExternallyOwned();
            builder.RegisterType<PeerInfoFormView>().AsSelf().ExternallyOwned();
            builder.RegisterType<ContactFormView>().AsSelf().ExternallyOwned();
            builder.RegisterType<SearchFormView>().AsSelf().ExternallyOwned();
            builder.RegisterType<LoginFormView>().AsSelf().ExternallyOwned();
            builder.RegisterType<FirstTimeWizardView>().AsSelf().ExternallyOwned();
            builder.RegisterType<EditCrmContactFormView>().AsSelf().ExternallyOwned();
            builder.RegisterType<CallSettingsFormView2>().AsSelf().ExternallyOwned();
            builder.RegisterType<TapiConfigFormView>().AsSelf().ExternallyOwned();
            builder.RegisterType<DedupSearchFormView>().AsSelf().ExternallyOwned();

            foreach (var fragment in TypeEnumerator.ConfigFragments)
            {
                // Fragments are keyed by their FragmentType, so the right fragment class can be
                // resolved from a type value.
                builder.RegisterType(fragment.Type).Keyed<IFragment>(fragment.FragmentDescription.FragmentType);
            }

            // No lifetime is set, so each resolve gets a new presenter.
            builder.RegisterType<ViewPresenter>().As<IViewPresenter>();

            // Scans the assembly containing Stub and registers each type whose name ends in
            // "FragmentPresenter", ignoring case, as itself. For example, "AudioFragmentPresenter"
            // matches but "FragmentPresenterBase" does not.
            builder.RegisterAssemblyTypes(typeof(Stub).Assembly).Where(t => t.Name.EndsWith("FragmentPresenter", StringComparison.OrdinalIgnoreCase));

            foreach (var addin in TypeEnumerator.Addins)
            {
                // Every add-in is a shared IAddin, so resolving a collection of IAddin returns all
                // of them.
                builder.RegisterType(addin.Type).As<IAddin>().SingleInstance();
            }

            builder.RegisterType<WindowsDialogService>()
                .As<IDialogService>()
                .SingleInstance();
            builder.RegisterType<WindowsViewService>()
                .As<IViewService>()
                .SingleInstance();
            builder.RegisterType<DefaultEventBusService>()
                .As<IEventBusService>()
                .SingleInstance();
            // AutoActivate creates the instance as soon as the built container or scope starts,
            // not on first request. The same applies to the update, import, device hub, call
            // history, preferences, add-in and extensibility managers; the other managers stay
            // lazy.
            builder.RegisterType<AnalyticsManager>()
                .As<IAnalyticsManager>()
                .AutoActivate()
                .SingleInstance();
            builder.RegisterType<ProductUpdateManager>()
                .As<IProductUpdateManager>()
                .AutoActivate()
                .SingleInstance();
            builder.RegisterType<ImportV3Manager>()
                .As<IImportV3Manager>()
                .AutoActivate()
                .SingleInstance();
            builder.RegisterType<DeviceHubManager>()
                .As<IDeviceHubManager>()
                .AutoActivate()
                .SingleInstance();
            builder.RegisterType<DiscoveryManager>()
                .As<IDiscoveryManager>()
                .SingleInstance();
            builder.RegisterType<MergedCallHubManager>()
                .As<IMergedCallHubManager>()
                .SingleInstance();
            builder.RegisterType<AgentManager>()
                .As<IAgentManager>()
                .SingleInstance();
            builder.RegisterType<FavouritesManager>()
                .As<IFavouritesManager>()
                .SingleInstance();
            builder.RegisterType<NotificationManager>()
                .As<INotificationManager>()
                .SingleInstance();           
            builder.RegisterType<LoggingManager>()
                .As<ILoggingManager>()
                .SingleInstance();
            builder.RegisterType<CallHistoryManager>()
                .As<ICallHistoryManager>()
                .AutoActivate()
                .SingleInstance();
            builder.RegisterType<PeerHubManager>()
                .As<IPeerHubManager>()
                .SingleInstance();
            builder.RegisterType<ConfigManager>()
                .As<IConfigManager>()
                .SingleInstance();
            builder.RegisterType<RecentCallsManager>()
                .As<IRecentCallsManager>()
                .SingleInstance();
            builder.RegisterType<PreferencesManager>()
                .As<IPreferencesManager>()
                .AutoActivate()
                .SingleInstance();
            builder.RegisterType<AddinManager>()
                .As<IAddinManager>()
                .AutoActivate()
                .SingleInstance();
            builder.RegisterType<ExtensibilityManager>()
                .As<IExtensibilityManager>()
                .AutoActivate()
                .SingleInstance();
            builder.RegisterType<CrmAddinManager>()
                .As<ICrmAddinManager>()
                .SingleInstance();
            builder.RegisterType<ProfileSettingsManager>()
                .As<IProfileSettingsManager>()
                .SingleInstance();
            // Providers are single instances. Those registered with AsImplementedInterfaces are
            // reachable through each interface they implement, while those registered only
            // As<IProvider> can be resolved only through that interface.
            builder.RegisterType<SellelioProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<TelepoProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<DialpadProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<T2600HzProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<NecProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<GotoProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<UcOneProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<CtiXsiProvider>().As<IProvider>().SingleInstance();
            builder.RegisterType<HttpXsiProvider>().As<IProvider>().SingleInstance();
            builder.RegisterType<FourPsaProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<RingCentralProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<PortaOneProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<BoomProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<WebServiceProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<OciProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<X2ComProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<CloudProvider>().As<IProvider>()
                .SingleInstance();
            builder.RegisterType<AzureCloudProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<UcServerProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<SampleProvider>().As<IProvider>()
                .SingleInstance();
            builder.RegisterType<LocalProvider>().As<IProvider>()
                .SingleInstance();
            builder.RegisterType<JwtProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<NfonProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<PartnerProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<WebexProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<SipProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<NetSapiensProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<GraphProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<ZoomProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<OnePassProvider>()
                .AsImplementedInterfaces()
                .SingleInstance();
            
            builder.RegisterType<UcSession>().AsSelf().SingleInstance();
            // IAddinHost and DefaultAddinHost resolve to the same shared instance.
            builder.RegisterType<DefaultAddinHost>().As<IAddinHost>().AsSelf().SingleInstance();
            builder.RegisterType<EncryptedDefaultDiscoveryServiceWithFallback>().As<IDiscoveryService>().SingleInstance();
            builder.RegisterType<AzureCloudService>().As<ICloudService>().SingleInstance();
            // The cache backend is chosen once, when this method runs. Changing IsMemoryCache
            // later has no effect until RegisterScoped is called again.
            if (UcEnvironment.IsMemoryCache)
            {
                builder.RegisterType<DefaultCachePersistence>().As<ICachePersisitence>().SingleInstance();
            }
            else
            {
                builder.RegisterType<SqliteCrmCachePersistence>().As<ICachePersisitence>().SingleInstance();
            }
        }
    }
}
