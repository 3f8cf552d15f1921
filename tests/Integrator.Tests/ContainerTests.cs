/*
 * Checks what the Autofac container from Bootstrapper resolves once an "integrator" lifetime scope
 * is opened on it. Every test goes through InScope, which fills TypeEnumerator's lists from the
 * test assembly and then builds a fresh root container and scope. Tests that depend on a static
 * UcEnvironment flag build one scope with the flag off and another after setting it. They reset
 * the flag in a finally block so later tests still see the default. The activation test attaches a
 * target to the static Logger before building and reads the messages written while managers start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Autofac.Core.Registration;
using CrmAddin.Legacy;
using Device.Graph;
using Device.Sip;
using UC.Common;
using UC.Common.CrmAddin;
using UC.Common.CrmAddin.Persistence;
using UC.Common.Device;
using UC.Common.Logging;
using UC.Common.Presentation;
using UC.Common.Windows.Application;
using UC.CrmAddin.Identity;
using UC.CrmAddin.Identity.Presentation;
using UC.CrmAddin.Integration;
using UC.Presentation.Windows.Views;
using Xunit;

namespace Integrator.Tests
{
    public class ContainerTests
    {
        /// <summary>
        /// TypeEnumerator.Initialize runs before BuildRootContainer so that the device, CRM add-in,
        /// fragment and add-in lists exist when the container is built. The using blocks dispose
        /// the scope and then the root even when an assertion in the test delegate throws.
        /// </summary>
        private static void InScope(Action<ILifetimeScope> test)
        {
            TypeEnumerator.Initialize();
            using (var root = Bootstrapper.BuildRootContainer())
            using (var scope = root.BeginLifetimeScope("integrator", Bootstrapper.RegisterScoped))
            {
                test(scope);
            }
        }

        [Fact]
        public void Devices_GraphOnlyWhileUseGraphIsSet()
        {
            InScope(scope =>
            {
                var devices = scope.Resolve<IDeviceFactory>();
                Assert.IsType<SipDevice>(devices.CreateDeviceByType(DeviceType.Sip));
                // While UseGraph is false, only the Sip device can be created; asking for Graph
                // fails with ComponentNotRegisteredException.
                Assert.Throws<ComponentNotRegisteredException>(() => devices.CreateDeviceByType(DeviceType.Graph));
            });
            // The flag is set before InScope builds a new container, so this second scope is built
            // with Graph enabled.
            UcEnvironment.UseGraph = true;
            try
            {
                InScope(scope => Assert.IsType<GraphDevice>(scope.Resolve<IDeviceFactory>().CreateDeviceByType(DeviceType.Graph)));
            }
            finally
            {
                UcEnvironment.UseGraph = false;
            }
        }

        [Fact]
        public void Views_ByRoleTypeAndGeneric()
        {
            InScope(scope =>
            {
                var views = scope.Resolve<IViewFactory>();
                // The same role string has to map to ConfigurationFormView both when creating the
                // view and when only looking up its type.
                Assert.IsType<ConfigurationFormView>(views.CreateView("ViewRole.Configuration"));
                Assert.Equal(typeof(ConfigurationFormView), views.GetViewTypeByRole("ViewRole.Configuration"));
                Assert.IsType<LoginFormView>(views.CreateView(typeof(LoginFormView)));
                Assert.IsType<TrayFormView>(views.CreateView<TrayFormView>());
            });
        }

        [Fact]
        public void Fragments_ConfigFragmentAndItsPresenterWithParent()
        {
            InScope(scope =>
            {
                var presenters = scope.Resolve<IPresenterFactory>();
                var parent = scope.Resolve<IViewPresenter>();
                Assert.IsType<IdentityConfigFragment>(presenters.CreateConfigFragment(ConfigFragmentType.Identity));
                // Assert.Single requires exactly one presenter for IdentityConfigFragment.
                // Assert.Same then checks that the parent passed in, rather than a newly resolved
                // IViewPresenter, reached the presenter's constructor.
                var presenter = Assert.IsType<IdentityConfigFragmentPresenter>(Assert.Single(presenters.CreateFragmentPresenters(parent, typeof(IdentityConfigFragment))));
                Assert.Same(parent, presenter.Parent);
            });
        }

        [Fact]
        public void CrmAddins_PlainAndLegacy()
        {
            InScope(scope =>
            {
                var addins = scope.Resolve<ICrmAddinFactory>();
                // The id given to the factory must arrive in IdentityCrmAddin's constructor, so Id
                // reads back "crm-1".
                Assert.Equal("crm-1", Assert.IsType<IdentityCrmAddin>(addins.CreateCrmAddin(typeof(IdentityCrmAddin), "crm-1")).Id);
                var type = new CrmAddinType { TypeFullName = "Legacy.Addin" };
                var legacy = Assert.IsType<LegacyAddin>(addins.CreateLegacyCrmAddin(type, "legacy-1"));
                // The legacy add-in must keep the very CrmAddinType instance it was given, not a
                // copy.
                Assert.Same(type, legacy.Type);
                Assert.Equal("legacy-1", legacy.Id);
                // The resolved list of CrmAddinInfo must include IdentityCrmAddin, which
                // TypeEnumerator found through its CrmAddin attribute.
                Assert.Contains(scope.Resolve<IEnumerable<CrmAddinInfo>>(), i => i.Type.TypeFullName == typeof(IdentityCrmAddin).FullName);
            });
        }

        /// <summary>
        /// Collects only the message text of each log entry, at any level.
        /// </summary>
        private class ActivationTarget : ILoggerTarget
        {
            public readonly List<string> Messages = new List<string>();

            public void ProcessLogEntry(LogEntry e)
            {
                Messages.Add(e.Message);
            }
        }

        [Fact]
        public void AppScope_ResolvesIntegratorAppAndStartsAutoActivatedManagers()
        {
            // The target is attached before InScope, so messages logged while the container and
            // scope are built are captured.
            var target = new ActivationTarget();
            Logger.AddTarget(target);
            InScope(scope =>
            {
                // Each activation message is cut at its last dot, so "Activating
                // UC.Domain.Managers.AddinManager" gives "AddinManager". Sorting makes the check
                // independent of start order, and exactly these eight names must appear.
                var started = target.Messages.Where(m => m.Contains("Activating UC.Domain.Managers.")).Select(m => m.Split('.').Last()).ToList();
                Assert.Equal(new[] { "AddinManager", "AnalyticsManager", "CallHistoryManager", "DeviceHubManager", "ExtensibilityManager", "ImportV3Manager", "PreferencesManager", "ProductUpdateManager" }, started.OrderBy(m => m));
                Assert.IsType<IntegratorApp>(scope.Resolve<IWindowsApp>());
            });
        }

        [Fact]
        public void CachePersistence_MemoryCacheOrSqlite()
        {
            // Without IsMemoryCache the scope gives the Sqlite cache, and with it set the default
            // cache.
            InScope(scope => Assert.IsType<SqliteCrmCachePersistence>(scope.Resolve<ICachePersisitence>()));
            UcEnvironment.IsMemoryCache = true;
            try
            {
                InScope(scope => Assert.IsType<DefaultCachePersistence>(scope.Resolve<ICachePersisitence>()));
            }
            finally
            {
                UcEnvironment.IsMemoryCache = false;
            }
        }
    }
}
